/*
 * Boolean queries available to the frame DSL through IFobDslSupply.ConditionSupply; only Exists
 * looks at a particular block.
 */
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal interface IConditionSupply
    {
        bool IsSafetyModeCanBeDisabled();

        bool HasMultipleRuntimeGroups();

        bool Exists(Block block);

        bool DisabledSafetyModeTimeout();

        /// <summary>
        /// Takes a cover IDB name as a string rather than a Block.
        /// </summary>
        bool SupportBaseId(string coverIdbName);
    }
}
