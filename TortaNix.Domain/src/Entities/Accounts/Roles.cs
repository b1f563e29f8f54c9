/*
 * Defines the two role name strings, Admin and Manager, and gathers both into AllRoles.
 */
namespace TortaNix.Domain.Entities.Accounts;

public static class Roles
{
    public const string Admin = "Admin";

    public const string Manager = "Manager";

    public static readonly string[] AllRoles =
    [
        Admin,
        Manager
    ];
}
