/*
 * Extends the ASP.NET Core Identity user with an optional Name, an IsDumb flag and navigation
 * collections.
 */
using Microsoft.AspNetCore.Identity;

namespace TortaNix.Domain.Entities.Accounts;

public class UserAccount : IdentityUser
{
    public string? Name { get; set; }
    public bool IsDumb { get; set; }

    public ICollection<UserTeam>? UserTeams { get; set; }
    public ICollection<Manga>? Mangas { get; set; }
}
