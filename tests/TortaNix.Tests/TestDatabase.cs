using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TortaNix.Database;
using TortaNix.Database.Context;
using TortaNix.Domain;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Services;

namespace TortaNix.Tests;

/// <summary>
/// Both layers joined as a caller joins them, over a temporary SQLite file made by EnsureCreated.
/// </summary>
public sealed class TestDatabase : IDisposable
{
    public string FilePath { get; } = Path.Combine(Path.GetTempPath(), $"tortanix-{Guid.NewGuid():N}.db");
    private readonly ServiceProvider _provider;

    public TestDatabase()
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["ConnectionStrings:DefaultConnection"] = $"Data Source={FilePath}"
            })
            .Build();
        _provider = new ServiceCollection().AddDomain(configuration).AddDatabase(configuration).BuildServiceProvider();
        Run(services => services.GetRequiredService<ApplicationDbContext>().Database.EnsureCreated());
    }

    /// <summary>
    /// Runs in a new scope, as one request of the caller would.
    /// </summary>
    public async Task<T> Run<T>(Func<IServiceProvider, Task<T>> action)
    {
        using var scope = _provider.CreateScope();
        return await action(scope.ServiceProvider);
    }

    public Task Run(Func<IServiceProvider, Task> action) => Run(async services =>
    {
        await action(services);
        return true;
    });

    public void Run(Action<IServiceProvider> action)
    {
        using var scope = _provider.CreateScope();
        action(scope.ServiceProvider);
    }

    /// <summary>
    /// Adds a team and its accounts through the context, as the sign-in side would, then links each
    /// account with its role and pay through IUserService.
    /// </summary>
    public async Task<long> AddTeam(params (string Id, UserRoleType Role, UserTeamSalary[] Salaries)[] members)
    {
        var team = new Team { Name = "Team" };
        await Run(async services =>
        {
            var context = services.GetRequiredService<ApplicationDbContext>();
            context.Set<Team>().Add(team);
            foreach (var member in members)
                if (await context.Set<UserAccount>().FindAsync(member.Id) == null)
                    context.Set<UserAccount>().Add(new UserAccount { Id = member.Id, UserName = member.Id, Name = member.Id });
            await context.SaveChangesAsync();

            var userService = services.GetRequiredService<IUserService>();
            foreach (var member in members)
                await userService.LinkTeam(member.Id, team.Id, member.Role, member.Salaries);
            await services.GetRequiredService<IUnitOfWork>().SaveChanges();
        });
        return team.Id;
    }

    public static readonly UserRoleType[] StageRoles =
    [
        UserRoleType.RawUploader, UserRoleType.Skeil, UserRoleType.Translator, UserRoleType.Editor, UserRoleType.Cleaner,
        UserRoleType.CleanMaster, UserRoleType.Taiper, UserRoleType.QC, UserRoleType.Pourer
    ];

    /// <summary>
    /// One participant for each role of AllWithoutMaster; each account's id is its role's name.
    /// </summary>
    public static List<MangaUser> Participants() =>
        StageRoles.Select(role => new MangaUser { UserId = role.ToString(), Role = role }).ToList();

    /// <summary>
    /// Adds a team of one member for each stage role, paid the given salaries of their role, its
    /// master and the extra members; then a manga of that team with the stage members as its
    /// participants.
    /// </summary>
    public async Task<(long TeamId, long MangaId)> AddManga(UserTeamSalary[] salaries,
        params (string Id, UserRoleType Role, UserTeamSalary[] Salaries)[] extraMembers)
    {
        var teamId = await AddTeam(StageRoles
            .Select(role => (role.ToString(), role, salaries.Where(s => s.Role == role).ToArray()))
            .Append(("Master", UserRoleType.Master, [])).Concat(extraMembers).ToArray());
        var manga = new Manga { Name = "Manga", TeamId = teamId };
        await Run(async services =>
        {
            var mangaService = services.GetRequiredService<IMangaService>();
            await mangaService.Create("Master", manga);
            await mangaService.LinkParticipants("Master", manga.Id, Participants());
        });
        return (teamId, manga.Id);
    }

    public void Dispose()
    {
        _provider.Dispose();
        SqliteConnection.ClearAllPools();
        File.Delete(FilePath);
    }
}
