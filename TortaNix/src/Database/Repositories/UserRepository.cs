/*
 * Reads user accounts through Entity Framework Core and answers role questions about them. GetUser
 * loads a user with optional team and salary graphs chosen by flags, and UserIsTeamManager relies
 * on it to load team links before checking the TeamManager flag. GetUserForStage turns a task
 * stage into a role and looks for a team member whose manga participation carries it.
 */
using Microsoft.EntityFrameworkCore;
using TortaNix.Database.Context;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Helpers;
using TortaNix.Domain.Repositories;

namespace TortaNix.Database.Repositories;

public class UserRepository : IUserRepository
{
    protected ApplicationDbContext _context;
    
    protected DbSet<UserAccount> _dbSet;

    public UserRepository(ApplicationDbContext context)
    {
        _context = context;
        _dbSet = context.Set<UserAccount>();
    }

    /// <summary>
    /// The team's member who takes part in the manga with the stage's role; null when there is none.
    /// </summary>
    public Task<UserAccount?> GetUserForStage(long mangaId, long teamId, MyTaskStage stage)
    {
        var role = StageRoleConverter.GetRoleByStage(stage);
        // Kept as a queryable set so the participation check becomes a subquery in the same SQL
        // statement instead of loading rows.
        var mangaUsers = _context.Set<MangaUser>();

        return _dbSet.FirstOrDefaultAsync(u => u.UserTeams.Any(ut => ut.TeamId == teamId) &&
            mangaUsers.Any(mu => mu.MangaId == mangaId && mu.UserId == u.Id && mu.Role.HasFlag(role)));
    }

    public Task<List<UserAccount>> GetUsers(string[] userIds)
    {
        // An empty id array gives an empty list.
        return _dbSet.Where(u => userIds.Contains(u.Id)).ToListAsync();
    }

    public Task<UserAccount> GetUser(string userId, GetUserWith getUserWith)
    {
        var search = _dbSet.Where(u => u.Id == userId);
        
        if (getUserWith.HasFlag(GetUserWith.Team))
        {
            // Both flags include UserTeams; EF Core merges the repeated include, so setting both
            // loads teams and salaries on the same links.
            search = search.Include(u => u.UserTeams).ThenInclude(ut => ut.Team);
        }

        if (getUserWith.HasFlag(GetUserWith.Salary))
        {
            search = search.Include(u => u.UserTeams).ThenInclude(ut => ut.Salaries);
        }
        
        return search.FirstOrDefaultAsync();
    }
    
    public async Task<bool> UserIsTeamManager(string userId, long teamId)
    {
        var user = await GetUser(userId, GetUserWith.Team);

        // A missing user, no link to the team, or a role without TeamManager each yields false
        // through the null-aware comparison.
        return user?.UserTeams.FirstOrDefault(t => t.TeamId == teamId)?.RoleType.HasFlag(UserRoleType.TeamManager) == true;
    }
}
