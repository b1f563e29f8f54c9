/*
 * Reads and updates manga records through Entity Framework Core, using the manga set from
 * CommonRepository plus direct sets for user accounts and manga–user participation rows. Queries
 * are built as IQueryable and run as the returned task executes. GetById adds eager loads chosen
 * by flags, while ClearParticipants only marks rows for deletion unless save is true.
 */
using Microsoft.EntityFrameworkCore;
using TortaNix.Database.Context;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Repositories;

namespace TortaNix.Database.Repositories;

public class MangaRepository : CommonRepository<Manga>, IMangaRepository
{
    private DbSet<UserAccount> _userAccounts;

    private DbSet<MangaUser> _mangaUsers;
    
    public MangaRepository(ApplicationDbContext context) : base(context)
    {
        _userAccounts = context.Set<UserAccount>();
        
        _mangaUsers = context.Set<MangaUser>();
    }

    public Task<List<Manga>> GetForUser(string userId)
    {
        // A manga counts as the user's when any team link of the manga's team names that user.
        return _dbSet.Where(c => c.Team.UserTeams.Any(ut => ut.UserId == userId)).ToListAsync();
    }

    public Task<bool> UserIsMaster(string userId, long mangaId)
    {
        // True only if the user holds the Master flag in a team that owns this manga; Master in
        // another team does not count.
        return _userAccounts.AnyAsync(c => c.Id == userId && c.UserTeams.Any(ut => ut.RoleType.HasFlag(UserRoleType.Master) && ut.Team.Mangas.Any(utm => utm.Id == mangaId)));
    }

    public Task<Manga?> GetById(long id, GetMangaWith getMangaWith = GetMangaWith.None)
    {
        var search = _dbSet.Where(e => e.Id == id);

        // Each flag adds its own eager load, so None returns the bare manga row and combined flags
        // load several graphs.
        if (getMangaWith.HasFlag(GetMangaWith.Users))
        {
            search = search.Include(m => m.Team)
                .ThenInclude(t => t.UserTeams)
                .ThenInclude(ut => ut.User);
        }

        if (getMangaWith.HasFlag(GetMangaWith.Chapters))
        {
            search = search.Include(m => m.MangaChapters);
        }

        if (getMangaWith.HasFlag(GetMangaWith.Participants))
        {
            search = search.Include(m => m.Participants).ThenInclude(mu => mu.Participant).ThenInclude(ua => ua.UserTeams);
        }
        
        return search.FirstOrDefaultAsync();
    }

    public Task ClearParticipants(IEnumerable<MangaUser> mangaUsers, bool save = false)
    {
        _mangaUsers.RemoveRange(mangaUsers);

        // With save false the removals stay pending until a later save on this context.
        return save ? Save() : Task.CompletedTask;
    }

    public Task<List<MangaUser>> GetUsersForManga(long mangaId, params IReadOnlyList<UserRoleType> roles)
    {
        // A row matches when its Role contains any requested flag; an empty roles list matches
        // nothing.
        return _mangaUsers.Where(c => c.MangaId == mangaId && roles.Any(r => c.Role.HasFlag(r))).ToListAsync();
    }
}
