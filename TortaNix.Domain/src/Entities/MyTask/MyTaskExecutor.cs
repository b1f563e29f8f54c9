/*
 * Assigns one user, through the nullable ExecutorId, to one stage of a task, with that
 * assignment's own status and an optional salary.
 */
using TortaNix.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Tasks;
using TortaNix.Domain.Entities.Accounts;

namespace TortaNix.Domain.Entities.MyTask;

public class MyTaskExecutor : BaseEntity
{
    public MyTaskStatus Status { get; set; }
    public MyTaskStage Stage { get; set; }
    public string? ExecutorId { get; set; }
    public decimal? Salary { get; set; }
    /// <summary>
    /// Null means no UserSalaryHistory row is linked; a value places this row in that record's
    /// Tasks collection.
    /// </summary>
    public long? UserSalaryHistoryId { get; set; }
    public long TaskId { get; set; }

    [ForeignKey("ExecutorId")]
    public UserAccount Executor { get; set; }

    [ForeignKey("UserSalaryHistoryId")]
    public UserSalaryHistory UserSalaryHistory { get; set; }

    [ForeignKey("TaskId")] 
    public MyTask Task { get; set; }
}
