/*
 * Holds the state that the generated lexer and parser call into while a text source of PLC blocks
 * is imported, and turns that state into blocks, data blocks and user types. For each block, a
 * StartOf* method first closes any block still open, then deletes or renames a same-named block
 * and creates the new object. The parser then fills the section declaration lists, comment buffers
 * and statement lists. BeginIn* builds the block interface from those declarations, Network moves
 * the statements of each network into a compile unit, and EndOf* compiles, protects and finalizes
 * the block before ResetForNextBlock clears the per-block fields. InitBatch or InitIncremental
 * must run before the first block so that the services, PLC info, UId provider and error limits
 * are in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Services;
using Siemens.Automation.UserProjectManagement.BL.TextLib;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Naming;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Naming;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.UserInputHandling;
using Siemens.Welrator.Lang.UserInputHandling.Rules;
using Siemens.Welrator.Lang.UserInputHandling.Rules.Plain;
using Siemens.Welrator.Lang.VendorSpecific.Model;
using Siemens.Welrator.Lang.XMLModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.BatchInfrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Core;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.NamedValueTypes.TIA;
using Siemens.Welrator.Lang.Toolbox.Tia.Blocks.Naming;
using BlockId = Siemens.Welrator.Lang.Blocks.BlockId;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using ICoreExtensionServiceFacade = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed partial class ParserContext : ICiFileObj
    {
        /// <summary>
        /// Bit in an init value's ConstantFormatFlags. When it is clear, a REAL literal written for
        /// an LREAL member is widened to LREAL, both in AddTypeFromInitInfo and in ProcessDbAccess.
        /// </summary>
        private const int ConstantFormatTypedFlag = 32;

        /// <summary>
        /// Content view of the current block's interface, created by FillInterface. ProcessDbAccess
        /// resolves the value assignments of a data block body through it; while it is null those
        /// assignments are ignored.
        /// </summary>
        private Public.BlockInterface.IMemberDataView m_MemberDataView;
        /// <summary>
        /// Bulk scope on m_MemberDataView that stays open after FillInterface when
        /// ownValueTransaction is true, so the value assignments of a data block body run in bulk
        /// mode. It is disposed by the next FillInterface or by EndOfDataBlock.
        /// </summary>
        private IDisposable m_DisposeBulkMode;
        /// <summary>
        /// Taken from the interface editor setting in FillInterface; FillMember uses it to decide
        /// whether a member comment keeps its leading blank.
        /// </summary>
        private bool m_IsTextualInterfaceEditorView;
        /// <summary>
        /// Lexer input object; it supplies the current buffer (line numbers) and the current error
        /// object behind ErrorObject.
        /// </summary>
        private readonly yy_lol.yy_inp_obj m_InputObject;

        /// <summary>
        /// Builds the interface of block from the collected section declarations, then keeps a
        /// content view for later value assignments. InternalFillInterface runs inside four nested
        /// scopes: an ident manager transaction, bulk mode on the structural view, permission to
        /// change protected blocks, and the parser's mnemonic for value strings. Offsets are
        /// computed only after those scopes have closed. BeginInDataBlock passes
        /// ownValueTransaction true, BeginInCodeBlock passes false and EndOfType uses the default.
        /// </summary>
        private void FillInterface(IIECPLObject block, bool ownValueTransaction=false)
        {
            if (block == null)
                return;

            // Ends the bulk scope left from an earlier call before m_MemberDataView is replaced by
            // a view of the new block.
            if (m_DisposeBulkMode != null)
            {
                m_DisposeBulkMode.Dispose();
                m_DisposeBulkMode = null;
            }
            // The settings service is reached through FolderBlocks, so InitBatch must have set
            // that folder; the textual flag is true only when the setting equals 2.
            var settingsService = FolderBlocks.GetCommonService<ISettingsService>();
            var val = settingsService.GetValue<int>("Welrator/Lang/Interface/InterfaceEditorType");
            m_IsTextualInterfaceEditorView = (val == 2);

            // Versioning checks are disabled on this view because ProcessDbAccess later writes
            // values through it during the import.
            m_MemberDataView = block.BlockInterface.CreateDataView(Public.BlockInterface.ViewElements.Content);
            m_MemberDataView.DisableVersioningChecks = true;

            // Members are added through a structural view over all elements, while the content
            // view above is kept for values.
            var tmpView = m_MemberDataView.CreateStructuralView(Public.BlockInterface.ViewElements.All);
            // All four using scopes wrap only the single InternalFillInterface call; they are
            // disposed in reverse order before the offsets are calculated.
            using (block.IdentManager.OpenTransaction())
            using (tmpView.UseBulkMode())
            using (tmpView.UseOption(MemberRootOption.AllowChangesOnProtectedBlock))
            using (ParserInitInfo.MnemonicForValueString(Mnemonic))
            InternalFillInterface(tmpView);

            // Offsets are calculated once, over the whole structure just filled, and outside the
            // bulk scope.
            tmpView.CalculateOffsets();

            // Bulk mode is reopened on the content view, not on the structural view, and stays
            // open until EndOfDataBlock or the next FillInterface disposes it.
            if (ownValueTransaction)
                m_DisposeBulkMode = m_MemberDataView.UseBulkMode();
        }

        /// <summary>
        /// Dispatches on the current block type. A type takes its static members at the root of the
        /// view. A DB becomes either an instance DB through ImportIDB or a global DB whose members
        /// go under its first child. An OB gets its temp and constant sections refilled, while
        /// FB/SFB and FC/SFC map every section by position through ImportCodeBlock. Any other block
        /// type throws NotSupportedException. A code block's L stack is reset afterwards.
        /// </summary>
        private void InternalFillInterface(Public.BlockInterface.IMemberView view)
        {
            switch (CurrentBlockType)
            {
                // A user type has only the static list; its components are added directly below
                // the root view.
                case BlockClass.Type:
                    if (StaticSectionDeclaration != null)
                    {
                        AddCommentsAndType(StaticSectionDeclaration);
                        FillMember(view, StaticSectionDeclaration.Component);
                    }
                    break;
                case BlockClass.DB:
                    // Any DBDataType other than STRUCT, including the UNKNOWN left by
                    // ResetForNextBlock, takes the instance DB path.
                    if (DBDataType != TypeClass.STRUCT)
                        ImportIDB();
                    else
                    {
                        // A global DB is typed by its own number with an empty name and marked as
                        // a user global DB before its members are added.
                        var blockId = new BlockId(BlockClass.DB, CurrentBlockNumber, string.Empty);
                        var typeInfo = new DatablockTypeStructure(blockId,
                            Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserGlobalDB);
                        ((IDataBlockInternal) CurrentDataBlock).DatablockType = typeInfo;
                        if (StaticSectionDeclaration != null)
                        {
                            AddCommentsAndType(StaticSectionDeclaration);
                            // Members of a global DB go below view.Children[0], not at the root of
                            // the view.
                            FillMember(view.Children[0], StaticSectionDeclaration.Component);
                        }
                    }
                    break;
                case BlockClass.Organization:
                {
                    // The constant section is filled only if the OB already has one; the temp
                    // section is always cleared and refilled.
                    var oldStatic = view.Children.GetBySection(Section.Constant);
                    bool isStatic = (oldStatic != null);

                    var dynSection = view.Children.GetBySection(Section.Temp);
                    var childCollection = (IMemberContainer) dynSection;

                    // Existing temp members are removed from the last index down, so the indices
                    // still to be removed stay valid.
                    int i = childCollection.ChildrenCount;
                    while (--i >= 0)
                        childCollection.Children.RemoveAt(i);
                    // Temp and constant declarations are processed together, so pending comments
                    // are shared out over both lists in line order.
                    var parserDecl = new[] { DynamicSectionDeclaration, ConstantSectionDeclaration};
                    AddCommentsAndType(parserDecl);

                    if (isStatic)
                        FillMember(oldStatic, ConstantSectionDeclaration);
                    FillMember(dynSection, DynamicSectionDeclaration);
                }
                    break;
                case BlockClass.FB:
                case BlockClass.SFB:
                    // FB and SFB use the full section layout; FC and SFC use the rearranged layout
                    // in which Ret_Val may move to the return section.
                    ImportCodeBlock(view, GetParserData());
                    break;
                case BlockClass.FC:
                case BlockClass.SFC:
                    ImportCodeBlock(view, GetParserData(true));
                    break;
                default:
                    throw new NotSupportedException();
            }

            // The L stack of the code block's ident manager is reset after every interface fill;
            // data blocks and types leave m_CodeBlock null and skip this.
            if (m_CodeBlock != null)
                ((ILStackHandling) ((IIECPLObject) m_CodeBlock).IdentManager).LStackReset(false);
        }

        /// <summary>
        /// Pairs the view's sections with the declaration array by position. The constant section
        /// is filled first from the last array entry; each other section then takes the next entry
        /// in view order, and the loop stops once the array is used up. The array order must
        /// therefore match the section order of the view. For the return section only the type of
        /// its single child is set; no members are added there.
        /// </summary>
        private void ImportCodeBlock(Public.BlockInterface.IMemberView view, ParserDeclaration[] decl)
        {
            // In both layouts of GetParserData the last entry is ConstantSectionDeclaration.
            var retVal = view.Children[MemberUtilities.AsString(Section.Constant)];
            if (retVal != null)
                FillMember(retVal, decl[decl.Length - 1]);

            int declIndex = 0;
            // Constant members are skipped here so that they do not use up an array slot.
            foreach (var member in view)
            {
                if (member.Section == Section.Constant)
                    continue;
                if (declIndex >= decl.Length)
                    return;
                ParserDeclaration parserDecl = decl[declIndex++];
                if (member.Section == Section.Return && parserDecl != null)
                {
                    // The type is built from the declaration: the operand type name, the user type
                    // name for a UDT, or a REF_TO string when the declaration is a reference.
                    var retValMember = (IMemberContainer)member.Children[0];
                    string type = OperandTypeUtilites.AsString(parserDecl.DataType);
                    if (parserDecl.DataType == TypeClass.UDT)
                        type = parserDecl.UserTypeName;
                    if (parserDecl.IsReferenceTo)
                        type = ExtractTypeFromDeclaration(parserDecl, member.Section);
                    // A return type of "void", compared without regard to case, leaves the
                    // existing return type unchanged.
                    if (!type.Equals("void", StringComparison.OrdinalIgnoreCase))
                        retValMember.TypeName = type;
                }
                else
                    FillMember(member, parserDecl);
            }
        }

        /// <summary>
        /// Returns the six section lists in the order Input, Output, InOut, Static, Temp, Constant,
        /// after AddCommentsAndType has assigned comments and inferred types over all of them. For
        /// an FC, a first output whose first ident parses as Ret_Val with the return flag set is
        /// moved in front of ReturnDeclaration. Slots 1, 3, 4 and 5 then hold Output, Temp, Return
        /// and Constant, so the static list is left out of the FC layout.
        /// </summary>
        private ParserDeclaration[] GetParserData(bool isFC=false)
        {
            var parserDecl = new[] {
                               InputSectionDeclaration,
                               OutputSectionDeclaration,
                               InoutSectionDeclaration,
                               StaticSectionDeclaration,
                               DynamicSectionDeclaration,
                               ConstantSectionDeclaration,
                               };

            // Comments are assigned before the FC rearrangement, so a Ret_Val declaration keeps
            // the comment found on its line.
            AddCommentsAndType(parserDecl);

            if (isFC)
            {
                bool isRet;
                // Only Idents[0] of the first output declaration is tested; a Ret_Val in a later
                // position stays an ordinary output.
                if (OutputSectionDeclaration != null &&
                    ParserUtilities.ParseIdent(OutputSectionDeclaration.Idents[0], out isRet).Equals("Ret_Val", StringComparison.OrdinalIgnoreCase) &&
                    isRet
                   )
                {
                    // move return value to ReturnDeclaration
                    var currDecl = OutputSectionDeclaration;
                    // The output list now starts after the moved declaration.
                    OutputSectionDeclaration = OutputSectionDeclaration.Next;
                    if (ReturnDeclaration != null)
                        currDecl.Next = ReturnDeclaration;
                    ReturnDeclaration = currDecl;

                }
                // The slots are set from the properties after the move, so slot 1 no longer holds
                // the Ret_Val declaration.
                parserDecl[1] = OutputSectionDeclaration;
                parserDecl[3] = DynamicSectionDeclaration;
                parserDecl[4] = ReturnDeclaration;
                parserDecl[5] = ConstantSectionDeclaration;
            }
            return parserDecl;
        }

        /// <summary>
        /// Finds the block or type that the DB is an instance of. With a user type name it resolves
        /// through ResolveTypeName; otherwise it looks up FB, UDT or SFB by the declared number.
        /// The DB's type structure is then chosen in the order FB, SFB, UDT, system type, template,
        /// with a user global DB as the default. StaticSectionDeclaration must be set, since it is
        /// read without a check. Failures while updating the header are reported and rethrown.
        /// </summary>
        private void ImportIDB()
        {
            var staticDecl = StaticSectionDeclaration;

            ICodeBlock fb = null, sfb = null;
            IUserDataType type = null;
            ISystemDataType systemType = null;
            IInternalFunctionBlockTemplate StepTemplate = null;
            // Gets a value only when a lookup by number returns more than one block; for example
            // two FBs numbered 5 give "FB5", which is reported as a fatal error below.
            var bogusStructName = string.Empty;
            // A resolved object of any block class not listed below leaves all five candidates
            // null, so the DB stays a user global DB.
            if (staticDecl.UserTypeName != null)
            {
                var luObj = ResolveTypeName(staticDecl.UserTypeName);

                if (luObj != null)
                    switch (luObj.Blocktype)
                    {
                        case BlockClass.FB: fb = (ICodeBlock)luObj; break;
                        case BlockClass.SFB: sfb = (ICodeBlock)luObj; break;
                        case BlockClass.Type: type = (IUserDataType)luObj; break;
                        case BlockClass.SystemDataType: systemType = (ISystemDataType)luObj; break;
                        case BlockClass.InternalFunctionBlockTemplate: StepTemplate = (IInternalFunctionBlockTemplate)luObj; break;
                    }

            }
            else switch (staticDecl.DataType)
                {
                case TypeClass.FB:
                case TypeClass.BLOCK_FB:
                    // FB and BLOCK_FB types are both looked up as FB by DataTypeNumber; exactly
                    // one hit is used.
                    var blocks = PLC.Lookup.FindBlocksByAddress(BlockClass.FB, staticDecl.DataTypeNumber);
                    if (blocks.Count == 1) fb = blocks[0] as ICodeBlock;
                    else if (blocks.Count > 1) bogusStructName = BlockClass.FB.ToString() + staticDecl.DataTypeNumber;
                    break;
                case TypeClass.UDT:
                    var dataBlocks = PLC.Lookup.FindBlocksByAddress(BlockClass.Type, staticDecl.DataTypeNumber);
                    if (dataBlocks.Count == 1) type = dataBlocks[0] as IUserDataType;
                    else if (dataBlocks.Count > 1) bogusStructName = BlockClass.Type.ToString() + staticDecl.DataTypeNumber;
                    break;
                // An SFC type is also searched among SFBs by the same number.
                case TypeClass.SFB:
                case TypeClass.SFC:
                    var funcBlocks = PLC.Lookup.FindBlocksByAddress(BlockClass.SFB, staticDecl.DataTypeNumber);
                    if (funcBlocks.Count == 1) sfb = funcBlocks[0] as ICodeBlock;
                    else if (funcBlocks.Count > 1) bogusStructName = BlockClass.SFB.ToString() + staticDecl.DataTypeNumber;
                    else
                    {
                        // When no SFB with that number is in the PLC, it is copied in from the PLC
                        // library with a conflict-free suffix, and the copy's concrete part is
                        // used.
                        var lookup = new LookupByAddress(BlockClass.SFB, staticDecl.DataTypeNumber) {ConflictFreeSfx = true};
                        var lookupResult = PLC.PlcLibrary.CopyToPlc(lookup, null);
                        sfb = lookupResult?.ConcretePart as ICodeBlock;
                    }
                    break;
            }


            // Default used when nothing was resolved: a user global DB without an OfType.
            var typeInfo = new DatablockTypeStructure();
            typeInfo.Type = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserGlobalDB;

            // The FB/SFB variants of CreateIDBof also copy the optimized-access attribute from
            // that block to the DB.
            if (fb != null)
                typeInfo = CreateIDBof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserInstanceDB, fb);
            else if (sfb != null)
                typeInfo = CreateIDBof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SystemInstanceDB, sfb);
            else if (type != null)
                typeInfo = CreateIDBof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserDataTypeDB, new BlockId(BlockClass.Type, type.Number, type.Name));
            else if (systemType != null)
                typeInfo = CreateIDBof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SystemDataTypeDB, new BlockId(BlockClass.SystemDataType, systemType.Number, string.Empty));
            else if(StepTemplate!=null)
                typeInfo = CreateIDBof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.InternalTechnologicalDB, new BlockId(BlockClass.InternalFunctionBlockTemplate, StepTemplate.Number, string.Empty));
            else if (!string.IsNullOrEmpty(bogusStructName))
            {
                // The error is reported before the fatal error is raised, so the message names the
                // ambiguous block, such as "FB5".
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_11A0, bogusStructName);
                // Fatal Error
                ErrorObject.yy_err_fatal_error();
            }

            try
            {
                var currentTypeInfo = CurrentDataBlock.DatablockType;
                // The type is only set when the DB's type is still Unknown, as CreateSharedDB
                // leaves it; a type already set is kept.
                if (currentTypeInfo.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Unknown)
                    ((IDataBlockInternal)CurrentDataBlock).DatablockType = typeInfo;

                var dbHeader = ((IIECPLObject) CurrentDataBlock).Header;
                
                // Family and author parsed from the source win; only when they are empty are the
                // DB header's values taken, to be written back in EndOfDataBlock.
                if (string.IsNullOrEmpty(m_ParsedPlcHeaderFamily))
                    m_ParsedPlcHeaderFamily = dbHeader.Family;

                if (string.IsNullOrEmpty(m_ParsedPlcHeaderAuthor))
                    m_ParsedPlcHeaderAuthor = dbHeader.Author;

                // An SFB header is preferred over an FB header; UDT, system type and template
                // instances copy no header values.
                var referencedBlockHeader = (sfb ?? fb)?.Header;
                if (referencedBlockHeader != null)
                {
                    // family and author
                    IMessageCell generatingMessage;
                    var familyValue = referencedBlockHeader.GetHeaderFamily(out generatingMessage);
                    // The value is copied only when reading it produced no message cell.
                    if (generatingMessage == null)
                        dbHeader.SetHeaderFamily(familyValue);

                    //author
                    var authorValue = referencedBlockHeader.GetHeaderAuthor(out generatingMessage);
                    if (generatingMessage == null)
                        dbHeader.SetHeaderAuthor(authorValue);
                }
            }
            catch (Exception exMessage)
            {
                ErrorObject.yy_err_report(Siemens.Welrator.Lang.UserInputHandling.ErrorType.ERR_BL_PARSE_1064, exMessage.Message);
                throw;
            }

        }

        /// <summary>
        /// Types the DB from a code block and gives the current DB the code block's
        /// OnlySymbolicAccess attribute.
        /// </summary>
        private DatablockTypeStructure CreateIDBof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType type, ICodeBlock codeBlock)
        {
            // The code block itself becomes the OfType of the structure.
            var typeInfo = new DatablockTypeStructure(codeBlock, type);

            // use the optimized attribute of the target block for the DB
            var isOptimized = ((IBlockBase) codeBlock).GetBlockAttribute(BlockAttribute.OnlySymbolicAccess);
            ((IBlockBase) CurrentDataBlock).SetBlockAttribute(BlockAttribute.OnlySymbolicAccess, isOptimized);

            return typeInfo;
        }

        /// <summary>
        /// Types the DB from a block id only; no attributes of the current DB change.
        /// </summary>
        private static DatablockTypeStructure CreateIDBof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType type, BlockId blockId)
        {
            var typeInfo = new DatablockTypeStructure();
            typeInfo.Type = type;
            typeInfo.OfType = blockId;
            return typeInfo;
        }

        /// <summary>
        /// Resolves a type name to a PLC block or a library instruction. If the current block
        /// carries a GUID VersionGUID and an OriginalPartName, the search key becomes a library
        /// reference string. Otherwise, if it carries a LibVersion, the key becomes a versioned
        /// type string, and null is returned when that version cannot be built. The search order is
        /// then chosen from the name itself; an empty name gives null.
        /// </summary>
        private IIECPLObject ResolveTypeName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            var typeNameToSearch = typeName;

            // The expando attributes are read from the block being imported, not from the type
            // being searched.
            var currentCodeBlock = CurrentIECPLObject as IBlock;
            if (currentCodeBlock != null)
            {
                var versionGUID = currentCodeBlock.GetExpandoBlockAttribute("VersionGUID") as string;
                var originalPartName = currentCodeBlock.GetExpandoBlockAttribute("OriginalPartName") as string;
                var libVersion = currentCodeBlock.GetExpandoBlockAttribute("LibVersion") as string;
                // Example: a GUID value plus OriginalPartName "X" builds a library reference key,
                // and the plain name "X" is used for the quote and prefix tests below.
                if (versionGUID.IsGuid() && originalPartName != null)
                {
                    typeNameToSearch = LibBlockRef.BuildStringRepresentation(versionGUID, originalPartName, null);
                    typeName = originalPartName;
                }
                else if (!String.IsNullOrEmpty(libVersion))
                {
                    var instructionName = currentCodeBlock.GetExpandoBlockAttribute("InstructionName") as string;
                    // The instruction name is preferred, then the original part name, then the
                    // declared name, to build the versioned key.
                    typeNameToSearch = Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.GetTypeStringForVersion(instructionName ?? originalPartName ?? typeName, libVersion, CurrentIECPLObject);
                    typeName = instructionName;

                    // Look no further if the version is not available in lib
                    if (typeNameToSearch == null)
                        return null;
                }
            }

            // A "_." prefix searches only the PLC's blocks, with the two prefix characters cut
            // off.
            if (typeName?.StartsWith("_.") == true)
                return LookupBlockService(typeName.Substring(2));
            // A quoted name is searched in the PLC first and in the library second; an unquoted
            // name in the opposite order.
            if (typeName.IsQuoted())
                return LookupBlockService(typeNameToSearch) ?? LookupLibService(typeNameToSearch, typeName);

            return LookupLibService(typeNameToSearch, typeName) ?? LookupBlockService(typeNameToSearch);
        }

        /// <summary>
        /// The PLC's own block or type of the name (quotes around it left out), or null.
        /// </summary>
        private IIECPLObject LookupBlockService(string typeName)
        {
            // The name is searched among all block classes.
            return PLC.Lookup.FindBlockByName(null, typeName.Trim('"'), BlockClass.Unknown);
        }

        /// <summary>
        /// Copies the instruction into the PLC from its library; SubstituteIfNotFound is passed to
        /// the library lookup. On a plus PLC, a timer or counter name that yields no concrete part
        /// falls back to the IEC timer or IEC counter type. Returns the copied concrete part or
        /// null.
        /// </summary>
        private IIECPLObject LookupLibService(string instructionToSearch, string typeName)
        {
            var libTargetAccess = CurrentIECPLObject.PLC.PlcLibrary;
            var lookup = new LookupContext(CurrentIECPLObject, LookupOption.SubstituteIfNotFound);

            var result = libTargetAccess.CopyToPlc(instructionToSearch,lookup);

            // If the instruction cannot be found on a plus PLC, fall back to the IEC timer or counter type.
            if ( result?.ConcretePart==null &&CurrentIECPLObject.PLC.IsPlusPLC)
                {
                // Example: "ton", after upper-casing, selects IEC_TIMER and "ctud" selects
                // IEC_COUNTER; any other name keeps the first result.
                switch ((typeName??string.Empty).ToUpperInvariant())
                {
                    case "TON":
                    case "TOF":
                    case "TP":
                    case "TONR":
                        result = libTargetAccess.CopyToPlc(TypeClass.IEC_TIMER, lookup);
                        break;
                    case "CTU":
                    case "CTD":
                    case "CTUD":
                        result = libTargetAccess.CopyToPlc(TypeClass.IEC_COUNTER, lookup);
                        break;
                }
            }
           

            // A result without a concrete part also leads to null through the return below.
            if (result == null)
                return null;

            return result.ConcretePart;
        }

        /// <summary>
        /// Adds one member per ident of every declaration in the linked list starting at
        /// currentDecl, and recurses into struct components. For each member it sets the remanence,
        /// the AT overlay, alarm types, attributes, user attributes, the comment and the default
        /// value, then imports interface errors. A parent that cannot take children stops the
        /// import with a fatal error. A null declaration does nothing.
        /// </summary>
        private void FillMember(IMemberContainer parent, ParserDeclaration currentDecl)
        {
            if (currentDecl == null)
                return;

            // The first ident and the parent's name are reported, followed by the block name,
            // before the fatal error.
            if (!parent.IsChangeable(MemberProperty.ElIntf_Child))
            {
                ErrorObject.yy_err_report(Siemens.Welrator.Lang.UserInputHandling.ErrorType.ERR_BL_PARSE_11E5, currentDecl.Idents[0], parent.Name);
                ErrorObject.yy_err_report(Siemens.Welrator.Lang.UserInputHandling.ErrorType.ERR_BL_PARSE_1167, CurrentBlockNameSymbolicOrAbsolut);
                ErrorObject.yy_err_fatal_error();
                return;
            }

            // FC, SFC and OB members outside the constant section may not carry default values.
            var isSpecialBlock = CurrentBlockType == BlockClass.FC || CurrentBlockType == BlockClass.SFC || CurrentBlockType == BlockClass.Organization;

            // The loop walks the Next chain; each element may declare several idents that share
            // one type.
            while (currentDecl != null)
            {
                // A member parent gives its section; the root view gives Unknown. GetTypeName uses
                // the section to leave the length off strings in the constant section.
                var section = (parent is IMember) ? ((IMember)parent).Section : Section.Unknown;
                var type = ExtractTypeFromDeclaration(currentDecl, section);
                var isUdtType = false;
                // When no type string can be built, the declared user type name is used, and these
                // members are left out of the error import below.
                if (type == null)
                {
                    isUdtType = true;
                    type = currentDecl.UserTypeName;
                }

                // Each ident of one declaration becomes a separate member with the same type, init
                // value and comment; attributes are looked up per ident index.
                for (int i = 0; i < currentDecl.Idents.Length; i++)
                {
                    // RETAIN maps to Retain and DB_SPECIFIC to Undefined, the latter only in FB
                    // and SFB; any other retain value maps to NonRetain.
                    var creationParams = new Public.BlockInterface.CreationParameters(currentDecl.Idents[i], type);
                    if (currentDecl.Retain == ParserDeclaration.RetainType.RETAIN)
                        creationParams.Remanence = ParameterArea.Retain;
                    else if (currentDecl.Retain == ParserDeclaration.RetainType.DB_SPECIFIC)
                    {
                        // don't set any specific value
                        if (CurrentBlockType == BlockClass.FB || CurrentBlockType == BlockClass.SFB)
                            creationParams.Remanence = ParameterArea.Undefined;
                    }
                    else
                        creationParams.Remanence = ParameterArea.NonRetain;

                    // The AT target is looked up among the parent's existing children, so it must
                    // have been added before the overlaying member.
                    creationParams.OverlayMember = ProcessAtConstruct(currentDecl, i, parent);
                    // Alarm processing may replace creationParams.Type, so it runs before the
                    // member is created.
                    ProcessAlarms(creationParams, currentDecl, i);
                    // Attributes and user attributes set properties on the created member, so they
                    // run after it exists.
                    var newMember = MemberUtilities.AddChild(parent, creationParams);

                    ProcessAttributes(newMember, currentDecl, i);
                    ProcessUdas(newMember, currentDecl, i);

                    // The init value belongs to the whole declaration and is applied to every
                    // ident of it.
                    var init = currentDecl.Init;

                    // For an array the element component carries the nested members and the line
                    // number used in messages.
                    var declForStructuralName = (currentDecl.DataType==TypeClass.ARRAY)? currentDecl.Component : currentDecl ;


                    if (declForStructuralName != null)
                    {
                        var comment = currentDecl.Comment;
                        // Example: the comment " speed" becomes "speed" in the classic view, while
                        // the textual view keeps the blank.
                        if (comment.IsNotEmpty())
                        {
                            // In the classic view the leading blank of a comment is removed, it was inserted while exporting.
                            newMember.Comment = m_IsTextualInterfaceEditorView || !comment.StartsWith(" ") ? comment : comment.Remove(0, 1);
                        }
                        // Nested struct members are added below the new member by recursion.
                        if (declForStructuralName.Component != null)
                            FillMember(newMember, declForStructuralName.Component);
                    }

                    // For an ANY member the literal "P#0.0 VOID 0" is neither assigned nor
                    // reported. Any other init value that SetValue rejects is logged as an
                    // unsupported default at the declaration's line.
                    if (init != null)
                    {   
                        if (isSpecialBlock &&  newMember.Section != Section.Constant)
                        {
                            ErrorObject.LogError(Siemens.Welrator.Lang.UserInputHandling.ErrorType.ERR_DEFAULTVALUE_NOT_SUPPORTED, declForStructuralName.LineNumber);
                        }
                        else if (!(newMember.TypeData.IsType(TypeClass.ANY) && init.ToString() == "P#0.0 VOID 0") && !newMember.SetValue(init))
                        {
                            ErrorObject.LogError(Siemens.Welrator.Lang.UserInputHandling.ErrorType.ERR_DEFAULTVALUE_NOT_SUPPORTED, declForStructuralName.LineNumber);
                        }
                    }
                    // Only errors flagged as errors are imported, at the declaration's line;
                    // members typed by the user type fallback are skipped.
                    if (declForStructuralName != null && !isUdtType)
                    {
                        var errors = newMember.GetErrors(MemberProperty.Editable | MemberProperty.ElIntf_Changeable | MemberProperty.VersionState_BlockIsConsistent | MemberProperty.TypeData, false);
                        if (errors != null)
                        {
                            foreach (Siemens.Welrator.Lang.PLInternal.BlockInterface.ICompileMessageInternal error in errors)
                            {
                                if (((ICompileMessage)error).Error)
                                {
                                    ErrorObject.ImportBlockInterfaceMessage(error, declForStructuralName.LineNumber);
                                }
                            }
                        }

                    }

                }
                currentDecl = currentDecl.Next;
            }
        }

        /// <summary>
        /// Flattens the declaration tree depth first into a list keyed by line number. Components
        /// are visited before the next sibling. When two declarations start on the same line, only
        /// the first one seen is kept.
        /// </summary>
        private static void FillSortedParserDeclarations(ref SortedList<int, ParserDeclaration> sortedDecls, ParserDeclaration decl)
        {
            while (decl != null)
            {
                // The key check keeps the first declaration of a line and avoids the exception
                // that a duplicate key would raise.
                if (!sortedDecls.ContainsKey(decl.LineNumber))
                    sortedDecls[decl.LineNumber] = decl;

                // Components are added at their own line numbers, so nested declarations also
                // receive comments and type inference.
                FillSortedParserDeclarations(ref sortedDecls, decl.Component);
                decl = decl.Next;
            }
        }

        /// <summary>
        /// Adjusts declared types and init values to each other. An init value of another type is
        /// cast to the declared type, or to the element type for arrays, and the cast is kept only
        /// if it succeeds without changing signedness. An untyped REAL literal for LREAL becomes
        /// LREAL. A declaration without a type (VOID) takes the type of its init value.
        /// </summary>
        internal static void AddTypeFromInitInfo(SortedList<int, ParserDeclaration> declarations)
        {
            foreach (var entry in declarations)
            {
                var decl = entry.Value;
                if (decl.Init == null)
                    continue;

                // For arrays the init value is compared with the element type, not with ARRAY.
                var declaredType = decl.DataType;
                if (decl.DataType == TypeClass.ARRAY && decl.Component != null)
                    declaredType = decl.Component.DataType;

                if (declaredType != decl.Init.DataType)
                {
                    ulong value = decl.Init.Value64;
                    var initType = decl.Init.DataType;
                    bool wasSigned = ParserUtilities.IsSignedType(initType);
                    // The cast result replaces the init value only if the signedness of its type
                    // stays the same; otherwise the value stays as parsed.
                    if (ParserUtilities.CastToExpectedType(ref value, ref initType, declaredType)
                        && wasSigned == ParserUtilities.IsSignedType(initType))
                    {
                        decl.Init.DataType = initType;
                        decl.Init.Value64 = value;
                    }
                }

                // Only literals without the typed format flag are widened; a literal written with
                // an explicit type keeps REAL.
                if (declaredType == TypeClass.LREAL && decl.Init.DataType == TypeClass.REAL
                    && ((int)decl.Init.ConstantFormatFlags & ConstantFormatTypedFlag) == 0)
                    decl.Init.DataType = TypeClass.LREAL;

                // An untyped declaration takes the init type, with LREAL narrowed to REAL.
                if (decl.DataType == TypeClass.VOID)
                {
                    decl.DataType = decl.Init.DataType;
                    if (decl.DataType == TypeClass.LREAL)
                        decl.DataType = TypeClass.REAL;
                    // An inferred STRING whose StringVal is three characters long becomes CHAR.
                    if (decl.DataType == TypeClass.STRING && decl.Init.StringVal != null && decl.Init.StringVal.Length == 3)
                        decl.DataType = TypeClass.CHAR;
                }
            }
        }

        /// <summary>
        /// Flattens all given lists by line, runs the type inference and takes over the pending
        /// comment items. Walking the declarations from the last line to the first, each
        /// declaration gets the text of all comment items from its own line up to, but not
        /// including, the line of the next declaration. With no declarations it returns before the
        /// comments are taken, so they stay pending for later.
        /// </summary>
        private void AddCommentsAndType(params ParserDeclaration[] declarations)
        {
            var sortedDecls = new SortedList<int, ParserDeclaration>();
            foreach (var decl in declarations)
                FillSortedParserDeclarations(ref sortedDecls, decl);

            // The early return leaves the pending comments in place for the next caller.
            if (sortedDecls.Values.Count == 0)
                return;

            AddTypeFromInitInfo(sortedDecls);

            // GetLastCommentList also clears m_CommentString, so the comments used here are not
            // used again as a header comment.
            var comments = GetLastCommentList();
            if (comments == null)
                return;

            // assign each comment to the last declaration starting at or before it
            int nextDeclLine = -1;
            for (int i = sortedDecls.Values.Count - 1; i >= 0; i--)
            {
                var decl = sortedDecls.Values[i];
                int declLine = decl.LineNumber;
                int commentLine = 0;
                var commentText = new StringBuilder();
                for (int j = 0; j < comments.Count; j++)
                {
                    // The items are expected to be the ParserCommentItem objects added by
                    // IndicateComment.
                    var item = comments[j] as ParserCommentItem;
                    commentLine = item.LineNumber;
                    if (commentLine >= declLine && (nextDeclLine == -1 || commentLine < nextDeclLine))
                        commentText.Append(item.Value);
                }
                // The comment text is overwritten, so a declaration without comments in its range
                // ends up with an empty string.
                decl.Comment = commentText.ToString();
                decl.CommentLineNumber = commentLine;
                nextDeclLine = declLine;
            }
        }

        /// <summary>
        /// Applies the user attributes given for one ident through the member's user attribute
        /// service. Keys with the old prefix are renamed through s_UdasV13_To_V14_Syntax; a trend
        /// value "low,high" is split into the low and high limit attributes. Other keys are set
        /// only if the service supports them. A missing list, an empty key or a null value does
        /// nothing.
        /// </summary>
        private static void ProcessUdas(IMember member, ParserDeclaration currentDecl, int identIndex)
        {
            // The dictionary at identIndex belongs to the ident at that position of the
            // declaration.
            var udas = currentDecl.UdaHash?[identIndex];
            if (udas == null || udas.Count == 0)
                return;

            // Without the service no user attribute is set.
            var attributeService = member.GetService<IUserAttributeService>();
            if (attributeService == null)
                return;

            foreach (var uda in udas)
            {
                if (string.IsNullOrEmpty(uda.Key) || uda.Value == null)
                    continue;

                var attributeName = uda.Key;
                var lowerKey = attributeName.ToLowerInvariant();
                // A miss in TryGetValue sets attributeName to null, so the original key is put
                // back; keys without the prefix keep their name.
                if (lowerKey.StartsWith("s7_") && !s_UdasV13_To_V14_Syntax.TryGetValue(lowerKey, out attributeName))
                    attributeName = uda.Key;

                // Example: a trend value "0,100" sets the low limit "0" and the high limit "100";
                // "5" sets only the low limit, and three or more parts set nothing.
                if (lowerKey.Equals("s7_trend"))
                {
                    var limits = uda.Value.Split(new[] { ',' }, StringSplitOptions.None);
                    if (limits.Length == 2)
                    {
                        attributeService.SetAttributeValue("CFC_LowLimit", limits[0]);
                        attributeService.SetAttributeValue("CFC_HighLimit", limits[1]);
                    }
                    else if (limits.Length == 1)
                    {
                        attributeService.SetAttributeValue("CFC_LowLimit", limits[0]);
                    }
                }
                else if (attributeName != null && attributeService.IsAttributeSupported(attributeName))
                {
                    attributeService.SetAttributeValue(attributeName, uda.Value);
                }
            }
        }

        /// <summary>
        /// Applies the boolean HMI and setpoint attributes of one ident to the new member. Keys are
        /// compared in lower case, values must parse as booleans, and each property is set only
        /// when the member allows that change. While a key is processed, the lexer's line number is
        /// set to the declaration's line plus one and restored afterwards.
        /// </summary>
        private void ProcessAttributes(IMember member, ParserDeclaration currentDecl, int identIndex)
        {
            IDictionary<string, string> attributes = currentDecl.UdaHash == null ? null : currentDecl.UdaHash[identIndex];
            if (attributes == null)
                return;

            // Keys are processed in dictionary order. The visible, read-only and writable keys
            // need IsHmiAccessible to be true already, so an accessible=false key met earlier
            // makes them do nothing.
            foreach (var key in attributes.Keys)
            {
                if (string.IsNullOrEmpty(key))
                    continue;

                var lowerKey = key.ToLowerInvariant();

                // report errors at the line of the declaration
                int savedLineNumber = m_InputObject.yy_inp_cur_buf().yy_buf_lineno();
                // The buffer line is set to one past the declaration's LineNumber while the key is
                // handled and restored after it.
                m_InputObject.yy_inp_cur_buf().yy_buf_lineno(currentDecl.LineNumber + 1);

                bool value;
                // The three accessible keys and the two visible keys are synonyms. The writable
                // key sets read-only to the inverse value, so writable=true gives IsHmiReadonly
                // false.
                switch (lowerKey)
                {
                    case "s7_m_c":
                    case "s7_hmi_accessible":
                    case "externalaccessible":
                        if (TryGetBooleanValue(currentDecl.LineNumber, attributes[key], key, out value)
                            && member.IsChangeable(MemberProperty.HmiAccessible))
                            member.IsHmiAccessible = value;
                        break;
                    case "s7_hmi_visible":
                    case "externalvisible":
                        if (TryGetBooleanValue(currentDecl.LineNumber, attributes[key], key, out value)
                            && member.IsHmiAccessible
                            && member.IsChangeable(MemberProperty.HmiVisible))
                            member.IsHmiVisible = value;
                        break;
                    case "s7_hmi_readonly":
                        if (TryGetBooleanValue(currentDecl.LineNumber, attributes[key], key, out value)
                            && member.IsHmiAccessible
                            && member.IsChangeable(MemberProperty.HmiReadonly))
                            member.IsHmiReadonly = value;
                        break;
                    case "externalwritable":
                        if (TryGetBooleanValue(currentDecl.LineNumber, attributes[key], key, out value)
                            && member.IsHmiAccessible
                            && member.IsChangeable(MemberProperty.HmiReadonly))
                            member.IsHmiReadonly = !value;
                        break;
                    case "s7_setpoint":
                        if (TryGetBooleanValue(currentDecl.LineNumber, attributes[key], key, out value)
                            && member.IsChangeable(MemberProperty.SetPoint))
                            member.SetPoint = value;
                        break;
                }

                m_InputObject.yy_inp_cur_buf().yy_buf_lineno(savedLineNumber);
            }
        }

        /// <summary>
        /// Turns a DWORD member into an alarm type when its attributes name the alarm archive
        /// server and an alarm type. The keys here are case-sensitive. A non-DWORD member is
        /// reported and left unchanged. A known alarm type rewrites the creation type to "C_" plus
        /// that name, and an unknown one is reported.
        /// </summary>
        private void ProcessAlarms(Public.BlockInterface.CreationParameters cps, ParserDeclaration currentDecl, int identIndex)
        {
            IDictionary<string, string> attributes = currentDecl.UdaHash == null ? null : currentDecl.UdaHash[identIndex];
            if (attributes == null)
                return;

            if (!attributes.ContainsKey("S7_server") || attributes["S7_server"] != "alarm_archiv" || !attributes.ContainsKey("S7_a_type"))
                return;

            // DWORD is compared without regard to case, against the type string built by
            // FillMember.
            if (!cps.Type.Equals("dword", StringComparison.OrdinalIgnoreCase))
            {
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_116A, "S7_server", cps.Name);
                return;
            }

            var alarmType = attributes["S7_a_type"];
            switch (alarmType)
            {
                case "alarm":
                case "alarm_8":
                case "ar_send":
                case "alarm_t":
                case "alarm_s":
                case "alarm_8p":
                case "notify":
                case "notify_8p":
                    // Example: the alarm type "alarm_8" changes the type to "C_alarm_8".
                    cps.Type = "C_" + alarmType;
                    return;
            }

            ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_1164, alarmType, "S7_a_type");
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" without regard to case; any other value is
        /// logged at lineNo with the value and the attribute name, and false is returned.
        /// </summary>
        private bool TryGetBooleanValue(int lineNo, string stringRepresentation, string attributeName, out bool booleanValue)
        {
            if (bool.TryParse(stringRepresentation, out booleanValue))
                return true;

            ErrorObject.LogError(lineNo, BlockLogicError.ERR_BL_PARSE_1164, stringRepresentation, attributeName);
            return false;
        }

        /// <summary>
        /// Builds the interface type string of a declaration. For arrays, each dimension becomes
        /// "begin..end", "*" for a dynamic bound, or the dimension's error text; the dimensions are
        /// joined with commas inside "Array[...] of " followed by the element type. Symbolic bounds
        /// are preferred over numbers. A reference declaration gets a "REF_TO " prefix on the whole
        /// string. A null declaration throws ArgumentNullException.
        /// </summary>
        private string ExtractTypeFromDeclaration(ParserDeclaration currentDecl, Section section)
        {
            if (currentDecl == null)
                throw new ArgumentNullException(nameof(currentDecl));

            string typeName;
            if (currentDecl.DataType == TypeClass.ARRAY)
            {
                var builder = new StringBuilder();
                var separator = "Array[";
                // Example: dimensions 0..9 and 1..3 of INT give "Array[0..9,1..3] of INT".
                for (var dimension = currentDecl.ArrayDimension; dimension != null; dimension = dimension.Next as S7ArrayDim)
                {
                    builder.Append(separator);
                    separator = ",";
                    if (dimension.ErrorString != null)
                    {
                        builder.Append(dimension.ErrorString);
                    }
                    else if (dimension.DynamicBoundary)
                    {
                        builder.Append("*");
                    }
                    else
                    {
                        // A symbolic constant name written in the source is kept in place of its
                        // numeric value.
                        builder.Append(dimension.BeginSymbolicConstantString ?? dimension.Begin.ToString());
                        builder.Append("..");
                        builder.Append(dimension.EndSymbolicConstantString ?? dimension.End.ToString());
                    }
                }
                builder.Append("] of ");

                // GetTypeName steps into the array's component itself, so the element type is
                // taken here.
                var elementType = GetTypeName(currentDecl, section);
                ValidateType(elementType, currentDecl.UserTypeName);
                // A reference element gives "Array[...] of REF_TO T"; the outer reference test
                // below is separate.
                if (currentDecl.Component.IsReferenceTo)
                    elementType = "REF_TO " + elementType;

                // The element type is replaced by its RemoveQuotes(true) form only when that form
                // is still quoted.
                var unquoted = elementType.RemoveQuotes(true);
                if (unquoted.IsQuoted())
                    elementType = unquoted;

                builder.Append(elementType);
                typeName = builder.ToString();
            }
            else
            {
                typeName = GetTypeName(currentDecl, section);
                ValidateType(typeName, currentDecl.UserTypeName);
            }

            // Example: a reference to INT gives "REF_TO INT".
            if (currentDecl.IsReferenceTo)
                typeName = "REF_TO " + typeName;

            return typeName;
        }

        /// <summary>
        /// A null type name is reported through LogInvalidTypeError, which ends with a fatal error;
        /// the result tells whether a type name was present.
        /// </summary>
        private bool ValidateType(string typename, string errorParam)
        {
            if (typename != null)
                return true;

            LogInvalidTypeError(errorParam);
            return false;
        }

        /// <summary>
        /// Reports the invalid type with the user type name as parameter, names the block, then
        /// raises a fatal error.
        /// </summary>
        private void LogInvalidTypeError(string typeName)
        {
            ErrorObject.LogError("FeedbackBlocklogic", "BL_CHECK_105F", "", typeName);
            ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_1167, CurrentBlockNameSymbolicOrAbsolut);
            ErrorObject.yy_err_fatal_error();
        }

        /// <summary>
        /// Returns the type string of a declaration or of its array element. STRING and WSTRING get
        /// a bracketed length, except in the constant section. A user type name may become a
        /// library reference, a versioned type string, an elementary type name or an alias display
        /// name, depending on the declaration's user attributes and the PLC. FB, SFB and UDT
        /// without a name become the class plus number, such as "FB12". A null declaration or array
        /// element gives an empty string.
        /// </summary>
        private string GetTypeName(ParserDeclaration currentDecl, Section section)
        {
            // User attributes are taken from the outer declaration before an array is replaced by
            // its element.
            var udas = currentDecl?.UdaHash;
            if (currentDecl?.DataType == TypeClass.ARRAY)
                currentDecl = currentDecl.Component;

            if (currentDecl == null)
                return string.Empty;

            if (currentDecl.DataType == TypeClass.STRING || currentDecl.DataType == TypeClass.WSTRING)
            {
                var stringType = OperandTypeUtilites.AsString(currentDecl.DataType);
                // Example: a STRING with user type name "20" gives "STRING[20]" outside the
                // constant section and "STRING" inside it.
                if (currentDecl.UserTypeName != null && section != Section.Constant)
                    stringType += string.Format("[{0}]", currentDecl.UserTypeName);
                return stringType;
            }

            if (currentDecl.UserTypeName != null)
            {
                bool isClassic = CurrentIECPLObject.PLC.IsClassicPLC;

                // Library references are read only when the declaration has exactly one ident with
                // a user attribute dictionary.
                if (udas != null && udas.Length == 1 && udas[0] != null)
                {
                    var uda = udas[0];
                    if (uda.ContainsKey("VersionGUID") && uda.ContainsKey("OriginalPartName"))
                    {
                        var versionGuid = uda["VersionGUID"];
                        var originalPartName = uda["OriginalPartName"];
                        // In BRIVOBEX and STL sources the IEC timer and counter types keep the
                        // written name; see UseDeclaredTypename.
                        if (UseDeclaredTypename(originalPartName))
                            return currentDecl.UserTypeName;

                        // The original part name is mapped to its alias display name for the PLC
                        // kind before the library reference string is built.
                        originalPartName = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.GetAliasType(isClassic, originalPartName).DisplayName;
                        return LibBlockRef.BuildStringRepresentation(versionGuid, originalPartName, null);
                    }

                    // A LibVersion with an InstructionName gives a versioned type string, which
                    // may be null.
                    if (uda.ContainsKey("LibVersion") && uda.ContainsKey("InstructionName"))
                    {
                        var libVersion = uda["LibVersion"];
                        var instructionName = uda.ContainsKey("InstructionName") ? uda["InstructionName"] : uda["OriginalPartName"];
                        return Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.GetTypeStringForVersion(instructionName, libVersion, CurrentIECPLObject);
                    }
                }

                // A user type name that is an elementary operand type is returned unchanged.
                if (OperandTypeUtilites.AsOperandType(currentDecl.UserTypeName) != TypeClass.VOID)
                    return currentDecl.UserTypeName;

                // Other user type names go through the alias mapping, which differs between
                // classic and plus PLCs.
                return Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.GetAliasType(isClassic, currentDecl.UserTypeName).DisplayName;
            }

            switch (currentDecl.DataType)
            {
                case TypeClass.FB:
                    return "FB" + currentDecl.DataTypeNumber;
                case TypeClass.SFB:
                    return "SFB" + currentDecl.DataTypeNumber;
                case TypeClass.UDT:
                    return "UDT" + currentDecl.DataTypeNumber;
                default:
                    return OperandTypeUtilites.AsString(currentDecl.DataType);
            }
        }

        /// <summary>
        /// In BRIVOBEX and STL sources the IEC counter and timer types keep the name written in the
        /// source instead of a library reference.
        /// </summary>
        private bool UseDeclaredTypename(string originalPartName)
        {
            // For every other programming language the library reference is always built.
            if (ProgrammingLanguage != ProgrammingLanguage.Brivobex && ProgrammingLanguage != ProgrammingLanguage.Awl)
                return false;

            switch (originalPartName.ToUpperInvariant())
            {
                case "IEC_COUNTER":
                case "IEC_DCOUNTER":
                case "IEC_LCOUNTER":
                case "IEC_SCOUNTER":
                case "IEC_UCOUNTER":
                case "IEC_UDCOUNTER":
                case "IEC_ULCOUNTER":
                case "IEC_USCOUNTER":
                case "IEC_TIMER":
                case "IEC_LTIMER":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the sibling named after AT for ident i, or null when the declaration has no AT
        /// for that ident. The sibling is looked up by name among the parent's children.
        /// </summary>
        private IMember ProcessAtConstruct(ParserDeclaration currentDecl, int i, IMemberContainer parent)
        {
            if (currentDecl.IdentsAT == null || currentDecl.IdentsAT[i] == null)
                return null;

            var overlaidName = currentDecl.IdentsAT[i];
            return parent.Children[overlaidName];
        }

        /// <summary>
        /// Starts with STL (Awl) as language, VOID as expected type and a fresh NowReminder; the
        /// services are only set later by InitBatch or InitIncremental.
        /// </summary>
        public ParserContext(yy_lol.yy_inp_obj inputObject, Mnemonic mnemonic)
        {
            m_NowState = new NowReminder();
            m_InputObject = inputObject;
            ProgrammingLanguage = ProgrammingLanguage.Awl;
            m_ExpectedType = TypeClass.VOID;
            Mnemonic = mnemonic;
        }

        /// <summary>
        /// Returns the instance associated with one of the current blocks.
        /// </summary>
        private IIECPLObject CurrentIECPLObject
        {
            get
            {
                // At most one of the three is expected to be set; the code block wins over the
                // type, and the type over the data block.
                if (CurrentCodeBlock != null)
                    return CurrentCodeBlock;
                if (CurrentType != null)
                    return CurrentType;
                if (CurrentDataBlock != null)
                    return CurrentDataBlock;

                return null;
            }
        }

        /// <summary>
        /// Target PLC info, set in InitBatch from the blocks folder or, if that is null, the types
        /// folder.
        /// </summary>
        private VELVOTROInfo PLC { get; set; }

        /// <summary>
        /// Software unit of the target folder; IsNamespaceSupported needs a non-default unit.
        /// </summary>
        private ISplSwUnit CurrentUnit { get; set; }
        /// <summary>
        /// Created in InitBatch; used to validate entity and namespace names.
        /// </summary>
        private INameConstraintsValidator NameConstraintValidator { get; set; }
        private INewBlockDataBagInitializer NewBlockDataBagInitializer { get; set; }

        /// <summary>
        /// Header values found while importing an instance DB; EndOfDataBlock writes them to the DB
        /// if the header properties are enabled and writable. ResetForNextBlock sets them to null.
        /// </summary>
        private string m_ParsedPlcHeaderAuthor = String.Empty;
        private string m_ParsedPlcHeaderFamily = String.Empty;

        public IBlockService BlockService
        {
            get { return m_BlockService; }
            set { m_BlockService = value; }
        }

        // BlockList: all created blocks
        private readonly List<ICoreObject> m_BlockList = new List<ICoreObject>();
        /// <summary>
        /// Returns a copy; RecreateDB replaces entries of the list itself, and
        /// IsWronglyAutoNumberedBlock scans the copy.
        /// </summary>
        public ICoreObject[] BlockList { get { return m_BlockList.ToArray(); } }

        public ICoreObject FolderBlocks
        {
            get { return m_FolderBlocks; }
            set { m_FolderBlocks = value; }
        }

        public ICoreObject FolderTypes
        {
            get { return m_FolderTypes; }
            set { m_FolderTypes = value; }
        }

        // m_CurrentBlockName : Name of block currently in use
        private string m_BlockName;
        /// <summary>
        /// The getter returns the sanitized name, while CurrentBlockNameSymbolicOrAbsolut reads the
        /// raw field, so messages may show the name unsanitized.
        /// </summary>
        public string CurrentBlockName
        {
            get
            {
                // A null name stays null instead of being sanitized.
                if (m_BlockName is null)
                    return default;
                return StringSanitizer.Sanitize(m_BlockName, RuleSet.Default, null);
            }
            set
            {
                m_BlockName = value;
            }
        }


        // name or symbolic name or block
        // " "  CurrentBlockName == null and CurrentBlockType != Block.BlockClass.Unknown
        // OB 3   CurrentBlockName == null  and CurrentBlockType == Block.BlockClass.Organization and CurrentBlockTpye == 3  
        // if CurrentBlockName == null : BlockType and Number is used in error-messages 
        public string CurrentBlockNameSymbolicOrAbsolut
        {
            get
            {
                if (m_BlockName != null)
                    return m_BlockName;
                // Example: no name, BlockClass.FB and number 7 give "FB 7".
                if (m_BlockType != BlockClass.Unknown)
                    return m_BlockType + " " + m_BlockNumber;
                return null;
            }
        }

        // m_CurrentBlockType : Type of block currently in use
        private BlockClass m_BlockType;
        public BlockClass CurrentBlockType
        {
            get { return m_BlockType; }
            set { m_BlockType = value; }
        }

        // m_CurrentBlockNumber : Number of block currently in use

        private ushort m_BlockNumber;
        public ushort CurrentBlockNumber
        {
            get { return m_BlockNumber; }
            set { m_BlockNumber = value; }
        }

        // m_CurrentType : Type of currently generated type
        private IUserDataType m_Type;
        public IUserDataType CurrentType
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        // m_CurrentCodeBlock : CodeBlock of currently generated code block

        private ICodeBlock m_CodeBlock;
        public ICodeBlock CurrentCodeBlock
        {
            get { return m_CodeBlock; }
            set { m_CodeBlock = value; }
        }

        // m_CurrentDataBlock : Datablock of currently generated data block

        private IDataBlock m_DataBlock;
        public IDataBlock CurrentDataBlock
        {
            get { return m_DataBlock; }
            set { m_DataBlock = value; }
        }

        // m_CurrentIdentManager : IdentManager of currently generated block

        private IIdentManager m_CurrentIdentManager;
        public IIdentManager CurrentIdentManager
        {
            get
            {
                // Taken from the code block on first use and cached until ResetForNextBlock; it
                // stays null for data blocks and types.
                if (m_CurrentIdentManager == null && m_CodeBlock != null)
                    m_CurrentIdentManager = ((IIECPLObject) m_CodeBlock).IdentManager as IIdentManager;
                return m_CurrentIdentManager;
            }
        }


        // m_CurrentCompileUnit : Compile-Unit of currently generated code block

        private ICompileUnit m_CurrentCompileUnit;
        public ICompileUnit CurrentCompileUnit
        {
            get { return m_CurrentCompileUnit; }
            set { m_CurrentCompileUnit = value; }
        }

        // m_CurrentUidProvider: current uid provider

        private IUIdProvider m_CurrentUidProvider;
        public IUIdProvider CurrentUIdProvider
        {
            get { return m_CurrentUidProvider; }
            set { m_CurrentUidProvider = value; }
        }

        /// <summary>
        /// Returns the current Error object.
        /// </summary>
        public ParserError ErrorObject { get { return (ParserError) m_InputObject.yy_inp_cur_err(); } }

        /// <summary>
        /// Returns the current line number of the  input object.
        /// </summary>
        public int GetCurrentLineNumber()
        {
            // Line number of the lexer's current buffer, not of the last declaration.
            return m_InputObject.yy_inp_cur_buf().yy_buf_lineno();
        }

        /// <summary>
        /// Only used by EndOfCodeBlock for BRIVOBEX sources, which hands it to the body importer.
        /// </summary>
        public IDictionary<string, IPreParseResultBlock> PreParseResult { get; set; }

        #region FB, FC, OB, DB interface

        /// <summary>
        /// Heads of linked lists (through Next) of declarations, one per section. The parser fills
        /// them, GetParserData may rearrange them for an FC, and ResetForNextBlock clears them.
        /// </summary>
        private ParserDeclaration m_ReturnType = null;
        private ParserDeclaration m_InputSectionDeclaration = null;
        private ParserDeclaration m_OutputSectionDeclaration = null;
        private ParserDeclaration m_InoutSectionDeclaration = null;
        private ParserDeclaration m_StaticSectionDeclaration = null;
        private ParserDeclaration m_DynamicSectionDeclaration = null;
        private ParserDeclaration m_ConstantSectionDeclaration = null;

        /// <summary>
        /// default value for DBDataType if not specified in Import Datafile.
        /// </summary>
        private TypeClass m_DbDatatyp;
        public TypeClass DBDataType
        {
            get { return m_DbDatatyp; }
            set { m_DbDatatyp = value; }
        }

        /// <summary>
        /// Reset to VOID by InitBatch and InitIncremental.
        /// </summary>
        private TypeClass m_ExpectedType;
        public TypeClass ExpectedType
        {
            get { return m_ExpectedType; }
            set { m_ExpectedType = value; }
        }

        /// <summary>
        /// Holds the FC return declaration; GetParserData may put a moved Ret_Val output at its
        /// front.
        /// </summary>
        public ParserDeclaration ReturnDeclaration
        {
            get { return m_ReturnType; }
            set
            {
                m_ReturnType = value;
            }
        }

        public ParserDeclaration InputSectionDeclaration
        {
            get { return m_InputSectionDeclaration; }
            set
            {
                m_InputSectionDeclaration = value;
            }
        }

        public ParserDeclaration OutputSectionDeclaration
        {
            get { return m_OutputSectionDeclaration; }
            set
            {
                m_OutputSectionDeclaration = value;
            }
        }
        public ParserDeclaration InoutSectionDeclaration
        {
            get { return m_InoutSectionDeclaration; }
            set
            {
                m_InoutSectionDeclaration = value;
            }
        }

        public ParserDeclaration StaticSectionDeclaration
        {
            get { return m_StaticSectionDeclaration; }
            set
            {
                m_StaticSectionDeclaration = value;
            }
        }

        public ParserDeclaration DynamicSectionDeclaration
        {
            get { return m_DynamicSectionDeclaration; }
            set
            {
                m_DynamicSectionDeclaration = value;
            }
        }

        public ParserDeclaration ConstantSectionDeclaration
        {
            get { return m_ConstantSectionDeclaration; }
            set
            {
                m_ConstantSectionDeclaration = value;
            }
        }

        /// <summary>
        /// Set by IndicateVarsBegin. Once true, IndicateVarsBegin does nothing more, and
        /// BeginInDataBlock and BeginInCodeBlock no longer take the pending comment as header
        /// comment.
        /// </summary>
        private bool m_InVars;

        private IInitInfo m_LastInit;

        public IInitInfo LastInit { get { return m_LastInit; } set { m_LastInit = value; } }

        private bool m_System;
        /// <summary>
        /// Only when true does StartOfCodeBlock create SFBs and SFCs; otherwise those blocks are
        /// skipped.
        /// </summary>
        public bool System
        {
            get { return m_System; }
            set { m_System = value; }
        }

        private bool m_NetworkSeeen;

        /// <summary>
        /// Network reads it to decide whether statements before the first network are dropped.
        /// </summary>
        public bool NetworkSeen
        {
            get { return m_NetworkSeeen; }
            set { m_NetworkSeeen = value; }
        }
        #endregion FB, FC, OB, DB interface

        #region Lexer state
        // current position of Lexel
        private int cur_col;
        /// <summary>
        /// Line and column where the last identifier began, set by SetIdentInfo.
        /// </summary>
        private int last_id_line, last_id_col;
        /// <summary>
        /// Copied from the last identifier position by SetVarStart.
        /// </summary>
        private int last_var_line, last_var_col;


        // column number of last token.
        public int LastVarsColumn { get { return last_id_col; } }
        // column number of current token.
        public int LastTokenColumn { get { return cur_col; } }

        #endregion Lexer state
        /// <summary>
        /// One statement list per compile unit; the last list is the current one, and Network
        /// appends a new list for each new compile unit.
        /// </summary>
        private List<List<IBaseStatement>> m_ListOfListsOfStatements;

        private bool m_CurrBlockDetermined;
        public bool CurrBlockDetermined
        {
            get { return m_CurrBlockDetermined; }
            set { m_CurrBlockDetermined = value; }
        }

        private readonly Stack<int> m_LastStructLineNumber = new Stack<int>(); // m_LastStructLineNumber.Empty() means outside struct.
        public Stack<int> LastStructLineNumber { get { return m_LastStructLineNumber; } }

        // the folder or subfolder in which the source should be saved to if targetFolder is selected
        private NamespaceScopeStack NamespaceStack { get; } = new NamespaceScopeStack();

        /// <summary>
        /// Chooses block creation, the compile path and the allowed OB types; BRIVOBEX sources skip
        /// the STL statement compile in EndOfCodeBlock.
        /// </summary>
        public ProgrammingLanguage ProgrammingLanguage { get; set; } = ProgrammingLanguage.Awl;

        #region lexel methods


        /// <summary>
        /// Stores the column where the identifier begins and advances the column by its length; for
        /// example cur_col 4 and len 6 leave last_id_col 4 and cur_col 10.
        /// </summary>
        public void SetIdentInfo(int lineno, int len)
        {
            last_id_col = cur_col;
            last_id_line = lineno;
            cur_col += len;
        }


        /// <summary>
        /// Marks the last identifier's position as the start of a variable.
        /// </summary>
        public void SetVarStart()
        {
            last_var_col = last_id_col;
            last_var_line = last_id_line;
        }

        /// <summary>
        /// The column is set back to 0 by IndicateNewLineOrTitleOrLineComment.
        /// </summary>
        public void AddBlankColumns(int len)
        {
            cur_col += len;
        }

        public int ImportComment(string comment)
        {
            return 0;
        }

        #endregion lexel methods

        #region parser methods

        /// <summary>
        /// Set by Protect. EndOfCodeBlock and EndOfDataBlock apply know-how protection when it is
        /// true, and ResetForNextBlock clears it.
        /// </summary>
        private bool m_KnowHowProtect;
        private readonly NowReminder m_NowState;

        public NowReminder NowState
        {
            get { return m_NowState; }
        }

        /// <summary>
        /// Registered for the new block in StartOfType, StartOfCodeBlock, CreateSharedDB and
        /// RecreateDB, and disposed in the EndOf* methods or before the block is deleted.
        /// </summary>
        private IIdentManagerCookie m_IdentMangerCookie;  // cookie via return value is neccessary, if just Open/Close is called here

        /// <summary>
        /// After LogStartMessage it holds the parent message cell that was current before the
        /// block; the EndOf* methods restore it.
        /// </summary>
        private IMessageCell m_ParentMessage;

        /// <summary>
        /// Total error count when the block started; the EndOf* methods compile only if no errors
        /// were added since.
        /// </summary>
        private int m_PreviousErrorCount;

        /// <summary>
        /// Records the operator and chooses the operand set for it. NOOPERATION and UNKNOWN use the
        /// accumulator set; any other operator is looked up through its name in the current
        /// mnemonic.
        /// </summary>
        public void SetOperandSetForOperands(AwlOperator operation)
        {
            NowState.Operator = operation;
            // assign the operand set according to the operation
            switch (operation)
            {

                case AwlOperator.NOOPERATION:
                case AwlOperator.UNKNOWN:
                    NowState.OperandSet = ParserOperandClass.ACCU;
                    break;

                default:
                    NowState.OperandSet = (Parser.GetOperandset(AwlTables.GetInstance(Mnemonic).OperatorString(operation), Mnemonic)).OperandSet;
                    break;
            }
        }

        private IParserUtilities m_ParserUtilities;

        public IParserUtilities Utilities
        {
            // Fetched from the working context on first use and cached.
            get { return m_ParserUtilities ?? (m_ParserUtilities = WorkingContext.GetCommonService<IParserUtilities>()); }
        }

        public IWorkingContext WorkingContext
        {
            // Falls back to the BlockService's working context, so BlockService must be set when
            // no context was assigned.
            get
            {
                if (m_WorkingContext == null)
                    m_WorkingContext = ((IDlc)BlockService).WorkingContext;
                return m_WorkingContext;
            }
            set { m_WorkingContext = value; }
        }

        /// <summary>
        /// Replaces the current DB with an instance DB of a library type when the static user type
        /// resolves to one. Know-how protected ST blocks and protected types cannot be
        /// instantiated. Technological objects with a base, or of the TO_IDENT type, are not
        /// supported. A DB name that could not be kept deletes the block with a fatal error. On
        /// success the DB is recreated from the library block while its attributes, expando
        /// attributes and header are kept. Returns None when the type is not a library-derived
        /// block.
        /// </summary>
        private ParserContext.ImportResult TryCreateInstanceDBOfLibraryType()
        {
            var obj = ResolveTypeName(StaticSectionDeclaration.UserTypeName);

            var coBlock = obj?.CoreObject;
            if (coBlock == null)
            {
                return ParserContext.ImportResult.None;
            }

            var block = obj as IBlockBase;
            if (block != null)
            {
                // Only a protected block written in ST is refused; protected blocks in other
                // languages continue.
                var blockAttrIsStandard = !block.GetBlockAttribute(BlockAttribute.IsKnowHowProtected);
                bool langIsST = block.Language == ProgrammingLanguage.ST;

                if (!blockAttrIsStandard)
                {
                    if (langIsST)
                    {
                        ErrorObject.yy_err_report(ErrorType.ERR_NON_INSTANTIABLE_BLOCK, "\"" + block.Name + "\"");
                        return ParserContext.ImportResult.NonInstantiableStBlock;
                    }
                }
            }
            // For types, protection is read from an expando attribute; only an explicit true
            // refuses them.
            if (obj.Blocktype == BlockClass.Type)
            {
                bool? attrValue = obj.GetExpandoBlockAttribute(InternalUtilities.AsString(BlockAttribute.IsKnowHowProtected)) as bool?;
                if (attrValue.HasValue && attrValue.Value)
                {
                    ErrorObject.yy_err_report(ErrorType.ERR_NON_INSTANTIABLE_BLOCK, "\"" + obj.Name + "\"");
                    return ParserContext.ImportResult.NonInstantiableStBlock;
                }
            }

            // The library origin is found through the derived-from link; for instruction proxies
            // the link of the proxy is followed one step further.
            var libBlock = coBlock.GetLinkedObject(SWObjectData.IsDerivedFrom);
            if (libBlock != null && libBlock.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                // work around because of preloaded ST-libraries
                libBlock = libBlock.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
            }

            if (libBlock == null)
                return ParserContext.ImportResult.None;

            var isTechnologicalObject = PLCLibraryUtilities.IsTechnologicalObject(libBlock);

            if (isTechnologicalObject)
            {
                // A technological object type with a base in its interface, or an SwType named
                // TO_IDENT, gives ImportNotSupported without changing the DB.
                if (obj.BlockInterface.CreateStructuralView(Public.BlockInterface.ViewElements.All).Base != null)
                    return ParserContext.ImportResult.ImportNotSupported;
                if (IecplUtilities.GetIECPLObject(coBlock)?.SwType?.Name == "TO_IDENT")
                    return ParserContext.ImportResult.ImportNotSupported;
            }

            // Set by CreateSharedDB when the DB could not get the name from the source.
            if (m_NamingConflictForDB)
            {
                // for TO_DB created from ST source code, we check name: 
                // because class data block naming support only block type, special name pattern which is the same as TO_DB will not be taken into account.
                if (isTechnologicalObject)
                {
                    // For a technological DB the name is checked again against the TO_DB naming;
                    // if the name is now free, the conflict is cleared and the import goes on.
                    var uniqueName = ((IBlockFactoryLegacy)m_BlockService).GetUniqueName(PLC.ControllerTarget, CurrentBlockName, ExtendedBlockType.TO_DB);
                    if (uniqueName != CurrentBlockName)
                    {
                        CurrentIECPLObject.Delete();
                        ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_119F, "\"" + CurrentBlockName + "\"");
                        ErrorObject.yy_err_fatal_error();
                        return ParserContext.ImportResult.ImportNotSupported;
                    }
                }else{
                    // For any other library type a naming conflict deletes the block and stops
                    // with a fatal error.
                    CurrentIECPLObject.Delete();
                    ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_119F, "\"" + CurrentBlockName + "\"");
                    ErrorObject.yy_err_fatal_error();
                    return ParserContext.ImportResult.ImportNotSupported;
                }
                m_NamingConflictForDB = false;
            }

            // The attributes are read from the current DB before RecreateDB deletes it, and passed
            // to the creation of the new DB.
            var initializer = new NameObjectCollection(6);
            initializer.Add(BlockAttribute.OnlySymbolicAccess.ToString(), CurrentDataBlock.GetBlockAttribute(BlockAttribute.OnlySymbolicAccess));
            initializer.Add(BlockAttribute.ReadOnly.ToString(), CurrentDataBlock.GetBlockAttribute(BlockAttribute.ReadOnly));
            initializer.Add(BlockAttribute.WriteProtectedInAS.ToString(), CurrentDataBlock.GetBlockAttribute(BlockAttribute.WriteProtectedInAS));
            initializer.Add(BlockAttribute.RetainAll.ToString(), CurrentDataBlock.GetBlockAttribute(BlockAttribute.RetainAll));
            initializer.Add("DBAccessibleFromOPCUA", CurrentDataBlock.GetBlockAttribute(BlockAttribute.IsAccessibleFromOPCUA));
            initializer.Add("DBAccessibleFromWebserver", CurrentDataBlock.GetBlockAttribute(BlockAttribute.IsAccessibleFromWebserver));

            var hasNamespace = CurrentDataBlock.CoreObject
                .GetAttributeSet<INamespaceElementAttributes>()
                ?.HasNamespace ?? false;
            if (hasNamespace)
            {
                initializer.Add("HasNamespace", true);
            }

            // Expando attributes are not part of the initializer; they are read now and written to
            // the new DB after it has been created.
            var dbAccFromOpcAttr = CurrentDataBlock.GetExpandoBlockAttribute("DBAccessibleFromOPCUA");
            var dbAccFromWebAttr = CurrentDataBlock.GetExpandoBlockAttribute("DBAccessibleFromWebserver");
            var publishState = CurrentDataBlock.CoreObject
                             .GetAttributeSet<IUnitElementAttributes>()
                             ?.ElementAccess;
            initializer.Add("Published", publishState);

            // The new DB goes into the old DB's folder, or into FolderBlocks when the old DB has
            // no parent.
            ICoreObject folder = CurrentDataBlock.CoreObject.GetParent() ?? FolderBlocks;
            int number = CurrentIECPLObject.Number;
            // The lambda captures the folder, the number and the library block; RecreateDB calls
            // it only after the old DB is deleted.
            Func<IDataBlock> dbCreateAction = () => ((IBlockFactoryLegacy)m_BlockService).CreateDatablock(folder, CurrentBlockName, number, coBlock, ProgrammingLanguage.DB, initializer);
            RecreateDB(dbCreateAction);

            if (dbAccFromOpcAttr != null)
                CurrentDataBlock.SetExpandoBlockAttribute("DBAccessibleFromOPCUA", dbAccFromOpcAttr);
            if (dbAccFromWebAttr != null)
                CurrentDataBlock.SetExpandoBlockAttribute("DBAccessibleFromWebserver", dbAccFromWebAttr);

            return ParserContext.ImportResult.Created;
        }
        /// <summary>
        /// Replaces the current DB with an array DB when the static section is an ARRAY. A missing
        /// data block is reported. The element type comes from the component's user type name or
        /// operand type. The array always starts at 0; any other lower bound is reported. ReadOnly,
        /// WriteProtectedInAS, the expando attributes, the namespace flag and the unit access
        /// qualifier are carried over to the new DB.
        /// </summary>
        private void TryCreateArrayDB()
        {
            if (StaticSectionDeclaration == null || StaticSectionDeclaration.DataType != TypeClass.ARRAY)
                return;

            if (CurrentDataBlock == null)
            {
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_1167, "\"" + CurrentBlockNameSymbolicOrAbsolut + "\"");
                return;
            }

            // The access qualifier is read before the old DB is deleted and written to the new one
            // at the end.
            var access = UnitElementAccess.Unknown;
            var srv3 = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance;
            var swUnitCodeElement = srv3.GetUnitService<ISplSwUnitCodeElement>(CurrentDataBlock.CoreObject);
            if (swUnitCodeElement != null)
                access = swUnitCodeElement.AccessQualifier;

            var begin = StaticSectionDeclaration.ArrayDimension.Begin;
            // Example: "Array[1..10]" reports the bound and still creates the DB from 0 to 10.
            if (begin != 0)
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_1064, "Array [ " + begin);

            var end = StaticSectionDeclaration.ArrayDimension.End;
            // An end bound of 0 that came with an error text becomes Int32.MaxValue.
            if (end == 0)
            {
                if (StaticSectionDeclaration.ArrayDimension.ErrorString != null)
                    end = Int32.MaxValue;
            }

            var elementType = StaticSectionDeclaration.Component.UserTypeName ?? OperandTypeUtilites.AsString(StaticSectionDeclaration.Component.DataType);

            // keep settings
            var KH = ((IBlockBase) CurrentDataBlock).GetBlockAttribute(BlockAttribute.ReadOnly);
            var RO = ((IBlockBase) CurrentDataBlock).GetBlockAttribute(BlockAttribute.WriteProtectedInAS);

            var OpcUa = CurrentDataBlock.GetExpandoBlockAttribute("DBAccessibleFromOPCUA");
            var Wserver = CurrentDataBlock.GetExpandoBlockAttribute("DBAccessibleFromWebserver");
            var hasNamespace = CurrentDataBlock.CoreObject.GetAttributeSet<INamespaceElementAttributes>()?.HasNamespace ?? false;

            // The global retain type used for later declarations is derived from the old DB's
            // RetainAll attribute before it is deleted.
            yy_lol.@global.RetainType = ((IBlockBase) CurrentDataBlock).GetBlockAttribute(BlockAttribute.RetainAll) ? ParserDeclaration.RetainType.NONRETAIN : ParserDeclaration.RetainType.RETAIN;

            ICoreObject folder = CurrentDataBlock.CoreObject.GetParent() ?? FolderBlocks;
            // Name and number of the current DB are captured before RecreateDB replaces it.
            var blockCreateParams = new BlockCreateParams(folder, CurrentBlockName, CurrentIECPLObject.Number);
            var createInfo = new ArrayDBCreateParams(elementType, 0, end, hasNamespace);
            Func<IDataBlock> dbCreateAction = () => ((IBlockServiceInternal) m_BlockService).CreateArrayDB(blockCreateParams, createInfo);
            RecreateDB(dbCreateAction);

            // restore the kept block attributes
            ((IBlockBase) CurrentDataBlock).SetBlockAttribute(BlockAttribute.ReadOnly, KH);
            ((IBlockBase) CurrentDataBlock).SetBlockAttribute(BlockAttribute.WriteProtectedInAS, RO);

            // set OPC UA Attribute( DBAccessibleFromOPCUA)
            if (OpcUa != null)
                CurrentDataBlock.SetExpandoBlockAttribute("DBAccessibleFromOPCUA", OpcUa);
            // set web server attribute (DBAccessibleFromWebserver)
            if (Wserver != null)
                CurrentDataBlock.SetExpandoBlockAttribute("DBAccessibleFromWebserver", Wserver);

            // copy unit access qualifier for created block
            if (access != UnitElementAccess.Unknown)
            {
                // The unit service is fetched again because the old DB's element was deleted with
                // it.
                swUnitCodeElement = srv3.GetUnitService<ISplSwUnitCodeElement>(CurrentDataBlock.CoreObject);
                swUnitCodeElement.AccessQualifier = access;
            }
        }

        private void For_IDB_Set_WriteProtectedInAS_False()
        {
            // Instance DBs cannot be write protected in the AS.
            // If the attribute is set, it is reset and a warning is reported.
            if (CurrentDataBlock != null && CurrentDataBlock.GetBlockAttribute(BlockAttribute.WriteProtectedInAS))
            {
                if (CurrentDataBlock.DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserInstanceDB
                    || CurrentDataBlock.DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SystemInstanceDB)
                {
                    CurrentDataBlock.SetBlockAttribute(BlockAttribute.WriteProtectedInAS, false);
                    ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_1064, "READ_ONLY");
                }
            }
        }

        /// <summary>
        /// For an array DB, gives every top-level member that is not itself the array DB the
        /// pending comment text in m_CommentString. Nothing happens unless the static section is an
        /// ARRAY.
        /// </summary>
        private void SetForArrayDB_Retain_Comment()
        {
            if (StaticSectionDeclaration == null || StaticSectionDeclaration.DataType != TypeClass.ARRAY)
                return;

            var view = CurrentDataBlock?.BlockInterface.CreateDataView(Public.BlockInterface.ViewElements.Content);
            if (view != null)
                foreach (var member in view)
                {
                    if (member != null)
                    {
                        if (member.TypeData.OperandType != TypeClass.ARRAY_DB) //only for single members not the array (comment for array is in subelements)
                            member.Comment = m_CommentString;
                    }
                }
        }

        /// <summary>
        /// Deletes the current DB and creates its replacement through dbCreateAction. The
        /// replacement keeps the old DB's position in m_BlockList, its feedback context, header
        /// fields and AutoNumber. The ident manager cookie is released before the delete, and a new
        /// one is registered for the replacement at the end, so m_IdentMangerCookie must belong to
        /// the current DB on entry. CurrentDataBlock refers to the new DB afterwards.
        /// </summary>
        private void RecreateDB(Func<IDataBlock> dbCreateAction)
        {
            // Stays -1 when the DB is not in m_BlockList; the list is then left unchanged.
            int indexInBlockList = -1;
            for (int i = 0; i < m_BlockList.Count; i++)
            {
                if (m_BlockList[i] == CurrentDataBlock.CoreObject)
                {
                    indexInBlockList = i;
                    break;
                }
            }

            // Header values are copied out before the delete, because the old header goes with the
            // block.
            var header = ((IIECPLObject)CurrentDataBlock).Header;
            var author = header.Author;
            var family = header.Family;
            var headerName = header.HeaderName;
            var title = header.Title;
            var comment = header.Comment;
            var autoNumber = ((IIECPLObject)CurrentDataBlock).AutoNumber;

            var feedbackContext = CurrentDataBlock.FeedbackContext;

            // The old DB's cookie is released before the old DB is deleted.
            m_IdentMangerCookie.Dispose();
            CurrentDataBlock.CoreObject.Delete();
            CurrentDataBlock = dbCreateAction();

            if (indexInBlockList != -1)
                m_BlockList[indexInBlockList] = CurrentDataBlock.CoreObject;

            CurrentDataBlock.FeedbackContext = feedbackContext;

            header = ((IIECPLObject)CurrentDataBlock).Header;
            header.SetHeaderAuthor(author);
            header.SetHeaderFamily(family);
            header.SetHeaderName(headerName);
            header.Title = title;
            header.Comment = comment;
            ((IIECPLObject)CurrentDataBlock).AutoNumber = autoNumber;

            // Registers the new DB with its ident manager so that EndOfDataBlock's dispose matches
            // this block.
            m_IdentMangerCookie = ((IIECPLObject)CurrentDataBlock).IdentManager.Register(IdentManagerRegisterMode.Default) as IIdentManagerCookie;
        }

        /// <summary>
        /// Starts the body of a data block. In order it tries a library instance DB, checks a
        /// technological DB overwrite and naming conflicts, replaces an array DB, fills the
        /// interface with its own bulk scope, then checks the optimized and accessibility flags and
        /// enters the declaration context. When a library instance is refused, the result is stored
        /// for EndOfDataBlock, which then deletes the DB. The pending comment becomes the header
        /// comment unless variables were already seen. The return value is always false.
        /// </summary>
        public bool BeginInDataBlock()
        {
            bool useDeclaredType = (StaticSectionDeclaration?.UserTypeName != null);
            if (useDeclaredType)
            {
                var result = TryCreateInstanceDBOfLibraryType();
                // These two results are stored so that EndOfDataBlock logs the matching message
                // and deletes the DB.
                if (result == ParserContext.ImportResult.ImportNotSupported || result == ParserContext.ImportResult.NonInstantiableStBlock)
                {
                    m_CreateDataBlockResult = result;
                    return false;
                }
            }

            if (!CheckOverwriteTechnologicalObject())
                return false;

            // A DB without a user type cannot resolve a naming conflict; it is deleted and the
            // import stops.
            if (!useDeclaredType && m_NamingConflictForDB)
            {
                CurrentIECPLObject.Delete();
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_119F, "\"" + CurrentBlockName + "\"");
                ErrorObject.yy_err_fatal_error();
                m_NamingConflictForDB = false;
                return false;
            }

            TryCreateArrayDB();

            // The interface is filled after a possible recreation, so the members go into the
            // final DB.
            FillInterface(CurrentIECPLObject, true);

            CheckOptimizedFlag(CurrentDataBlock);

            CheckDBAccessibilityFlag(CurrentDataBlock);

            NetworkSeen = false;
            NowState.Init(ParserLexingContext.Declaration);

            m_LastNetworkLine = GetCurrentLineNumber();
            bool isBlockComment;
            int blankDelta;
            int position;
            int lineNo;
            var curComment = GetLastComment(out isBlockComment, out blankDelta, out position, out lineNo, true);
            if (!String.IsNullOrEmpty(curComment) && !m_InVars)
                ((IIECPLObject)CurrentDataBlock).Header.Comment = curComment;

            // Comments collected from here on are used by SetForArrayDB_Retain_Comment at the end
            // of the DB.
            m_CommentString = String.Empty;
            return false;
        }

        /// <summary>
        /// Starts the body of a code block. It fills the interface without a kept bulk scope,
        /// checks the optimized flag, enters the body context and opens the first statement list.
        /// The first compile unit is reused, or created when the block has none. The pending
        /// comment becomes the header comment unless variables were already seen. The return value
        /// is always false.
        /// </summary>
        public bool BeginInCodeBlock()
        {
            FillInterface(CurrentIECPLObject, false);

            // CheckOptimizedFlag may delete the block and set CurrentCodeBlock to null, so the
            // block is tested again below.
            CheckOptimizedFlag(CurrentCodeBlock);

            NetworkSeen = false;
            NowState.Init(ParserLexingContext.Body);
            AppendNewListOfStatements();
            if (CurrentCodeBlock != null)
            {
                var units = CurrentCodeBlock.CompileUnits;

                if (units.Count == 0)
                    m_CurrentCompileUnit = units.InsertNewCompileUnitAt(0, ProgrammingLanguage);
                else
                    m_CurrentCompileUnit = units[0];

                m_LastNetworkLine = GetCurrentLineNumber();
                bool isBlockComment;
                int blankDelta;
                int position;
                int lineNo;
                String curComment = GetLastComment(out isBlockComment, out blankDelta, out position, out lineNo, true);
                if (!String.IsNullOrEmpty(curComment) && !m_InVars)
                    CurrentCodeBlock.Header.SetComment(curComment);
            }
            m_CommentString = String.Empty;
            return false;
        }

        /// <summary>
        /// Handles the start of a network. Statements collected before the first network are
        /// dropped when they are empty and the block has one compile unit; the first unit is then
        /// reused. Otherwise the current statements are compiled into the current unit, and a new
        /// unit and a new statement list are appended. Returns false when the code block is missing
        /// or a statement could not be made.
        /// </summary>
        public bool Network()
        {
            if (CurrentCodeBlock == null)
                return false;

            bool retValue = true;
            var units = CurrentCodeBlock.CompileUnits;
            var statements = GetCurrentListOfStatements();

            // the statements in front of the first network belong to the first compile unit
            if (IsEmptyStatementList(statements) && units.Count == 1 && !NetworkSeen)
            {
                // Only placeholder NULLOPERATION and COMMENT statements without comment items
                // count as empty here.
                statements.RemoveRange(0, statements.Count);
            }
            else
            {
                retValue = FillCurrentCompileUnit(Mnemonic);
                // The new unit goes at the end of the unit list.
                m_CurrentCompileUnit = units.InsertNewCompileUnitAt(units.Count, ProgrammingLanguage);
                AppendNewListOfStatements();
            }

            m_LastNetworkLine = GetCurrentLineNumber();
            NetworkSeen = true;
            NowState.Init();
            return retValue;
        }
        #endregion parser methods

        /// <summary>
        /// Maps lower-cased old-style keys to the current user attribute names; lookups pass the
        /// lowered key. Two old keys may map to the same name.
        /// </summary>
        private static readonly PEDictionary<string, string> s_UdasV13_To_V14_Syntax =
            new PEDictionary<string, string>(9)
                {
                    { "s7_test", "CFC_ForTest" },
                    { "s7_dynamic", "CFC_ForTest" },
                    { "s7_visible", "CFC_Visible" },
                    { "s7_param", "CFC_Configurable" },
                    { "s7_link", "CFC_Interconnectable" },
                    { "s7_readbackofvariables", "CFC_EnableTagReadback" },
                    { "s7_read_back", "CFC_EnableTagReadback" },
                    { "s7_enumerationreference", "CFC_EnumerationTexts" },
                    { "s7_enum", "CFC_EnumerationTexts" },
                    { "s7_engineeringunit", "CFC_EngineeringUnit" },
                    { "s7_unit", "CFC_EngineeringUnit" },
                    { "s7_lowlimit", "CFC_LowLimit" },
                    { "s7_highlimit", "CFC_HighLimit" }
                };

        /// <summary>
        /// Statements with a label operand or a label, collected by FillCurrentCompileUnit and
        /// checked once all networks are read.
        /// </summary>
        private readonly List<ParserStatementInfo> m_LabelStatements = new List<ParserStatementInfo>();
        /// <summary>
        /// Blank delta of the first comment; -1 until IndicateComment sets it.
        /// </summary>
        private int m_CommentBlankDelta = -1;
        private int m_CommentPosition = -1;

        /// <summary>
        /// Line on which the last network began; a comment on that line does not become a
        /// statement.
        /// </summary>
        private int m_LastNetworkLine;
        /// <summary>
        /// Text of all comments since the last GetLastComment or GetLastCommentList; null or empty
        /// when none is pending.
        /// </summary>
        private string m_CommentString;
        /// <summary>
        /// Comment items for the default token counter; m_CallInfoComments holds those collected
        /// while a CALL info is parsed. NowState.UsesDefaultTokenCounter chooses the list.
        /// </summary>
        private List<ICommentItem> m_CommentItems;
        private List<ICommentItem> m_CallInfoComments;
        private bool m_IsBlockComment;
        private int m_CommentLineNumber;

        /// <summary>
        /// Handles the end of a line, a title or a line comment. In the body, a non-empty text
        /// becomes the title of the current compile unit and clears its statements. Otherwise a
        /// comment on a statement's line is attached to that statement, and other lines add a
        /// NULLOPERATION or COMMENT placeholder. With no statements yet, a new line moves the
        /// pending comment to the unit comment. Outside the body a non-empty text becomes the block
        /// header title. The column is always reset to 0.
        /// </summary>
        public void IndicateNewLineOrTitleOrLineComment(int lineNo, string comment, bool isNewLine)
        {
            // Trailing line breaks are removed first, so a text that is only a line break counts
            // as empty.
            comment = comment.TrimEnd('\n', '\r');
            if (CurrentIECPLObject != null)
            {
                if (NowState.Context == ParserLexingContext.Body)
                {
                    var stmtList = GetCurrentListOfStatements();
                    int cntStmt = stmtList == null ? 0 : stmtList.Count;

                    if (CurrentCompileUnit != null && !String.IsNullOrEmpty(comment))
                    {
                        CurrentCompileUnit.SetTitle(comment);
                        // The statements collected so far in this unit are dropped once a title is
                        // set.
                        if (cntStmt > 0)
                            stmtList.RemoveRange(0, cntStmt);
                    }
                    else if (cntStmt > 0)
                    {
                        // in extension to  V13 we insert a comment line in the statement line
                        // the comment read for this network is not inserted in the compile unit 
                        if (m_LastNetworkLine == lineNo)
                            return;

                        var lastStmt = stmtList[cntStmt - 1] as ParserStatementInfo;
                        if (lastStmt?.LineNumber == lineNo)
                        {
                            var comments = GetLastCommentList();
                            if (comments != null && comments.Count > 0)
                            {
                                foreach (var comItem in comments)
                                {
                                    lastStmt.AddComment((ParserCommentItem)comItem);
                                }
                                NowState.Init();
                            }
                            return;
                        }

                        // No placeholder is added while a CALL info is being parsed.
                        if (!NowState.IsCallInfoTokenCounter && NowState.Operator != AwlOperator.CALLINFO)
                        {
                            var stmt = new ParserStatementInfo(NowState.Incremental, lineNo);
                            stmt.Operation = AwlOperator.NULLOPERATION;
                            var comments = GetLastCommentList();
                            if (comments != null && comments.Count > 0)
                            {
                                // A line with pending comment items becomes a COMMENT statement
                                // carrying them; a line without them stays a NULLOPERATION.
                                stmt.Operation = AwlOperator.COMMENT;
                                foreach (var comItem in comments)
                                {
                                    stmt.AddComment((ParserCommentItem)comItem);
                                }
                                NowState.Init();
                            }
                            stmtList.Add(stmt);
                        }
                    }
                    else if(stmtList != null  && isNewLine && m_LastNetworkLine != lineNo && NowState.Operator != AwlOperator.UNKNOWN)
                    {
                        bool isBlockComment;
                        int blankDelta;
                        int position;
                        int lineNoComment;
                        // The pending comment is taken in header mode, so its line breaks are kept
                        // in the unit comment.
                        String curComment = GetLastComment(out isBlockComment, out blankDelta, out position, out lineNoComment, true);
                        if (!String.IsNullOrEmpty(curComment))
                            CurrentCompileUnit.SetComment(curComment);

                        if (!NowState.IsCallInfoTokenCounter && NowState.Operator != AwlOperator.CALLINFO)
                        {
                            var stmt = new ParserStatementInfo(NowState.Incremental, lineNo);
                            stmt.Operation = AwlOperator.NULLOPERATION;
                            stmtList.Add(stmt);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(comment))
                {
                    CurrentIECPLObject.Header.Title = comment;
                }
            }
            cur_col = 0;
        }

        /// <summary>
        /// Strips the comment delimiters, adds the text to m_CommentString and records a comment
        /// item. A "//" or "(*" counts only at the start of the text or right after a line break;
        /// "(*" also marks a block comment. A "*)" is removed only when it forms the last two
        /// characters. Carriage returns are dropped and line feeds are counted in numLines. The
        /// item goes to the default or the CALL info list, whichever NowState selects.
        /// </summary>
        public void IndicateComment(int lineNo, string comment, int blankDelta, out int numLines, out bool isLineComment)
        {
            char c;
            bool maybeInComment = true;
            numLines = 0;

            int len = comment.Length;
            var sb = new StringBuilder(80);

            m_IsBlockComment = false;

            // Only the first blank delta is kept for GetLastComment; later items carry their own
            // blank delta.
            if (m_CommentBlankDelta == -1)
                m_CommentBlankDelta = blankDelta;

            for (int i = 0; i < len; i++)
            {
                switch (c = comment[i])
                {
                    case '\r':
                        continue;
                    case '/':
                        // Example: "// abc" gives " abc"; a "/" after other characters is kept as
                        // text.
                        if (maybeInComment && i < len - 1 && comment[i + 1] == '/')
                            i++;
                        else
                            sb.Append(c);
                        maybeInComment = false;
                        continue;
                    case '\n':
                        numLines++;
                        sb.Append(c);
                        maybeInComment = true;
                        continue;
                    case '*':
                        // Example: "(* x *)" gives " x " and marks a block comment.
                        if (i + 2 == len && comment[i + 1] == ')')
                            i++;
                        else
                            sb.Append(c);
                        maybeInComment = false;
                        continue;
                    case '(':
                        if (maybeInComment && i < len - 1 && comment[i + 1] == '*')
                        {
                            i++;
                            m_IsBlockComment = true;
                        }
                        else
                            sb.Append(c);
                        maybeInComment = false;
                        continue;
                    default:
                        sb.Append(c);
                        maybeInComment = false;
                        continue;
                }
            }

            var str = sb.ToString();
            // Text ending with a line feed has every line feed turned into CR LF before it is
            // appended.
            if (str.Length >= 1 && str[str.Length - 1] == '\n')
                str = str.Replace("\n", "\r\n");

            m_CommentString += str;
            m_CommentPosition = NowState.TokenPosition;
            m_CommentLineNumber = lineNo;

            // The item text is taken from the builder again, without the CR LF conversion and
            // without trailing line breaks.
            var commentTrimmed = sb.ToString().TrimEnd('\n', '\r');

            if (!m_IsBlockComment)
                NowState.LineCommentSeen = true;

            isLineComment = !m_IsBlockComment;

            List<ICommentItem> comments;
            if (NowState.UsesDefaultTokenCounter)
            {
                if (m_CommentItems == null)
                    m_CommentItems = new List<ICommentItem>();
                comments = m_CommentItems;
            }
            else
            {
                if (m_CallInfoComments == null)
                    m_CallInfoComments = new List<ICommentItem>();
                comments = m_CallInfoComments;
            }

            // A line comment also loses trailing blanks in its item text; a block comment keeps
            // them.
            if (isLineComment)
                commentTrimmed = commentTrimmed.TrimEnd();

            var item = new ParserCommentItem(
                0, // always first only in header comment
                commentTrimmed,
                m_CommentPosition,
                blankDelta,
                0,
                m_IsBlockComment ? TokenType.DelimitedComment : TokenType.LineComment,
                lineNo,
                CurrentUIdProvider != null ? CurrentUIdProvider.GetUId() : 0
                );

            comments.Add(item);
        }

        /// <summary>
        /// Returns the pending comment text and clears it, together with the position data of the
        /// last comment. For a block header comment the text is cut to 32767 characters with an
        /// error, and one trailing LF and then one trailing CR are removed. Otherwise CR and LF
        /// become blanks. The default comment item list is emptied, but the CALL info list is not.
        /// </summary>
        public string GetLastComment(out bool isBlockComment, out int blankDelta, out int position,
                                     out int lineNo, bool isBlockHeaderComment = false)
        {
            const int MaxCommentLengthAllowed = 32767;
            if (isBlockHeaderComment && m_CommentString != null && m_CommentString.Length > MaxCommentLengthAllowed)
            {
                m_CommentString = m_CommentString.Substring(0, MaxCommentLengthAllowed);
                ErrorObject.yy_err_report(ErrorType.ERR_MAX_COMMENT_LENGTH_EXCEEDED);
            }

            var str = m_CommentString;

            if (str != null)
            {
                if (!isBlockHeaderComment)
                {
                    // Example: "a\r\nb" becomes "a  b" when the text is not a header comment.
                    str = str.Replace('\n', ' ');
                    str = str.Replace('\r', ' ');
                }
                else if (!string.IsNullOrEmpty(str))
                {
                    // Example: a header comment "a\r\nb\r\n" becomes "a\r\nb".
                    if (str.Last() == '\n')
                    {
                        str = str.Remove(str.Length - 1, 1);
                    }

                    if (str.Last() == '\r')
                    {
                        str = str.Remove(str.Length - 1, 1);
                    }
                }
            }
            m_CommentString = null;

            blankDelta = m_CommentBlankDelta;
            isBlockComment = m_IsBlockComment;
            position = m_CommentPosition;
            lineNo = m_CommentLineNumber;

            if (m_CommentItems != null)
                m_CommentItems.Clear();

            return str;
        }

        /// <summary>
        /// Hands the comment item list of the current token counter to the caller and detaches it,
        /// so later comments start a new list. The pending text is dropped too. Returns null when
        /// no comment was collected.
        /// </summary>
        public List<ICommentItem> GetLastCommentList()
        {
            List<ICommentItem> retValue;
            if (NowState.UsesDefaultTokenCounter)
            {
                retValue = m_CommentItems;
                m_CommentItems = null;
            }
            else
            {
                retValue = m_CallInfoComments;
                m_CallInfoComments = null;
            }
            m_CommentString = null;
            return retValue;
        }

        public int GetCommentLength()
        {
            if (m_CommentString != null)
                return m_CommentString.Length;
            return 0;
        }

        /// <summary>
        /// On the first call, the pending comment becomes the header comment of the current block,
        /// and variables are then marked as seen. Later calls do nothing.
        /// </summary>
        public void IndicateVarsBegin()
        {
            if (m_InVars)
                return;

            if (CurrentIECPLObject != null)
            {
                bool isBlockComment;
                int blankDelta;
                int position;
                int lineNo;
                // When no comment is pending, GetLastComment returns null, which is assigned as
                // the header comment.
                CurrentIECPLObject.Header.Comment = GetLastComment(out isBlockComment, out blankDelta, out position, out lineNo, true);
            }

            m_InVars = true;
        }

        

        /// <summary>
        /// Joins the strings collected in NowState, resets that state and discards any pending
        /// comment items. For a code block, non-terminals 401 and 403 store the text as a delimited
        /// comment statement, opening the body first if needed; 403 also ends the code block. Any
        /// other non-terminal appends the text to the block header comment. Without a code block
        /// nothing is stored.
        /// </summary>
        public void FillStringTokens(int nonTerminal)
        {
            string str = String.Concat(NowState.GetStrings());
            NowState.Init();

            ICommentItem item = null;
            GetLastCommentList();

            // currently as in V13 only for code blocks
            if (CurrentCodeBlock != null)
            {
                List<IBaseStatement> stmtList = GetCurrentListOfStatements();
                if (nonTerminal == 401 || nonTerminal == 403)
                {
                    // comments are accepted too, used if the program is empty
                    if (stmtList == null)
                        BeginInCodeBlock();
                    stmtList = GetCurrentListOfStatements();
                    // The statement takes the current line number; CurrentUIdProvider must be set
                    // for its comment item.
                    var stmt = new ParserStatementInfo(NowState.Incremental, GetCurrentLineNumber());
                    item = new ParserCommentItem(0, str, 1, 0, 1, TokenType.DelimitedComment,
                                                 GetCurrentLineNumber(), CurrentUIdProvider.GetUId());
                    stmt.AddComment((ParserCommentItem) item);
                    stmtList.Add(stmt);

                    if (nonTerminal == 403)
                        EndOfCodeBlock();
                }
                else
                {
                    // if <cr><eof> then comment is appended to the block header
                    IBlockHeader hdr = CurrentCodeBlock.Header;
                    hdr.Comment += str;
                }
            }

        }

        public Mnemonic Mnemonic { get; }

        /// <summary>
        /// Logs the start message of a block and, on a feedback context of the IECPL kind, makes it
        /// the parent cell for the block's messages. The previous parent cell is kept in
        /// m_ParentMessage and restored by the EndOf* methods. Without a feedback context nothing
        /// is logged.
        /// </summary>
        private void LogStartMessage(string generatingObject)
        {
            if (ErrorObject.FeedbackContext == null)
                return;

            var mcParms = new MessageCellParameters(null, "", generatingObject);
            m_ParentMessage = ErrorObject.FeedbackContext.Log("FeedbackBlocklogic", "BL_PARSE_119E", DisplayStrategy.Direct, mcParms);
            var indFeedbackContext = ErrorObject.FeedbackContext as IIecplFeedbackContext;
            if (indFeedbackContext != null)
            {
                var tmp = indFeedbackContext.ParentMessageCell;
                indFeedbackContext.ParentMessageCell = m_ParentMessage;
                m_ParentMessage = tmp;
            }
        }

        /// <summary>
        /// Reports the value with the validator's description and stops the import with a fatal
        /// error.
        /// </summary>
        private void LogInvalidValue(string value, string description)
        {
            ErrorObject.yy_err_report(ErrorType.ERR_INVALID_VALUE, value, description);
            ErrorObject.yy_err_fatal_error();
        }

        /// <summary>
        /// Only an illegal character makes the name invalid; other validation results are passed
        /// through as a description only.
        /// </summary>
        private bool IsEntityNameInvalid(string value, string ns, out string errorDescription)
        {
            var res = NameConstraintValidator.ValidateEntityNameInNamespace(value, ns, null);
            errorDescription = res.ErrorDescription;
            return res.ErrorEnum == ErrorEnum.IllegalCharacterInName;
        }

        /// <summary>
        /// Rechecks the collected statements once all labels of the block are known. The buffer
        /// line is set to each statement's line so that messages point to it. The list is cleared
        /// afterwards.
        /// </summary>
        private void CheckLabels()
        {
            foreach (var stmt in m_LabelStatements)
            {
                if (stmt.Operands[0]?.Operand is ILabel && !stmt.Operands[0].Operand.IsValid())
                {
                    ((yy_lol.yy_inp_ptr)ErrorObject.Input).yy_inp_cur_buf().yy_buf_lineno(stmt.LineNumber);
                    stmt.CheckValidity(((IIECPLObject)CurrentCodeBlock).IdentManager as IIdentManager, ErrorObject, false, this.Mnemonic);
                }
                if (stmt.Label != null && !stmt.Label.Operand.IsValid())
                {
                    ((yy_lol.yy_inp_ptr)ErrorObject.Input).yy_inp_cur_buf().yy_buf_lineno(stmt.LineNumber);
                    stmt.CheckLabel(ErrorObject, this.Mnemonic);
                }
            }
            m_LabelStatements.Clear();
        }

        /// <summary>
        /// Asks each compile unit's STL compiler to build its XML, which also checks the token
        /// lists for consistency.
        /// </summary>
        private void FillXMLAllUnits()
        {
            if (CurrentCodeBlock != null)
                foreach (ICompileUnit unit in CurrentCodeBlock.CompileUnits)
                {
                    var compiler = (IAwlStatementCompilerInternal) unit.GetAwlCompiler();

                    // Make consistency check of tokens list
                    compiler.GetXmlToCompileUnit(false);
                }
        }

        /// <summary>
        /// On a classic PLC an optimized block is an error: both current blocks are deleted, and
        /// they and the data view are set to null. Instance DBs of user, system or technological
        /// kind take the flag from their source, so they skip the next check. On a plus PLC a
        /// missing optimized flag in the source is reported. Callers must test the current block
        /// again afterwards.
        /// </summary>
        private void CheckOptimizedFlag(IBlock block)
        {
            if (block == null)  
                return;

            // Optimized blocks are not supported on classic PLCs; such a block is deleted.
            if (PLC.IsClassicPLC && block.OnlySymbolicAccess)
            {
                ErrorObject.LogError("FeedbackBlocklogic", "BL_OPTIMIZED_BLOCK_NOT_SUPPORTED");
                CurrentCodeBlock?.Delete();
                CurrentDataBlock?.Delete();
                CurrentCodeBlock = null;
                CurrentDataBlock = null;
                m_MemberDataView = null;
                return;
            }

            // for instance DBs the flag is taken from the block they are derived from
            if (block is IDataBlock)
            {
                var type = ((IDataBlock) block).DatablockType.Type;
                if (type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserInstanceDB
                    || type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SystemInstanceDB
                    || type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.InternalTechnologicalDB)
                    return;
            }


            if (!NowState.OptimizedFlagSeen  && PLC.IsPlusPLC)
                ErrorObject.yy_err_report(ErrorType.ERR_OPTIMIZED_BLOCK_NOT_SPECIFIED, CurrentBlockNameSymbolicOrAbsolut);
        }

        /// <summary>
        /// When the source set no accessibility flag, a plus PLC makes the block accessible from
        /// OPC UA and the web server; the flag seen in NowState is cleared for each block by
        /// ResetForNextBlock.
        /// </summary>
        private void CheckDBAccessibilityFlag(IBlock block)
        {
            if (block == null)
                return;

            // on plus PLCs the DBs are accessible by default
            if (!NowState.DBAccessibilityFlagSeen && PLC.IsPlusPLC)
            {
                block.SetExpandoBlockAttribute("DBAccessibleFromOPCUA", true);
                block.SetExpandoBlockAttribute("DBAccessibleFromWebserver", true);
            }
        }

        /// <summary>
        /// Makes the statements of the current list into the current compile unit inside one ident
        /// manager transaction, giving each statement the error object and a new UId. Statements
        /// that must be parsed again are replaced in place by the statements built from their user
        /// tokens. Statements with labels are queued for CheckLabels. Returns false when there is
        /// no compile unit or any statement could not be made.
        /// </summary>
        private bool FillCurrentCompileUnit(Mnemonic mnemonic)
        {
            bool retValue = true;

            if (CurrentCompileUnit == null)
                return false;

            // fill the statements into the statement list
            var statementCompiler = (AwlStatementListCompiler) CurrentCompileUnit.GetAwlCompiler();
            // The compiler works on the very list held in m_ListOfListsOfStatements, so the
            // replacements below change that list too.
            statementCompiler.StatementArray = GetCurrentListOfStatements();

            using (CurrentIdentManager.OpenTransaction())
            {
                for (int i = 0; i < statementCompiler.StatementArray.Count; i++)
                {
                    var stmtInfo = (ParserStatementInfo) statementCompiler.StatementArray[i];
                    stmtInfo.ErrorObject = (ErrorObject);

                    stmtInfo.UId = CurrentUIdProvider.GetUId();

                    // copy, if neccessary, to CurrentCodeBlock
                    bool statementValid = stmtInfo.MakeIt(CurrentIdentManager, CurrentCompileUnit, CurrentUIdProvider, true, TypeClass.VOID, mnemonic);
                    if (!statementValid)
                        retValue = false;

                    // Parse the invalid statement once again.
                    if (stmtInfo.Valid == TokenProperty.AwlForC && !string.IsNullOrEmpty(stmtInfo.StatementLine))  // stmtInfo.valid & Statement.PROP_AWL_FOR_C
                    {
                        // Mark the current statement for replacement.
                        stmtInfo.MakeStatementAllWrong(CurrentIdentManager, CurrentCompileUnit);

                        // Get the new tokens, user friendly rendering will check all the operand and parameter issues.
                        int parseCount;
                        // parseCount comes back as the number of lines the statement line was
                        // parsed into; it is used below to number the new statements.
                        var user_tokens = Parser.GetUserTokensForStatementLine(stmtInfo.UId, stmtInfo.StatementLine, CurrentUIdProvider, false, out parseCount, mnemonic);

                        // Now parse the set of new tokens(user_tokens).
                        var reader = SecureXmlTextReader.Create(new StringReader(user_tokens));
                        // The two Read and MoveToContent pairs move from the root Statements
                        // element to its first child; the loop ends at the closing Statements
                        // element.
                        reader.Read();
                        reader.MoveToContent();

                        reader.Read();
                        reader.MoveToContent();

                        var newStatementList = new List<IBaseStatement>();

                        while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "Statements"))
                        {
                            ParserStatementInfo stmt;

                            if (stmtInfo.ErrorLineNoValid)
                                stmt = new ParserStatementInfo(false, stmtInfo.LineNumber);
                            else
                                stmt = new ParserStatementInfo(false, stmtInfo.LineNumber - (parseCount - 1));

                            // a missing TokenProperty attribute marks the statement as not valid
                            if (reader["TokenProperty"] != null)
                            {
                                if (reader["TokenProperty"] == ((int) TokenProperty.AwlForC).ToString())
                                    stmt.Valid = TokenProperty.AwlForC;
                                else
                                    stmt.Valid = TokenProperty.NotValid;
                            }
                            else
                                stmt.Valid = TokenProperty.NotValid;

                            // ReadOuterXml moves the reader past the statement; MoveToContent then
                            // skips to the next element or to the closing tag.
                            stmt.SetUserTokens(reader.ReadOuterXml(), mnemonic);
                            reader.MoveToContent();
                            // COMMENT statements from the new tokens are dropped.
                            if (stmt.Operation != AwlOperator.COMMENT)
                                newStatementList.Add(stmt);

                            parseCount--;
                        }

                        //Setting up new set of statements(newStatementList) in place of old invalid statement(stmtInfo).
                        statementCompiler.StatementArray.RemoveAt(i);
                        statementCompiler.StatementArray.InsertRange(i, newStatementList);
                        // The index skips the inserted statements; for example 3 statements
                        // replacing index 5 move i to 7, and the loop goes on at 8. An empty
                        // replacement moves i back by one, so the statement that moved into slot i
                        // is handled next.
                        i = i + (newStatementList.Count - 1);
                    }
                    else if ((stmtInfo.Operands[0] != null && stmtInfo.Operands[0].Operand is ILabel) || stmtInfo.Label != null)
                        m_LabelStatements.Add(stmtInfo); // check after all labels have been read
                }
            }

            return retValue;
        }

        /// <summary>
        /// True when every statement is a NULLOPERATION or COMMENT without comment items; an empty
        /// list is also true. Each element must be an IAwlStatement.
        /// </summary>
        private static bool IsEmptyStatementList(List<IBaseStatement> statementList)
        {
            bool isEmpty = true;

            for (int i = 0; i < statementList.Count && isEmpty; i++)
            {
                var currentStatement = (IAwlStatement) statementList[i];
                isEmpty = ((currentStatement.Operation == AwlOperator.NULLOPERATION || currentStatement.Operation == AwlOperator.COMMENT)
                           && (currentStatement.Comments == null || currentStatement.Comments.Length == 0));
            }

            return isEmpty;
        }

        /// <summary>
        /// Creates the outer list on first use and appends a new list, which becomes the current
        /// one.
        /// </summary>
        public List<IBaseStatement> AppendNewListOfStatements()
        {
            if (m_ListOfListsOfStatements == null)
            {
                m_ListOfListsOfStatements = new List<List<IBaseStatement>>(10);
            }

            var statementList = new List<IBaseStatement>(100);
            m_ListOfListsOfStatements.Add(statementList);
            return statementList;
        }

        /// <summary>
        /// The current list is the last one appended; null before the first append or after
        /// ReleaseAllListsOfStatements.
        /// </summary>
        public List<IBaseStatement> GetCurrentListOfStatements()
        {
            if (m_ListOfListsOfStatements != null)
            {
                return m_ListOfListsOfStatements[m_ListOfListsOfStatements.Count - 1];
            }
            return null;
        }

        public void ReleaseAllListsOfStatements()
        {
            m_ListOfListsOfStatements = null;
        }

        // m_CommandlineMode == Table
        public void InitBatch(IBlockService blockService, ICoreObject targetFolderBlocks, ICoreObject targetFolderTypes, IWorkingContext workingContext, ICoreExtensionServiceFacade coreExtensionFacade)
        {
            // The working context is set first, since the lookups below go through it.
            WorkingContext = workingContext;

            BlockService = blockService;

            // The PLC is taken from the blocks folder, or from the types folder when the blocks
            // folder is null.
            PLC = IecplUtilities.GetTargetInfo(targetFolderBlocks ?? targetFolderTypes);

            FolderBlocks = targetFolderBlocks;
            FolderTypes = targetFolderTypes;

            var srv = coreExtensionFacade;

            // The unit of the same folder decides later whether namespaces are supported.
            CurrentUnit = srv.GetUnitService<ISplSwUnit>(targetFolderBlocks?.GetBaseUnitData() ?? targetFolderTypes?.GetBaseUnitData());
            NameConstraintValidator = workingContext.DlcResolver.Get<INameConstraintFactory>().CreateValidatorInstance();
            m_CurrentUidProvider = new UIdProvider();
            // A new UIdProvider starts the batch, and the lexing context starts outside any block.
            NowState.Init(ParserLexingContext.Outside);

            ErrorObject.Incremental = false;
            // The batch stops after 1000 errors; warnings are not limited.
            ErrorObject.yy_err_max_errors_allowed(1000);  // Maximum Number of allowable errors in source
            ErrorObject.yy_err_max_warnings_allowed(Int32.MaxValue);  // Maximum Number of allowable warnings in source

            m_BlockList.Clear();
            ExpectedType = TypeClass.VOID;
        }

        void ICiFileObj.InitIncremental(IUIdProvider uidProvider, IWorkingContext workingContext)
        {
            // definition in parse.lfo
            NowState.Init(ParserLexingContext.Body, true);
            // Incremental mode starts in the body context and keeps the PLC, folders and block
            // list as they are; only the comment buffers, the UId provider and the expected type
            // are reset.
            ErrorObject.Incremental = (true);

            this.WorkingContext = workingContext;

            m_CommentString = "";
            m_CommentItems = null;
            m_CallInfoComments = null;
            m_CurrentUidProvider = uidProvider;

            ExpectedType = TypeClass.VOID;
        }

        /// <summary>
        /// Sets only the working context; no other state is changed.
        /// </summary>
        public void InitInitValue(IWorkingContext workingContext)
        {
            this.WorkingContext = workingContext;
        }

        public int append_own_vars(object vars)
        {
            return 0;
        }

        public int overwrite_own_vars(object vars)
        {
            return 0;
        }

        public bool is_own_vars(object vars)
        {
            return false;
        }

        public int delete_own_vars()
        {
            return 0;
        }

        #region Called from parser

        /// <summary>
        /// Starts a user type. Any open block is ended first, with cross-reference sync disabled
        /// around EndOfBlock, because EndOfBlock enables it again. A missing name becomes "UDT"
        /// plus the number, and an open namespace prefixes it. A name longer than 125 characters,
        /// or empty, is a fatal error. An existing object of the same name must be a type in the
        /// same unit; it is deleted, and its folder and number are reused. The type is created only
        /// when its name is unique.
        /// </summary>
        public void StartOfType()
        {
            XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);
            EndOfBlock();
            XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);

            m_Type = null;

            if (CurrentBlockName == null)
                CurrentBlockName = "UDT" + CurrentBlockNumber;

            var initializer = new NameObjectCollection();

            string blockName = CurrentBlockName;
            // Example: "Motor" in namespace "Lib" becomes "Lib.Motor", and the start message shows
            // "Motor [Lib]".
            if (NamespaceStack.TryGetNamespace(out var nameSpace))
            {
                if (IsEntityNameInvalid(CurrentBlockName, nameSpace, out var err))
                {
                    LogInvalidValue(CurrentBlockName, err);
                    return;
                }
                CurrentBlockName = nameSpace + "." + CurrentBlockName;
                blockName = blockName + " [" + nameSpace + "]";
                initializer.Add("HasNamespace", true);
            }

            LogStartMessage("\"" + blockName + "\"");
            // The length is checked after the namespace prefix has been added.
            if (CurrentBlockName.Length == 0 || CurrentBlockName.Length > 125)
            {
                var mcParms = new MessageCellParameters(null, (object[])null);
                var tmpMessageCell = PLC.Services.Feedback.CreateMessageCell("FeedbackBlocklogic",
                    "BL_INVALID_BLOCKNAME", null, mcParms);
                ErrorObject.FeedbackContext.LogDirect(MessageClass.Error, tmpMessageCell.ServiceNumber, tmpMessageCell.MessageNumber,
                    tmpMessageCell.Text, null, false, null, 0, null, false, null, null, 0, 0, null, null, ((IIecplFeedbackContext)(ErrorObject.FeedbackContext)).ParentMessageCell);
                ErrorObject.yy_err_total_errors_found(ErrorObject.yy_err_total_errors_found() + 1);
                ErrorObject.yy_err_fatal_error();
                return;
            }

            // if there is a existing type with the same name this has to be overwritten!
            ICoreObject folder = FolderTypes;
            IIECPLObject exIecplObject = PLC.Lookup.FindBlockByName(null, CurrentBlockName, BlockClass.Unknown);
            int number = -1;
            if (exIecplObject != null)
            {
                // CheckOverwriteObject and CheckUnitAssociation report their own errors; the type
                // is then not created.
                if (!CheckOverwriteObject(exIecplObject) || !CheckUnitAssociation(FolderTypes, exIecplObject))
                {
                    return;
                }
                else
                {
                    folder = exIecplObject.CoreObject.GetParent();
                    number = exIecplObject.Number;
                    exIecplObject.Delete();
                    exIecplObject = null;
                }   
            }

            // A name that is still taken after the delete is a fatal error, and no type is
            // created.
            string uniqueName = PLC.Factory.GetUniqueName(CurrentBlockName, CurrentBlockType);
            if (uniqueName != CurrentBlockName)
            {
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_119F, "\"" + CurrentBlockName + "\"");
                ErrorObject.yy_err_fatal_error();
            }
            else
            {
                CurrentType = PLC.Factory.CreateUserDataType(CurrentBlockName, number, folder, initializer);
                m_BlockList.Add(CurrentType.CoreObject);
            }

            if (CurrentType != null)
            {
                // The cookie is registered only when the type was created; EndOfType disposes it.
                m_IdentMangerCookie = CurrentType.IdentManager.Register(IdentManagerRegisterMode.Default) as IIdentManagerCookie;
            }

            (m_CurrentUidProvider as UIdProvider)?.Reset();

            m_InVars = false;
        }

        private bool m_OverwriteObjectActive;
        private bool m_OverwriteObjectIsTODB;
        private ICoreObject m_FolderBlocks;
        private ICoreObject m_FolderTypes;
        private IBlockService m_BlockService;
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Result of TryCreateInstanceDBOfLibraryType. None means no library instance was made and
        /// the DB stays as it is; Created means the DB was recreated. The two others make
        /// BeginInDataBlock stop and EndOfDataBlock log a message and delete the DB.
        /// </summary>
        private enum ImportResult
        {
            None,
            Created,
            ImportNotSupported,
            NonInstantiableStBlock,
        }
        /// <summary>
        /// Stored by BeginInDataBlock and read by EndOfDataBlock; reset per block.
        /// </summary>
        private ImportResult m_CreateDataBlockResult;

        /// <summary>
        /// Starts a code block. SFBs and SFCs are skipped unless System is set, leaving no current
        /// block. A named block is prefixed by its namespace and length-checked. An existing block
        /// of that name is renamed if it is a library type, or else overwritten while keeping its
        /// number, AutoNumber, folder and OB event data. An unnamed block deletes blocks with its
        /// generated name and with its address. The block is then created, and a plus OB goes
        /// through the OB type mapping. The new block is registered, given the feedback context and
        /// opened.
        /// </summary>
        public void StartOfCodeBlock()
        {
            XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);
            EndOfBlock();
            XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);

            m_DataBlock = null;
            m_LabelStatements.Clear();

            ICoreObject folder = FolderBlocks;
            // overwriting uses blockname (if available) otherwise blocknumber is used
            // if there is no adequate block is handled by BlockService.FindBlockByName or BlockService.FindBlocksByAddress

            int number = -1;
            Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB.IPreservedOBData obData = null;

            if (!System && (CurrentBlockType == BlockClass.SFB || CurrentBlockType == BlockClass.SFC))
                return;

            // The error total at this point is the baseline for EndOfCodeBlock's compile decision.
            m_PreviousErrorCount = ErrorObject.yy_err_total_errors_found();
            var initializer = new NameObjectCollection(2);
            // Force autonumbering in case of not specified <blocknumber>, otherwise block will be created with CoreObjectFactory random id
            // see bug 748193
            // depending on import type block number is asigned manually
            int overwriteNumber = -1;
            if (CurrentBlockName != null)
            {
                string blockName = CurrentBlockName;
                if (NamespaceStack.TryGetNamespace(out var nameSpace))
                {
                    if (IsEntityNameInvalid(CurrentBlockName, nameSpace, out var err))
                    {
                        LogInvalidValue(CurrentBlockName, err);
                        return;
                    }
                    CurrentBlockName = nameSpace + "." + CurrentBlockName;
                    blockName = blockName + " [" + nameSpace + "]";
                    initializer.Add("HasNamespace", true);
                }

                LogStartMessage("\"" + blockName + "\"");
                if (CurrentBlockName.Length == 0 || CurrentBlockName.Length > 125)
                {
                    var mcParms = new MessageCellParameters(null, (object[])null);
                    var tmpMessageCell = PLC.Services.Feedback.CreateMessageCell("FeedbackBlocklogic",
                        "BL_INVALID_BLOCKNAME", null, mcParms);
                    ErrorObject.FeedbackContext.LogDirect(MessageClass.Error, tmpMessageCell.ServiceNumber, tmpMessageCell.MessageNumber,
                        tmpMessageCell.Text, null, false, null, 0, null, false, null, null, 0, 0, null, null, ((IIecplFeedbackContext)(ErrorObject.FeedbackContext)).ParentMessageCell);
                    ErrorObject.yy_err_total_errors_found(ErrorObject.yy_err_total_errors_found() + 1);
                    ErrorObject.yy_err_fatal_error();
                    return;
                }

                // Force autonumbering in case of not specified <blocknumber>, otherwise block will be created with CoreObjectFactory random id
                // see bug 748193

                initializer.Add("AutoNumber", true);

                var exIecplObject = PLC.Lookup.FindBlockByName(null, CurrentBlockName, BlockClass.Unknown);
                // A library type of the same name is renamed out of the way and not overwritten,
                // so overwriteNumber stays -1.
                if (exIecplObject != null && !RenameLibType(exIecplObject))
                {
                    if (!CheckOverwriteObject(exIecplObject) || !CheckUnitAssociation(FolderBlocks, exIecplObject))
                    {
                        return;
                    }
                    else
                    {
                        overwriteNumber = (ushort)exIecplObject.Number;
                        // The overwritten block's AutoNumber replaces the default true.
                        initializer["AutoNumber"] = exIecplObject.AutoNumber;
                        number = exIecplObject.Number;
                        if (CurrentBlockType == BlockClass.Organization)
                        {
                            var obObject = exIecplObject as IPlusCodeBlock;
                            var obEventManager = obObject != null ? InternalUtilities.GetLanguageService<Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB.IOBEventManagerImportSupport>(obObject) : null;
                            // The OB event data of the overwritten OB is kept and applied to the
                            // new plus OB in CreatePlusObByName.
                            obData = obEventManager?.PreserveOBData(obObject);
                        }
                        folder = exIecplObject.CoreObject.GetParent();
                        exIecplObject.Delete();
                    }
                }
            }
            else
            {
                // An unnamed block uses the number from the source, so autonumbering is off.
                initializer.Add("AutoNumber", false);

                // if a block was already generated an error will occur
                string blockName = CurrentBlockType.ToString() + CurrentBlockNumber;
                string blockNameNs = blockName;
                if (NamespaceStack.TryGetNamespace(out var nameSpace))
                {
                    if (IsEntityNameInvalid(blockName, nameSpace, out var err))
                    {
                        LogInvalidValue(blockName, err);
                        return;
                    }
                    blockName = nameSpace + "." + blockName;
                    blockNameNs = blockNameNs + " [" + nameSpace + "]";
                }

                LogStartMessage("\"" + blockNameNs + "\"");
                var exIecplObject = PLC.Lookup.FindBlockByName(null, blockName, BlockClass.Unknown);
                if (exIecplObject != null)
                {
                    if (!CheckUnitAssociation(FolderBlocks, exIecplObject))
                    {
                        return;
                    }
                    var origFolder = exIecplObject.CoreObject.GetParent();
                    // The folder of a deleted block is reused only when DeleteBlock really deleted
                    // it.
                    if (DeleteBlock(exIecplObject))
                    {
                        folder = origFolder;
                    }
                }

                // Check if there is already a data/code block with the same number generated,
                // if so delete it
                var blocks = PLC.Lookup.FindBlocksByAddress(CurrentBlockType, CurrentBlockNumber);
                foreach (var block in blocks)
                {
                    var origFolder = block.CoreObject.GetParent();
                    if (DeleteBlock(block))
                    {
                        folder = origFolder;
                    }
                }
            }

            initializer.Add("AddEmptyUnit", ProgrammingLanguage == ProgrammingLanguage.Brivobex);
            initializer.Add("OnlySymbolicAccess", false);
            // Plus PLC blocks other than OBs take the optimized default from the settings.
            if (PLC.IsPlusPLC
                && CurrentBlockType != BlockClass.Organization
                && PLC.Services.Settings.GetValue<bool>("Welrator/Lang/Frame/NewBlockDefaults/OnlySymbolicAccess"))
            {
                initializer["OnlySymbolicAccess"] = true;
            }

            if (ProgrammingLanguage == ProgrammingLanguage.Brivobex)
            {
                int val = PLC.Services.Settings.GetValue<int>("Welrator/Lang/Interface/InterfaceEditorType");
                bool isTextual = (val == 2);
                initializer["IsCurrentInterfaceViewTextual"] = isTextual;
            }

            
            if (CurrentBlockName != null)
            {
                // A name still taken after the overwrite is a fatal error, and no block is
                // created.
                string newName = PLC.Factory.GetUniqueName(CurrentBlockName, CurrentBlockType);
                if (newName != CurrentBlockName)
                {
                    ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_119F, "\"" + CurrentBlockName + "\"");
                    ErrorObject.yy_err_fatal_error();
                }
                else
                {
                    if (CurrentBlockType == BlockClass.Organization )
                    {
                        if (PLC.IsClassicPLC)
                        {
                            string classicOBname = CurrentBlockName.ToUpperInvariant();
                            ushort obNumberFromClassicName;
                            // A classic OB name not in the table leaves the number 0; for example
                            // "MAIN" gives 1 and "TOD_INT3" gives 13.
                            s_ClassicOBNames.TryGetValue(classicOBname, out obNumberFromClassicName);
                            CurrentCodeBlock = CreateOrganisationblock(folder, CurrentBlockName, obNumberFromClassicName, ProgrammingLanguage, initializer);
                            CurrentCodeBlock.AutoNumber = false;
                        }
                        else
                        {
                            CurrentCodeBlock = CreatePlusObByName(folder, number, initializer,obData);
                        }

                    }
                    else
                    {
                        CurrentCodeBlock = ((IBlockFactoryLegacy)m_BlockService).CreateCodeblock(folder, CurrentBlockName, CurrentBlockType, overwriteNumber, ProgrammingLanguage, initializer);
                    }
                }
            }
            else if (CurrentBlockType == BlockClass.Organization)
            {
                if (PLC.IsClassicPLC)
                {
                    // An unnamed classic OB needs a number that appears in s_ClassicOBNames; other
                    // numbers are a fatal error.
                    var isOBKnownByNumber = s_ClassicOBNames.ContainsValue(CurrentBlockNumber);
                    if (isOBKnownByNumber)
                    {
                        CurrentCodeBlock = CreateOrganisationblock(folder, CurrentBlockName, CurrentBlockNumber, ProgrammingLanguage, initializer);
                        CurrentCodeBlock.AutoNumber = false;
                    }
                    else
                    {
                        ErrorObject.yy_err_report(ErrorType.ERR_INVALID_CLASSIC_OB, CurrentBlockNumber);
                        ErrorObject.yy_err_fatal_error();
                    }
                }
                else
                {
                    CreatePlusObByAddress(folder);
                }
            }
            else
            {
                // Unnamed blocks other than OBs get the class name plus number, with the namespace
                // prefix if one is open.
                string blockName = CurrentBlockType.ToString() + CurrentBlockNumber;
                if (NamespaceStack.TryGetNamespace(out var nameSpace))
                {
                    blockName = nameSpace + "." + blockName;
                    initializer.Add("HasNamespace", true);
                }
                CurrentCodeBlock = ((IBlockFactoryLegacy)m_BlockService).CreateCodeblock(folder, blockName, CurrentBlockType, CurrentBlockNumber, ProgrammingLanguage, initializer);
            }

            if (CurrentCodeBlock != null)
            {
                number = CurrentCodeBlock.Number;
                // A number above the ushort range is stored as 0; for example 70000 gives 0.
                CurrentBlockNumber = number <= ushort.MaxValue ? ((ushort) number) : ((ushort) 0);
                m_BlockList.Add(CurrentCodeBlock.CoreObject);

                m_IdentMangerCookie = CurrentCodeBlock.IdentManager.Register(IdentManagerRegisterMode.Default) as IIdentManagerCookie;

                CurrentCodeBlock.FeedbackContext = ErrorObject.FeedbackContext;

                // The block stays open until EndOfCodeBlock closes it.
                CurrentCodeBlock.Open();
            }

            (m_CurrentUidProvider as UIdProvider)?.Reset();

            m_InVars = false;
        }

        /// <summary>
        /// Decides whether an existing object may be replaced by the block being imported. A type
        /// may only replace a type, and only a type may replace one; a technological DB may only be
        /// replaced by a DB. A refusal is reported with a fatal error. The method always marks an
        /// overwrite as active and records whether the replaced object was a technological DB, for
        /// CheckOverwriteTechnologicalObject.
        /// </summary>
        private bool CheckOverwriteObject(IIECPLObject overwriteIecplObject)
        {
            bool overwriteAllowed = true;

            if (overwriteIecplObject.Blocktype == BlockClass.Type || CurrentBlockType == BlockClass.Type)
            {
                if (overwriteIecplObject.Blocktype != CurrentBlockType)
                {
                    overwriteAllowed = false;
                }
            }

            if (overwriteIecplObject.CoreObject.IsTypeOf(typeof(TechnologicalDataBlockData)))
            {
                m_OverwriteObjectIsTODB = true;
                if (CurrentBlockType != BlockClass.DB)
                {
                    overwriteAllowed = false;
                }
            }

            if (!overwriteAllowed)
            {
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_119F, "\"" + CurrentBlockName + "\"");
                ErrorObject.yy_err_fatal_error();
            }

            m_OverwriteObjectActive = true;
            return overwriteAllowed;
        }

        /// <summary>
        /// After an overwrite, the DB kept at that point must be technological exactly when the
        /// replaced object was; a mismatch is a fatal error. Without an overwrite it returns true.
        /// </summary>
        private bool CheckOverwriteTechnologicalObject()
        {
            if (!m_OverwriteObjectActive)
            {
                return true;
            }

            bool overwriteTODB = CurrentDataBlock?.CoreObject != null && CurrentDataBlock.CoreObject.IsTypeOf(typeof(TechnologicalDataBlockData));

            if (overwriteTODB == m_OverwriteObjectIsTODB)
            {
                return true;
            }

            ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_119F, "\"" + CurrentBlockName + "\"");
            ErrorObject.yy_err_fatal_error();
            return false;
        }

        /// <summary>
        /// Only objects belonging to a unit are checked; the target folder's unit must be the
        /// object's unit, or a fatal error is raised.
        /// </summary>
        private bool CheckUnitAssociation(ICoreObject folder, IIECPLObject codeElement)
        {
            ISplSwUnitCodeElement unitCodeElement = (ISplSwUnitCodeElement)codeElement.UnitCodeElement;
            if (unitCodeElement != null)
            {
                // Block change request should be placed in the calling unit
                ISplSwUnit unitOfCallingBlock = unitCodeElement.Manager.GetContainingUnit(folder);
                ISplSwUnit unitOfCalledBlock = unitCodeElement.Unit;

                // And that also in the unit of the called block
                if (unitOfCallingBlock != unitOfCalledBlock)
                {
                    ErrorObject.LogError("FeedbackBlocklogic", "BL_IMPORT_OVERWRITE_NOT_IN_SAME_UNIT");
                    ErrorObject.yy_err_fatal_error();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A library block is renamed to a unique name so the imported block can take the original
        /// name; returns true when it was renamed, and false for other block kinds or when no
        /// unique name was found.
        /// </summary>
        private bool RenameLibType(IIECPLObject overwriteBlock)
        {
            // handle library types
            if (overwriteBlock.Kind == BlockKind.LibBlock)
            {
                // A library type with the same name is renamed to a unique name to avoid binding issues.
                var newName = PLC.Factory.GetUniqueName(overwriteBlock.Name, BlockClass.Unknown);
                if (!string.IsNullOrEmpty(newName))
                {
                    overwriteBlock.CoreObject.SetName(newName);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a plus OB from its name. With preserved OB data the OB is created directly and
        /// gets that data back. Otherwise the name is reduced to its OB class and mapped, either
        /// through the classic name and number tables or through s_PlusOBType, to an OB type that
        /// is copied from the library. When the type is unknown or the PLC lacks it, a program
        /// cycle OB is copied instead. The block gets the imported name and the namespace flag.
        /// </summary>
        private ICodeBlock CreatePlusObByName(ICoreObject parentFolder, int overwriteNumber, NameObjectCollection initializer, Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB.IPreservedOBData obEventStorage)
        {
            ICodeBlock newCodeBlock = null;

            if (obEventStorage != null)
            {
                initializer["TypePostfix"] = obEventStorage.OBTypeName;
                newCodeBlock = CreateOrganisationblock(parentFolder, CurrentBlockName, overwriteNumber, ProgrammingLanguage, initializer);
                if (newCodeBlock != null)
                {
                    obEventStorage.ApplyExistingDataToNewPlusOB(newCodeBlock as IPlusCodeBlock);
                    // In an archive PLC the recreated OB is write-protected.
                    if (PLC.PlcScope == PlcScope.Archive)
                        newCodeBlock.SetBlockAttribute(BlockAttribute.WriteProtected, true);

                    ValidatePlusOBBySubTypeAndLanguage(newCodeBlock.Subtype);
                    // If the direct creation fails, the lookup by name below is used instead.
                    return newCodeBlock;
                }
                //else goto backup procedure
            }

            string idPart = CurrentBlockName.ToUpperInvariant();
            //check for prefix namespace if it's any
            var hasNamespace = (bool)(initializer["HasNamespace"] ?? false);
            if (hasNamespace && NamespaceStack.TryGetNamespace(out var nameSpace))
            {
                if (idPart.StartsWith(nameSpace, StringComparison.OrdinalIgnoreCase))
                {
                    // The namespace and the dot after it are cut off, since CurrentBlockName
                    // already carries the prefix.
                    idPart = idPart.Substring(nameSpace.Length + 1);
                }
            }

            //treat some special cases
            var obClassMatch = Regex.Match(idPart, @"^\s*(?<obclass>[^_\d]+)[_\d\s]*$", RegexOptions.Compiled);
            // Example: "MAIN_1" gives "MAIN", while "STARTUP 3" gives "STARTUP " with its trailing
            // blank; a name with letters after an underscore stays whole and is only trimmed.
            if (obClassMatch.Success && obClassMatch.Groups["obclass"].Success)
            {
                idPart = obClassMatch.Groups["obclass"].Value;
            }
            else
            {
                idPart = idPart.Trim();
            }

            var isOBTypeSupported = false;
            if (s_ClassicOBNames.TryGetValue(idPart, out ushort obNumber))
            {
                // A classic name goes through its number; an empty plus name, as for 60, copies
                // nothing, and the program cycle fallback below applies.
                if (s_ClassicOBToPlusOB.TryGetValue(obNumber, out string plusOBName))
                {
                    if (!string.IsNullOrEmpty(plusOBName))
                    {
                        newCodeBlock = CopyAppropriatePlusOB(parentFolder, plusOBName, out isOBTypeSupported);
                    }
                }
            }
            else
            {
                // Example: "STARTUP " loses its blank and finds "Startup" in s_PlusOBType.
                idPart = idPart.Replace(" ", "");
                if (s_PlusOBType.TryGetValue(idPart, out string plusOBName))
                {
                    newCodeBlock = CopyAppropriatePlusOB(parentFolder, plusOBName, out isOBTypeSupported);
                }
            }

            // The fallback runs when nothing was copied and the out value is false, that is when
            // the type was never looked up or the PLC lacks it; a supported type whose copy failed
            // gets no fallback.
            if (newCodeBlock == null && !isOBTypeSupported)
            {
                //backup copy procedure  (downwards compatibility V12 where there were no OB types in MDD) 
                newCodeBlock = CopyAppropriatePlusOB(parentFolder, s_PlusOBType["PROGRAMCYCLE"], out isOBTypeSupported);
            }

            if (newCodeBlock != null)
            {
                newCodeBlock.SetEntityName(CurrentBlockName);

                if (hasNamespace)
                {
                    newCodeBlock.CoreObject.GetAttributeSet<INamespaceElementAttributes>().HasNamespace = true;
                }
            }

            return newCodeBlock;
        }

        /// <summary>
        /// Creates an OB through the factory rather than copying it from the library; the optimized
        /// flag is read from the initializer, with false as default.
        /// </summary>
        private ICodeBlock CreateOrganisationblock(ICoreObject parent, string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues)
        {
            initialValues.Add("CopyOBfromLibrary", false);
            var onlySymbolicAccess = initialValues.GetValueOrDefault("OnlySymbolicAccess", false);
            var block = PLC.Factory.CreateCodeBlock(name, BlockClass.Organization, language, onlySymbolicAccess, number, parent, initialValues);
            return block;
        }

        /// <summary>
        /// Logs a message under the block's parent cell when the language is not allowed for the OB
        /// subtype, counts it as an error and raises a fatal error; returns whether the language is
        /// allowed.
        /// </summary>
        private bool ValidatePlusOBBySubTypeAndLanguage(string subType)
        {
            if (!OBUtil.IsLanguagAllowedForOB(subType, ProgrammingLanguage))
            {
                var mcParms = new MessageCellParameters(null, ProgrammingLanguage, subType);
                var tmpMessageCell = PLC.Services.Feedback.CreateMessageCell("FeedbackBlocklogic",
                    "BL_INVALID_OB_LANGUAGE", null, mcParms);
                ErrorObject.FeedbackContext.LogDirect(MessageClass.Error, tmpMessageCell.ServiceNumber, tmpMessageCell.MessageNumber,
                    tmpMessageCell.Text, null, false, null, 0, null, false, null, null, 0, 0, null, null,
                    ((IIecplFeedbackContext)(ErrorObject.FeedbackContext)).ParentMessageCell);
                ErrorObject.yy_err_total_errors_found(ErrorObject.yy_err_total_errors_found() + 1);
                ErrorObject.yy_err_fatal_error();

                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a plus OB from the current block number through s_ClassicOBToPlusOB, falling
        /// back to a program cycle OB when the out value is false. The OB is named with the class
        /// name and number, fully qualified when a namespace is open.
        /// </summary>
        private void CreatePlusObByAddress(ICoreObject parentFolder)
        {
            string obName;
            bool notSupported = false;
            if (s_ClassicOBToPlusOB.TryGetValue(CurrentBlockNumber, out obName))
            {
                if (!string.IsNullOrEmpty(obName))
                {
                    CurrentCodeBlock = CopyAppropriatePlusOB(parentFolder, obName, out notSupported);
                }
            }

            if (CurrentCodeBlock == null && !notSupported)
            {
                CurrentCodeBlock = CopyAppropriatePlusOB(parentFolder, s_PlusOBType["PROGRAMCYCLE"], out notSupported);
            }

            if (CurrentCodeBlock != null)
            {
                if (NamespaceStack.TryGetNamespace(out var nameSpace))
                {
                    var name = CurrentBlockType.ToString() + CurrentBlockNumber;
                    var namespaceEntity = CurrentCodeBlock.GetService<INamespaceEntity>();
                    namespaceEntity.SetFullyQualifiedName(name, nameSpace);
                }
                else
                {
                    CurrentCodeBlock?.SetEntityName(CurrentBlockType.ToString() + CurrentBlockNumber);
                }
            }
        }

        /// <summary>
        /// Looks the OB type up by display name among those the PLC offers and copies a matching OB
        /// from the library into parentFolder in the current language. isOBTypeSupported is false
        /// only when the PLC has no such type. When the subtype was found but no block was copied,
        /// the language check runs and may raise a fatal error.
        /// </summary>
        private ICodeBlock CopyAppropriatePlusOB(ICoreObject parentFolder, string plusOBType, out bool isOBTypeSupported)
        {
            isOBTypeSupported = true;
            // search for the OB type supported by the PLC
            var plusObType = (IOBTypeInternal)PLC.MDD.OBTypes.GetOBTypeByDisplayName(plusOBType);
            if (plusObType == null)
            {
                // this PLC does not support plusOB with plusOBType
                isOBTypeSupported = false;
                return null;
            }
            var lookupCriteria = new LookupOrganizationBlock((IOBType)plusObType)
            {
                LanguageAfterCopy = this.ProgrammingLanguage,
                ParentFolder = parentFolder
            };
            var lookupResult = PLC.PlcLibrary.CopyToPlc(lookupCriteria, null);
            var newCodeBlock = lookupResult?.ConcretePart as ICodeBlock;

            // the OB type was found but could not be copied: check whether the language is allowed for it
            if (newCodeBlock == null && lookupCriteria.FoundOBSubtype != null)
            {
                this.ValidatePlusOBBySubTypeAndLanguage(lookupCriteria.FoundOBSubtype);
            }

            return newCodeBlock;
        }

        /// <summary>
        /// Returns false without deleting when a block created in this import already has the
        /// current type and number through autonumbering; callers reuse the folder only on true.
        /// </summary>
        private bool DeleteBlock(IIECPLObject blockToDelete)
        {
            // a code block which has been updated by an old TCM will have number of a newly created block, 
            // handle that
            if (IsWronglyAutoNumberedBlock())
                return false;
            blockToDelete.Delete();
            return true;
        }

        /// <summary>
        /// Walks up from parentCoreObject and returns true when the system folder is met before the
        /// default folder, the block folder or the top. CreateSharedDB then keeps its target folder
        /// rather than that one.
        /// </summary>
        private bool IsPresentUnderSystemBlockFolder(ICoreObject parentCoreObject, ICoreObject defaultParentFolder)
        {
            if (parentCoreObject == null || defaultParentFolder == null)
                return false;

            var system = this.PLC.GetFolder(SplFolder.System, null);
            var blockFolder = this.PLC.GetFolder(SplFolder.Block, null);

            while (parentCoreObject != null && parentCoreObject != defaultParentFolder && parentCoreObject != blockFolder)
            {
                if (parentCoreObject == system)
                    return true;
                parentCoreObject = parentCoreObject.GetParent();
            }

            return false;
        }

        /// <summary>
        /// Scans the blocks created in this import for a code or data block with AutoNumber set and
        /// the current number and type; the two block type enums are compared by their integer
        /// values.
        /// </summary>
        private bool IsWronglyAutoNumberedBlock()
        {
            foreach (var block in this.BlockList)
            {
                if (block.IsTypeOf(CodeBlockData.FullName) ||
                    block.IsTypeOf(DataBlockData.FullName))
                {
                    IGeneralBlockSourceData dataBlock = block.GetAttributeSet<IGeneralBlockSourceData>();
                    if (dataBlock.AutoNumber &&
                        this.CurrentBlockNumber == dataBlock.Number &&
                        (int)this.CurrentBlockType == (int)dataBlock.BlockType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void StartOfDataBlock()
        {
            CreateSharedDB();
        }

        /// <summary>
        /// Set by CreateSharedDB when the DB's name could not be used as given. BeginInDataBlock
        /// and TryCreateInstanceDBOfLibraryType then delete the DB with a fatal error, unless a
        /// technological DB can keep the name.
        /// </summary>
        private bool m_NamingConflictForDB;
        /// <summary>
        /// Starts a data block, with the same ending of a previous block and the same naming rules
        /// as StartOfCodeBlock. An existing DB of the same name or address must pass the overwrite
        /// and unit checks before it is deleted. Its folder is reused unless it lies under the
        /// system folder. The DB type is left Unknown so that ImportIDB can set it later. A name
        /// conflict does not stop the import here; the DB is created under the unique name, and the
        /// conflict is only flagged. RetainAll starts false.
        /// </summary>
        private void CreateSharedDB()
        {
            XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);
            EndOfBlock();
            XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);

            m_CodeBlock = null;
            CurrentBlockType = BlockClass.DB;
            ICoreObject folder = FolderBlocks;
            var typeInfo = new DatablockTypeStructure();
            typeInfo.Type = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Unknown;

            m_PreviousErrorCount = ErrorObject.yy_err_total_errors_found();
            var initializer = new NameObjectCollection(1);

            // headline always wins
            // use an unique value to overwrite the existing db instead of creating a new one
            int overwriteNumber = -1; // only used to force overwrite  with overwriteNumer as specified here

            if (CurrentBlockName != null)
            {
                string blockName = CurrentBlockName;
                if (NamespaceStack.TryGetNamespace(out var nameSpace))
                {
                    if (IsEntityNameInvalid(CurrentBlockName, nameSpace, out var err))
                    {
                        LogInvalidValue(CurrentBlockName, err);
                        return;
                    }
                    CurrentBlockName = nameSpace + "." + CurrentBlockName;
                    blockName = blockName + " [" + nameSpace + "]";
                    initializer.Add("HasNamespace", true);
                }

                LogStartMessage("\"" + blockName + "\"");
                if (CurrentBlockName.Length == 0 || CurrentBlockName.Length > 125)
                {
                    var mcParms = new MessageCellParameters(null, (object[])null);
                    var tmpMessageCell = PLC.Services.Feedback.CreateMessageCell("FeedbackBlocklogic",
                        "BL_INVALID_BLOCKNAME", null, mcParms);
                    ErrorObject.FeedbackContext.LogDirect(MessageClass.Error, tmpMessageCell.ServiceNumber, tmpMessageCell.MessageNumber,
                        tmpMessageCell.Text, null, false, null, 0, null, false, null, null, 0, 0, null, null, ((IIecplFeedbackContext)(ErrorObject.FeedbackContext)).ParentMessageCell);
                    ErrorObject.yy_err_total_errors_found(ErrorObject.yy_err_total_errors_found() + 1);
                    ErrorObject.yy_err_fatal_error();
                    return;
                }
                // Force autonumbering in case of not specified <blocknumber>, otherwise block will be created with CoreObjectFactory random id
                // see bug 748193

                initializer.Add("AutoNumber", true);

                var exIecplObject = PLC.Lookup.FindBlockByName(null, CurrentBlockName, BlockClass.Unknown);
                if (exIecplObject != null)
                {
                    if (!CheckOverwriteObject(exIecplObject) || !CheckUnitAssociation(FolderBlocks, exIecplObject))
                    {
                        return;
                    }

                    // The overwritten DB's number and AutoNumber are kept for the new DB.
                    overwriteNumber = (ushort)exIecplObject.Number;
                    initializer["AutoNumber"] = exIecplObject.AutoNumber;
                    var folderOfIecplObject = exIecplObject.CoreObject.GetParent();
                    if (!IsPresentUnderSystemBlockFolder(folderOfIecplObject, folder))
                    {
                        folder = folderOfIecplObject;
                    }

                    exIecplObject.Delete();
                }
            }
            else
            {
                // Force autonumbering in case of not specified <blocknumber>, otherwise block will be created with CoreObjectFactory random id - 
                // see bug 748193
                initializer.Add("AutoNumber", false);
                // if a block was already generated an error will occur

                string blockName = "DB" + CurrentBlockNumber;
                string blockNameNs = blockName;
                if (NamespaceStack.TryGetNamespace(out var nameSpace))
                {
                    if (IsEntityNameInvalid(blockName, nameSpace, out var err))
                    {
                        LogInvalidValue(blockName, err);
                        return;
                    }
                    blockName = nameSpace + "." + blockName;
                    blockNameNs = blockNameNs + " [" + nameSpace + "]";
                }

                LogStartMessage("\"" + blockNameNs + "\"");
                var exIecplObject = PLC.Lookup.FindBlockByName(null, blockName, BlockClass.Unknown);
                if (exIecplObject != null)
                {
                    if (!CheckOverwriteObject(exIecplObject) || !CheckUnitAssociation(FolderBlocks, exIecplObject))
                    {
                        return;
                    }
                    var origFolder = exIecplObject.CoreObject.GetParent();
                    if (DeleteBlock(exIecplObject))
                    {
                        if (!IsPresentUnderSystemBlockFolder(origFolder, folder))
                        {
                            folder = origFolder;
                        }
                    }
                }

                // Check if there is already a data/code block with the same number generated,
                // if so delete it
                var blocks = PLC.Lookup.FindBlocksByAddress(CurrentBlockType, CurrentBlockNumber);
                foreach (var block in blocks)
                {
                    // Unlike StartOfCodeBlock, every block found at the address must pass the
                    // overwrite check first.
                    if (!CheckOverwriteObject(block))
                    {
                        return;
                    }
                    var origFolder = block.CoreObject.GetParent();
                    if (DeleteBlock(block))
                    {
                        if (!IsPresentUnderSystemBlockFolder(origFolder, folder))
                        {
                            folder = origFolder;
                        }
                    }
                }
            }

            initializer.Add("OnlySymbolicAccess", false);
            // Unlike code blocks, every DB on a plus PLC takes the optimized default from the
            // settings.
            if (PLC.IsPlusPLC && PLC.Services.Settings.GetValue<bool>("Welrator/Lang/Frame/NewBlockDefaults/OnlySymbolicAccess"))
            {
                initializer["OnlySymbolicAccess"] = true;
            }

            if (CurrentBlockName != null)
            {
                string newName = PLC.Factory.GetUniqueName(CurrentBlockName, CurrentBlockType);
                if (newName != CurrentBlockName)
                {
                    m_NamingConflictForDB = true;
                }

                // The DB is created under newName, which may differ from CurrentBlockName when
                // m_NamingConflictForDB is set.
                CurrentDataBlock = ((IBlockFactoryLegacy)m_BlockService).CreateDatablock(folder, newName, overwriteNumber, typeInfo, ProgrammingLanguage.DB, initializer);

                CurrentDataBlock.SetBlockAttribute(BlockAttribute.RetainAll, false);
            }
            else
            {
                // An unnamed DB gets "DB" plus its number as CurrentBlockName, prefixed by an open
                // namespace.
                CurrentBlockName = "DB" + CurrentBlockNumber;
                if (NamespaceStack.TryGetNamespace(out var nameSpace))
                {
                    CurrentBlockName = nameSpace + "." + CurrentBlockName;
                    //this is needed for AddRequiredNamespace
                    initializer.Add("HasNamespace", true);
                }

                CurrentDataBlock = ((IBlockFactoryLegacy)m_BlockService).CreateDatablock(folder, CurrentBlockName, CurrentBlockNumber, typeInfo, ProgrammingLanguage.DB, initializer);

                CurrentDataBlock.SetBlockAttribute(BlockAttribute.RetainAll, false);
            }

            if (CurrentDataBlock != null)
            {
                m_BlockList.Add(CurrentDataBlock.CoreObject);
                m_IdentMangerCookie = CurrentDataBlock.IdentManager.Register(IdentManagerRegisterMode.Default) as IIdentManagerCookie;
                CurrentDataBlock.FeedbackContext = ErrorObject.FeedbackContext;
            }

            (m_CurrentUidProvider as UIdProvider)?.Reset();

            m_InVars = false;
        }

        /// <summary>
        /// Sets the unit access qualifier of the current code block, data block or type to
        /// published or not published; OBs and elements of the default unit are left unchanged.
        /// </summary>
        public void UpdateBlockPublishState(bool isPublished)
        {
            if (CurrentBlockType == BlockClass.Organization)
                return;
            var srv = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance;
            ISplSwUnitCodeElement swUnitCodeElement = null;

            if (CurrentCodeBlock != null)
                swUnitCodeElement = srv.GetUnitService<ISplSwUnitCodeElement>(CurrentCodeBlock.CoreObject);
            else if (CurrentDataBlock != null)
                swUnitCodeElement = srv.GetUnitService<ISplSwUnitCodeElement>(CurrentDataBlock.CoreObject);
            else if (CurrentType != null)
                swUnitCodeElement = srv.GetUnitService<ISplSwUnitCodeElement>(CurrentType.CoreObject);

            if (swUnitCodeElement?.Unit != null && !swUnitCodeElement.Unit.IsDefaultUnit)
                swUnitCodeElement.AccessQualifier = isPublished
                    ? UnitElementAccess.PublishUnitItem
                    : UnitElementAccess.DoNotPublishUnitItem;
        }

        /// <summary>
        /// Finishes a user type. Its interface is filled without a kept bulk scope, the cookie is
        /// disposed, the parent message cell is restored, cross-reference sync is enabled again,
        /// and the per-block state is reset.
        /// </summary>
        public void EndOfType()
        {
            FillInterface(CurrentIECPLObject);
            m_IdentMangerCookie.Dispose();

            if (ErrorObject.FeedbackContext != null)
            {
                var indFeedbackContext = ErrorObject.FeedbackContext as IIecplFeedbackContext;
                if (indFeedbackContext != null)
                {
                    indFeedbackContext.ParentMessageCell = m_ParentMessage;
                }
            }
            XRefDataSourceServiceCoordinator.EnableXRefSync(WorkingContext);
            ResetForNextBlock();
        }

        /// <summary>
        /// Writes the statements into the compile units and compiles the block, unless parse errors
        /// occurred (BRIVOBEX always continues). Know-how protection uses a random password for this
        /// session only. Errors and warnings from compiling are added to the parser totals.
        /// </summary>
        public void EndOfCodeBlock()
        {
            // -------------------------------------------------------------
            // parse
            // -------------------------------------------------------------
            if (CurrentCodeBlock != null && ProgrammingLanguage != ProgrammingLanguage.Brivobex)
            {
                // The statements of the last network are made into the last compile unit before
                // the labels are checked and the XML is built.
                FillCurrentCompileUnit(Mnemonic);
                CheckLabels();
                FillXMLAllUnits();
            }

            if (CurrentCodeBlock != null)
            {
                // The data bag initializer runs while the block is still open, before it is
                // closed.
                var newBlockDataBagService = m_WorkingContext.DlcResolver.Get<INewBlockDataBagInitializer>();
                newBlockDataBagService.Initialize(CurrentCodeBlock, false);

                CurrentCodeBlock.Close();
                (CurrentCodeBlock as ICodeBlockInternal)?.ResetCompileUnits();
            }               

            var outerFeedbackContext = ErrorObject.FeedbackContext as IIecplFeedbackContext;
            // A fresh random password is used for this block only and disposed in the finally
            // block.
            var securePassword = ConvertToSecureString(Guid.NewGuid().ToString());

            try
            {
                // The block is compiled only when parsing this block added no errors; for BRIVOBEX
                // it is always compiled.
                if (ErrorObject.yy_err_total_errors_found() - m_PreviousErrorCount == 0 || ProgrammingLanguage == ProgrammingLanguage.Brivobex)
                {
                    // get number of messages used for inner feedback context
                    int messageCountBefore = 0;
                    int errorCountBefore = 0;
                    int warningCountBefore = 0;
                    // The child messages under the block's parent cell are counted before
                    // compiling, so that the messages added by the compile can be added to the
                    // parser totals.
                    var messageList = outerFeedbackContext?.ParentMessageCell.ChildrenMessage;
                    if (messageList != null)
                    {
                        messageCountBefore = messageList.Count;
                        CollectErrorCount(messageList, out errorCountBefore, out warningCountBefore);
                    }

                    // compile only, if block exists!
                    if (CurrentCodeBlock != null)
                    {
                        IIecplObjectProtection protection = null;

                        if (m_KnowHowProtect)
                        {
                            // The block is set to foreground protection, forced into system
                            // protection with the password, and unlocked for the compile.
                            InternalUtilities.SetProtection(CurrentCodeBlock.CoreObject, ProtectionMode.Foreground, null);

                            ((IPropertyDirectAccess)CurrentCodeBlock).SetValueWithoutCommand("ForceSystemProtection", securePassword);
                            protection = InternalUtilities.GetLanguageService<IIecplObjectProtection>(CurrentCodeBlock);
                            protection.Unlock(securePassword, true);
                        }

                        // The static STL mnemonic is pinned to the parser's mnemonic for the
                        // compile and restored afterwards.
                        using (PinGlobalMnemonicTo(Mnemonic))
                        {
                            if (ProgrammingLanguage != ProgrammingLanguage.Brivobex)
                            {
                                var res = CurrentCodeBlock.Compile();

                                var feedbackMessageId = res ? "BL_COMPILE_SUCCEEDED" : "BL_COMPILE_FAILED";
                                outerFeedbackContext?.Log("FeedbackBlocklogic", feedbackMessageId);
                            }
                            else
                            {
                                // For BRIVOBEX code with optional preparse data the body importer is called directly
                                if (PreParseResult != null)
                                {
                                    // For BRIVOBEX the body importer is loaded and run on this
                                    // block with the preparse data; without that data nothing is
                                    // compiled.
                                    var dll = FolderBlocks.LoadDlc<IBodyImporter>("Siemens.Welrator.PlcLanguages.BrivobexPLL.AsciiImportExport.BRIVOBEXImport");
                                    var compileInner = new[] { CurrentCodeBlock.CoreObject };
                                    dll.FeedbackContext = outerFeedbackContext;
                                    dll.BodyImporter(compileInner, PreParseResult);
                                }
                            }
                        }

                        if (protection != null && protection.IsUnlocked)
                        {
                            // protect IECPLObject with the global parsing password
                            protection.Lock();

                            // set empty encrypted blob to reset the encryption state, so that the Engineering System will encrypt the XML as soon as it's opened
                            IecplProtectionServiceUtilities.SetEmptyEncryptedCoreXmlBlob(CurrentCodeBlock);
                        }
                    }

                    // count error after Compile
                    messageList = outerFeedbackContext?.ParentMessageCell.ChildrenMessage;
                    if ((messageList != null) && (messageCountBefore != messageList.Count))
                    {
                        // Example: 2 errors before and 5 after add 3 to the parser's error total;
                        // warnings are handled the same way.
                        CollectErrorCount(messageList, out var errorCountAfter, out var warningCountAfter);
                        ErrorObject.yy_err_total_errors_found(ErrorObject.yy_err_total_errors_found() + errorCountAfter - errorCountBefore);
                        ErrorObject.yy_err_total_warnings_found(ErrorObject.yy_err_total_warnings_found() + warningCountAfter - warningCountBefore);
                    }
                }
                else
                {
                    // After parse errors the collected statements are cleared from every compile
                    // unit, and no compile runs.
                    ICompileUnitCollection compileUnits = CurrentCodeBlock?.CompileUnits;

                    if (compileUnits != null)
                    {
                        foreach (var compileUnit in compileUnits)
                        {
                            var statementCompiler = compileUnit.GetAwlCompiler() as AwlStatementListCompiler;
                            statementCompiler?.ClearStatements();
                        }
                    }

                    if (m_KnowHowProtect && CurrentCodeBlock != null)
                    {
                        InternalUtilities.SetProtection(CurrentCodeBlock.CoreObject, ProtectionMode.Foreground, null);
                        ((IPropertyDirectAccess)CurrentCodeBlock).SetValueWithoutCommand("ForceSystemProtection", securePassword);
                        // set empty encrypted blob to reset the encryption state, so that the Engineering System will encrypt the XML as soon as it's opened
                        IecplProtectionServiceUtilities.SetEmptyEncryptedCoreXmlBlob(CurrentCodeBlock);
                    }
                }
            }
            finally
            {
                // The password is disposed even when compiling throws.
                securePassword?.Dispose();
            }

            // -------------------------------------------------------------
            // finalize
            // -------------------------------------------------------------
            CurrentCodeBlock?.Flush();
            if (CurrentCodeBlock != null)
            {
                CurrentCodeBlock.FeedbackContext = null;

                CurrentCodeBlock.ObjectState.CheckSupportState(false);

                // A block whose code changed gets the absolute access marker.
                if (CurrentCodeBlock.CurrentChangeState == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.CodeChanged)
                    Siemens.Welrator.Lang.Make.MakeUtilities.SetAbsoluteAccessMarker(CurrentCodeBlock, null, true);

                // The cookie is disposed only when a code block exists; ResetForNextBlock below
                // then clears the block fields.
                m_IdentMangerCookie.Dispose();
            }

            if (outerFeedbackContext != null && m_ParentMessage != null)
            {
                outerFeedbackContext.ParentMessageCell = m_ParentMessage;
            }
            XRefDataSourceServiceCoordinator.EnableXRefSync(WorkingContext);
            ResetForNextBlock();
        }

        /// <summary>
        /// Counts errors and fatal errors as errors and warnings as warnings; other message classes
        /// are ignored.
        /// </summary>
        private static void CollectErrorCount(IMessageList childrenMessage, out int errorCount, out int warningCount)
        {
            errorCount = 0;
            warningCount = 0;
            foreach (IMessageCell childMessage in childrenMessage)
            {
                switch (childMessage.FeedbackMessageClass)
                {
                    case MessageClass.Error:
                    case MessageClass.FatalError:
                        errorCount++;
                        break;
                    case MessageClass.Warning:
                        warningCount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the static STL mnemonic and returns a disposable that restores the previous one;
        /// when the mnemonic is unchanged, the disposable does nothing.
        /// </summary>
        private static IDisposable PinGlobalMnemonicTo(Mnemonic mnemonic)
        {
            var oldMnemonic = AwlStatement.Mnemonic;
            if (mnemonic == oldMnemonic)
                return OnDispose.DoNothing();
            AwlStatement.Mnemonic = mnemonic;
            return OnDispose.Invoke(() => AwlStatement.Mnemonic = oldMnemonic);
        }

        /// <summary>
        /// Finishes a data block. It applies array comments and the instance DB write protection,
        /// then closes the bulk scope. When no errors were added, a refused library instance or an
        /// unresolved user type deletes the DB with a message. Otherwise the DB is protected if
        /// requested and compiled, unless a batch context says it is not needed, and the compile's
        /// messages are added to the parser totals. Then header author and family are written back,
        /// the cookie is released, the parent cell is restored and a cross-reference entry is added
        /// for instance DBs.
        /// </summary>
        public void EndOfDataBlock()
        {
            IBatchContext datablockScopeBatchContext = null;
            if (CurrentDataBlock != null)
            {
                // The batch context comes from the DB's core object and exists only in a batch
                // import; without it the compile below always runs.
                BatchContextInjector.TryRetrieveContext(
                    BatchContextInjector.GetBatchContextObject(
                        CurrentDataBlock.CoreObject), out datablockScopeBatchContext);
            }

            SetForArrayDB_Retain_Comment();
            For_IDB_Set_WriteProtectedInAS_False();

            // Value assignments are over, so the bulk scope kept by BeginInDataBlock is closed
            // before compiling.
            m_DisposeBulkMode?.Dispose();
            m_DisposeBulkMode = null;

            var outerFeedbackContext = ErrorObject.FeedbackContext as IIecplFeedbackContext;
            var messageList = outerFeedbackContext?.ParentMessageCell.ChildrenMessage;
            var securePassword = ConvertToSecureString(Guid.NewGuid().ToString());

            try
            {
                if (ErrorObject.yy_err_total_errors_found() - m_PreviousErrorCount == 0)
                {
                    // get number of messages used for inner feedback context
                    int messageCountBefore = 0;
                    int errorCountBefore = 0;
                    int warningCountBefore = 0;
                    if (messageList != null)
                    {
                        messageCountBefore = messageList.Count;
                        CollectErrorCount(messageList, out errorCountBefore, out warningCountBefore);
                    }

                    if (CurrentDataBlock != null)
                    {
                        // TryCreateInstanceDBOfLibraryType refused the type, so the DB is deleted
                        // with a message that names the user type.
                        if (m_CreateDataBlockResult == ImportResult.ImportNotSupported || m_CreateDataBlockResult == ImportResult.NonInstantiableStBlock)
                        {
                            switch (m_CreateDataBlockResult)
                            {
                                case ImportResult.ImportNotSupported:
                                    outerFeedbackContext?.Log("FeedbackBlocklogic", "BL_IMPORT_TODB_NOT_SUPPORTED", DisplayStrategy.Direct, new MessageCellParameters(null, StaticSectionDeclaration.UserTypeName));
                                    break;
                                case ImportResult.NonInstantiableStBlock:
                                    outerFeedbackContext?.Log("FeedbackBlocklogic", "BL_PARSE_11F4", DisplayStrategy.Direct, new MessageCellParameters(null, StaticSectionDeclaration.UserTypeName));
                                    break;
                            }

                            m_IdentMangerCookie.Dispose();
                            CurrentDataBlock.Delete();
                            CurrentDataBlock = null;
                        }
                        else
                        {
                            IIecplObjectProtection protection = null;

                            if (m_KnowHowProtect)
                            {
                                InternalUtilities.SetProtection(CurrentDataBlock.CoreObject, ProtectionMode.Foreground, null);

                                ((IPropertyDirectAccess)CurrentDataBlock).SetValueWithoutCommand("ForceSystemProtection", securePassword);
                                protection = InternalUtilities.GetLanguageService<IIecplObjectProtection>(CurrentDataBlock);
                                protection.Unlock(securePassword, true);
                            }

                            bool typeNotFound = false;
                            if (StaticSectionDeclaration?.UserTypeName != null)
                            {
                                var datablockType = CurrentDataBlock.DatablockType;
                                // A user type name that still gives a user global DB means the
                                // type was not found; the DB is deleted.
                                if (datablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserGlobalDB)
                                {
                                    outerFeedbackContext?.Log("FeedbackBlocklogic", "BL_IMPORT_DB_TYPE_NOT_FOUND", DisplayStrategy.Direct, new MessageCellParameters(null,
                                        StaticSectionDeclaration.UserTypeName));
                                    outerFeedbackContext?.Log("FeedbackBlocklogic", "BL_CREATE");
                                    m_IdentMangerCookie.Dispose();
                                    CurrentDataBlock.CoreObject.Delete();
                                    CurrentDataBlock = null;

                                    typeNotFound = true;
                                }
                            }

                            if (!typeNotFound)
                            {
                                // datablockScopeBatchContext can be had only when Batch Import is used to import
                                // this code block's source text into Engineering GUI.
                                // If there is no such context, it means, Compile is mandatory.
                                // Otherwise (if there is such context), Compile is necessary only if it is necessary (referenced block change state implies definition block change state,
                                // definition block needs certain change state (Compiled) otherwise Compile is mandatory
                                // - there could be another code block scope Batch Import that compiled the required block),
                                // This, if there is such context, no call needs to be made to (potentially time-consuming) Compile
                                // in this data block scope but only inside certain code block scopes when necessary (see above).
                                if (datablockScopeBatchContext?.IsCompileRequired(CurrentDataBlock) ?? true)
                                {
                                    var res = CurrentDataBlock.Compile();

                                    var feedbackMessageId = res ? "BL_COMPILE_SUCCEEDED" : "BL_COMPILE_FAILED";
                                    outerFeedbackContext?.Log("FeedbackBlocklogic", feedbackMessageId);
                                }

                                // The DB is locked again only if protection was requested.
                                if (protection != null)
                                {
                                    protection.Lock();
                                }
                            }
                        }
                    }

                    // count error after Compile
                    messageList = outerFeedbackContext?.ParentMessageCell.ChildrenMessage;
                    if ((messageList != null) && (messageCountBefore != messageList.Count))
                    {
                        CollectErrorCount(messageList, out var errorCountAfter, out var warningCountAfter);
                        ErrorObject.yy_err_total_errors_found(ErrorObject.yy_err_total_errors_found() + errorCountAfter - errorCountBefore);
                        ErrorObject.yy_err_total_warnings_found(ErrorObject.yy_err_total_warnings_found() + warningCountAfter - warningCountBefore);
                    }
                }
                else if (m_KnowHowProtect && CurrentDataBlock != null)
                {
                    // After parse errors the DB is still put under system protection, but it is
                    // not compiled.
                    InternalUtilities.SetProtection(CurrentDataBlock.CoreObject, ProtectionMode.Foreground, null);

                    ((IPropertyDirectAccess)CurrentDataBlock).SetValueWithoutCommand("ForceSystemProtection", securePassword);
                }
            }
            finally
            {
                securePassword?.Dispose();
            }

            if (CurrentDataBlock != null)
            {
                CurrentDataBlock.FeedbackContext = null;
                CurrentDataBlock.ObjectState.CheckSupportState(false);


                // Header values are written only when the header property exists, is enabled and
                // is not read-only.
                if (!String.IsNullOrEmpty(m_ParsedPlcHeaderAuthor))
                {
                    var plcHeaderAuthorAttribute = CurrentDataBlock.CoreObject.TryGetPropertyAdapter("Siemens.Welrator.Lang.Model.Blocks.VelvoTroHeaderData.HeaderAuthor");
                    if (plcHeaderAuthorAttribute != null && plcHeaderAuthorAttribute.Enable && !plcHeaderAuthorAttribute.ReadOnly)
                        ((IIECPLObject) CurrentDataBlock).Header.SetHeaderAuthor(m_ParsedPlcHeaderAuthor);
                }

                if (!String.IsNullOrEmpty(m_ParsedPlcHeaderFamily))
                {
                    var plcHeaderFamilyAttribute = CurrentDataBlock.CoreObject.TryGetPropertyAdapter("Siemens.Welrator.Lang.Model.Blocks.VelvoTroHeaderData.HeaderFamily");
                    if (plcHeaderFamilyAttribute != null && plcHeaderFamilyAttribute.Enable && !plcHeaderFamilyAttribute.ReadOnly)
                        ((IIECPLObject)CurrentDataBlock).Header.SetHeaderFamily(m_ParsedPlcHeaderFamily);
                }

                m_IdentMangerCookie.Dispose();
            }

            if (outerFeedbackContext != null)
            {
                outerFeedbackContext.ParentMessageCell = m_ParentMessage;
            }

            XRefDataSourceServiceCoordinator.EnableXRefSync(WorkingContext);

            // Runs even when the DB was deleted, since a null block is ignored.
            AddXRefEntryForInstanceDataBlocks(CurrentDataBlock);

            ResetForNextBlock();
        }

        /// <summary>
        /// Opens a namespace scope when the current unit supports namespaces. The double quotes are
        /// removed and the name is nested inside the outer scope; for example "B" inside "A" gives
        /// "A.B". A name with illegal characters is a fatal error, and no scope is opened.
        /// </summary>
        public void StartOfNamespace(string name)
        {
            if (!IsNamespaceSupported())
                return;

            name = name.RemoveDoubleQuotes();
            var fullName = NamespaceStack.TryGetNamespace(out var outerNamespace) ? outerNamespace + "." + name : name;

            var validationResult = NameConstraintValidator.ValidateNamespace(fullName);
            if (validationResult.ErrorEnum == ErrorEnum.IllegalCharacterInName)
            {
                LogInvalidValue(fullName, validationResult.ErrorDescription);
                return;
            }

            NamespaceStack.OpenScope(fullName);
        }

        public void EndOfNamespace()
        {
            NamespaceStack.CloseScope();
        }

        /// <summary>
        /// Protects a code block at once; the flag makes the EndOf* methods protect the block,
        /// including data blocks, with the session password.
        /// </summary>
        public void Protect()
        {
            if (CurrentCodeBlock != null)
                InternalUtilities.SetProtection(CurrentCodeBlock.CoreObject, ProtectionMode.KnowHow, null);

            m_KnowHowProtect = true;
        }

        /// <summary>
        /// For a user instance DB or a UDT DB with a source object, records that the DB uses the
        /// source in its interface as a declaration.
        /// </summary>
        private static void AddXRefEntryForInstanceDataBlocks(IDataBlock dataBlock)
        {
            if (IsXRefSupportedInstanceDataBlock(dataBlock))
            {

                // Instance DB
                var srcObj = dataBlock.SourceObject?.CoreObject;
                if (srcObj != null)
                {
                    var srcObjType = IecplXRefSupportUtil.GetSupportedXRefObjectType(dataBlock.CoreObject as IBrowsable, null);
                    var src = new XrefSourceObjectDescription(srcObjType, dataBlock.CoreObject);
                    var dstObjType = IecplXRefSupportUtil.GetSupportedXRefObjectType(srcObj as IBrowsable, null);
                    var dst = new XrefObjectDescription(dstObjType, srcObj);
                    XRefDataSourceServiceCoordinator.AddLocation(src, dst, Siemens.Automation.XRef.Data.XRefRelationType.UsedByBlockInterface, Siemens.Automation.XRef.Data.UsageKind.Declaration);
                }
            }
        }

        private static bool IsXRefSupportedInstanceDataBlock(IDataBlock dataBlock)
        {
            if (dataBlock != null)
            {
                return (dataBlock.DatablockType.Type.Equals(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserInstanceDB) ||
                    dataBlock.DatablockType.Type.Equals(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UserDataTypeDB));
            }
            return false;
        }
        /// <summary>
        /// Clears all per-block state: the statement lists, the current block fields, the section
        /// declarations, the lexing context, DBDataType, the protection flag, the compile unit, the
        /// error baseline, the flags seen, pending comment text, parsed header values and the
        /// overwrite and import results.
        /// </summary>
        internal void ResetForNextBlock()
        {
            #region reset m_CurrentObj

            ReleaseAllListsOfStatements();
            CurrentBlockName = null;
            CurrentCodeBlock = null;
            CurrentDataBlock = null;
            CurrentType = null;
            CurrentBlockType = BlockClass.Unknown;
            CurrentBlockNumber = 0;
            m_CurrentIdentManager = null;
            #endregion reset m_CurrentObj

            #region FB, FC, OB, DB interface

            InputSectionDeclaration = null;
            OutputSectionDeclaration = null;
            InoutSectionDeclaration = null;
            ReturnDeclaration = null;

            StaticSectionDeclaration = null;
            DynamicSectionDeclaration = null;
            ConstantSectionDeclaration = null;

            #endregion FB, FC, OB, DB interface

            NowState.Init(ParserLexingContext.Outside);
            DBDataType = TypeClass.UNKNOWN;
            m_KnowHowProtect = false;
            CurrentCompileUnit = null;
            m_PreviousErrorCount = 0;

            NowState.OptimizedFlagSeen = false;
            NowState.DBAccessibilityFlagSeen = false;

            m_CommentString = null;

            m_ParsedPlcHeaderAuthor = null;
            m_ParsedPlcHeaderFamily = null;
            
            m_CreateDataBlockResult = ImportResult.None;
            m_OverwriteObjectActive = false;
            m_OverwriteObjectIsTODB = false;
        }

        #endregion Called from parser

        // at cleanup called from external application if the compilation is not proper finisched;
        public void EndOfBlock()
        {
            if (CurrentCodeBlock != null)
            {
                EndOfCodeBlock();
            }
            else if (CurrentDataBlock != null)
            {
                EndOfDataBlock();
            }
            else if (CurrentType != null)
            {
                EndOfType();
            }

            XRefDataSourceServiceCoordinator.EnableXRefSync(WorkingContext);
        }

        /// <summary>
        /// Builds a read-only SecureString; the caller must dispose it.
        /// </summary>
        private static SecureString ConvertToSecureString(string password)
        {
            var secureString = new SecureString();
            foreach (var t in password)
            {
                secureString.AppendChar(t);
            }

            secureString.MakeReadOnly();
            return secureString;
        }

        /// <summary>
        /// Namespaces need a current unit that is not the default unit.
        /// </summary>
        private bool IsNamespaceSupported()
        {
            if (CurrentUnit?.IsDefaultUnit ?? true)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Upper-case classic OB names mapped to classic OB numbers; several names may share a
        /// number, as CYCL_EXC and MAIN do. Named OBs are looked up by name, unnamed classic OBs by
        /// ContainsValue.
        /// </summary>
        private static readonly Dictionary<string, ushort> s_ClassicOBNames = new Dictionary<string, ushort>
        {
            {"CYCL_EXC", 1},
            {"MAIN", 1},
            {"TOD_INT0", 10},
            {"TOD_INT1", 11},
            {"TOD_INT2", 12},
            {"TOD_INT3", 13},
            {"TOD_INT4", 14},
            {"TOD_INT5", 15},
            {"TOD_INT6", 16},
            {"TOD_INT7", 17},
            {"DEL_INT0", 20},
            {"DEL_INT1", 21},
            {"DEL_INT2", 22},
            {"DEL_INT3", 23},
            {"CYC_INT0", 30},
            {"CYC_INT1", 31},
            {"CYC_INT2", 32},
            {"CYC_INT3", 33},
            {"CYC_INT4", 34},
            {"CYC_INT5", 35},
            {"CYC_INT6", 36},
            {"CYC_INT7", 37},
            {"CYC_INT8", 38},
            {"HW_INT0", 40},
            {"HW_INT1", 41},
            {"HW_INT2", 42},
            {"HW_INT3", 43},
            {"HW_INT4", 44},
            {"HW_INT5", 45},
            {"HW_INT6", 46},
            {"HW_INT7", 47},
            {"APP_INT0", 52},
            {"APP_INT1", 53},
            {"APP_INT2", 54},
            {"DP: STATUS ALARM", 55},
            {"DP: UPDATE ALARM", 56},
            {"DP: MANUFACTURE ALARM", 57},
            {"MULTI_INT", 60},
            {"SYNC_1", 61},
            {"SYNC_2", 62},
            {"SYNC_3", 63},
            {"SYNC_4", 64},
            {"SYNC_T", 65},
            {"RED_I/O_FLT1", 70},
            {"RED_FLT", 72},
            {"COM_RED_ERR", 73},
            {"CYCL_FLT", 80},
            {"PS_FLT", 81},
            {"I/O_FLT1", 82},
            {"I/O_FLT2", 83},
            {"CPU_FLT", 84},
            {"OBNL_FLT", 85},
            {"RACK_FLT", 86},
            {"COMM_FLT", 87},
            {"BREAKUP ERROR", 88},
            {"BACKGROUND", 90},
            {"COMPLETE RESTART", 100},
            {"RESTART", 101},
            {"COLD RESTART", 102},
            {"PROG_ERR", 121},
            {"MOD_ERR", 122},
        };

        /// <summary>
        /// Classic OB number mapped to the display name of a plus OB type; an empty name means no
        /// mapped type, and a program cycle OB is created instead.
        /// </summary>
        private static readonly Dictionary<ushort, string> s_ClassicOBToPlusOB = new Dictionary<ushort, string>
        {
            {(ushort)1, "Program cycle"},
            {(ushort)10, "Time error interrupt"},
            {(ushort)11, "Time error interrupt"},
            {(ushort)12, "Time error interrupt"},
            {(ushort)13, "Time error interrupt"},
            {(ushort)14, "Time error interrupt"},
            {(ushort)15, "Time error interrupt"},
            {(ushort)16, "Time error interrupt"},
            {(ushort)17, "Time error interrupt"},
            {(ushort)20, "Time delay interrupt"},
            {(ushort)21, "Time delay interrupt"},
            {(ushort)22, "Time delay interrupt"},
            {(ushort)23, "Time delay interrupt"},
            {(ushort)30, "Cyclic interrupt"},
            {(ushort)31, "Cyclic interrupt"},
            {(ushort)32, "Cyclic interrupt"},
            {(ushort)33, "Cyclic interrupt"},
            {(ushort)34, "Cyclic interrupt"},
            {(ushort)35, "Cyclic interrupt"},
            {(ushort)36, "Cyclic interrupt"},
            {(ushort)37, "Cyclic interrupt"},
            {(ushort)38, "Cyclic interrupt"},
            {(ushort)40, "Hardware interrupt"},
            {(ushort)41, "Hardware interrupt"},
            {(ushort)42, "Hardware interrupt"},
            {(ushort)43, "Hardware interrupt"},
            {(ushort)44, "Hardware interrupt"},
            {(ushort)45, "Hardware interrupt"},
            {(ushort)46, "Hardware interrupt"},
            {(ushort)47, "Hardware interrupt"},
            {(ushort)55, "Status"},
            {(ushort)56, "Update"},
            {(ushort)57, "Profile"},
            {(ushort)60, ""},
            {(ushort)61, "Synchronous Cycle"},
            {(ushort)62, "Synchronous Cycle"},
            {(ushort)63, "Synchronous Cycle"},
            {(ushort)64, "Synchronous Cycle"},
            {(ushort)65, ""},
            {(ushort)70, ""},
            {(ushort)72, ""},
            {(ushort)73, ""},
            {(ushort)80, "Time error interrupt"},
            {(ushort)81, ""},
            {(ushort)82, "Diagnostic error interrupt"},
            {(ushort)83, "Pull or plug of modules"},
            {(ushort)84, ""},
            {(ushort)85, ""},
            {(ushort)86, "Rack or station failure"},
            {(ushort)87, ""},
            {(ushort)88, ""},
            {(ushort)90, "Startup"},
            {(ushort)100, "Startup"},
            {(ushort)101, "Startup"},
            {(ushort)102, "Startup"},
            {(ushort)121, "Programming error"},
            {(ushort)122, "IO access error"},
        };

        /// <summary>
        /// Keys are upper-case without blanks, matched after CreatePlusObByName removes the blanks;
        /// variants with underscore or hyphen map to the same display name.
        /// </summary>
        private static readonly Dictionary<string, string> s_PlusOBType = new Dictionary<string, string>
        {
            {"PROGRAMCYCLE", "Program cycle"},
            {"STARTUP", "Startup"},
            {"TIMEDELAYINTERRUPT", "Time delay interrupt"},
            {"CYCLICINTERRUPT", "Cyclic interrupt"},
            {"HARDWAREINTERRUPT", "Hardware interrupt"},
            {"TIMEERRORINTERRUPT", "Time error interrupt"},
            {"DIAGNOSTICERRORINTERRUPT", "Diagnostic error interrupt"},
            {"PULLORPLUGOFMODULES", "Pull or plug of modules"},
            {"RACKORSTATIONFAILURE", "Rack or station failure"},
            {"PROGRAMMINGERROR", "Programming error"},
            {"IOACCESSERROR", "IO access error"},
            {"IO_ACCESSERROR", "IO access error"},
            {"TIMEOFDAY", "Time of day"},
            {"SYNCHRONOUSCYCLE", "Synchronous cycle"},
            {"STATUS", "Status"},
            {"UPDATE", "Update"},
            {"PROFILE", "Profile"},
            {"MC-PRESERVO", "MC-PreServo"},
            {"MC_PRESERVO", "MC-PreServo"},
            {"MC-POSTSERVO", "MC-PostServo"},
            {"MC_POSTSERVO", "MC-PostServo"},
            {"MC-TRANSFORMATION", "MC-Transformation"},
            {"MC_TRANSFORMATION", "MC-Transformation"},
            {"IOREDUNDANCYERROR", "IO redundancy error"},
            {"IO_REDUNDANCYERROR", "IO redundancy error"},
            {"CPUREDUNDANCYERROR", "CPU redundancy error"},
            {"CPU_REDUNDANCYERROR", "CPU redundancy error"},
            {"MC-PREINTERPOLATOR", "MC-PreInterpolator"},
            {"MC_PREINTERPOLATOR", "MC-PreInterpolator"},
        };

        /// <summary>
        /// Assigns a value written in a data block body to the member named by access. Paths that
        /// cannot be resolved are reported, and read-only members stop the import. An untyped REAL
        /// for an LREAL member is widened. A NULL for pointer-like types, and a default literal for
        /// a member with no value or the same value, are skipped. Any other value is set under the
        /// parser's mnemonic. Nothing happens before FillInterface has built the data view.
        /// </summary>
        public void ProcessDbAccess(ParserIdentInfo access, IInitInfo init)
        {
            if (m_MemberDataView == null)
                return;

            AccessPath path = CreateLookupPath(access);
            // A path of depth zero is ignored; CreateLookupPath returns a default path when an
            // index is not a plain number.
            if (path.Depth == 0)
                return;

            var result = m_MemberDataView.Lookup(path.ToArray());
            var member = result.Member;
            if (member == null)
            {
                ErrorObject.yy_err_report(ErrorType.ERR_BL_DB_ACCESS_CANNOT_BE_RESOLVED, path.ToString(), init.ToString());
                return;
            }

            if (member.IsUserReadOnly)
            {
                ErrorObject.yy_err_report(ErrorType.ERR_BL_PARSE_11AC);
                ErrorObject.yy_err_fatal_error();
                return;
            }

            if (member.TypeData.OperandType == TypeClass.LREAL && init.DataType == TypeClass.REAL && ((int)init.ConstantFormatFlags & ConstantFormatTypedFlag) == 0)
            {
                init.DataType = TypeClass.LREAL;
            }

            string initString = init.ToString();
            // A null pointer is treated as the literal "NULL".
            if (init.NullPointer)
                initString = "NULL";

            // NULL for a POINTER, ANY, VARIANT or HW_ANY member without an export value is
            // skipped.
            if (initString == "NULL" && member.GetValue(ValueSource.Export) == null)
            {
                switch (init.DataType)
                {
                    case TypeClass.POINTER:
                    case TypeClass.ANY:
                    case TypeClass.VARIANT:
                    case TypeClass.HW_ANY: return;
                }
            }

            switch (initString)
            {
                case "FALSE":
                    if (IsDefaultValue(member, TypeClass.BOOL, initString))
                        return;
                    break;
                // Example: "0" for an INT member without an export value is skipped, while "0" for
                // a REAL member falls through and is assigned.
                case "0":
                    switch (member.TypeData.OperandType)
                    {
                        case TypeClass.INT:
                        case TypeClass.DINT:
                        case TypeClass.SINT:
                        case TypeClass.USINT:
                        case TypeClass.UINT:
                        case TypeClass.UDINT:
                        case TypeClass.LINT:
                        case TypeClass.ULINT:
                            string currentValue = member.GetValue(ValueSource.Export);
                            if (currentValue == null || currentValue == initString)
                                return;
                            break;
                    }
                    break;
                case "L#0":
                    if (IsDefaultValue(member, TypeClass.DINT, initString))
                        return;
                    break;
                case "BYTE#16#00":
                case "BYTE#16#0":
                    if (IsDefaultValue(member, TypeClass.BYTE, initString))
                        return;
                    break;
                case "WORD#16#0":
                case "WORD#16#0000":
                    if (IsDefaultValue(member, TypeClass.WORD, initString))
                        return;
                    break;
                case "DWORD#16#0":
                case "DWORD#16#0000_0000":
                    if (IsDefaultValue(member, TypeClass.DWORD, initString))
                        return;
                    break;
                case "16#0000":
                    if (IsDefaultValue(member, initString, TypeClass.BYTE, TypeClass.WORD, TypeClass.DWORD, TypeClass.LWORD))
                        return;
                    break;
                case "' '":
                    if (IsDefaultValue(member, TypeClass.CHAR, initString))
                        return;
                    break;
                case "''":
                    if (IsDefaultValue(member, TypeClass.STRING, initString))
                        return;
                    break;
                case "WCHAR#' '":
                    if (IsDefaultValue(member, TypeClass.WCHAR, initString))
                        return;
                    break;
                case "WSTRING#''":
                    if (IsDefaultValue(member, TypeClass.WSTRING, initString))
                        return;
                    break;
                case "0.0":
                case "0.0E+0":
                case "0.000000E+000":
                    if (IsDefaultValue(member, initString, TypeClass.REAL, TypeClass.LREAL))
                        return;
                    break;
                case "T#0MS":
                    if (IsDefaultValue(member, TypeClass.TIME, initString))
                        return;
                    break;
                case "D#1990-1-1":
                case "D#1990-01-01":
                    if (IsDefaultValue(member, TypeClass.DATE, initString))
                        return;
                    break;
                case "TOD#0:0:0.000":
                case "TOD#00:00:00":
                    if (IsDefaultValue(member, TypeClass.TOD, initString))
                        return;
                    break;
                case "DT#1990-01-01-00:00:00":
                case "DT#1990-01-01-00:00:00.000":
                    if (IsDefaultValue(member, TypeClass.DT, initString))
                        return;
                    break;
                case "S5T#0MS":
                    if (IsDefaultValue(member, TypeClass.S5TIME, initString))
                        return;
                    break;
                case "LT#0NS":
                    if (IsDefaultValue(member, TypeClass.LTIME, initString))
                        return;
                    break;
                case "LTOD#00:00:00":
                    if (IsDefaultValue(member, TypeClass.LTOD, initString))
                        return;
                    break;
                case "DTL#1970-01-01-00:00:00":
                    if (IsDefaultValue(member, TypeClass.DTL, initString))
                        return;
                    break;
                case "LDT#1970-01-01-00:00:00":
                    if (IsDefaultValue(member, TypeClass.LDT, initString))
                        return;
                    break;
                case "T0":
                    if (IsDefaultValue(member, TypeClass.TIMER, initString))
                        return;
                    break;
                case "Z0":
                    if (IsDefaultValue(member, TypeClass.COUNTER, initString))
                        return;
                    break;
                case "P#P 0.0":
                    if (IsDefaultValue(member, TypeClass.POINTER, initString))
                        return;
                    break;
                case "FB0":
                    if (IsDefaultValue(member, TypeClass.BLOCK_FB, initString))
                        return;
                    break;
                case "FC0":
                    if (IsDefaultValue(member, TypeClass.BLOCK_FC, initString))
                        return;
                    break;
                case "DB1":
                    if (IsDefaultValue(member, TypeClass.BLOCK_DB, initString))
                        return;
                    break;
                case "SDB0":
                    if (IsDefaultValue(member, TypeClass.BLOCK_SDB, initString))
                        return;
                    break;
                // For ANY members, an empty value, "NULL" or the same literal, compared without
                // regard to case, counts as default.
                case "P#P0.0 VOID 0":
                    if (member.TypeData.OperandType == TypeClass.ANY)
                    {
                        var currentValue = member.GetValue(ValueSource.Export);
                        if (string.IsNullOrEmpty(currentValue) || currentValue.Equals("NULL", StringComparison.OrdinalIgnoreCase) || currentValue.Equals("P#P0.0 VOID 0", StringComparison.OrdinalIgnoreCase))
                            return;
                    }
                    break;
            }

            // Force importing of default value into an expanded struct
            using (ParserInitInfo.MnemonicForValueString(this.Mnemonic))
                member.SetValue(init);
        }

        /// <summary>
        /// Builds the lookup path from the chain of components; for example a.b[3].c gives a, b
        /// with index 3, and c. An index that is not a numeric constant rejects the whole path.
        /// Names that are not marked as symbolic are parsed as identifiers, and double quotes are
        /// trimmed.
        /// </summary>
        private static AccessPath CreateLookupPath(ParserIdentInfo access)
        {
            // retrieve the number of components in the ident attribute
            int cntComponents = 0;
            var tmp = access;
            while (tmp != null)
            {
                tmp = tmp.NextComponent;
                cntComponents++;
            }

            // only write path components that are complete
            tmp = access;
            var currentPath = new AccessPath();
            for (int i = 0; i < cntComponents; i++)
            {
                int[] indices = null;

                // DB-Accesses don't support symbolics, only numeric constants are allowed
                // so we can reject the whole access string if statement parsing returns an invalid operand
                if (tmp.Index != null)
                {
                    indices = new int[tmp.Index.Length];
                    var ix = 0;
                    foreach (var index in tmp.Index)
                    {
                        if (index.LastOperandNonTerminal != 345)
                            return default(AccessPath); // Invalid Access path
                        indices[ix++] = index.ConstantIntValue;
                    }
                }

                var name = tmp.Name;
                // Symbolic (quoted) names keep their text; others are passed through ParseIdent
                // first.
                if (!tmp.IsSkz)
                {
                    bool dummy;
                    name = ParserUtilities.ParseIdent(name, out dummy);
                }
                // use leading quote as dot/skz marker, see 713813 for test cases
                name = name.Trim('\"');

                currentPath.Add(name, indices);

                tmp = tmp.NextComponent;
            }
            return currentPath;
        }

        /// <summary>
        /// True if the member matches any of the given types and its value counts as default for
        /// the literal.
        /// </summary>
        private static bool IsDefaultValue(Public.BlockInterface.IMember navItem, string newValue, params TypeClass[] operandTypes)
        {
            return operandTypes.Any(ot => IsDefaultValue(navItem, ot, newValue));
        }

        /// <summary>
        /// True when the member has exactly this operand type and either no export value or the
        /// same string. For a BYTE, the current value "B#16#0" also matches the literal "B#16#00".
        /// </summary>
        private static bool IsDefaultValue(Public.BlockInterface.IMember navItem, TypeClass operandType, string newValue)
        {
            if (navItem.TypeData.OperandType != operandType)
                return false;

            string currentValue = navItem.GetValue(ValueSource.Export);
            if (currentValue == null || currentValue == newValue)
                return true;

            if (operandType == TypeClass.BYTE && currentValue == "B#16#0" && 
                newValue == "B#16#00")
                return true;

            return false;
        }
    }
}
