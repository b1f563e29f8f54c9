/*
 * Team membership store: add a UserTeam, list a team's user accounts, test manager status.
 */
using TortaNix.Domain.Entities.Accounts;

namespace TortaNix.Domain.Repositories;

public interface IUserTeamRepository
{
    Task Create(UserTeam entity, bool save = false);

    Task<List<UserAccount>> GetForTeam(long teamId);

    Task<bool> IsManager(string userId, long teamId);
}
