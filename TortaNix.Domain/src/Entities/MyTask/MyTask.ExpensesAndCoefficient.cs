/*
 * Adds nullable Expenses and Coefficient decimals to the partial MyTask entity.
 */
namespace TortaNix.Domain.Entities.MyTask;

public partial class MyTask
{
    public decimal? Expenses { get; set; }
    public decimal? Coefficient { get; set; }
}
