namespace TortaNix.Domain.Entities;

/// <summary>
/// Number is a float, so in-between chapters such as 10.5 fit. Task stays null until one is
/// created and Tasks is loaded.
/// </summary>
public partial class MangaChapter
{
    public int PageCount { get; set; }
    public decimal? Cost { get; set; }
}
