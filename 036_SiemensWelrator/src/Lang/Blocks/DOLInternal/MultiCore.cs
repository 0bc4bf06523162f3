/*
 * Decides whether a block can run multi-core by applying a chain of checks, the last of which
 * looks up the block's organization block event class in the PLC's multi-core table. The failsafe
 * test goes through an IFailsafeChecker, which is the default checker unless the internal
 * constructor is given another.
 */
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    public class MultiCore
    {
        public MultiCore() 
            : this(new FailsafeChecker())
        {}

        internal MultiCore(IFailsafeChecker failsafeChecker)
        {
            m_FailsafeChecker = failsafeChecker;
        }

        /// <summary>
        /// Each check returns false as soon as it fails. True needs all of these: the feature
        /// toggle on, an OB, a plus-code block, a non-failsafe object, plus-service edit attributes
        /// on the PLC, and event data whose class number is a key in the dictionary. A null block
        /// fails at the OB test.
        /// </summary>
        public bool IsSupported(IIECPLObject block)
        {
            if (!FeatureMultiCore.IsFeatureEnabled())
            {
                return false;
            }

            if (block?.Blocktype != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB)
            {
                return false;
            };

            var plusCodeBlock = block as IPlusCodeBlock;
            if (plusCodeBlock == null)
            {
                return false;
            };

            if (IsFailsafeObject(block))
            {
                return false;
            };

            var mddPlusServiceEdit = block.PLC?.MDD.EditAttributes as IMDDPlusServiceEdit;
            var organizationBlockEventAttributes = InternalUtilities.GetLanguageService<IOBEventManager>(block)
                    ?.GetEventData<IOrganizationBlockEventDataAttributes>(plusCodeBlock, null);

            return mddPlusServiceEdit != null 
                   && organizationBlockEventAttributes != null 
                   && mddPlusServiceEdit.MultiCoreDictionary.ContainsKey((int)organizationBlockEventAttributes.EventClassNumber);
        }

        /// <summary>
        /// Expects a non-null block, because CoreObject is read without a null test; IsSupported
        /// only reaches it after the OB test.
        /// </summary>
        internal bool IsFailsafeObject(IIECPLObject block) => m_FailsafeChecker.IsFailsafe(block.CoreObject);

        private readonly IFailsafeChecker m_FailsafeChecker;
    }

}
