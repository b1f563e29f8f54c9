/*
 * Tells which task field a history entry changed: status, stage or executor.
 */
namespace TortaNix.Domain.Enums
{
    public enum MyTaskHistoryChangeKind
    {
        Status = 1,
        Stage = 2,
        Executor = 3,
    }
}
