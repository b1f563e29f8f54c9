using System;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Exceptions;

/// <summary>
/// The message names the stage asked for and the stages that were allowed instead.
/// </summary>
public class AvailableStagesException : Exception
{
    public AvailableStagesException(IEnumerable<MyTaskStage> availableStages, MyTaskStage newStage) : base(
        $"Stage {newStage} is not available, available stages: {string.Join(", ", availableStages)}")
    {
    }
}
