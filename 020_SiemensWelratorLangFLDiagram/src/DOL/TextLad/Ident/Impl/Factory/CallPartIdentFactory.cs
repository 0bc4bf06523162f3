/*
 * Builds the pair of idents for a call in a textual ladder network: a type operand for the called
 * block and a block interface info for its parameters, returned together as a CallPartIdentInfo.
 * Each public entry turns the two UIds into cross-reference locations and then resolves the callee
 * by name through the PLC's block lookup. When a code block is found, the ident manager's factory
 * creates its type operand and interface, which are kept only if the parameter names line up with
 * the call; otherwise the interface's locations are deleted again. For call-parameter input, a
 * missing block, an invalid instance state or a mismatch falls back to a textual reference for a
 * not-yet-existing block, with an interface built from the call's own parameters.
 */
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.UDO.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlkTextEditor.Plugin.Contracts.TextLadIdent;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.TextLad.GlobalObjects;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl;
using System;
using System.Collections.Generic;
using System.Linq;
using CrossRefLocation = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Impl.Factory
{
    internal class CallPartIdentFactory : IdentFactoryBase, ICallPartIdentFactory
    {
        /// <summary>
        /// Compile unit of the block being edited; its parent block leads to the PLC lookup, the
        /// controller target and the place where new textual references are created.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;
        /// <summary>
        /// Instance ident state fixed at construction; it decides for every call whether an
        /// existing block may be used.
        /// </summary>
        private readonly IdentStates m_InstanceIdentState;
        /// <summary>
        /// Fetched once in the constructor and used for both the ident factory and the
        /// interface-creation service.
        /// </summary>
        private readonly IIdentManager m_IdentManager;

        #region Public methods

        /// <summary>
        /// A null compile unit throws before the ident manager is fetched.
        /// </summary>
        public CallPartIdentFactory(ICompileUnit compileUnit, IdentStates instanceIdentState) : base(compileUnit)
        {
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            m_InstanceIdentState = instanceIdentState;

            m_IdentManager = GetIdentManager();
        }

        /// <summary>
        /// Takes the callee name from the core object, so it behaves like the name-based
        /// call-parameter overload.
        /// </summary>
        public ICallPartIdentInfo CreateCallPartIdent(Automation.ObjectFrame.ICoreObject calleeBlock, IEnumerable<ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId)
        {
            if (calleeBlock == null)
            {
                throw new ArgumentNullException(nameof(calleeBlock));
            }

            string blockName = calleeBlock.GetName();
            var blockInterfaceLocation = GetLocation(calleeUId);
            var typeOpreandLocation = GetLocation(callPartUId);

            return CreateCallPartIdent(blockName, callParameterInfos, blockInterfaceLocation, typeOpreandLocation);
        }

        /// <summary>
        /// Call-parameter overload: can yield idents even when no block with this name exists,
        /// through the not-found path.
        /// </summary>
        public ICallPartIdentInfo CreateCallPartIdent(string calleeName, IEnumerable<ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId)
        {
            var blockInterfaceLocation = GetLocation(calleeUId);
            var typeOpreandLocation = GetLocation(callPartUId);

            return CreateCallPartIdent(calleeName, callParameterInfos, blockInterfaceLocation, typeOpreandLocation);
        }

        /// <summary>
        /// Block-parameter overload: has no path for missing blocks, so an unknown name yields
        /// null.
        /// </summary>
        public ICallPartIdentInfo CreateCallPartIdent(string calleeName, IList<IBlockParameterInfo> blockParameterInfos, int callPartUId, int calleeUId)
        {
            var blockInterfaceLocation = GetLocation(calleeUId);
            var typeOpreandLocation = GetLocation(callPartUId);

            return CreateCallPartIdent(calleeName, blockParameterInfos, blockInterfaceLocation, typeOpreandLocation);
        }
        #endregion
        private ICallPartIdentInfo CreateCallPartIdent(string calleeName, IList<IBlockParameterInfo> blockParameterInfos, CrossRefLocation typeOpreandLocation, CrossRefLocation blockInterfaceLocation)
        {
            // A name that resolves to a block that is not a code block also yields null here.
            ICodeBlock foundBlock = FindCodeBlockBLByName(calleeName);
            // no existing code block found
            if (foundBlock == null)
            {
                return null;
            }

            return CreateIdentsForExistingCodeBlock(typeOpreandLocation, blockInterfaceLocation, foundBlock, blockParameterInfos);
        }

        private ICallPartIdentInfo CreateCallPartIdent(string calleeName, IEnumerable<ICallParameterInfo> callParameterInfos, CrossRefLocation typeOpreandLocation, CrossRefLocation blockInterfaceLocation)
        {
            // Even a found block is skipped when the instance state is NotFound or
            // BlockNumberConflict, so the idents are then built as for a missing block.
            var foundBlock = FindCodeBlockBLByName(calleeName);
           
            // check if we found a code block and if the found block/instance is valid. we could not find the exact instance but another block
            if (foundBlock != null && !IsInstanceIdentInvalid())
            {
                ICallPartIdentInfo idents = CreateIdentsForExistingCodeBlock(typeOpreandLocation, blockInterfaceLocation, foundBlock, callParameterInfos);

                // Null means either the type operand could not be created or the parameter names
                // did not match; both cases fall through to the not-found path.
                if (idents != null)
                {
                    return idents;
                }
            }

            // The call parameters are turned into block parameter infos only on this fallback
            // path.
            var blockParameterInfos = GetBlockParameterInfos(callParameterInfos);
            return CreateIdentsForNonExistingBlock(typeOpreandLocation, blockInterfaceLocation, calleeName, blockParameterInfos);
        }

        /// <summary>
        /// Validates the existing block's interface against the call parameters and gives up with
        /// null rather than adjusting the interface.
        /// </summary>
        private ICallPartIdentInfo CreateIdentsForExistingCodeBlock(CrossRefLocation typeOpreandLocation, CrossRefLocation blockInterfaceLocation, ICodeBlock foundBlock, IEnumerable<ICallParameterInfo> callParameterInfos)
        {
            var typeOperand = CreateTypeOperand(typeOpreandLocation, foundBlock);
            if (typeOperand == null)
            {
                return null;
            }

            var blockInterfaceIdent = CreateBlockInterfaceInfoIdent(blockInterfaceLocation, typeOperand);
            // Matches when the counts are equal and every call parameter name occurs among the
            // interface names, ignoring case; e.g. interface IN1, OUT1 with call in1, out1
            // matches, while call IN1, X does not.
            if (!AreBlockParametersMatching(blockInterfaceIdent.BlockParameterInfos, callParameterInfos))
            {
                // Deletes all locations held by the discarded interface ident so it is not left
                // registered at them.
                RemoveIdentXRefLocations(blockInterfaceIdent);
                return null;
            }

            return new CallPartIdentInfo(typeOperand, blockInterfaceIdent);
        }

        private ICallPartIdentInfo CreateIdentsForNonExistingBlock(CrossRefLocation typeOpreandLocation, CrossRefLocation blockInterfaceLocation, string calleeName, IEnumerable<IBlockParameterInfo>blockParameterInfos)
        {
            //Note: in FLD only FC can be called
            var trefOfNotfoundCodeBlock = GetTRefForNotExistingCodeBlock(calleeName, BlockClass.NONFLASH_INTERFACE);
            // Without a textual reference no operand can be built, so no idents are returned.
            if (trefOfNotfoundCodeBlock == null)
            {
                return null;
            }

            var typeOperand = CreateCodeBlockOperand(typeOpreandLocation, trefOfNotfoundCodeBlock);
            if (typeOperand == null)
            {
                return null;
            }

            // The interface comes from the supplied parameters, not from a block, and uses the
            // block type held by the new operand.
            var blockInterfaceIdent = CreateBlockInterfaceInfoIdent(blockInterfaceLocation, typeOperand.BlockType, blockParameterInfos, typeOperand);
            
            return new CallPartIdentInfo(typeOperand, blockInterfaceIdent);
        }

        /// <summary>
        /// Unlike the call-parameter variant, a name mismatch keeps the existing type operand and
        /// only replaces the interface.
        /// </summary>
        private ICallPartIdentInfo CreateIdentsForExistingCodeBlock(CrossRefLocation typeOpreandLocation, CrossRefLocation blockInterfaceLocation, ICodeBlock foundBlock, IList<IBlockParameterInfo>blockParameterInfos)
        {
            var typeOperand = CreateTypeOperand(typeOpreandLocation, foundBlock);
            if (typeOperand == null)
            {
                return null;
            }

            var blockInterfaceIdent = CreateBlockInterfaceInfoIdent(blockInterfaceLocation, typeOperand);
            // Matches when the counts are equal and every name of the block's interface occurs
            // among the supplied names, ignoring case; e.g. supplied A, B against interface A, C
            // leaves C, so it does not match.
            if (!AreBlockParametersMatching(blockParameterInfos, blockInterfaceIdent.BlockParameterInfos))
            {
                RemoveIdentXRefLocations(blockInterfaceIdent);
                // Rebuilds the interface from the supplied parameter infos on the same type
                // operand after the block's own interface ident has been cleared.
                return CreateIdentsUsingTypeOperand(typeOperand, blockInterfaceLocation, blockParameterInfos);
            }

            return new CallPartIdentInfo(typeOperand, blockInterfaceIdent);
        }

        private ICodeBlock FindCodeBlockBLByName(string blockName)
        {
            // The lookup is called with null as its first argument; the as-cast turns a found
            // block that is not a code block into null.
            var blockTemplate = m_CompileUnit.Parent.PLC.Lookup.FindBlockByName(null, blockName) as ICodeBlock;
            return blockTemplate;
        }

        private ITypeOperand CreateTypeOperand(CrossRefLocation typeOpreandLocation, ICodeBlock existingBlock)
        {
            return m_IdentManager.IdentFactory.CreateTypeOperand(typeOpreandLocation, existingBlock.CoreObject);
        }

        private IBlockInterfaceInfo CreateBlockInterfaceInfoIdent(CrossRefLocation blockInterfaceLocation, ITypeOperand typeOperand)
        {
            // The interface is tied to the block through the operand's RefId.
            return m_IdentManager.IdentFactory.CreateBlockInterfaceInfo(blockInterfaceLocation, typeOperand.RefId);
        }

        private IBlockInterfaceInfo CreateBlockInterfaceInfoIdent(CrossRefLocation blockInterfaceLocation, BlockClass blockType, IEnumerable<IBlockParameterInfo> blockParameterInfos, ICodeBlockOperand codeBlockOperand)
        {
            var blockInterfaceCreator = GetBlockInterfaceCreator();
            var result = blockInterfaceCreator.CreateBlockInterfaceInfo(blockInterfaceLocation, codeBlockOperand, blockParameterInfos, blockType, 0);

            // A null creation result gives a null interface ident, which CallPartIdentInfo still
            // receives.
            return result?.BlockInterfaceInfoIdent;
        }

        private Automation.ObjectFrame.ICoreObject GetTRefForNotExistingCodeBlock(string blockName, BlockClass blockType)
        {
            var currentBlock = m_CompileUnit.Parent;
            Automation.ObjectFrame.ICoreObject tRefofCurrentBlock = null;

            var allTextualReferences = GetAllTextualReferencesForCodeBlocksOnTarget(currentBlock);
            // Reuses the first textual reference on the controller target whose name matches,
            // ignoring case, and whose block type read from the reference equals the requested
            // one.
            tRefofCurrentBlock = allTextualReferences
                .Where(cr => string.Equals(blockName, cr.GetName(), StringComparison.InvariantCultureIgnoreCase) && 
                             blockType == InternalUtilities.GetBlockTypeFromTRef(cr)).FirstOrDefault();
            
            if (tRefofCurrentBlock == null)
            {
                // When no reference exists, a new one is created under the parent of the current
                // block's core object, typed as a code block and carrying the block class name as
                // text.
                var parentOfBlock = currentBlock.CoreObject.GetParent();

                tRefofCurrentBlock = parentOfBlock.Context.CreateTextualReference(
                    blockName,
                    parentOfBlock,
                    parentOfBlock.Context.Meta.GetObjectType(CodeBlockData.FullName),
                    blockType.ToString());
            }
            return tRefofCurrentBlock;

        }

        private IEnumerable<Automation.ObjectFrame.ICoreObject> GetAllTextualReferencesForCodeBlocksOnTarget(IBlock block)
        {
            return CodeBlockTRefsOfTarget.GetAllTextualReferencesForCodeBlocksOnTarget(block.ControllerTarget);
        }

        private ICodeBlockOperand CreateCodeBlockOperand(CrossRefLocation crossReference, Automation.ObjectFrame.ICoreObject codeBlock)
        {
            var blockInterfaceCreator = GetBlockInterfaceCreator();
            var codeBlockOperand = blockInterfaceCreator.CreateCodeBlockOperand(crossReference, codeBlock);

            return codeBlockOperand;
        }

        private IBlockInterfaceInfoContainerCreation GetBlockInterfaceCreator()
        {
            // The service is looked up from the ident manager on each call rather than cached.
            return (IBlockInterfaceInfoContainerCreation)m_IdentManager.GetService(typeof(IBlockInterfaceInfoContainerCreation));
        }

        private IList<IBlockParameterInfo> GetBlockParameterInfos(IEnumerable<ICallParameterInfo> callParameterInfos)
        {
            var factory = GetBlockInterfaceCreator();
            var blockParameterInfos = new List<IBlockParameterInfo>();
            // One parameter info is created per call parameter, in the call's order.
            foreach (var call in callParameterInfos)
            {
                // Type and section arrive as text on the call parameter and are converted through
                // the shared helper before the section is mapped to an interface section.
                var type = TextLadNetworkCreationHelper.Instance.GetStringToOperandSoftwareTypeConverter(call.Type, m_CompileUnit);
                var section = TextLadNetworkCreationHelper.Instance.GetSection(call.Section);
                var blockInterface = factory.CreateBlockParameterInfo(Siemens.Welrator.Lang.IdentManager.ModelEnumConversion.ToInterfaceSection(section), call.Name, type, false);
                blockParameterInfos.Add(blockInterface);
            }
            return blockParameterInfos;
        }

        private bool IsInstanceIdentInvalid()
        {
            // True when the state has either flag set.
            return m_InstanceIdentState.HasAny(IdentStates.NotFound | IdentStates.BlockNumberConflict);
        }

        private bool AreBlockParametersMatching(List<IBlockParameterInfo> blockParameterInfo, IEnumerable<ICallParameterInfo> textLadBlockParameterInfo)
        {
            // A null interface list makes the counts differ, so it counts as a mismatch.
            if (blockParameterInfo?.Count != textLadBlockParameterInfo.Count())
            {
                return false;
            }

            var blockIfNames = blockParameterInfo.Select(a => a.Name);
            var netwrokCallparaNames = textLadBlockParameterInfo.Select(a => a.Name);

            // The name check is set-based, so equal counts with duplicates can still pass; e.g.
            // interface A, B and call A, A leave nothing over and match.
            return AreParametersMatching(netwrokCallparaNames, blockIfNames);
        }

        private bool AreBlockParametersMatching(IList<IBlockParameterInfo> oldblockParameterInfos, IList<IBlockParameterInfo> newblockParameterInfos)
        {
            if (oldblockParameterInfos?.Count != newblockParameterInfos.Count)
            {
                return false;
            }

            var blockIfNames = oldblockParameterInfos.Select(a => a.Name);
            var netwrokCallparaNames = newblockParameterInfos.Select(a => a.Name);

            return AreParametersMatching(netwrokCallparaNames, blockIfNames);
        }

        private bool AreParametersMatching(IEnumerable<string> newParameters, IEnumerable<string> oldParameters)
        {
            // Except is one-way and ignores duplicates: only names in the first sequence that are
            // missing from the second are left over.
            var itemsLeft = newParameters.Except(oldParameters, StringComparer.OrdinalIgnoreCase);
            return itemsLeft.Count() == 0;
        }

        private void RemoveIdentXRefLocations(IIdent ident)
        {
            if (ident == null)
            {
                return;
            }

            // Copies the locations first so that deleting them does not change the sequence being
            // walked.
            var identCrossReferenceInfosCopy = ident.Locations.ToList();

            int numberOfOps = identCrossReferenceInfosCopy.Count();
            for (int i = 0; i < numberOfOps; i++)
            {
                ident.DeleteLocation(identCrossReferenceInfosCopy[i].NetId, identCrossReferenceInfosCopy[i].UId);
            }
        }

        private ICallPartIdentInfo CreateIdentsUsingTypeOperand(ITypeOperand typeOperand, CrossRefLocation blockInterfaceLocation, IEnumerable<IBlockParameterInfo> blockParameterInfos)
        {
            // The as-cast gives null when the type operand is not a code block operand, and that
            // null is passed on to the interface creator.
            var blockInterfaceIdent = CreateBlockInterfaceInfoIdent(blockInterfaceLocation, typeOperand.BlockType, blockParameterInfos, typeOperand as ICodeBlockOperand);

            return new CallPartIdentInfo(typeOperand, blockInterfaceIdent);
        }
    }
}
