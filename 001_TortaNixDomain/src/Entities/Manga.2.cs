using System.ComponentModel.DataAnnotations.Schema;
using TortaNix.Domain.Entities.Accounts;


namespace TortaNix.Domain.Entities
{
    /// <summary>
    /// Belongs to one team. Participants assign users and roles for each manga.
    /// </summary>
    public class Manga : BaseEntity
    {
        public string Name { get; set; }
        public long TeamId { get; set; }

        [ForeignKey("TeamId")]
        public Team Team { get; set; }

        public ICollection<MangaChapter>? Chapters { get; set; }

        public ICollection<MangaUser>? Participants { get; set; }
    }
}
