/*
 * Manga title entity that belongs to one team through TeamId, with navigation collections for its
 * chapters and participating users.
 */
using TortaNix.Domain.Entities.Accounts;
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities;

public class Manga : BaseEntity
{
    public long TeamId { get; set; }
    public string Name { get; set; }

    [ForeignKey("TeamId")]
    public Team? Team { get; set; }
    
    public ICollection<MangaChapter>? MangaChapters { get; set; }
    
    public ICollection<MangaUser>? Participants { get; set; }
}
