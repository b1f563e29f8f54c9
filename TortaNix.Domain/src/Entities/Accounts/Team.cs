/*
 * A named team whose optional collections reach the team's mangas and its user membership rows.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities.Accounts;

public class Team : BaseEntity
{
    public string Name { get; set; }

    public ICollection<Manga>? Mangas { get; set; }
    public ICollection<UserTeam>? UserTeams { get; set; }
}
