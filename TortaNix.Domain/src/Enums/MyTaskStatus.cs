/*
 * Work status stored on each MyTaskExecutor row, numbered 1 to 3.
 */
namespace TortaNix.Domain.Enums;

public enum MyTaskStatus
{
    Wait = 1,
    InWork = 2,
    Complete = 3
}
