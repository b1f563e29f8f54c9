/*
 * Records one salary amount with its creation time, and the task executor rows linked to it.
 */
using TortaNix.Domain.Entities.MyTask;

namespace TortaNix.Domain.Entities.Accounts;

public class UserSalaryHistory : BaseEntity
{
    public decimal Amount { get; set; }
    public DateTime Created { get; set; }

    public IReadOnlyCollection<MyTaskExecutor>? Tasks { get; set; }
}
