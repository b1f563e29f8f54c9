/*
 * Reads, saves and deletes manga chapters through a generic repository. GetChapters and GetById
 * both pass their query through IncludeChapter, which eagerly loads the related data chosen by
 * flags, before filtering. Save inserts when the Id is zero and otherwise copies fields onto the
 * stored chapter. The update path and Delete throw NotFoundEntityException when the chapter does
 * not exist.
 */
using Microsoft.EntityFrameworkCore;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.MyTask;
using TortaNix.Domain.Exceptions;
using TortaNix.Domain.Repositories;

namespace TortaNix.Domain.Services
{
    public class MangaChapterService : IMangaChapterService
    {
        private readonly IRepository<MangaChapter> _repository;

        public MangaChapterService(IRepository<MangaChapter> repository)
        {
            _repository = repository;
        }

        public Task<List<MangaChapter>> GetChapters(long mangaId, MangaChapterInclude include)
        {
            var query = _repository.GetQuery();
            // Includes are attached before filtering, and the flags combine, so Task |
            // Coefficients loads both branches.
            query = IncludeChapter(query, include);
            
            return query
                .Where(mc => mc.MangaId == mangaId)
                .OrderByDescending(mc => mc.Number)
                .ToListAsync();
        }


        public Task<MangaChapter?> GetById(long chapterId, MangaChapterInclude include)
        {
            var query = _repository.GetQuery();
            query = IncludeChapter(query, include);
            return query
                .FirstOrDefaultAsync(c => c.Id == chapterId);
        }

        private IQueryable<MangaChapter> IncludeChapter(IQueryable<MangaChapter> query, MangaChapterInclude include)
        {
            // The Task flag loads each task's executor links and, through them, the executor
            // entities.
            if (include.HasFlag(MangaChapterInclude.Task))
            {
                query = query
                    .Include(c => c.Tasks)
                    .ThenInclude(c => c.MyTaskExecutors)
                    .ThenInclude(e => e.Executor);
            }

            if (include.HasFlag(MangaChapterInclude.Coefficients))
            {
                query = query.Include(c => c.Coefficients);
            }

            return query;
        }

        public async Task Save(MangaChapter newChapter)
        {
            // An Id of 0 marks a new chapter, which is created and saved at once without any
            // existence check.
            if (newChapter.Id == 0)
            {
                await _repository.Create(newChapter, true);
                return;
            }

            // Coefficients are loaded so that the assignment below replaces the stored collection
            // rather than an unloaded one.
            var chapter = await _repository.GetQuery()
                .Include(c => c.Coefficients)
                .FirstOrDefaultAsync(c => c.Id == newChapter.Id);

            if (chapter == null)
                throw new NotFoundEntityException(nameof(MangaChapter), newChapter.Id);

            chapter.Name = newChapter.Name;
            chapter.Number = newChapter.Number;
            chapter.MangaId = newChapter.MangaId;
            chapter.Coefficients = newChapter.Coefficients;
            await _repository.Save();
        }

        public async Task Delete(long chapterId)
        {
            var chapter = await _repository.GetById(chapterId);

            if (chapter == null)
                throw new NotFoundEntityException(nameof(MangaChapter), chapterId);

            await _repository.Delete(chapter, true);
        }
    }
}
