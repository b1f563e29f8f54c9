/*
 * Task data access: create, load by id with MyTaskInclude flags, save, or query through
 * IQueryable.
 */
using TortaNix.Domain.Entities.MyTask;

namespace TortaNix.Domain.Repositories;

public interface IMyTaskRepository
{
    Task Create(MyTask entity, bool save = false);

    Task<MyTask> GetById(long id, MyTaskInclude include);

    Task Save();

    IQueryable<TortaNix.Domain.Entities.MyTask.MyTask> GetQuery();
}
