/*
 * Manga chapter entity that holds per-stage pay coefficients and its tasks.
 */
using System.ComponentModel.DataAnnotations.Schema;
using TortaNix.Domain.Entities.MyTask;

namespace TortaNix.Domain.Entities;

public partial class MangaChapter : BaseEntity
{
    public string Name { get; set; }

    public float Number { get; set; }

    public long MangaId { get; set; }

    [ForeignKey("MangaId")] public Manga Manga { get; set; }

    public ICollection<MangaChapterCoefficient> Coefficients { get; set; }

    public ICollection<MyTask.MyTask> Tasks { get; set; }

    private MyTask.MyTask? _task { get; set; }
    /// <summary>
    /// Caches the first task on first read, so later edits to Tasks go unseen; a null result is
    /// looked up again on each read.
    /// </summary>
    public MyTask.MyTask? Task => _task ??= Tasks.FirstOrDefault();
}
