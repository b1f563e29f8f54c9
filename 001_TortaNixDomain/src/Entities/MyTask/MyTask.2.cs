using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Entities.MyTask;
using TortaNix.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities.MyTask;

/// <summary>
/// One task per chapter. Expenses and Coefficient are nullable and stay null until something sets
/// them.
/// </summary>
public class MyTask : BaseEntity
{
    public long MangaChapterId { get; set; }
    public decimal? Expenses { get; set; }
    public decimal? Coefficient { get; set; }

    /// <summary>
    /// The name must match MangaChapterId above. Otherwise EF Core adds a separate shadow key.
    /// </summary>
    [ForeignKey("MangaChapterId")]
    public MangaChapter MangaChapter { get; set; } = null!;
    
    public ICollection<MyTaskHistory>? History { get; set; }
    public ICollection<MyTaskExecutor>? Executors { get; set; }
    public ICollection<MyTaskComment>? Comments { get; set; }
}
