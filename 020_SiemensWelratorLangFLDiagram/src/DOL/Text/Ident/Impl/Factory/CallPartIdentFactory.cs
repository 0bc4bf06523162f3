/*
 * Builds the ident pair for a diagram call: a type operand for the callee and a block interface
 * info ident for its parameters, both tied to cross-reference locations whose net id comes from
 * the compile unit. Each public overload turns two unique ids into locations and resolves the
 * callee by name through the PLC lookup. When a code block is found and its interface parameter
 * names agree with the supplied ones, the idents come from that block. Otherwise the
 * call-parameter path builds them against a reused or newly created textual reference for a
 * missing sparse block. The block-parameter path instead keeps the found type operand and builds
 * the interface from the supplied parameters. An interface ident that does not match has its
 * cross-reference locations removed before it is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.Interfaces.UserMessages;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ICallParameterInfo = Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects.ICallParameterInfo;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl.Factory
{
    internal class CallPartIdentFactory : IdentFactoryBase, ICallPartIdentFactory
    {
        private readonly ICompileUnit m_CompileUnit;
        /// <summary>
        /// Flags from the instance ident. UnknownCodeBlock or Contradictory stops the
        /// call-parameter path from using a found block.
        /// </summary>
        private readonly IdentStates m_InstanceIdentState;
        private readonly IIdentManager m_IdentManager;

        public CallPartIdentFactory(ICompileUnit compileUnit, IdentStates instanceIdentState)
            : base(compileUnit)
        {
            this.m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            this.m_InstanceIdentState = instanceIdentState;
            // Fetched after the base constructor has stored the compile unit, because the lookup
            // goes through it. It is null when the compile unit has no parent.
            this.m_IdentManager = this.GetIdentManager();
        }

        /// <summary>
        /// Uses the callee object's name, then follows the same name-based path as the string
        /// overload. callPartUId locates the block interface ident and calleeUId locates the type
        /// operand.
        /// </summary>
        public ICallPartIdentInfo CreateCallPartIdent(ICoreObject calleeBlock, IEnumerable<ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId)
        {
            if (calleeBlock == null)
            {
                throw new ArgumentNullException(nameof(calleeBlock));
            }

            string name = calleeBlock.GetName();
            var typeOperandLocation = this.GetLocation(calleeUId);
            var blockInterfaceLocation = this.GetLocation(callPartUId);
            return this.CreateCallPartIdent(name, callParameterInfos, typeOperandLocation, blockInterfaceLocation);
        }

        /// <summary>
        /// Same as the core-object overload but takes the callee name directly, so an unknown name
        /// still reaches the missing-block path.
        /// </summary>
        public ICallPartIdentInfo CreateCallPartIdent(string calleeName, IEnumerable<ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId)
        {
            var typeOperandLocation = this.GetLocation(calleeUId);
            var blockInterfaceLocation = this.GetLocation(callPartUId);
            return this.CreateCallPartIdent(calleeName, callParameterInfos, typeOperandLocation, blockInterfaceLocation);
        }

        /// <summary>
        /// In this block-parameter variant, the type operand location is marked as an instance
        /// access and the block interface location is hidden before resolving. A callee name that
        /// finds no code block yields null rather than a missing-block ident.
        /// </summary>
        public ICallPartIdentInfo CreateCallPartIdent(string calleeName, IList<IBlockParameterInfo> blockParameterInfos, int callPartUId, int calleeUId)
        {
            var typeOperandLocation = this.GetLocation(calleeUId);
            typeOperandLocation.AccessKind = CrossRefAccessKind.Instance;

            var blockInterfaceLocation = this.GetLocation(callPartUId);
            blockInterfaceLocation.Hidden = true;
            return this.CreateCallPartIdent(calleeName, blockParameterInfos, typeOperandLocation, blockInterfaceLocation);
        }

        private ICallPartIdentInfo CreateCallPartIdent(string calleeName, IList<IBlockParameterInfo> blockParameterInfos, CrossRefLocation typeOperandLocation, CrossRefLocation blockInterfaceLocation)
        {
            var foundBlock = this.FindCodeBlockBLByName(calleeName);
            if (foundBlock == null)
            {
                return null;
            }

            return this.CreateIdentsForExistingCodeBlock(typeOperandLocation, blockInterfaceLocation, foundBlock, blockParameterInfos);
        }

        private ICallPartIdentInfo CreateCallPartIdent(string calleeName, IEnumerable<ICallParameterInfo> callParameterInfos, CrossRefLocation typeOperandLocation, CrossRefLocation blockInterfaceLocation)
        {
            var foundBlock = this.FindCodeBlockBLByName(calleeName);
            // A found block is ignored when the instance ident is flagged as unknown or
            // contradictory, which sends the call straight to the missing-block path.
            if (foundBlock != null && !this.IsInstanceIdentInvalid())
            {
                // Call first with the potentially existing block
                var callPartIdent = this.CreateIdentsForExistingCodeBlock(typeOperandLocation, blockInterfaceLocation, foundBlock, callParameterInfos);
                if (callPartIdent != null)
                {
                    return callPartIdent;
                }
            }

            // Reached when no code block has that name, when the instance state is invalid, or
            // when the found block's interface did not match. The call parameters are converted to
            // block parameter infos so an interface can be built from them.
            var blockParameterInfos = this.GetBlockParameterInfos(callParameterInfos);
            return this.CreateIdentsForNonExistingBlock(typeOperandLocation, blockInterfaceLocation, calleeName, blockParameterInfos);
        }

        /// <summary>
        /// Returns null both when no type operand can be created and when the block's interface
        /// does not match the call. In the second case the just-created interface ident first loses
        /// the cross-reference locations it received here.
        /// </summary>
        private ICallPartIdentInfo CreateIdentsForExistingCodeBlock(CrossRefLocation typeOperandLocation, CrossRefLocation blockInterfaceLocation, ICodeBlock foundBlock, IEnumerable<ICallParameterInfo> callParameterInfos)
        {
            var typeOperand = this.CreateTypeOperand(typeOperandLocation, foundBlock);
            if (typeOperand == null)
            {
                return null;
            }

            var blockInterfaceInfoIdent = this.CreateBlockInterfaceInfoIdent(blockInterfaceLocation, typeOperand);
            // Example: interface parameters IN and OUT match call parameters in and out, because
            // case is ignored. Adding a third call parameter fails on the count check.
            if (!this.AreBlockParametersMatching(blockInterfaceInfoIdent.BlockParameterInfos, callParameterInfos))
            {
                this.RemoveIdentXRefLocations(blockInterfaceInfoIdent);
                return null;
            }
            return new CallPartIdentInfo(typeOperand, blockInterfaceInfoIdent);
        }

        private ICallPartIdentInfo CreateIdentsForNonExistingBlock(CrossRefLocation typeOperandLocation, CrossRefLocation blockInterfaceLocation,
            string calleeName, IEnumerable<IBlockParameterInfo> blockParameterInfos)
        {
            // we call this function iff the block cannot be found in program by the name provided. This is the case if
            // \ the block is not inserted yet or when the name is missing (e.g. empty call part)
            // \ the state is at a point where no existing block can be identified (e.g. field type create/rename)

            // call with the potentially existing block will fail, but we need a text reference for a missing block ref
            var coreObjectForCodeblock = this.GetTRefForNotExistingCodeBlock(calleeName, BlockClass.SparseBlock);
            if (coreObjectForCodeblock == null)
            {
                return null;
            }

            // This operand refers to the textual reference rather than to a real block, and its
            // BlockType drives the interface creation below.
            var codeBlockOperand = this.CreateCodeBlockOperand(typeOperandLocation, coreObjectForCodeblock);
            if (codeBlockOperand == null)
            {
                return null;
            }

            // This may be null if the creator returns nothing; the CallPartIdentInfo is still
            // built with it.
            var blockInterfaceInfoIdent = this.CreateBlockInterfaceInfoIdent(blockInterfaceLocation, codeBlockOperand.BlockType, blockParameterInfos, codeBlockOperand);

            return new CallPartIdentInfo(codeBlockOperand, blockInterfaceInfoIdent);
        }

        /// <summary>
        /// Unlike the call-parameter overload, a mismatch does not discard the found block. The
        /// type operand is kept and a fresh interface ident is built from the supplied parameters.
        /// </summary>
        private ICallPartIdentInfo CreateIdentsForExistingCodeBlock(CrossRefLocation typeOperandLocation, CrossRefLocation blockInterfaceLocation, ICodeBlock foundBlock, IList<IBlockParameterInfo> blockParameterInfos)
        {
            var typeOperand = this.CreateTypeOperand(typeOperandLocation, foundBlock);
            if (typeOperand == null)
            {
                return null;
            }

            // check that the actual block interface is identical to the call parameters
            var blockInterfaceInfoIdent = this.CreateBlockInterfaceInfoIdent(blockInterfaceLocation, typeOperand);
            // The supplied list goes in the null-tested slot of the count check, so a null list
            // counts as a mismatch.
            if (!this.AreBlockParametersMatching(blockParameterInfos, blockInterfaceInfoIdent.BlockParameterInfos))
            {
                this.RemoveIdentXRefLocations(blockInterfaceInfoIdent);
                return this.CreateIdentsUsingTypeOperand(typeOperand, blockInterfaceLocation, blockParameterInfos);
            }
            return new CallPartIdentInfo(typeOperand, blockInterfaceInfoIdent);
        }

        private ICodeBlock FindCodeBlockBLByName(string blockName)
        {
            // Searches the PLC lookup by name with a null first argument. A block that exists but
            // is not an ICodeBlock yields null, just like a missing one.
            return this.m_CompileUnit.Parent.PLC.Lookup.FindBlockByName(null, blockName) as ICodeBlock;
        }

        private ITypeOperand CreateTypeOperand(CrossRefLocation typeOperandLocation, ICodeBlock existingBlock)
        {
            return this.m_IdentManager.IdentFactory.CreateTypeOperand(typeOperandLocation, existingBlock.CoreObject);
        }

        private IBlockInterfaceInfo CreateBlockInterfaceInfoIdent(CrossRefLocation blockInterfaceLocation, ITypeOperand typeOperand)
        {
            return this.m_IdentManager.IdentFactory.CreateBlockInterfaceInfo(blockInterfaceLocation, typeOperand.RefId);
        }

        private IBlockInterfaceInfo CreateBlockInterfaceInfoIdent(CrossRefLocation blockInterfaceLocation, BlockClass blockType, IEnumerable<IBlockParameterInfo> blockParameterInfos, ICodeBlockOperand codeBlockOperand)
        {
            IBlockInterfaceInfoContainerCreation factory = this.GetBlockInterfaceCreator();
            // Passes 0 as the final argument. A null result from the creator becomes a null ident
            // through the null-conditional access.
            return factory.CreateBlockInterfaceInfo(blockInterfaceLocation, codeBlockOperand, blockParameterInfos, blockType, 0)?.BlockInterfaceInfoIdent;
        }

        /// <summary>
        /// Create textual reference with the name 'blockName'.
        /// This textual reference is associated with the block interface parameter
        /// </summary>
        private ICoreObject GetTRefForNotExistingCodeBlock(string blockName, BlockClass blockType)
        {
            // Existing textual references are searched across the whole controller target of the
            // block being compiled, so a matching reference is reused instead of being created
            // twice.
            var block = this.m_CompileUnit.Parent;
            // Prepare TRef information
            foreach (var textReference in this.GetAllTextualReferencesForCodeBlocksOnTarget(block))
            {
                // Names are compared ignoring case under the invariant culture, so Motor matches
                // MOTOR. The block class read from the reference must also be equal.
                if (string.Equals(blockName, textReference.GetName(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (blockType == InternalUtilities.GetBlockTypeFromTRef(textReference))
                    {
                        // reuse existing TRef since there is already one with this name/type combination
                        return textReference;
                    }
                }
            }
            // A new reference is created in the parent of the current block's core object. It is
            // typed as code block data and carries the block class name as text.
            var container = block.CoreObject.GetParent();

            var textRef = container.Context.CreateTextualReference(blockName, container, container.Context.Meta.GetObjectType(CodeBlockData.FullName), blockType.ToString());
            return textRef;
        }

        private IEnumerable<ICoreObject> GetAllTextualReferencesForCodeBlocksOnTarget(IBlock block)
        {
            return CodeBlockTRefsOfTarget.GetAllTextualReferencesForCodeBlocksOnTarget(block.ControllerTarget);
        }

        /// <summary>
        /// Creates the CodeBlockOperand.
        /// </summary>
        /// <param name="crossReference">The cross reference.</param>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>A CodeBlock Ident.</returns>
        private ICodeBlockOperand CreateCodeBlockOperand(CrossRefLocation crossReference, ICoreObject codeBlock)
        {
            ICodeBlockOperand codeBlockIdent = this.GetBlockInterfaceCreator().CreateCodeBlockOperand(crossReference, codeBlock);
            if (codeBlockIdent == null)
            {
                return null;
            }

            return codeBlockIdent;
        }

        private IBlockInterfaceInfoContainerCreation GetBlockInterfaceCreator()
        {
            // The service is resolved from the ident manager each time it is needed. The cast
            // throws if the service has another type.
            return (IBlockInterfaceInfoContainerCreation)this.m_IdentManager.GetService(typeof(IBlockInterfaceInfoContainerCreation));
        }

        private IList<IBlockParameterInfo> GetBlockParameterInfos(IEnumerable<ICallParameterInfo> callParameterInfos)
        {
            IBlockInterfaceInfoContainerCreation blockInterfaceCreator = this.GetBlockInterfaceCreator();
            var blockParameterInfos = new List<IBlockParameterInfo>();
            foreach (var blockParameter in callParameterInfos)
            {
                // Each call parameter's type string and section value are mapped through the
                // shared helper, with the compile unit passed along. Output order follows input
                // order.
                ISplSwType type = TextFldNetworkCreationHelper.Instance.GetStringToOperandSoftwareTypeConverter(blockParameter.Type, this.m_CompileUnit);
                Section section = TextFldNetworkCreationHelper.Instance.GetSection(blockParameter.Section);
                IBlockParameterInfo blockInterfaceParameter = blockInterfaceCreator.CreateBlockParameterInfo(section, blockParameter.Name, type, false);
                blockParameterInfos.Add(blockInterfaceParameter);
            }
            return blockParameterInfos;
        }

        private bool IsInstanceIdentInvalid()
        {
            // True if either flag is set; Contradictory alone is enough.
            return this.m_InstanceIdentState.HasAny(IdentStates.UnknownCodeBlock | IdentStates.Contradictory);
        }

        private bool AreBlockParametersMatching(List<IBlockParameterInfo> blockParameterInfo, IEnumerable<ICallParameterInfo> textLadBlockParameterInfo)
        {
            // A null interface list compares as a null count, so it never matches, even against an
            // empty call list.
            if (blockParameterInfo?.Count != textLadBlockParameterInfo.Count())
            {
                return false;
            }

            // The interface names are the ones checked for presence among the call parameter
            // names.
            var newblockParameterInfos = blockParameterInfo.Select(a => a.Name);
            var oldblockParameterInfos = textLadBlockParameterInfo.Select(a => a.Name);

            return this.AreParametersMatching(newblockParameterInfos, oldblockParameterInfos);
        }

        private bool AreBlockParametersMatching(IList<IBlockParameterInfo> oldblockParameterInfos, IList<IBlockParameterInfo> newblockParameterInfos)
        {
            if (oldblockParameterInfos?.Count != newblockParameterInfos.Count)
            {
                return false;
            }

            var newParameters = newblockParameterInfos.Select(a => a.Name);
            var oldParameters = oldblockParameterInfos.Select(a => a.Name);

            return this.AreParametersMatching(newParameters, oldParameters);
        }

        private bool AreParametersMatching(IEnumerable<string> newParameters, IEnumerable<string> oldParameters)
        {
            // This is a set difference using ordinal comparison that ignores case. It returns true
            // when every name of the first sequence appears in the second. With equal counts, A,B
            // against A,C fails because B is missing.
            return newParameters.Except(oldParameters, StringComparer.OrdinalIgnoreCase).Count() == 0;
        }

        private void RemoveIdentXRefLocations(IIdent ident)
        {
            if (ident == null)
            {
                return;
            }

            // Locations are copied to a list first because each deletion may change the ident's
            // own location collection while it is being walked.
            var crossRefLocations = ident.Locations.ToList();
            for (var i = 0; i < crossRefLocations.Count; i++)
            {
                ident.DeleteLocation(crossRefLocations[i].NetId, crossRefLocations[i].UId);
            }
        }

        private ICallPartIdentInfo CreateIdentsUsingTypeOperand(ITypeOperand typeOperand, CrossRefLocation blockInterfaceLocation, IEnumerable<IBlockParameterInfo> blockParameterInfos)
        {
            // If the type operand is not an ICodeBlockOperand, null is passed as the operand
            // argument.
            var blockInterfaceInfoIdent = this.CreateBlockInterfaceInfoIdent(blockInterfaceLocation, typeOperand.BlockType, blockParameterInfos, typeOperand as ICodeBlockOperand);

            return new CallPartIdentInfo(typeOperand, blockInterfaceInfoIdent);
        }
    }
}
