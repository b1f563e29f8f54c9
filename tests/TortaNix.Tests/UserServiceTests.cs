/*
 * Checks the service wiring and the user side of team membership. It expects every listed service
 * and repository interface to resolve, and LinkTeam to store a role and pay for each team. It also
 * expects manager checks to hold per team, and executor lookup to pick the manga participant of
 * that team whose role covers the stage. Each test builds and disposes its own TestDatabase.
 */
using Microsoft.Extensions.DependencyInjection;
using TortaNix.Database.Context;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Repositories;
using TortaNix.Domain.Services;
using Xunit;

namespace TortaNix.Tests;

public class UserServiceTests
{
    [Fact]
    public void Wiring_ResolvesEveryServiceAndRepository()
    {
        using var database = new TestDatabase();
        // The TestDatabase constructor has already run EnsureCreated, which creates the file.
        Assert.True(File.Exists(database.FilePath));
        // The synchronous Run overload is used because resolving services needs no awaiting.
        database.Run(services =>
        {
            Type[] types =
            [
                typeof(IMangaService), typeof(IMyTaskService), typeof(IExecutorService), typeof(IUserService),
                typeof(IMangaChapterService), typeof(ISalaryService), typeof(IUnitOfWork), typeof(IMangaRepository),
                typeof(IMyTaskRepository), typeof(IUserRepository), typeof(IUserTeamRepository),
                typeof(IRepository<MangaChapter>)
            ];
            // GetRequiredService throws when a type has no registration, so a missing one fails
            // the test there.
            foreach (var type in types)
                Assert.NotNull(services.GetRequiredService(type));
        });
    }

    [Fact]
    public async Task LinkTeam_StoresMembershipWithSalaries()
    {
        using var database = new TestDatabase();
        // Roles are combined as flags: the manager holds both TeamManager and Master.
        var teamId = await database.AddTeam(
            ("manager", UserRoleType.TeamManager | UserRoleType.Master, []),
            ("translator", UserRoleType.Translator, [new UserTeamSalary { Role = UserRoleType.Translator, Salary = 100 }]));

        await database.Run(async services =>
        {
            var userService = services.GetRequiredService<IUserService>();

            var members = await userService.GetForTeam(teamId);
            // The ids are sorted before comparing, so the member order is not checked.
            Assert.Equal(["manager", "translator"], members.Select(u => u.Id).Order());

            var translator = await userService.GetUser("translator", GetUserWith.Team | GetUserWith.Salary);
            var membership = Assert.Single(translator!.UserTeams!);
            Assert.Equal("Team", membership.Team.Name);
            Assert.Equal(100, Assert.Single(membership.Salaries!).Salary);

            Assert.True(await userService.UserIsTeamManager("manager", teamId));
            Assert.False(await userService.UserIsTeamManager("translator", teamId));
            // Only one team exists in this database, so teamId + 1 names no team, and the check is
            // expected to fail.
            Assert.False(await userService.UserIsTeamManager("manager", teamId + 1));
        });
    }

    [Fact]
    public async Task GetExecutorForStage_FindsTheMangaParticipantWithTheStageRole()
    {
        using var database = new TestDatabase();
        var teamId = await database.AddTeam(
            ("raw", UserRoleType.RawUploader, []), ("translator", UserRoleType.Translator, []),
            ("master", UserRoleType.Master, []));
        // The outsider belongs only to a second team.
        await database.AddTeam(("outsider", UserRoleType.Translator, []));

        await database.Run(async services =>
        {
            var manga = new Manga { Name = "Manga", TeamId = teamId };
            await services.GetRequiredService<IMangaService>().Create("master", manga);
            var context = services.GetRequiredService<ApplicationDbContext>();
            // Participants are added straight through the context. The raw account holds
            // RawUploader and Skeil together, and the outsider is an Editor from another team.
            context.Set<MangaUser>().AddRange(
                new MangaUser { MangaId = manga.Id, UserId = "raw", Role = UserRoleType.RawUploader | UserRoleType.Skeil },
                new MangaUser { MangaId = manga.Id, UserId = "outsider", Role = UserRoleType.Editor });
            await context.SaveChangesAsync();

            var executorService = services.GetRequiredService<IExecutorService>();
            // Upscale is found through the Skeil flag that the raw account holds alongside
            // RawUploader.
            Assert.Equal("raw", (await executorService.GetExecutorForStage(manga.Id, teamId, MyTaskStage.Upscale))?.Id);
            // The translator is in the team but not a participant of the manga, so nobody is
            // found.
            Assert.Null(await executorService.GetExecutorForStage(manga.Id, teamId, MyTaskStage.Translating));
            // The outsider is an Editor participant but not a member of this team, and is not
            // returned.
            Assert.Null(await executorService.GetExecutorForStage(manga.Id, teamId, MyTaskStage.Editing));
        });
    }
}
