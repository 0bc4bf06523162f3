/*
 * Gives access to a failsafe code block's BRIVOBEX statement adapter and statement replacer. Both
 * public methods first unlock the block through the know-how protection service when needed. They
 * then get the navigator factory by casting the block's encapsulated core object to a business
 * logic connector and asking it for a named business logic service. Each step throws
 * InvalidOperationException when the expected interface or statement is missing.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <inheridoc />
    internal class BrivobexStatementAdapter : IBrivobexStatementAdapter
    {
        private readonly IFCodeBlock m_CodeBlock;
        private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;

        public BrivobexStatementAdapter(IFCodeBlock codeBlock, IFailsafeKnowHowProtection failsafeKnowHowProtection)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            if (failsafeKnowHowProtection == null)
            {
                throw new ArgumentNullException("failsafeKnowHowProtection");
            }

            m_CodeBlock = codeBlock;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
        }

        public IFailsafeBrivobexStatementAdapter GetFailsafeBrivobexStatementAdapter()
        {
            // Know-how protected blocks must be unlocked before their BRIVOBEX statements can be read
            // or replaced.
            UnlockCodeBlockIfNeeded();

            var statement = GetBrivobexNavigatorFactory().CreateFailsafeBrivobexStatementAdapter();
            // A null statement from the factory becomes an exception naming the block, so this
            // method never returns null.
            if (statement == null)
            {
                throw new InvalidOperationException(m_CodeBlock.Name + " has no brivobexStatement!");
            }

            return statement;
        }

        public IFCodedBrivobexStatementReplacer GetFCodedBrivobexStatementReplacer()
        {
            UnlockCodeBlockIfNeeded();

            // The replacer receives the block's flag for opening without creating tags for simple
            // access, and its result is returned without a null check.
            return GetBrivobexNavigatorFactory().CreateFCodedBrivobexStatementReplacementAdapter(m_CodeBlock.OpensWithoutCreationOfTagsForSimpleAccess);
        }

        private IBusinessLogicConnector ExtractBlConnector()
        {
            var coreObject = m_CodeBlock.ExtractEncapsulatedCoreObject();
            var ret = coreObject as IBusinessLogicConnector;
            // The type test is on the core object itself, so a core object that is not a connector
            // throws with its Id rather than yielding null.
            if (!(coreObject is IBusinessLogicConnector))
            {
                throw new InvalidOperationException(coreObject.Id + " has no IBusinessLogicConnector");
            }

            return ret;
        }

        private void UnlockCodeBlockIfNeeded()
        {
            if (!IsUnlockedCoded)
            {
                m_FailsafeKnowHowProtection.UnlockBlock(m_CodeBlock);
            }
        }

        private bool IsUnlockedCoded
        {
            get
            {
                // A block counts as unlocked only when all three hold: it has an extension, that
                // extension is an IFCodedBlock, and IsLocked is false. In every other case
                // UnlockBlock is called, including a block that only lacks the coded extension.
                return m_CodeBlock.HasBlockExtension
                    && m_CodeBlock.FBlockExtension is IFCodedBlock
                    && m_CodeBlock.IsLocked == false;
            }
        }

        private IBrivobexNavigatorFactory GetBrivobexNavigatorFactory()
        {
            // The BRIVOBEX navigator is looked up by this service name on the block's business logic
            // connector.
            var businessLogicObject = ExtractBlConnector().GetBusinessLogic("PlcLanguages.BRIVOBEXBusinessLogic.BRIVOBEXNavigatorService");
            var retVal = businessLogicObject as IBrivobexNavigatorFactory;
            // This follows the same pattern as ExtractBlConnector: a service that is not a
            // navigator factory throws with its core object's Id.
            if (!(businessLogicObject is IBrivobexNavigatorFactory))
            {
                throw new InvalidOperationException(businessLogicObject.CoreObject.Id + " has no brivobexFactory!");
            }
            return retVal;
        }
    }
}
