/*
 * Drives the task service through its stage graph, status changes, task listing and pay. Each test
 * instance owns a fresh TestDatabase, which is deleted through IDisposable. CreateTask must run
 * first: it builds the team, manga, chapter and task, and stores the team and task ids that every
 * helper reads. Each helper opens its own scope, so every read sees only saved state. Move names
 * the stage being left, because rows are looked up by their stage.
 */
using System.Security.Authentication;
using Microsoft.Extensions.DependencyInjection;
using TortaNix.Database.Context;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Entities.MyTask;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Exceptions;
using TortaNix.Domain.Services;
using Xunit;

namespace TortaNix.Tests;

public class MyTaskServiceTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own database file, and
    /// Dispose removes it.
    /// </summary>
    private readonly TestDatabase _database = new();
    private long _teamId, _taskId;

    /// <summary>
    /// A manga of a team with a member for each stage role and a team manager, a chapter that pays
    /// Translating at 1.5, and the chapter's task.
    /// </summary>
    private async Task CreateTask(params UserTeamSalary[] salaries)
    {
        (_teamId, var mangaId) = await _database.AddManga(salaries, ("manager", UserRoleType.TeamManager, []));
        // The 1.5 Translating coefficient is what the salary test multiplies: a rate of 102 gives
        // 153.
        var chapter = new MangaChapter
        {
            Name = "One", Number = 1, MangaId = mangaId,
            Coefficients = [new MangaChapterCoefficient { Stage = MyTaskStage.Translating, Coefficient = 1.5m }]
        };
        await Service<IMangaChapterService>(service => service.Save(chapter));
        await Service<IMyTaskService>(service => service.Create(chapter.Id));
        // Create is given only the chapter id, so the task id is read back through the chapter
        // loaded with its Task.
        _taskId = (await Service<IMangaChapterService, MangaChapter>(service =>
            service.GetById(chapter.Id, MangaChapterInclude.Task))).Task!.Id;
    }

    /// <summary>
    /// A new scope for each call means no tracked entity carries over from one helper call to the
    /// next.
    /// </summary>
    private Task Service<TService>(Func<TService, Task> action) where TService : notnull =>
        _database.Run(services => action(services.GetRequiredService<TService>()));

    private Task<T> Service<TService, T>(Func<TService, Task<T>> action) where TService : notnull =>
        _database.Run(services => action(services.GetRequiredService<TService>()));

    private Task<MyTask> GetTask(MyTaskInclude include = MyTaskInclude.Executors | MyTaskInclude.History) =>
        Service<IMyTaskService, MyTask>(service => service.GetTask(_taskId, include));

    /// <summary>
    /// At most one row is expected per stage; the result is null while a stage has not been
    /// reached, and Single would throw on a duplicate.
    /// </summary>
    private async Task<MyTaskExecutor?> Row(MyTaskStage stage) =>
        (await GetTask()).MyTaskExecutors.SingleOrDefault(e => e.Stage == stage);

    /// <summary>
    /// A row for the from stage must exist; otherwise reading Id from the null row throws
    /// NullReferenceException.
    /// </summary>
    private async Task Move(MyTaskStage from, MyTaskStage to)
    {
        var rowId = (await Row(from))!.Id;
        await Service<IMyTaskService>(service => service.NextStage(rowId, to));
    }

    /// <summary>
    /// Tasks are listed per user within the team that CreateTask stored.
    /// </summary>
    private Task<List<MyTask>> MyTasks(string userId) =>
        Service<IMyTaskService, List<MyTask>>(service => service.GetMyTasks(userId, _teamId));

    public void Dispose() => _database.Dispose();

    [Fact]
    public async Task Create_StartsAtWaitRawWithTheRawUploader()
    {
        await CreateTask();

        var task = await GetTask(MyTaskInclude.Executors | MyTaskInclude.History | MyTaskInclude.MangaChapter);
        var row = Assert.Single(task.MyTaskExecutors);
        // A new task starts with one row: WaitRaw, assigned to the RawUploader account, in Wait.
        Assert.Equal((MyTaskStage.WaitRaw, "RawUploader", MyTaskStatus.Wait), (row.Stage, row.ExecutorId, row.Status));
        Assert.Contains((MyTaskHistoryChangeKind.Stage, "WaitRaw"), task.History.Select(h => (h.ChangeKind, h.NewValue)));
        Assert.Contains((MyTaskHistoryChangeKind.Executor, "RawUploader"), task.History.Select(h => (h.ChangeKind, h.NewValue)));
        Assert.Equal("Manga", task.MangaChapter!.Manga.Name);
        Assert.False(task.IsComplete);

        // A chapter id that does not exist is expected to be rejected.
        await Assert.ThrowsAsync<NotFoundEntityException>(() => Service<IMyTaskService>(service => service.Create(999)));
    }

    [Fact]
    public async Task GetMyTasks_ShowsOpenRows_AndDumbExecutorsToTheManager()
    {
        await CreateTask();

        Assert.Equal(_taskId, Assert.Single(await MyTasks("RawUploader")).Id);
        Assert.Empty(await MyTasks("QC"));
        // The manager sees no task while the open row's executor is an ordinary account.
        Assert.Empty(await MyTasks("manager"));

        await _database.Run(async services =>
        {
            var context = services.GetRequiredService<ApplicationDbContext>();
            (await context.Set<UserAccount>().FindAsync("RawUploader"))!.IsDumb = true;
            await context.SaveChangesAsync();
        });
        // Once the WaitRaw executor is flagged IsDumb, the manager is expected to see that task.
        Assert.Equal(_taskId, Assert.Single(await MyTasks("manager")).Id);
    }

    [Fact]
    public async Task ChangeTaskStatus_AllowsTheExecutorAndTheManagerOnly()
    {
        await CreateTask();
        var rowId = (await Row(MyTaskStage.WaitRaw))!.Id;
        Task Change(string userId, MyTaskStatus status) =>
            Service<IMyTaskService>(service => service.ChangeTaskStatus(_taskId, rowId, userId, status));

        await Change("RawUploader", MyTaskStatus.InWork);
        var task = await GetTask();
        Assert.Equal(MyTaskStatus.InWork, task.MyTaskExecutors.Single().Status);
        var history = Assert.Single(task.History, h => h.ChangeKind == MyTaskHistoryChangeKind.Status);
        Assert.Equal(("Wait", "InWork"), (history.OldValue, history.NewValue));

        // The manager may change the status even though the manager is not the row's executor.
        await Change("manager", MyTaskStatus.Wait);
        Assert.Equal(MyTaskStatus.Wait, (await Row(MyTaskStage.WaitRaw))!.Status);

        // QC is a team member but neither the row's executor nor the manager.
        await Assert.ThrowsAsync<AuthenticationException>(() => Change("QC", MyTaskStatus.InWork));
        // Complete cannot be set through a status change, even by the executor; rows reach
        // Complete through NextStage.
        await Assert.ThrowsAsync<ArgumentException>(() => Change("RawUploader", MyTaskStatus.Complete));
    }

    [Fact]
    public async Task NextStage_RunsBothTracksThroughTypingToComplete()
    {
        await CreateTask();
        // WaitRaw cannot jump to QC; the exception message is expected to name the allowed next
        // stages, Upscale and Translating.
        var error = await Assert.ThrowsAsync<AvailableStagesException>(() => Move(MyTaskStage.WaitRaw, MyTaskStage.QC));
        Assert.Contains("Upscale", error.Message);
        Assert.Contains("Translating", error.Message);

        await Move(MyTaskStage.WaitRaw, MyTaskStage.Upscale);
        // The second move also starts from the WaitRaw row, so WaitRaw forks into an Upscale track
        // and a Translating track.
        await Move(MyTaskStage.WaitRaw, MyTaskStage.Translating);
        Assert.Equal(MyTaskStatus.Complete, (await Row(MyTaskStage.WaitRaw))!.Status);
        Assert.Equal("Skeil", (await Row(MyTaskStage.Upscale))!.ExecutorId);
        var historyCount = (await GetTask()).History.Count;
        // Repeating a move to a stage that already has a row adds no history entry.
        await Move(MyTaskStage.WaitRaw, MyTaskStage.Upscale);
        Assert.Equal(historyCount, (await GetTask()).History.Count);

        await Move(MyTaskStage.Translating, MyTaskStage.Editing);
        // Editing can send work back: the Translating row reopens in Wait, while the Editing row
        // is Complete.
        await Move(MyTaskStage.Editing, MyTaskStage.Translating);
        Assert.Equal(MyTaskStatus.Wait, (await Row(MyTaskStage.Translating))!.Status);
        Assert.Equal(MyTaskStatus.Complete, (await Row(MyTaskStage.Editing))!.Status);

        await Move(MyTaskStage.Translating, MyTaskStage.Editing);
        await Move(MyTaskStage.Editing, MyTaskStage.Typing);
        // Typing has not started yet, because the cleaning track has not reached it.
        Assert.Null(await Row(MyTaskStage.Typing));

        await Move(MyTaskStage.Upscale, MyTaskStage.Cleaning);
        await Move(MyTaskStage.Cleaning, MyTaskStage.CleaningExamination);
        await Move(MyTaskStage.CleaningExamination, MyTaskStage.Typing);
        // The Typing row appears, with Taiper as executor, once CleaningExamination also moves to
        // Typing; both tracks join there.
        Assert.Equal("Taiper", (await Row(MyTaskStage.Typing))!.ExecutorId);

        await Move(MyTaskStage.Typing, MyTaskStage.QC);
        await Move(MyTaskStage.QC, MyTaskStage.WaitPourer);
        // The task stays open at WaitPourer and completes only on the move from WaitPourer to
        // Complete.
        Assert.False((await GetTask()).IsComplete);
        await Move(MyTaskStage.WaitPourer, MyTaskStage.Complete);
        var task = await GetTask();
        Assert.True(task.IsComplete);
        Assert.All(task.MyTaskExecutors, e => Assert.Equal(MyTaskStatus.Complete, e.Status));
    }

    [Fact]
    public async Task NextStage_WithoutSave_IsStoredByTheUnitOfWork()
    {
        await CreateTask();
        var rowId = (await Row(MyTaskStage.WaitRaw))!.Id;

        await _database.Run(async services =>
        {
            // Passing false leaves the move unsaved; Row reads in another scope, so it does not
            // see the Upscale row yet.
            await services.GetRequiredService<IMyTaskService>().NextStage(rowId, MyTaskStage.Upscale, false);
            Assert.Null(await Row(MyTaskStage.Upscale));

            // Saving through this scope's unit of work stores the pending move, after which
            // WaitRaw is Complete and Upscale waits.
            await services.GetRequiredService<IUnitOfWork>().SaveChanges();
            Assert.Equal(MyTaskStatus.Complete, (await Row(MyTaskStage.WaitRaw))!.Status);
            Assert.Equal(MyTaskStatus.Wait, (await Row(MyTaskStage.Upscale))!.Status);
        });
    }

    [Fact]
    public async Task Salary_IsRateTimesCoefficient_AndIsPaidOnce()
    {
        // Only Translator and Skeil get rates; every other stage member has none.
        await CreateTask(
            new UserTeamSalary { Role = UserRoleType.Translator, Salary = 102 },
            new UserTeamSalary { Role = UserRoleType.Skeil, Salary = 50 });
        await Move(MyTaskStage.WaitRaw, MyTaskStage.Upscale);
        await Move(MyTaskStage.WaitRaw, MyTaskStage.Translating);
        await Move(MyTaskStage.Upscale, MyTaskStage.Cleaning);
        await Move(MyTaskStage.Translating, MyTaskStage.Editing);

        // RawUploader has no rate, so the WaitRaw row carries no salary.
        Assert.Null((await Row(MyTaskStage.WaitRaw))!.Salary);
        var upscale = (await Row(MyTaskStage.Upscale))!;
        // The chapter has no Upscale coefficient, and the Skeil row pays the plain rate of 50.
        Assert.Equal(50, upscale.Salary);
        var unpaid = Assert.Single(await Service<ISalaryService, List<MyTaskExecutor>>(service =>
            service.GetSalaryForUser("Translator")));
        // The Translator rate of 102 times the chapter's 1.5 Translating coefficient gives 153.
        Assert.Equal(153, unpaid.Salary);
        Assert.Equal("Manga", unpaid.Task.MangaChapter!.Manga.Name);

        await _database.Run(async services =>
        {
            // The Skeil row's id is passed with the Translator's; only the Translator's own row is
            // expected to be paid, and the Skeil row stays unpaid.
            await services.GetRequiredService<ISalaryService>().PaySalaryForParticipant("Translator", [unpaid.Id, upscale.Id]);
            await services.GetRequiredService<IUnitOfWork>().SaveChanges();
        });

        var history = Assert.Single(await Service<ISalaryService, List<UserSalaryHistory>>(service =>
            service.GetSalaryHistoryForUser("Translator")));
        // The history entry sums only the one paid row: 153.
        Assert.Equal(153, history.Amount);
        Assert.Equal(unpaid.Id, Assert.Single(history.Tasks!).Id);
        Assert.Empty(await Service<ISalaryService, List<MyTaskExecutor>>(service => service.GetSalaryForUser("Translator")));
        Assert.Single(await Service<ISalaryService, List<MyTaskExecutor>>(service => service.GetSalaryForUser("Skeil")));
    }
}
