/*
 * Task entity for one manga chapter, with creation and completion data plus history, comments and
 * executor rows, which carry the salaries that SalaryService computes and pays.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities.MyTask;

public partial class MyTask : BaseEntity
{
    public long MangaChapterId { get; set; }

    [ForeignKey("MangaChapterId")] public MangaChapter? MangaChapter { get; set; }

    public DateTime Created { get; set; }
    public DateTime Completed { get; set; }
    
    public bool IsComplete { get; set; }
    
    public ICollection<MyTaskHistory> History { get; set; }

    public ICollection<MyTaskComment> Comments { get; set; }

    public ICollection<MyTaskExecutor> MyTaskExecutors { get; set; }
}
