/*
 * Salary flow: attach pay to a task executor from its chapter and team, list a user's executor
 * rows and salary history, and pay chosen executor ids.
 */
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Entities.MyTask;

namespace TortaNix.Domain.Services;

public interface ISalaryService
{
    Task AddSalaryToTask(MyTaskExecutor taskExecutor, long chapterId, long teamId);

    Task<List<MyTaskExecutor>> GetSalaryForUser(string userId);

    Task<List<UserSalaryHistory>> GetSalaryHistoryForUser(string userId);

    Task PaySalaryForParticipant(string userId, List<long> taskExecutorIds);
}
