using TortaNix.Database.Context;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Repositories;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TortaNix.Database.Repositories
{
	public class UserTeamRepository : CommonRepository<UserTeam>, IUserTeamRepository
	{
		private readonly DbSet<UserAccount> _userAccounts;

		public UserTeamRepository(ApplicationDbContext context) : base(context)
		{
			_userAccounts = context.Set<UserAccount>();
		}

		public Task<List<UserAccount>> GetForTeam(long teamId)
		{
			// Include loads each account's full UserTeams collection, not only the row for this
			// team.
			return _userAccounts.Include(c=>c.UserTeams).Where(c => c.UserTeams.Any(ut => ut.TeamId == teamId)).ToListAsync();
		}

		public Task<bool> IsManager(string userId, long teamId)
		{
			// Matches only when the role value includes the TeamManager flag, so a combined role like
			// TeamManager plus another still counts; a missing row or wrong user id gives false.
			return _dbSet.AnyAsync(ut => ut.TeamId == teamId && ut.UserId==userId && ut.RoleType.HasFlag(UserRoleType.TeamManager));
		}
	}
}
