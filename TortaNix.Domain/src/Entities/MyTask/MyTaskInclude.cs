/*
 * Combinable flags for related task data to load; Executors | Comments gives 9.
 */
namespace TortaNix.Domain.Entities.MyTask;

[Flags]
public enum MyTaskInclude
{
    Executors = 1 << 0,
    MangaChapter = 1 << 1,
    History = 1 << 2,
    Comments = 1 << 3
}
