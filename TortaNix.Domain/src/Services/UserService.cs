/*
 * Thin service over the user and user-team repositories that serves both the executor and user
 * interfaces by passing each call straight through. SalaryService reads salary data through
 * GetUser.
 */
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Repositories;

namespace TortaNix.Domain.Services;

public class UserService : IExecutorService, IUserService
{
    private readonly IUserRepository _repository;
    private readonly IUserTeamRepository _userTeamRepository;

    public UserService(IUserRepository repository, IUserTeamRepository userTeamRepository)
    {
        _repository = repository;
        _userTeamRepository = userTeamRepository;
    }

    public Task<UserAccount?> GetExecutorForStage(long mangaId, long teamId, MyTaskStage stage) =>
        _repository.GetUserForStage(mangaId, teamId, stage);

    public Task<UserAccount?> GetUser(string userId, GetUserWith getUserWith) =>
        _repository.GetUser(userId, getUserWith);

    /// <summary>
    /// Creates one UserTeam row that binds the user to the team with a role and the given salaries,
    /// copied into a new list. AddSalaryToTask later matches these salaries by team and role.
    /// </summary>
    public Task LinkTeam(string userId, long teamId, UserRoleType role,
        IReadOnlyCollection<UserTeamSalary> salaries) => _userTeamRepository.Create(new UserTeam
    {
        UserId = userId,
        TeamId = teamId,
        RoleType = role,
        Salaries = salaries.ToList()
    });

    public Task<List<UserAccount>> GetForTeam(long teamId) => _userTeamRepository.GetForTeam(teamId);

    public Task<bool> UserIsTeamManager(string userId, long teamId) =>
        _repository.UserIsTeamManager(userId, teamId);
}
