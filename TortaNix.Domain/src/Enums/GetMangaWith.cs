/*
 * Flags for manga relations to load; None, zero, asks for none of them.
 */
namespace TortaNix.Domain.Enums;

[Flags]
public enum GetMangaWith
{
    None = 0,
    Users = 1 << 0,
    Chapters = 1 << 1,
    Participants = 1 << 2
}
