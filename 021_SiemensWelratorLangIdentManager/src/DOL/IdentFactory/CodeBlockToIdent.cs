/*
 * Turns a code block core object into a code block operand ident. CreateCodeBlockOperand rejects
 * null objects and objects that are not code blocks. A cached ident is returned after the
 * cross-reference location is added to it. If a non-instruction ident with the block's name
 * already exists in block scope, the method returns null. Otherwise a type reference becomes an
 * External FC, OB or FB ident built from extracted block data, and an existing block goes through
 * the subsystem's CreateTypeOperand; library blocks derived from an instruction proxy are then set
 * Inactive with cleared GUIDs.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    using Siemens.Automation.ObjectFrame.Extensions;

    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
    using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    using global::Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using global::Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
    using global::Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
    using global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using global::Siemens.Welrator.Lang.Model.Blocks;
    using global::Siemens.Welrator.Lang.Model.Idents;
    using global::Siemens.Welrator.PlcLanguages.BlockLogic;

    using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
    using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;

    internal class CodeBlockToIdent
    {
        private readonly IdentManager m_IdentManager;
        private readonly BlockIdentFactoryImpl m_BlockSubSystem;

        public CodeBlockToIdent(IdentManager identManager)
        {
            m_IdentManager = identManager;
            m_BlockSubSystem = identManager.MyIdentFactory.BlockSubsystem;
        }

        public ICodeBlockOperand CreateCodeBlockOperand(CrossRefLocation crossReference, ICoreObject codeBlock)
        {
            if (this.CheckForInvalidInputParameter(codeBlock))
            {
                return null;
            }

            ICodeBlockOperand ident;
            // The cache is checked before the name lookup, so a block already known as an object
            // is returned even though its name is in use.
            if (this.TryGetExistingIdentAndAddLocation(codeBlock, crossReference, out ident))
            {
                return ident;
            }

            string identName = codeBlock.GetName();
            // This runs only on a cache miss, so any non-instruction ident already holding this
            // name stops creation and null is returned.
            if (this.LookForExistingIdentWithDictionaryKey(identName) != null)
            {
                return null;
            }
            
            return codeBlock.IsTRef == false ? CreateIdentForExistingBlock(crossReference, codeBlock) : CreateIdentForTRef(crossReference, codeBlock);
        }

        private bool CheckForInvalidInputParameter(ICoreObject tRef)
        {
            // The null check runs first, so IsCodeBlock never receives a null object. The type is
            // recognized by comparing the object type id with CodeBlockData.TypeId.
            return (tRef == null) || (IsCodeBlock(tRef) == false);
        }

        private bool IsCodeBlock(ICoreObject coreObject)
        {
            return coreObject.GetObjectType().Id == CodeBlockData.TypeId;
        }

        private bool TryGetExistingIdentAndAddLocation(
            ICoreObject codeBlock, CrossRefLocation crossReference, out ICodeBlockOperand ident)
        {
            // A cached ident that is not an ICodeBlockOperand is treated as not found.
            ident = IdentManagerInternalHelper.FindBlockInCache(m_IdentManager, codeBlock, false) as ICodeBlockOperand;

            bool identWasFound = (ident != null);
            if (identWasFound)
            {
                ident.AddLocation(crossReference);
            }

            return identWasFound;
        }
        
        private IIdent LookForExistingIdentWithDictionaryKey(string identName)
        {
            int refId = m_IdentManager.FindIdentByName(identName, OperandScope.Block);
            IIdent foundIdent = m_IdentManager.Get(refId);

            // A found instruction does not count as a conflict, so a block may share its name with
            // an instruction.
            return foundIdent is IInstruction ? null : foundIdent;
        }

        private ICodeBlockOperand CreateIdentForTRef(CrossRefLocation crossReference, ICoreObject codeBlock)
        {
            TempCodeBlockOperandData codeBlockData = this.GetTempIdentData(codeBlock);
            return this.CreateIdent(crossReference, codeBlockData);
        }
        
        /// <summary>
        /// The block class comes from the type reference. The extractor draws ref ids from the
        /// temporary-ident provider, while the operand data itself gets a new id from the
        /// persistent-ident provider.
        /// </summary>
        private TempCodeBlockOperandData GetTempIdentData(ICoreObject tRef)
        {
            BlockClass blockType = InternalUtilities.GetBlockTypeFromTRef(tRef);
            BlockDataExtractor blockDataExtractor = new BlockDataExtractor(m_IdentManager.IsFailsafeBlock,  m_BlockSubSystem.RefIdProviderTempIdents.GetNewRefId);

            TypeOperandAttributesStruct typeOperandAttributes = blockDataExtractor.GetBlockInfo(tRef, blockType, 0, IdentPersistence.Persistent);
            return m_BlockSubSystem.GetCodeBlockOperandData(tRef, typeOperandAttributes, m_BlockSubSystem.RefIdProviderPersIdents.GetNewRefId());
        }

        private ICodeBlockOperand CreateIdent(CrossRefLocation crossReference, TempCodeBlockOperandData codeBlockData)
        {
            // Only function, organization and function block classes get an ident, each created in
            // the External state. Any other class yields null, which the caller passes on like any
            // other failed creation. Function blocks first have their data wrapped in FB-specific
            // temp data.
            switch (codeBlockData.BlockType)
            {
                case BlockClass.Func:
                    return m_BlockSubSystem.CreatePersFCBlockIdent(codeBlockData, crossReference, IdentStates.External);
                case BlockClass.Organization:
                    return m_BlockSubSystem.CreatePersOBBlockIdent(codeBlockData, crossReference, IdentStates.External);
                case BlockClass.Funcblock:
                    TempFBBlockData tempFBBlockData = IdentModelDataProvider.CreateTempFBBlockData(System.DateTime.MinValue, codeBlockData);
                    return m_BlockSubSystem.CreatePersFBBlockIdent(tempFBBlockData, crossReference, IdentStates.External);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The operand is created for every existing block, and library information only decides
        /// whether it is invalidated afterwards. A block without PlcLibraryInfo, or a library block
        /// not derived from an instruction proxy, is returned unchanged.
        /// </summary>
        private ICodeBlockOperand CreateIdentForExistingBlock(CrossRefLocation crossReference, ICoreObject codeBlock)
        {
            ICodeBlockOperand codeBlockOperand = m_BlockSubSystem.CreateTypeOperand(crossReference, codeBlock) as ICodeBlockOperand;
            if (IsNoLibraryBlock(codeBlock))
            {
                return codeBlockOperand;
            }

            if (IsCodeBlockFromSysLib(codeBlock))
            {
                InvalidateIdentOfSysLibCodeBlock(codeBlockOperand as CodeBlockOperand);
            }

            return codeBlockOperand;
        }

        private static bool IsNoLibraryBlock(ICoreObject codeBlock)
        {
            return codeBlock.GetIECPLObject().PlcLibraryInfo == null;
        }

        private static bool IsCodeBlockFromSysLib(ICoreObject codeBlock)
        {
            // Follows the IsDerivedFrom relation. The block counts as a system library block only
            // when a linked object exists and is of the instruction proxy type.
            ICoreObject ieCPLInstructionProxyData = codeBlock.GetLinkedObject(TypeOperandData.InRelations.IsDerivedFrom);
            return ieCPLInstructionProxyData != null && ieCPLInstructionProxyData.IsTypeOf(IECPLInstructionProxyData.FullName);
        }

        /// <summary>
        /// Inside its own transaction, sets the state to Inactive and both the version and type
        /// GUIDs to Guid.Empty.
        /// </summary>
        private void InvalidateIdentOfSysLibCodeBlock(CodeBlockOperand codeBlockOperand)
        {
            using (m_IdentManager.Transaction())
            {
                codeBlockOperand.IdentState = IdentStates.Inactive;
                codeBlockOperand.VersionGUID = System.Guid.Empty;
                codeBlockOperand.TypeGUID = System.Guid.Empty;
            }
        }
    }
}
