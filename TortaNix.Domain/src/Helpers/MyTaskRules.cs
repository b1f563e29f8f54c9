/*
 * Static workflow tables for task stages: which stages follow, which precede, and which are
 * affected by moving to a stage. Each method is a pure switch that returns a new array, empty
 * where nothing applies.
 */
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Helpers;

public static class MyTaskRules
{
    /// <summary>
    /// From WaitRaw the work splits into two branches, Upscale to Cleaning to CleaningExamination
    /// and Translating to Editing, and both lead to Typing; any stage not listed falls back to
    /// WaitRaw.
    /// </summary>
    public static MyTaskStage[] GetNextStages(MyTaskStage currentStage) => currentStage switch
    {
        MyTaskStage.WaitRaw => [MyTaskStage.Upscale, MyTaskStage.Translating],
        MyTaskStage.Upscale => [MyTaskStage.Cleaning],
        MyTaskStage.Cleaning => [MyTaskStage.CleaningExamination],
        MyTaskStage.CleaningExamination => [MyTaskStage.Typing],
        MyTaskStage.Translating => [MyTaskStage.Editing],
        MyTaskStage.Editing => [MyTaskStage.Typing],
        MyTaskStage.Typing => [MyTaskStage.QC],
        MyTaskStage.QC => [MyTaskStage.WaitPourer],
        MyTaskStage.WaitPourer => [MyTaskStage.Complete],
        MyTaskStage.Complete => [],
        _ => [MyTaskStage.WaitRaw] // all other stages default
    };

    /// <summary>
    /// Only CleaningExamination, Editing and QC have a previous stage; for example, Editing gives
    /// [Translating].
    /// </summary>
    public static MyTaskStage[] GetPrevStages(MyTaskStage currentStage) => currentStage switch
    {
        MyTaskStage.CleaningExamination => [MyTaskStage.Cleaning],
        MyTaskStage.Editing => [MyTaskStage.Translating],
        MyTaskStage.QC => [MyTaskStage.Typing],
        _ => [] // WaitRaw and default
    };

    public static MyTaskStage[] GetAffectedStages(MyTaskStage newStage) => newStage switch
    {
        MyTaskStage.Typing => [
            MyTaskStage.Editing,
            MyTaskStage.CleaningExamination,
            MyTaskStage.Translating,
            MyTaskStage.Cleaning,
            MyTaskStage.WaitRaw,
            MyTaskStage.Upscale
        ],
        _ => Array.Empty<MyTaskStage>() // all other stages
    };
}
