/*
 * Maps each of the ten task stages to the user role that works on it, and back again. The two
 * switches are exact inverses, so GetStageByRole(GetRoleByStage(Typing)) returns Typing.
 */
using System.ComponentModel;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Helpers;

public static class StageRoleConverter
{
    /// <summary>
    /// Throws InvalidEnumArgumentException for any value outside the ten listed stages, such as a
    /// cast integer. SalaryService calls this for each executor stage, so an unmapped stage stops
    /// salary assignment with an exception.
    /// </summary>
    public static UserRoleType GetRoleByStage(MyTaskStage stage) => stage switch
    {
        MyTaskStage.WaitRaw => UserRoleType.RawUploader,
        MyTaskStage.Upscale => UserRoleType.Skeil,
        MyTaskStage.Translating => UserRoleType.Translator,
        MyTaskStage.Editing => UserRoleType.Editor,
        MyTaskStage.Cleaning => UserRoleType.Cleaner,
        MyTaskStage.CleaningExamination => UserRoleType.CleanMaster,
        MyTaskStage.Typing => UserRoleType.Taiper,
        MyTaskStage.QC => UserRoleType.QC,
        MyTaskStage.WaitPourer => UserRoleType.Pourer,
        MyTaskStage.Complete => UserRoleType.Master,

        _ => throw new InvalidEnumArgumentException(nameof(stage), (int)stage, typeof(MyTaskStage))
    };
    
    /// <summary>
    /// Complete maps to Master and Master maps back to Complete; any role not listed throws in the
    /// same way.
    /// </summary>
    public static MyTaskStage GetStageByRole(UserRoleType role) => role switch
    {
        UserRoleType.RawUploader => MyTaskStage.WaitRaw,
        UserRoleType.Skeil => MyTaskStage.Upscale,
        UserRoleType.Translator => MyTaskStage.Translating,
        UserRoleType.Editor => MyTaskStage.Editing,
        UserRoleType.Cleaner => MyTaskStage.Cleaning,
        UserRoleType.CleanMaster => MyTaskStage.CleaningExamination,
        UserRoleType.Taiper => MyTaskStage.Typing,
        UserRoleType.QC => MyTaskStage.QC,
        UserRoleType.Pourer => MyTaskStage.WaitPourer,
        UserRoleType.Master => MyTaskStage.Complete,

        _ => throw new InvalidEnumArgumentException(nameof(role), (int)role, typeof(UserRoleType))
    };
}
