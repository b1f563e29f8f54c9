/*
 * User operations: load a user with GetUserWith flags, link a user to a team with a role and
 * per-role salaries, list team members, check manager status.
 */
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Services;

public interface IUserService
{
    Task<UserAccount?> GetUser(string userId, GetUserWith getUserWith);

    Task LinkTeam(string userId, long teamId, UserRoleType role, IReadOnlyCollection<UserTeamSalary> salaries);

    Task<List<UserAccount>> GetForTeam(long teamId);

    Task<bool> UserIsTeamManager(string userId, long teamId);
}
