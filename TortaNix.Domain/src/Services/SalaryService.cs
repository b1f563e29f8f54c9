/*
 * Computes, lists and pays per-task salaries for executors. AddSalaryToTask fills an executor
 * row's Salary from the user's team salary for the stage's role, times the chapter's coefficient
 * for that stage. GetSalaryForUser lists rows that have a salary but no history record yet.
 * PaySalaryForParticipant bundles such rows into a new UserSalaryHistory; after that they no
 * longer appear in GetSalaryForUser and show up in GetSalaryHistoryForUser instead.
 */
using System.Linq;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Entities.MyTask;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Helpers;
using TortaNix.Domain.Repositories;
using Microsoft.EntityFrameworkCore;

namespace TortaNix.Domain.Services;

public class SalaryService : ISalaryService
{
    private readonly IMangaChapterService _mangaChapterService;
    private readonly IRepository<MyTaskExecutor> _taskExecutorRepository;
    private readonly IRepository<UserSalaryHistory> _userSalaryHistoryRepository;
    private readonly IUserService _userService;

    public SalaryService(IMangaChapterService mangaChapterService, IUserService userService,
        IRepository<MyTaskExecutor> taskExecutorRepository, IRepository<UserSalaryHistory> userSalaryHistoryRepository)
    {
        _mangaChapterService = mangaChapterService;
        _userService = userService;
        _taskExecutorRepository = taskExecutorRepository;
        _userSalaryHistoryRepository = userSalaryHistoryRepository;
    }

    /// <summary>
    /// Does nothing if Salary is already set, if the user or chapter is not found, or if no salary
    /// exists for this team and role. It only sets the property and calls no repository to save it.
    /// </summary>
    public async Task AddSalaryToTask(MyTaskExecutor taskExecutor, long chapterId, long teamId)
    {
        if (taskExecutor.Salary == null)
        {
            var user = await _userService.GetUser(taskExecutor.ExecutorId, GetUserWith.Salary);
            if (user != null)
            {
                var chapter = await _mangaChapterService.GetById(chapterId, MangaChapterInclude.Coefficients);
                if (chapter != null)
                {
                    var role = StageRoleConverter.GetRoleByStage(taskExecutor.Stage);
                    decimal? teamSalary = user.UserTeams.FirstOrDefault(ut => ut.TeamId == teamId)
                        ?.Salaries?.FirstOrDefault(s => s.Role == role)?.Salary;

                    var coefficient = chapter.Coefficients
                        .FirstOrDefault(c => c.Stage == taskExecutor.Stage)?.Coefficient;

                    if (teamSalary.HasValue)
                    {
                        // A missing coefficient counts as 1: a team salary of 100 with coefficient
                        // 1.5 gives 150, and with no coefficient gives 100.
                        taskExecutor.Salary = teamSalary.Value * (coefficient ?? 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Read-only query that loads task, chapter and manga for display; a row counts as unpaid when
    /// UserSalaryHistoryId is null.
    /// </summary>
    public Task<List<MyTaskExecutor>> GetSalaryForUser(string userId) => _taskExecutorRepository.GetQuery().AsNoTracking()
        .Include(te => te.Task)
        .ThenInclude(t => t.MangaChapter)
        .ThenInclude(c => c.Manga)
        .Where(te => te.ExecutorId == userId && te.Salary.HasValue && !te.UserSalaryHistoryId.HasValue).ToListAsync();

    /// <summary>
    /// The Include is not filtered, so each returned history carries all of its executor rows,
    /// including those of other users.
    /// </summary>
    public Task<List<UserSalaryHistory>> GetSalaryHistoryForUser(string userId) => _userSalaryHistoryRepository.GetQuery()
        .Include(h => h.Tasks)
        .ThenInclude(t => t.Task)
        .ThenInclude(t => t.MangaChapter)
        .ThenInclude(mc => mc.Manga)
        .Where(h => h.Tasks.Any(t => t.ExecutorId == userId)).ToListAsync();

    /// <summary>
    /// Only listed ids of the user's own rows that have a salary and are still unpaid are included;
    /// other ids are dropped silently. If nothing matches, a record with amount 0 is still created.
    /// </summary>
    public async Task PaySalaryForParticipant(string userId, List<long> taskExecutorIds)
    {
        var taskExecutors = await _taskExecutorRepository.GetQuery()
            .Where(te => te.ExecutorId == userId && taskExecutorIds.Contains(te.Id) && te.Salary.HasValue && !te.UserSalaryHistoryId.HasValue)
            .ToListAsync();

        // The non-null assertion holds because the query kept only rows that have a salary.
        var amount = taskExecutors.Sum(te => te.Salary!.Value);

        var history = new UserSalaryHistory
        {
            Amount = amount,
            Created = DateTime.UtcNow,
            Tasks = taskExecutors
        };

        await _userSalaryHistoryRepository.Create(history);
    }
}
