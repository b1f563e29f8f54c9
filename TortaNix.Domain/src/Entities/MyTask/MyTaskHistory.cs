/*
 * Logs one change to a task: its kind, when it happened, and the old and new values as strings,
 * with OldValue allowed to be null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Entities.MyTask
{
    public class MyTaskHistory : BaseEntity
    {
        public long TaskId { get; set; }
        public MyTaskHistoryChangeKind ChangeKind { get; set; }
        public DateTime DateTimeStamp { get; set; }
        public string? OldValue { get; set; }
        public string NewValue { get; set; }

        [ForeignKey("TaskId")]
        public MyTask Task { get; set; }

    }

}
