/*
 * Work stages as single bits, each equal to the UserRoleType at the same position; Typing and
 * Taiper are both 64.
 */
namespace TortaNix.Domain.Enums;

public enum MyTaskStage
{
    WaitRaw = 1 << 0,
    Upscale = 1 << 1,
    Translating = 1 << 2,
    Editing = 1 << 3,
    Cleaning = 1 << 4,
    CleaningExamination = 1 << 5,
    Typing = 1 << 6,
    QC = 1 << 7,
    WaitPourer = 1 << 8,
    Complete = 1 << 9,
}
