/*
 * Loads one task by id and eager-loads only the related data picked by a flags value, then runs a
 * single query.
 */
using TortaNix.Database.Context;
using TortaNix.Domain.Entities.MyTask;
using Microsoft.EntityFrameworkCore;

namespace TortaNix.Domain.Repositories;

public class MyTaskRepository(ApplicationDbContext context) : Database.Repositories.CommonRepository<MyTask>(context), IMyTaskRepository
{
    public Task<MyTask?> GetById(long id, MyTaskInclude include)
    {
        IQueryable<MyTask> query = _dbSet.AsQueryable();

        // Each flag is checked on its own, so a combined value adds every matching include to the
        // same query.
        if (include.HasFlag(MyTaskInclude.Executors))
            query = query
                .Include(t => t.MyTaskExecutors)
                .ThenInclude(te => te.Executor);

        if (include.HasFlag(MyTaskInclude.MangaChapter))
            query = query
                .Include(c => c.MangaChapter)
                .ThenInclude(mc => mc.Manga);

        if (include.HasFlag(MyTaskInclude.History))
            query = query.Include(c => c.History);

        if (include.HasFlag(MyTaskInclude.Comments))
            query = query
                .Include(c => c.Comments)
                .ThenInclude(com => com.User);

        // Returns null when no task has this id.
        return query.FirstOrDefaultAsync(t => t.Id == id);
    }
}
