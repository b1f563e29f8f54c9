/*
 * Manga operations; five of the six calls take the acting userId, while Get loads by id with
 * GetMangaWith flags. LinkParticipants attaches MangaUser rows to a manga.
 */
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Services;

public interface IMangaService
{
    Task Create(string userId, TortaNix.Domain.Entities.Manga manga);

    Task Update(string userId, TortaNix.Domain.Entities.Manga manga);

    Task<List<TortaNix.Domain.Entities.Manga>> GetForUser(string userId);

    Task Delete(string userId, long id);

    Task<TortaNix.Domain.Entities.Manga> Get(long mangaId, GetMangaWith getMangaWith);

    Task LinkParticipants(string userId, long mangaId, List<MangaUser> users);
}
