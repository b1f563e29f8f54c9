/*
 * Runs per-chapter work tasks that move through stages, each stage held as executor rows assigned
 * to users. Create opens a task with one WaitRaw row for the first user the manga repository
 * returns as raw uploader. NextStage closes the caller's row; going forward it pays that row
 * through the salary service and, once no affected stage is still open, adds or reopens rows for
 * every user holding the new stage's role. Going backward it reopens the earlier stage's row. Each
 * stage, executor or status change appends history to the tracked task, and nothing persists until
 * the repository's Save or Create runs.
 */
using TortaNix.Domain.Repositories;
using System.Security.Authentication;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Entities.MyTask;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Exceptions;
using TortaNix.Domain.Helpers;
using Microsoft.EntityFrameworkCore;

namespace TortaNix.Domain.Services;

public class MyTaskService : IMyTaskService
{
    private readonly IMyTaskRepository repository;
    private readonly IMangaRepository mangaRepository;
    private readonly IRepository<MangaChapter> mangaChapterRepository;
    private readonly IRepository<MyTaskExecutor> taskExecutorRepository;
    private readonly IUserRepository userRepository;
    private readonly ISalaryService salaryService;
        
    public MyTaskService(
        IMyTaskRepository repository, 
        IMangaRepository mangaRepository,
        IRepository<MangaChapter> mangaChapterRepository, 
        IRepository<MyTaskExecutor> taskExecutorRepository,
        IUserRepository userRepository,
        ISalaryService salaryService
        )
    {
        this.repository = repository;
        this.mangaRepository = mangaRepository;
        this.mangaChapterRepository = mangaChapterRepository;
        this.taskExecutorRepository = taskExecutorRepository;
        this.userRepository = userRepository;
        this.salaryService = salaryService;
    }

    /// <summary>
    /// Returns the team's tasks that still have an unfinished row for userId. A team manager also
    /// gets tasks with an unfinished row held by an executor flagged IsDumb. Both queries are
    /// untracked and load the rows with their users and the chapter with its manga, so edits to the
    /// results are not saved.
    /// </summary>
    public async Task<List<MyTask>> GetMyTasks(string userId, long teamId)
    {
        var userIsTeamManager = await userRepository.UserIsTeamManager(userId, teamId);
            
        if (userIsTeamManager)
        {
            return await repository.GetQuery()
                .AsNoTracking()
                .Include(t => t.MyTaskExecutors)
                .ThenInclude(te => te.Executor)
                .Include(t => t.MangaChapter)
                .ThenInclude(mc => mc.Manga)
                .Where(t => t.MangaChapter.Manga.TeamId == teamId && (
                    t.MyTaskExecutors.Any(te => te.Executor.IsDumb && te.Status != MyTaskStatus.Complete) || 
                    t.MyTaskExecutors.Any(te => te.ExecutorId == userId && te.Status != MyTaskStatus.Complete)
                ))
                .ToListAsync();
        }
            
        return await repository.GetQuery()
            .AsNoTracking()
            .Include(t => t.MyTaskExecutors)
            .ThenInclude(te => te.Executor)
            .Include(t => t.MangaChapter)
            .ThenInclude(mc => mc.Manga)
            .Where(t => 
                t.MangaChapter.Manga.TeamId == teamId && 
                t.MyTaskExecutors.Any(te => te.ExecutorId == userId && te.Status != MyTaskStatus.Complete)
                )
            .ToListAsync();
    }

    /// <summary>
    /// Passes the include flags through to the repository; the result is null when no task has this
    /// id.
    /// </summary>
    public Task<MyTask?> GetTask(long taskId, MyTaskInclude include)
    {
        return repository.GetById(taskId, include);
    }

    /// <summary>
    /// Throws NotFoundEntityException for an unknown chapter before anything is built.
    /// </summary>
    public async Task Create(long mangaChapterId)
    {
        var mangaChapter = await mangaChapterRepository.GetById(mangaChapterId);
            
        if (mangaChapter == null) throw new NotFoundEntityException("MangaChapter", mangaChapterId);

        var newTask = new MyTask()
        {
            Created = DateTime.UtcNow,
            MangaChapterId = mangaChapterId,
            History = new List<MyTaskHistory>(),
            MyTaskExecutors = new List<MyTaskExecutor>()
        };
            
        var executors = await mangaRepository.GetUsersForManga(mangaChapter.MangaId, UserRoleType.RawUploader);
            
        // A blank MyTaskExecutor stands as the old row, so the first stage entry's old value is
        // that row's default Stage. The executor entry is logged only when its default ExecutorId
        // differs from the uploader's id.
        await AddExecutor(newTask, new MyTaskExecutor(), executors.First(), MyTaskStage.WaitRaw);
            
        // The task, its first row and its history entries are all handed to the repository in this
        // one call.
        await repository.Create(newTask, true);
    }

