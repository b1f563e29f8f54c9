/*
 * A user's text comment on a task with its creation time; TaskId and UserId are foreign keys to
 * Task and User.
 */
using TortaNix.Domain.Entities.Accounts;
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities.MyTask;

public class MyTaskComment : BaseEntity
{
    public long TaskId { get; set; }
    public string UserId { get; set; }
    public string Text { get; set; }
    public DateTime Created { get; set; }

    [ForeignKey("TaskId")]
    public MyTask Task { get; set; }

    [ForeignKey("UserId")]
    public UserAccount User { get; set; }
}
