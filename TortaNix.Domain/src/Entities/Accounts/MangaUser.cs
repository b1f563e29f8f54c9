/*
 * Links one user account to one manga with a role; ForeignKey attributes tie MangaId to Manga and
 * UserId to Participant.
 */
using System.ComponentModel.DataAnnotations.Schema;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Entities.Accounts;

public class MangaUser : BaseEntity
{
    public long MangaId { get; set; }
    public string UserId { get; set; }
    public UserRoleType Role { get; set; }

    [ForeignKey("MangaId")] 
    public Manga Manga { get; set; }

    [ForeignKey("UserId")]
    public UserAccount Participant { get; set; }
}