    /// <summary>
    /// The detached read gives the row's current stage without tracking. The task is then loaded
    /// tracked, and all edits go through it. A missing row or task makes the call return without
    /// error.
    /// </summary>
    public async Task NextStage(long taskExecutorId, MyTaskStage newStage, bool saveChanges = true)
    {
        var taskExecutorDetached = await taskExecutorRepository.GetByIdDetached(taskExecutorId);

        if (taskExecutorDetached == null) return;

        var task = await repository.GetById(taskExecutorDetached.TaskId, MyTaskInclude.Executors | 
                                                                          MyTaskInclude.MangaChapter | 
                                                                          MyTaskInclude.History);

        if (task == null) return;
            
        // Allowed moves come from MyTaskRules for the row's current stage. A stage in neither list
        // throws AvailableStagesException, which carries both lists joined.
        var nextStages = MyTaskRules.GetNextStages(taskExecutorDetached.Stage);
        var prevStages = MyTaskRules.GetPrevStages(taskExecutorDetached.Stage);
        var isNextStage = nextStages.Contains(newStage);
        var isPrevStage = prevStages.Contains(newStage);

        if (!isNextStage && !isPrevStage)
        {
            var stages = nextStages.Concat(prevStages);

            throw new AvailableStagesException(stages, newStage);
        }

        var executorInTask = task.MyTaskExecutors.FirstOrDefault(e => e.Id == taskExecutorId);

        if (executorInTask == null)
        {
            return;
        }

        // A completed row moves again only to open a stage that has no rows yet, as WaitRaw does for
        // its second track; a repeated move returns quietly without saving.
        if (executorInTask.Status == MyTaskStatus.Complete && task.MyTaskExecutors.Any(e => e.Stage == newStage))
        {
            return;
        }
            
        // The caller's row is marked Complete whichever direction the move takes.
        executorInTask.Status = MyTaskStatus.Complete;
            
        // The role is used only in the forward branch, to find who gets rows in the new stage.
        var role = StageRoleConverter.GetRoleByStage(newStage);
            
        if (isNextStage)
        {
            // Pay is added for the row just completed, before any new rows are opened.
            await salaryService.AddSalaryToTask(executorInTask, task.MangaChapterId, task.MangaChapter.Manga.TeamId);
                
            var affectedStages = MyTaskRules.GetAffectedStages(newStage);

            // If any row in a stage that GetAffectedStages lists for newStage is still open, this
            // call only closes and pays the caller's row. A later call that finds none open adds
            // the new rows.
            if (!task.MyTaskExecutors.Any(e => affectedStages.Contains(e.Stage) && e.Status != MyTaskStatus.Complete))
            {
                var executors = await mangaRepository.GetUsersForManga(task.MangaChapter.MangaId, role);

                // Every user with the role gets a row. A user who already has a row in this stage
                // has it reopened to Wait rather than getting a duplicate.
                foreach (var executor in executors)
                {
                    var existTaskExecutor = task.MyTaskExecutors.FirstOrDefault(te => 
                        te.ExecutorId == executor.UserId && te.Stage == newStage);

                    if (existTaskExecutor == null)
                    {
                        // The detached caller row is passed as the old row, so history records the
                        // move from the caller's stage and user.
                        await AddExecutor(task, taskExecutorDetached, executor, newStage);    
                    }
                    else
                    {
                        await ChangeExistTaskExecutor(task, existTaskExecutor, taskExecutorDetached, newStage);    
                    }
                }
            
                // IsComplete and the completion time are set only when the Complete stage is
                // actually opened, which happens inside the no-open-affected-stages branch.
                if (newStage == MyTaskStage.Complete)
                {
                    task.IsComplete = true;
                    task.Completed = DateTime.UtcNow;
                }
            }
            
        }

        // This branch is separate from the forward one. A stage listed both as next and as
        // previous runs both branches.
        if (isPrevStage)
        {
            // The first row found at the earlier stage is reopened to Wait. If that stage never
            // had a row, NotFoundEntityException is thrown.
            var prevExecutor = task.MyTaskExecutors.FirstOrDefault(e => e.Stage == newStage);

            if (prevExecutor == null) throw new NotFoundEntityException("MyTaskExecutor", newStage, task.Id);
                
            await ChangeExistTaskExecutor(task, prevExecutor, taskExecutorDetached, newStage);
        }

        // Passing false lets a caller make several moves and save them once.
        if (saveChanges) await repository.Save();
    }

