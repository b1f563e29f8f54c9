namespace TortaNix.Domain.Enums;

/// <summary>
/// Bits line up with MyTaskStage by position. For example, Translator and Translating are both 4.
/// </summary>
[Flags]
public enum UserRoleType
{
    RawUploader = 1 << 0,
    Skeil = 1 << 1,
    Translator = 1 << 2,
    Editor = 1 << 3,
    Cleaner = 1 << 4,
    CleanMaster = 1 << 5,
    Taiper = 1 << 6,
    QC = 1 << 7,
    Pourer = 1 << 8,
    Master = 1 << 9,

    /// <summary>
    /// Bits 0 to 8 ORed together give 511. All adds Master (512) to make 1023.
    /// </summary>
    AllWithoutMaster = 
          RawUploader
        | Skeil
        | Translator
        | Editor
        | Cleaner
        | CleanMaster
        | Taiper
        | QC
        | Pourer,

    All = AllWithoutMaster | Master,

    /// <summary>
    /// Outside All: a team membership flag that lets its holder act on every row of the team's
    /// tasks.
    /// </summary>
    TeamManager = 1 << 10
}
