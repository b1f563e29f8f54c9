/*
 * Chapter operations: list a manga's chapters or fetch one, with MangaChapterInclude flags
 * choosing related data, then save or delete.
 */
using TortaNix.Domain.Entities;

namespace TortaNix.Domain.Services;

public interface IMangaChapterService
{
    Task<List<MangaChapter>> GetChapters(long mangaId, MangaChapterInclude include);

    Task<MangaChapter> GetById(long chapterId, MangaChapterInclude include);

    Task Save(MangaChapter chapter);

    Task Delete(long chapterId);
}
