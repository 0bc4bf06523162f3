/*
 * Public entry point that runs BlockInterfaceInfoContainer and CodeBlockToIdent inside an ident
 * manager transaction. After a successful creation it also registers the cross-reference location
 * with the ident manager's external cross-reference location manager. A fresh worker object is
 * built for each call, so calls share nothing but the ident manager.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    internal class BlockInterfaceInfoContainerCreation : IBlockInterfaceInfoContainerCreation
    {
        private readonly Workflow.IdentManager m_IdentManager;

        public BlockInterfaceInfoContainerCreation(Workflow.IdentManager identManager)
        {
            m_IdentManager = identManager;
        }

        public IBlockInterfaceInfoCreationResult CreateBlockInterfaceInfo(
            CrossRefLocation crossReference,
            ICodeBlockOperand codeBlockIdent,
            IEnumerable<IBlockParameterInfo> blockParameterInfos,
            BlockClass codeBlockType,
            long creationId)
        {
            BlockInterfaceInfoContainer creator = new BlockInterfaceInfoContainer(m_IdentManager);
            using (m_IdentManager.Transaction())
            {
                IBlockInterfaceInfoCreationResult result = creator.CreateBlockInterfaceInfo(crossReference, codeBlockIdent, blockParameterInfos,
                    codeBlockType, creationId);
                // Newly created and reused infos are both registered here. Failure evaluations
                // carry no ident and are returned without touching the location manager.
                if (result.Evaluation == BlockInterfaceCreationEvaluation.Success)
                {
                    m_IdentManager.ExternalXRefLocationManager.AddLocation(result.BlockInterfaceInfoIdent, crossReference);
                }
                return result;
            }
        }

        /// <summary>
        /// Converts the SPL type to an internal type and builds a parameter in the block interface
        /// area. The parameter gets an empty second string, no interface flags, an empty uint array
        /// and null as its last argument, and it is not registered anywhere here.
        /// </summary>
        public IBlockParameterInfo CreateBlockParameterInfo(BlockInterface.DOLExternal.Section blockInterfaceSection,
            string parameterName, ISplSwType operandType, bool isRequired)
        {
            IImType type = ImTypeFactory.CreateImTypeFromSplType(operandType);
            return new BlockParameterInfo(parameterName, string.Empty, blockInterfaceSection, type, BlockInterface.DOLExternal.ParameterArea.BlockInterface, isRequired, BlockInterface.DOLExternal.InterfaceFlags.None, new uint[0], null);
        }

        public ICodeBlockOperand CreateCodeBlockOperand(
            CrossRefLocation crossReference, Siemens.Automation.ObjectFrame.ICoreObject codeBlock)
        {
            CodeBlockToIdent codeBlockToIdent = new CodeBlockToIdent(this.m_IdentManager);
            using (m_IdentManager.Transaction())
            {
                ICodeBlockOperand ident = codeBlockToIdent.CreateCodeBlockOperand(crossReference, codeBlock);
                // A null ident can come from invalid input, a name clash or an unsupported block
                // type, and in those cases there is no ident to record a location for.
                if (ident != null)
                {
                    m_IdentManager.ExternalXRefLocationManager.AddLocation(ident, crossReference);
                }
                return ident;
            }
        }
    }
}
