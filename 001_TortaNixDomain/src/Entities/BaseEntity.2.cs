namespace TortaNix.Domain.Entities;

/// <summary>
/// Long key shared by every domain row except Identity users.
/// </summary>
public class BaseEntity
{
    public long Id { get; set; }
}
