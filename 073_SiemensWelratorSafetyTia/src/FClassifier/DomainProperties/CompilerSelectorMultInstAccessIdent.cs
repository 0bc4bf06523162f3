/*
 * Finds the function block type of a multi-instance access ident as an IFCodeBlock, from which
 * CompilerSelectorIdentBase reads and caches the block extension.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// This class is responsible for processing the IMultInstAccess ident.
    /// </summary>
    internal class CompilerSelectorMultInstAccessIdent : CompilerSelectorIdentBase<IMultInstAccess>
    {
        public CompilerSelectorMultInstAccessIdent(IFailsafeObjectFactory failsafeObjectFactory, ILibraryKnowHowPlus libraryKnowHowPlus)
            : base(failsafeObjectFactory, libraryKnowHowPlus)
        {
        }

        /// <summary>
        /// Returns false when the member or its type data is missing, or when the linked type is
        /// null, deleted or a TRef. Otherwise it returns the factory's own TryCreate result, which
        /// decides the final outcome.
        /// </summary>
        protected override bool TryGetCodeBlockCoreObjectOf(IMultInstAccess ident, out IFCodeBlock codeBlock)
        {
            codeBlock = null;

            if (!TryGetFbOfMultiInstance(ident, out var multiInstanceFb))
                return false;

            if (multiInstanceFb is null || multiInstanceFb.IsDeleted || multiInstanceFb.IsTRef)
                return false;

            return FailsafeObjectFactory.TryCreate<IFCodeBlock>(multiInstanceFb, out codeBlock);
        }

        /// <summary>
        /// Success means only that type data exists. The linked external type it returns can still
        /// be null, which is why the caller checks for null again.
        /// </summary>
        private bool TryGetFbOfMultiInstance(IMultInstAccess ident, out ICoreObject fbOfMultiInstance)
        {
            // The null-conditional stops a missing member from throwing and folds that case into
            // the no-type-data case.
            var iTypeData = ident.GetMember()?.TypeData;
            if (iTypeData != null)
            {
                fbOfMultiInstance = iTypeData.GetDirectLinkedExternalTypeForFailsafeCompile();
                return true;
            }

            fbOfMultiInstance = null;
            return false;
        }
    }
}
