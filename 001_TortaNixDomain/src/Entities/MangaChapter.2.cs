using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Entities.MyTask;
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities;

/// <summary>
/// Number is decimal, so in-between chapters such as 10.5 fit. Task stays null until one is
/// created.
/// </summary>
public class MangaChapter : BaseEntity
{
    public long MangaId { get; set; }
    public decimal Number { get; set; }
    public int PageCount { get; set; }
    public decimal? Cost { get; set; }

    [ForeignKey("MangaId")]
    public Manga Manga { get; set; } = null!;

    public MyTask.MyTask? Task { get; set; }
}
