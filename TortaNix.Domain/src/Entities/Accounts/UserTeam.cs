/*
 * Puts a user in a team with a UserRoleType; the nullable UserId lets a row exist without a user,
 * and Salaries holds its per-role pay.
 */
using System.ComponentModel.DataAnnotations.Schema;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Entities.Accounts;

public class UserTeam : BaseEntity
{
    public string? UserId { get; set; }
    public long TeamId { get; set; }
    public UserRoleType RoleType { get; set; }

    [ForeignKey("UserId")]
    public UserAccount? User { get; set; }

    [ForeignKey("TeamId")]
    public Team Team { get; set; }

    public ICollection<UserTeamSalary>? Salaries { get; set; }
}
