/*
 * Exception for an entity that was not found, with three constructors that build the message from
 * the entity name and a string id, a numeric id, or a stage plus task id.
 */
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Exceptions;

public class NotFoundEntityException : Exception
{
    public NotFoundEntityException(string entityName, string id) : base(
        "Not found entity with name " + entityName + " - id: " + id)
    {
    }

    public NotFoundEntityException(string entityName, long id) : base(
        $"Not found entity with name {entityName} - id: {id}")
    {
    }

    public NotFoundEntityException(string entityName, MyTaskStage stage, long taskId) : base(
        $"Not found entity with name {entityName} and with stage {stage} - taskId: {taskId}")
    {
    }
}
