/*
 * Checks the chapter service end to end against a temporary SQLite database. It saves two
 * chapters, then saves again under an existing id to change one chapter's name, number and
 * coefficients. It then lists, reads back and deletes chapters, and expects
 * NotFoundEntityException for an id no chapter has. Each step runs in its own scope through
 * database.Run, so every read sees only what an earlier scope stored.
 */
using Microsoft.Extensions.DependencyInjection;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Exceptions;
using TortaNix.Domain.Services;
using Xunit;

namespace TortaNix.Tests;

public class MangaChapterServiceTests
{
    [Fact]
    public async Task Chapters_AreSavedUpdatedListedAndDeleted()
    {
        using var database = new TestDatabase();
        // No salaries are needed here, and only the manga id is kept from the team and manga that
        // AddManga builds.
        var (_, mangaId) = await database.AddManga([]);
        var first = new MangaChapter
        {
            Name = "One", Number = 1, MangaId = mangaId,
            Coefficients = [new MangaChapterCoefficient { Stage = MyTaskStage.Translating, Coefficient = 1.5m }]
        };
        var second = new MangaChapter { Name = "Two", Number = 2, MangaId = mangaId };
        await database.Run(async services =>
        {
            var chapterService = services.GetRequiredService<IMangaChapterService>();
            await chapterService.Save(first);
            await chapterService.Save(second);
        });

        // Saving a chapter whose Id is already set updates that chapter, and its coefficient list
        // is given anew with a single Editing entry.
        await database.Run(services => services.GetRequiredService<IMangaChapterService>().Save(new MangaChapter
        {
            Id = first.Id, Name = "One and a half", Number = 2.5f, MangaId = mangaId,
            Coefficients = [new MangaChapterCoefficient { Stage = MyTaskStage.Editing, Coefficient = 2 }]
        }));

        await database.Run(async services =>
        {
            var chapterService = services.GetRequiredService<IMangaChapterService>();
            var chapters = await chapterService.GetChapters(mangaId, MangaChapterInclude.Coefficients);
            // The expected order puts the renumbered first chapter (2.5) before the second (2), so
            // the list is not expected in ascending Number.
            Assert.Equal([2.5f, 2f], chapters.Select(c => c.Number));

            var updated = await chapterService.GetById(first.Id, MangaChapterInclude.Coefficients);
            Assert.Equal("One and a half", updated.Name);
            var coefficient = Assert.Single(updated.Coefficients);
            // Only the Editing coefficient is left, so the saved list replaced the earlier
            // Translating coefficient rather than adding to it.
            Assert.Equal((MyTaskStage.Editing, 2m), (coefficient.Stage, coefficient.Coefficient));

            await chapterService.Delete(second.Id);
            // Id 999 belongs to no chapter in the fresh database; both Delete and Save with that
            // id are expected to throw instead of doing nothing or inserting.
            await Assert.ThrowsAsync<NotFoundEntityException>(() => chapterService.Delete(999));
            await Assert.ThrowsAsync<NotFoundEntityException>(() =>
                chapterService.Save(new MangaChapter { Id = 999, Name = "Missing", MangaId = mangaId, Coefficients = [] }));
        });

        var manga = await database.Run(services =>
            services.GetRequiredService<IMangaService>().Get(mangaId, GetMangaWith.Chapters));
        // Once the second chapter is deleted, the manga loaded with its chapters holds only the
        // first one.
        Assert.Equal(first.Id, Assert.Single(manga.MangaChapters!).Id);
    }
}
