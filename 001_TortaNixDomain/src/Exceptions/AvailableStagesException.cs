using System;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Exceptions;

/// <summary>
/// Carries no message or data, so callers learn only the exception type.
/// </summary>
public class AvailableStagesException : Exception
{
    
}
