/*
 * Manga data access: create, load, list per user, delete and check master rights. Create, Delete
 * and ClearParticipants take an optional save flag, false by default, beside a separate Save
 * method.
 */
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Repositories;

public interface IMangaRepository
{
    Task Create(TortaNix.Domain.Entities.Manga entity, bool save = false);

    Task<List<TortaNix.Domain.Entities.Manga>> GetForUser(string userId);

    Task<bool> UserIsMaster(string userId, long mangaId);

    Task Delete(TortaNix.Domain.Entities.Manga entity, bool save = false);

    Task<TortaNix.Domain.Entities.Manga> GetById(long id, GetMangaWith getMangaWith = GetMangaWith.None);
    Task Save();

    Task ClearParticipants(IEnumerable<MangaUser> mangaUsers, bool save = false);

    /// <summary>
    /// roles is a params collection, so callers can pass any number of UserRoleType values inline.
    /// </summary>
    Task<List<MangaUser>>
        GetUsersForManga(long mangaId, params IReadOnlyList<UserRoleType> roles);
}
