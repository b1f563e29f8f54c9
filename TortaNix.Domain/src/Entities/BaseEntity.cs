/*
 * Base type that gives every entity a database-generated long Id key.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TortaNix.Domain.Entities;

public class BaseEntity
{
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }
}
