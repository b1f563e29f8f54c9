// Plays the caller of the library: registers both layers over a fresh SQLite file, sets up a team,
// a manga and a chapter, creates the chapter's task, moves it one stage forward and prints it.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TortaNix.Database;
using TortaNix.Database.Context;
using TortaNix.Domain;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Entities.MyTask;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Services;

var file = Path.Combine(AppContext.BaseDirectory, "example.db");
// Starts from an empty file on each run; EnsureCreated only builds the schema when the database
// does not exist yet.
File.Delete(file);
var configuration = new ConfigurationBuilder()
    .AddInMemoryCollection(new Dictionary<string, string?> { ["ConnectionStrings:DefaultConnection"] = $"Data Source={file}" })
    .Build();
using var provider = new ServiceCollection().AddDomain(configuration).AddDatabase(configuration).BuildServiceProvider();
using var scope = provider.CreateScope();
var services = scope.ServiceProvider;
var context = services.GetRequiredService<ApplicationDbContext>();
context.Database.EnsureCreated();

// The sign-in side adds the team, its master and one account for each stage role.
UserRoleType[] roles =
[
    UserRoleType.RawUploader, UserRoleType.Skeil, UserRoleType.Translator, UserRoleType.Editor, UserRoleType.Cleaner,
    UserRoleType.CleanMaster, UserRoleType.Taiper, UserRoleType.QC, UserRoleType.Pourer
];
var team = new Team { Name = "Example team" };
context.Add(team);
// Each account uses the role name as its Id, user name and display name, so "Master" and
// role.ToString() below refer to these rows.
context.AddRange(roles.Append(UserRoleType.Master)
    .Select(role => new UserAccount { Id = role.ToString(), UserName = role.ToString(), Name = role.ToString() }));
// Saved first so that team.Id holds the generated key before it is used for linking.
await context.SaveChangesAsync();

var userService = services.GetRequiredService<IUserService>();
foreach (var role in roles)
    await userService.LinkTeam(role.ToString(), team.Id, role, [new UserTeamSalary { Role = role, Salary = 100 }]);
await userService.LinkTeam("Master", team.Id, UserRoleType.Master, []);
// Saved here so the master membership is stored before Create checks it.
await services.GetRequiredService<IUnitOfWork>().SaveChanges();

var mangaService = services.GetRequiredService<IMangaService>();
var manga = new Manga { Name = "Example manga", TeamId = team.Id };
await mangaService.Create("Master", manga);
// One participant for each of the nine stage roles gives exactly the AllWithoutMaster union that
// LinkParticipants requires; Master is left out.
await mangaService.LinkParticipants("Master", manga.Id,
    roles.Select(role => new MangaUser { UserId = role.ToString(), Role = role }).ToList());

var chapterService = services.GetRequiredService<IMangaChapterService>();
var chapter = new MangaChapter
{
    Name = "Chapter 1", Number = 1, MangaId = manga.Id,
    Coefficients = [new MangaChapterCoefficient { Stage = MyTaskStage.WaitRaw, Coefficient = 1.5m }]
};
await chapterService.Save(chapter);

var taskService = services.GetRequiredService<IMyTaskService>();
await taskService.Create(chapter.Id);
// The task id is read back through the chapter.
var taskId = (await chapterService.GetById(chapter.Id, MangaChapterInclude.Task)).Task!.Id;
// A new task has a single executor row, at WaitRaw.
var rawRow = (await taskService.GetTask(taskId, MyTaskInclude.Executors)).MyTaskExecutors.Single();
// NextStage takes the executor row id, not the task id.
await taskService.NextStage(rawRow.Id, MyTaskStage.Translating);

var task = await taskService.GetTask(taskId, MyTaskInclude.Executors | MyTaskInclude.History);
Console.WriteLine($"Task {task.Id} of {chapter.Name} ({manga.Name})");
foreach (var row in task.MyTaskExecutors.OrderBy(e => e.Id))
    Console.WriteLine($"  {row.Stage}: {row.ExecutorId}, {row.Status}, pay {row.Salary?.ToString() ?? "none"}");
Console.WriteLine("History:");
foreach (var entry in task.History.OrderBy(h => h.Id))
    Console.WriteLine($"  {entry.ChangeKind}: {entry.OldValue} -> {entry.NewValue}");
