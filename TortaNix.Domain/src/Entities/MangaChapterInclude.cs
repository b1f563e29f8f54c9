/*
 * Flags naming related chapter data to load; Task | Coefficients gives 3.
 */
namespace TortaNix.Domain.Entities;

[Flags]
public enum MangaChapterInclude
{
    Task = 1 << 0,
    Coefficients = 1 << 1
}