    /// <summary>
    /// Reopens an existing row to Wait and logs the stage move from currentExecutor's stage. When
    /// the row belongs to a different person, an executor entry is also added with both names.
    /// </summary>
    private async Task ChangeExistTaskExecutor(MyTask task, MyTaskExecutor existExecutor, MyTaskExecutor currentExecutor,
        MyTaskStage newStage)
    {
        existExecutor.Status = MyTaskStatus.Wait;
        
        var stageHistory = new MyTaskHistory()
        {
            TaskId = task.Id,
            ChangeKind = MyTaskHistoryChangeKind.Stage,
            DateTimeStamp = DateTime.UtcNow,
            NewValue = newStage.ToString(),
            OldValue = currentExecutor.Stage.ToString()
        };
                    
        task.History.Add(stageHistory);

        if (existExecutor.ExecutorId != currentExecutor.ExecutorId)
        {
            // Both ids are fetched in one call, and each name is then picked from the result by
            // id.
            var users = await userRepository.GetUsers(new[] { existExecutor.ExecutorId, currentExecutor.ExecutorId });
            var executorHistory = new MyTaskHistory()
            {
                TaskId = task.Id,
                ChangeKind = MyTaskHistoryChangeKind.Executor,
                DateTimeStamp = DateTime.UtcNow,
                NewValue = users.First(u => u.Id == existExecutor.ExecutorId).Name,
                OldValue = users.First(u => u.Id == currentExecutor.ExecutorId).Name
            };
                    
            task.History.Add(executorHistory);
        }
    }

    /// <summary>
    /// Only Wait and InWork can be set here. Complete is reached only through NextStage.
    /// </summary>
    public async Task ChangeTaskStatus(long taskId, long taskExecutorId, string executorId, MyTaskStatus newStatus)
    {
        MyTaskStatus[] accessNewStatuses = { MyTaskStatus.Wait, MyTaskStatus.InWork };

        if (!accessNewStatuses.Contains(newStatus))
        {
            throw new ArgumentException("Неверный статус!");
        }

        var task = await repository.GetById(taskId, MyTaskInclude.Executors | 
                                                    MyTaskInclude.MangaChapter | 
                                                    MyTaskInclude.History);
            
        if (task == null)
        {
            throw new NotFoundEntityException("MyTask", taskId);
        }
            
        // A team manager may change any row of the task. Any other user must own the row, and a
        // mismatch or a wrong row id throws AuthenticationException.
        var userIsManager = await userRepository.UserIsTeamManager(executorId, task.MangaChapter.Manga.TeamId);
            
        var executor = task.MyTaskExecutors.FirstOrDefault(e => 
            e.Id == taskExecutorId && (userIsManager || e.ExecutorId == executorId));

        if (executor == null)
        {
            throw new AuthenticationException("Данный пользователь не может перевести задачу \"В работу\"");
        }

        // The old status is read into history before the row is changed, so these steps must stay
        // in this order.
        var history = new MyTaskHistory()
        {
            TaskId = task.Id,
            ChangeKind = MyTaskHistoryChangeKind.Status,
            DateTimeStamp = DateTime.UtcNow,
            OldValue = executor.Status.ToString(),
            NewValue = newStatus.ToString()
        };
            
        task.History.Add(history);
            
        executor.Status = newStatus;
            
        await repository.Save();
    }

    /// <summary>
    /// Adds a new executor row in Wait and logs the stage change from oldTaskExecutor. When the
    /// person changes, the executor entry has a new name and an empty old value.
    /// </summary>
    private async Task AddExecutor(MyTask task, MyTaskExecutor oldTaskExecutor, MangaUser executor, MyTaskStage newStage)
    {
        var newTaskExecutor = new MyTaskExecutor()
        {
            TaskId = task.Id,
            Stage = newStage,
            Status = MyTaskStatus.Wait,
            ExecutorId = executor.UserId
        };

        var stageHistory = new MyTaskHistory()
        {
            TaskId = task.Id,
            ChangeKind = MyTaskHistoryChangeKind.Stage,
            DateTimeStamp = DateTime.UtcNow,
            NewValue = newTaskExecutor.Stage.ToString(),
            OldValue = oldTaskExecutor.Stage.ToString()
        };
                    
        task.History.Add(stageHistory);

        // A stage entry is always logged. The executor entry is added only when the new row's user
        // differs from the old row's.
        if (newTaskExecutor.ExecutorId != oldTaskExecutor.ExecutorId)
        {
            var users = await userRepository.GetUsers(new[] { newTaskExecutor.ExecutorId, oldTaskExecutor.ExecutorId });
            var executorHistory = new MyTaskHistory()
            {
                TaskId = task.Id,
                ChangeKind = MyTaskHistoryChangeKind.Executor,
                DateTimeStamp = DateTime.UtcNow,
                NewValue = users.First(u => u.Id == newTaskExecutor.ExecutorId).Name,
                OldValue = String.Empty
            };
                    
            task.History.Add(executorHistory);
        }
            
        // The row is added last, after its history entries, and starts in Wait like every row this
        // class opens.
        task.MyTaskExecutors.Add(newTaskExecutor);
    }
}
