/*
 * Looks up users: a nullable pick for a stage of a manga in a team, users by ids, and team-manager
 * checks.
 */
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Repositories;

public interface IUserRepository
{
    Task<UserAccount?> GetUserForStage(long mangaId, long teamId, MyTaskStage stage);

    Task<List<UserAccount>> GetUsers(string[] userIds);

    Task<UserAccount?> GetUser(string userId, GetUserWith getUserWith);

    Task<bool> UserIsTeamManager(string userId, long teamId);
}
