/*
 * Tests the manga service's team-based access and participant linking. The first test uses two
 * teams, each with one Master account. Only the member of the owning team is expected to list,
 * rename, delete or create its manga; the other account gets AuthenticationException, and unknown
 * ids give NotFoundEntityException. The second test checks that LinkParticipants replaces the
 * stored set, refuses a non-master, and rejects a list lacking one stage role without changing
 * what is stored.
 */
using System.Security.Authentication;
using Microsoft.Extensions.DependencyInjection;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Exceptions;
using TortaNix.Domain.Services;
using Xunit;

namespace TortaNix.Tests;

public class MangaServiceTests
{
    [Fact]
    public async Task Manga_IsSeenByTeamMembers_RenamedAndDeleted()
    {
        using var database = new TestDatabase();
        var teamId = await database.AddTeam(("member", UserRoleType.Master, []));
        // The second team only makes "stranger" exist as a Master of a different team, so its id
        // is discarded.
        await database.AddTeam(("stranger", UserRoleType.Master, []));
        var first = new Manga { Name = "First", TeamId = teamId };
        await database.Run(async services =>
        {
            var mangaService = services.GetRequiredService<IMangaService>();
            await mangaService.Create("member", first);
            await mangaService.Create("member", new Manga { Name = "Second", TeamId = teamId });
        });

        await database.Run(async services =>
        {
            var mangaService = services.GetRequiredService<IMangaService>();
            // The names are sorted before comparing, so the order GetForUser returns is not part
            // of the check.
            Assert.Equal(["First", "Second"], (await mangaService.GetForUser("member")).Select(m => m.Name).Order());
            Assert.Empty(await mangaService.GetForUser("stranger"));

            // Only Id and Name are given; the stored manga is found by Id and renamed.
            await mangaService.Update("member", new Manga { Id = first.Id, Name = "Renamed" });
            await Assert.ThrowsAsync<NotFoundEntityException>(() =>
                mangaService.Update("member", new Manga { Id = 999, Name = "Missing" }));
            await Assert.ThrowsAsync<NotFoundEntityException>(() => mangaService.Delete("member", 999));
            // The stranger holds the Master role too, so the refusal rests on not belonging to the
            // manga's team and not on the role alone.
            await Assert.ThrowsAsync<AuthenticationException>(() =>
                mangaService.Update("stranger", new Manga { Id = first.Id, Name = "Taken" }));
            await Assert.ThrowsAsync<AuthenticationException>(() => mangaService.Delete("stranger", first.Id));
            await Assert.ThrowsAsync<AuthenticationException>(() =>
                mangaService.Create("stranger", new Manga { Name = "Foreign", TeamId = teamId }));
        });

        await database.Run(async services =>
        {
            var mangaService = services.GetRequiredService<IMangaService>();
            var manga = await mangaService.Get(first.Id, GetMangaWith.Users);
            Assert.Equal("Renamed", manga.Name);
            // GetMangaWith.Users loads the team with its memberships and their users; only
            // "member" belongs to this team.
            Assert.Equal("member", Assert.Single(manga.Team!.UserTeams!).User!.Id);

            await mangaService.Delete("member", first.Id);
            // For a deleted manga, Get is expected to return null, whereas Update and Delete on a
            // missing id throw.
            Assert.Null(await mangaService.Get(first.Id, GetMangaWith.None));
        });
    }

    [Fact]
    public async Task LinkParticipants_ReplacesTheSet_AndRejectsOneMissingRole()
    {
        using var database = new TestDatabase();
        var (_, mangaId) = await database.AddManga([]);

        Task<Manga> Get() => database.Run(services =>
            services.GetRequiredService<IMangaService>().Get(mangaId, GetMangaWith.Participants));

        var stored = await Get();
        // Aggregate ORs the Role of each participant, starting from no flags. Together with the
        // count of nine, this checks the set that AddManga linked.
        Assert.Equal(UserRoleType.AllWithoutMaster, stored.Participants!.Aggregate((UserRoleType)0, (r, p) => r | p.Role));
        Assert.Equal(9, stored.Participants!.Count);

        // Linking the same nine participants again keeps the count at nine, so the call replaces
        // the set rather than appending to it.
        await database.Run(services => services.GetRequiredService<IMangaService>()
            .LinkParticipants("Master", mangaId, TestDatabase.Participants()));
        Assert.Equal(9, (await Get()).Participants!.Count);
        // RawUploader is a team member without the Master role, and is expected to be refused.
        await Assert.ThrowsAsync<AuthenticationException>(() => database.Run(services => services
            .GetRequiredService<IMangaService>().LinkParticipants("RawUploader", mangaId, TestDatabase.Participants())));

        // SkipLast drops the Pourer participant, the last entry of StageRoles.
        var withoutPourer = TestDatabase.Participants().SkipLast(1).ToList();
        await Assert.ThrowsAsync<ArgumentException>(() => database.Run(services =>
            services.GetRequiredService<IMangaService>().LinkParticipants("Master", mangaId, withoutPourer)));
        // The rejected call left the stored nine participants as they were.
        Assert.Equal(9, (await Get()).Participants!.Count);
    }
}
