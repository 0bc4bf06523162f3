using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Represents the supported part of ISubTypeIdentifier which are independent of LCS and IECPLCompileUnit which are located in the TIA.Main solution.
    /// </summary>
    internal interface ISubtypeIdentifier
    {
        /// <summary>
        /// Converts the postfix id into the subtype string.
        /// </summary>
        /// <param name="type">The block class type.</param>
        /// <param name="postfixId">The postfix id.</param>
        string GetSubtypeString(BlockClass type, int postfixId);

        /// <summary>
        /// Uses the configured SupportedPostfixes of the controllerTarget to calculate the corresponding subtype string of a subType.
        /// </summary>
        /// <param name="target">A controller target.</param>
        /// <param name="type">The block class type of a subType.</param>
        /// <param name="language">The programming language.</param>
        string GetSubtypeString(ICoreObject target, BlockClass type, ProgrammingLanguage language);

        /// <summary>
        /// Gets the block type postfix id.
        /// </summary>
        /// <param name="subType">Type of the sub.</param>
        /// <returns></returns>
        int GetBlockTypePostfixId(string subType);
    }
}
