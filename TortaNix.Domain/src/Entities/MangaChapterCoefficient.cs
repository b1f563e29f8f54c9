/*
 * Per-stage multiplier for one chapter; SalaryService multiplies a role's team salary by the
 * coefficient whose stage matches the executor's stage.
 */
using TortaNix.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities;

public class MangaChapterCoefficient : BaseEntity
{
    public long MangaChapterId { get; set; }
    public MyTaskStage Stage { get; set; }
    public decimal Coefficient { get; set; }

    [ForeignKey("MangaChapterId")] public MangaChapter? Chapter { get; set; }
}
