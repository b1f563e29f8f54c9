/*
 * Task workflow: list a user's tasks in a team, load one with include flags, create one from a
 * chapter, advance an executor's stage, change an executor's status.
 */
using TortaNix.Domain.Entities.MyTask;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Services;

public interface IMyTaskService
{
    Task<List<TortaNix.Domain.Entities.MyTask.MyTask>> GetMyTasks(string userId, long teamId);

    Task<TortaNix.Domain.Entities.MyTask.MyTask> GetTask(long taskId, MyTaskInclude include);

    Task Create(long mangaChapterId);

    Task NextStage(long taskExecutorId, MyTaskStage newStage, bool saveChanges = true);

    Task ChangeTaskStatus(long taskId, long taskExecutorId, string executorId, MyTaskStatus newStatus);
}
