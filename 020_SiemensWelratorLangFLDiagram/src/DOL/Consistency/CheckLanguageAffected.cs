using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency
{
    /// <summary>
    /// Helper that contains methods to check if the programming language of the block logic / object is affected by the consistency blocks.
    /// Another helper is <see cref="GetNewFLDCheckAndRepairLogger"/>.
    /// </summary>
    internal static class CheckLanguageAffected
    {
        /// <summary>
        /// The only component id GetNewFLDCheckAndRepairLogger accepts.
        /// </summary>
        public const string s_Component = "FLD";

        /// <summary>
        /// Determines whether the <see cref="ICompileUnit"/> is FLDiagram language.
        /// </summary>
        /// <param name="compileUnit">The <see cref="ICompileUnit"/>.</param>
        /// <returns><c>true</c> if the <see cref="ICompileUnit"/> is FLDiagram language and <c>false</c> otherwise.</returns>
        public static bool IsFldProgrammingLanguage(this ICompileUnit compileUnit)
        {
            if (compileUnit == null)
                throw new System.ArgumentNullException("compileUnit");

            return IsFldProgrammingLanguage(compileUnit.ProgrammingLanguage);

        }

        /// <summary>
        /// By default only LAD, FBD and their variants count; GRAPH and STL count only when
        /// includeGraphAndSTLLanguage is set.
        /// </summary>
        private static bool IsFldProgrammingLanguage(ProgrammingLanguage lang, bool includeGraphAndSTLLanguage = false)
        {
            switch (lang)
            {
                case ProgrammingLanguage.LAD:
                // DB is listed because the DB editor uses the LAD language.
                case ProgrammingLanguage.DB: //DB Editor uses LAD language
                case ProgrammingLanguage.LAD_Trace:
                case ProgrammingLanguage.LAD51:
                case ProgrammingLanguage.FBD:
                case ProgrammingLanguage.FBD51:
                    return true;
                // Normaly it makes no sense to use the GRAPH-Language or STL-Language
                case ProgrammingLanguage.GRAPH:
                case ProgrammingLanguage.STL:
                case ProgrammingLanguage.STL500:
                    return includeGraphAndSTLLanguage;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether block logic's language allows FLD compile units.
        /// </summary>
        /// <param name="codeBlock"><see cref="ICodeBlock"/></param>
        /// <returns><c>true</c> if block logic's language supports FLD compile units.</returns>
        public static bool IsBlockLanguageWhereFLDCompileUnitsCanExist(this ICodeBlock codeBlock)
        {
            // Block-level checks include GRAPH and STL as well, because such blocks may still
            // contain FLD compile units.
            return codeBlock?.Language is ProgrammingLanguage blockLang &&
                   IsFldProgrammingLanguage(blockLang, true);
        }

        /// <summary>
        /// Determines whether smaller 13SP1 compatible block could have FLD compile units.
        /// Non publicly properties are not exposed to customers, so we can make them smaller in V13SP1 block too.
        /// </summary>
        /// <param name="splObject"><see cref="ISplObjectInfo"/> of codeBlock</param>
        /// <returns><c>true</c> if smaller v13SP1 compatible KHP block.</returns>
        public static bool IsSmallerV13SP1KHPBlock(ISplObjectInfo splObject)
        {
            // Anything that is not a code block returns false instead of throwing.
            if (!(splObject.IECPLObject is ICodeBlock codeBlock))
            {
                return false;
            }

            // Using 100% same condition as in CompilerService (_MakeData_) ... IsKnowHowProtected_13_1 - only 13SP1 smaller area.
            return (codeBlock as ICodeBlock).IsSmallerV13SP1KHPBlock();
        }

        /// <summary>
        /// Determines whether FLD compile units can exist.
        /// </summary>
        /// <param name="splObject"><see cref="ISplObjectInfo"/> of codeBlock</param>
        /// <returns><c>true</c> if ISplObject.CoreObject is block and FLD compile units can exist.</returns>
        public static bool IsBlockLanguageWhereFLDCompileUnitsCanExist(ISplObjectInfo splObject)
        {
            // A non-block object becomes null, and the null-tolerant extension then returns false.
            return (splObject.IECPLObject as ICodeBlock).IsBlockLanguageWhereFLDCompileUnitsCanExist();
        }

        /// <summary>
        /// Determines whether low level check is allowed on CompileUnit of this CodeBlock.
        /// </summary>
        /// <param name="splObject"><see cref="ISplObjectInfo"/> of codeBlock</param>
        /// <param name="service"><see cref="ICheckConsistencyService"/></param>
        /// <param name="canDoInSystemLibraryElement">Indicates whether application runs in library element.</param>
        /// <returns><c>true</c> if this consistency check can run in this codeBlock, library element or service. </returns>
        public static bool CanDoLowLevel(ISplObjectInfo splObject,
                                         ICheckConsistencyService service,
                                         bool canDoInSystemLibraryElement)
        {
            // A library element is refused unless the caller allows it; the service argument is
            // not used.
            if (!canDoInSystemLibraryElement && splObject.TypeCategory == Category.InLibrayElement)
            {
                return false;
            }

            if (!(splObject.IECPLObject is ICodeBlock codeBlock))
            {
                return false;
            }

            return codeBlock.IsBlockLanguageWhereFLDCompileUnitsCanExist();
        }

        /// <summary>
        /// Determines whether high level check is allowed on CompileUnit of this CodeBlock.
        /// </summary>
        /// <param name="splObject"><see cref="ISplObjectInfo"/> of codeBlock</param>
        /// <param name="service"><see cref="ICheckConsistencyService"/></param>
        /// <param name="canDoInClosedKHPBlock">Dependent on KHP state for this app</param>
        /// <param name="canDoInNotUpgradedKHPBlock">Dependent on KHP state for this app</param>
        /// <param name="canDoInBlockNeedsToBeCompiled">Dependent of app behaviour if CB needs compile unit check</param>
        ///
        /// <returns><c>true</c> if this consistency check can run in this codeBlock. </returns>
        public static bool CanDoHighLevel(ISplObjectInfo splObject,
                                          ICheckConsistencyService service,
                                          bool canDoInClosedKHPBlock,
                                          bool canDoInNotUpgradedKHPBlock,
                                          bool canDoInBlockNeedsToBeCompiled)
        {
            if (!(splObject.IECPLObject is ICodeBlock codeBlock))
            {
                return false;
            }

            // The block must contain at least one FLD compile unit, which here excludes GRAPH and
            // STL units.
            if (!codeBlock.CompileUnits.Any(IsFldProgrammingLanguage))
            {
                return false;
            }

            if (!canDoInClosedKHPBlock &&
                 codeBlock.IsKnowHowProtectionActive(false))
            {
                return false;
            }

            // Refused only for a know-how protected block whose upgrade is still pending, when the
            // caller disallows it.
            if (!canDoInNotUpgradedKHPBlock &&
                 codeBlock.IsKnowHowProtected &&
                 ((IBlockUpgradeService)codeBlock).HasKhpUpgradePending())
            {
                return false;
            }

            // If the compile state cannot be determined, the block is treated as needing a compile
            // and refused.
            if (!canDoInBlockNeedsToBeCompiled &&
                (!service.MakeInformation.TryGetNeedsToBeCompiled(codeBlock,out var needsCompile) || needsCompile))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get a <see cref="IFLDCheckAndRepairLogger"/> with correct dependencies.
        /// </summary>
        /// <param name="service"><see cref="ICheckConsistencyService"/></param>
        /// <param name="repair">Service on repair or check mode</param>
        /// <param name="componentId">Id of the FLD consistency component.</param>
        /// <returns>A new <see cref="IFLDCheckAndRepairLogger"/>.</returns>
        public static IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(
            ICheckConsistencyService service,
            bool repair,
            string componentId)
        {
            if (!string.Equals(s_Component, componentId, System.StringComparison.Ordinal))
            {
                throw new System.InvalidOperationException($"The only expected value for parameter '{nameof(componentId)}' is '{s_Component}'.");
            }

            // The logger always takes its messages from provider 34 for the FLD component.
            return new FLDCheckAndRepairLogger(ConsistencyMessages.GetProvider(34, componentId), service.Logger, repair);
        }

        /// <summary>
        /// Gets the <see cref="ICodeBlock"/> of the specified <see cref="ISplObjectInfo"/>.
        /// </summary>
        /// <param name="splObject"><see cref="ISplObjectInfo"/> of codeBlock</param>
        /// <returns><c>ICodeBlock</c></returns>
        public static ICodeBlock GetCodeBlock(ISplObjectInfo splObject)
        {
            // A non-block object throws here instead of returning null.
            if (!(splObject.IECPLObject is ICodeBlock cb))
                throw new System.ArgumentException("Can't get BL from splObject.CoreObj", nameof(splObject));

            return cb;
        }
    }
}
