/*
 * Flags for user relations to load; Team | Salary gives 3.
 */
namespace TortaNix.Domain.Enums;

[Flags]
public enum GetUserWith
{
    None = 0,
    Team = 1 << 0,
    Salary = 1 << 1
}
