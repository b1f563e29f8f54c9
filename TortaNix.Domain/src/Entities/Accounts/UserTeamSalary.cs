/*
 * Sets the salary for one role of one team membership; UserTeamId ties the row to its UserTeam.
 */
using System.ComponentModel.DataAnnotations.Schema;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Entities.Accounts;

public class UserTeamSalary : BaseEntity
{
    public long UserTeamId { get; set; }
    public UserRoleType Role { get; set; }
    public decimal Salary { get; set; }

    [ForeignKey("UserTeamId")]
    public UserTeam UserTeam { get; set; }
}
