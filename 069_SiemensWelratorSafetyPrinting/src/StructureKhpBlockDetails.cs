/*
 * Assembles one printed report section for a failsafe CPU, describing each plain source block that
 * the failsafe program uses, that is user-defined and not a data block, and whose
 * IsPlainCodeBlockUserKnowHowProtected flag is set. Print is the entry point. It builds a
 * container with the section header and then either fills it through PrintDetails or adds a single
 * not-available message, depending on the consistency state, before handing the container to a
 * Printer. For each qualifying block, the per-block Print adds a header, a general property table
 * and tables of instructions, calls, accesses, UDTs and, on Alpha-type PLCs, used Nvts. Each of
 * these tables passes through IfEmptyTable, so an empty table becomes a text line. The diverse
 * module bit addresses are computed once in the constructor, and the CPU-family flag is set in
 * PrintDetails; both are read later while rows are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Printing.Resources;
using Siemens.Welrator.Safety.Printing.VisualArtifacts;
using Converter = Siemens.Welrator.Safety.Printing.Converter;

#pragma warning disable 436

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Holds no per-block state, so Print can be called repeatedly; m_Is1500Cpu is overwritten at
    /// the start of each PrintDetails run.
    /// </summary>
    internal class StructureKhpBlockDetails
    {
        /// <summary>
        /// Target document handed to the printer together with the filled container.
        /// </summary>
        private readonly IClientContentDocument m_Document;

        private readonly IPrintComponentProvider m_ComponentProvider;
        
        private readonly IUserQualifierHelper m_QualifierHelper;
        
        /// <summary>
        /// Taken from the component provider's CPU to print, not from the fCpu passed to Print.
        /// PrintIoAccess uses it to recognise input and output accesses that map to a diverse
        /// module.
        /// </summary>
        private readonly IDiverseModuleBitAddresses m_DiverseModuleBitAddresses;

        /// <summary>
        /// Read by the per-block Print to decide whether the Nvt table is added. It is only
        /// assigned in PrintDetails, so it keeps its previous value when the not-available path is
        /// taken.
        /// </summary>
        private bool m_Is1500Cpu;

        public StructureKhpBlockDetails(IClientContentDocument document, IPrintComponentProvider componentProvider, IUserQualifierHelper qualifierHelper)
        {
            m_Document = document;
            m_ComponentProvider = componentProvider;
            m_QualifierHelper = qualifierHelper;

            // Computed eagerly, so the provider's FCpuToPrint must be non-null when this object is
            // constructed.
            m_DiverseModuleBitAddresses = componentProvider.FCpuToPrint.DetermineDiverseModuleBitAddresses();
        }

        /// <summary>
        /// Only the Information and Warning states lead to block details. Every other state prints
        /// the inconsistency message, so the section always holds the header plus either block
        /// content or one message.
        /// </summary>
        internal void Print(IFCpu fCpu, FailsafeConsistencyState consistencyState)
        {
            IPrintContainer container = new PrintContainer();
            container.Add(new PrintHeader(Master.SectionHeader_KhpBlocks, 1));

            if (consistencyState == FailsafeConsistencyState.Information || consistencyState == FailsafeConsistencyState.Warning)
                PrintDetails(fCpu, container);
            else
                PrintNotAvailable(container);

            Printer printer = new Printer();

            // The content name is the "12_" prefix followed by the runtime class name, here
            // "12_StructureKhpBlockDetails".
            printer.Print(m_ComponentProvider.FailsafePrintServer, m_Document, "12_" + GetType().Name, container);
        }

        private void PrintDetails(IFCpu fCpu, IPrintContainer container)
        {
            // Becomes true once any block qualifies. The compound OR-assignment still evaluates
            // Print for every block, so later blocks are printed after the first success.
            var printed = false;

            // Must be set before the loop, because each per-block Print reads it.
            m_Is1500Cpu = fCpu.TypeInformation.PlcType == PlcScope.Alpha;

            // Blocks not used in the failsafe program are dropped here, before the per-block
            // filter in Print runs.
            foreach (var fBlockExtension in fCpu.FailsafeProgram.GetAllFExtensionBlocks().Where(x => x.FBlock.UsedInFProgram))
                printed |= Print(fBlockExtension, container);

            // Reached when there are no extension blocks or none of them qualified. The marker
            // comment and text line then stand in for all block sections.
            if (!printed)
            {
                container.Add(new PrintComment("NO SUITABLE BLOCKS"));
                container.Add(new PrintTextline(Master.KhpBlocks_NoBlocks));
            }
        }

        private void PrintNotAvailable(IPrintContainer container)
        {
            container.Add(new PrintComment("PROGRAM NOT CONSISTENT"));
            container.Add(new PrintTextline(Master.KhpBlocks_ProgramInconsistent));
        }

        /// <summary>
        /// Adds nothing and returns false unless all four conditions hold: the extension is a plain
        /// source block, it originates as a user-defined block, it is not a data block and it has
        /// the protection flag set.
        /// </summary>
        private bool Print(IFBlockExtension fBlockExtension, IPrintContainer container)
        {
            if (!(fBlockExtension is IFPlainSourceBlock plainSourceBlock)
                || fBlockExtension.Origin != BlockOrigin.UserDefinedBlock
                || fBlockExtension.FBlock.BlockType == BlockClass.DataBlock 
                || !fBlockExtension.IsPlainCodeBlockUserKnowHowProtected)
            {
                return false;
            }

            // Level-2 header under the level-1 section header. The BEGIN and END marker comments
            // bracket every artifact added for this block.
            container.Add(new PrintHeader(string.Format(Master.KhpBlocks_BlockHeader, plainSourceBlock.Name, plainSourceBlock.FBlock.AbsoluteName), 2));
            container.Add(new PrintComment("BEGIN KHP-F-BLOCK: \"" + plainSourceBlock.Name + "\" [" + plainSourceBlock.FBlock.AbsoluteName + "]"));
            container.Add(PrintGenerals(plainSourceBlock));

            // Instruction references are fetched once and shared by the instruction and call
            // tables. Those two tables split the references by whether the called block comes from
            // a library.
            IFBlockReferences fBlockReferences = plainSourceBlock.GetFBlock<IFCodeBlock>().UsedReferences(BlockReferenceType.Instruction);
            container.Add(IfEmptyTable(PrintInstructions(fBlockReferences), Master.KhpBlocks_BlockWithoutInstructions));
            container.Add(IfEmptyTable(PrintCalls(fBlockReferences), Master.KhpBlocks_BlockWithoutCalls));
            container.Add(IfEmptyTable(PrintAccesses(plainSourceBlock), Master.KhpBlocks_BlockWithoutAccesses));
            container.Add(IfEmptyTable(PrintUdts(plainSourceBlock), Master.KhpBlocks_BlockWithoutUdts));

            // The Nvt table or its placeholder text appears only for Alpha-type PLCs. For other
            // PLCs nothing is added here.
            if (m_Is1500Cpu)
            {
                IEnumerable<FailsafeNvtData> usedNvts = m_ComponentProvider.PrintingNvtCollector.GetUsedNvts(plainSourceBlock.GetFBlock<IFCodeBlock>());

                container.Add(IfEmptyTable(PrintNvts(usedNvts), Master.KhpBlocks_BlockWithoutNvts));
            }

            container.Add(new PrintComment("END KHP-F-BLOCK: \"" + plainSourceBlock.Name + "\" [" + plainSourceBlock.FBlock.AbsoluteName + "]"));

            return true;
        }

        private IPrintTable PrintNvts(IEnumerable<FailsafeNvtData> nvts)
        {
            var nvtTable = new PrintTable(Master.KhpBlocks_UsedNvts,
                new PrintTableColumnDefinition(Master.NvtTable_Name, 20, 1),
                new PrintTableColumnDefinition(Master.NvtTable_Namespace, 20, 0));

            // Each used Nvt gives one row, and a null or empty namespace prints as "--".
            foreach (var nvt in nvts)
                nvtTable.AddRow(nvt.Type.Name, GetDashIfNoNamespaceExists(nvt.Type.Namespace));

            return nvtTable;
        }

        private static string GetDashIfNoNamespaceExists(string namespaceName)
        {
            return string.IsNullOrEmpty(namespaceName)
                ? "--"
                : namespaceName;
        }

        /// <summary>
        /// Iterator method, so Rows is first read when the container enumerates the result, and the
        /// table must then be non-null. A table with rows is preceded by a TABLE marker; an empty
        /// table is replaced by a marker and defaultText.
        /// </summary>
        private IEnumerable<IPrintArtifact> IfEmptyTable(IPrintTable table, string defaultText)
        {
            if (table.Rows.Any())
            {
                yield return new PrintComment("TABLE");
                yield return table;
            }
            else
            {
                yield return new PrintComment("EMPTY TABLE REPLACED");
                yield return new PrintTextline(defaultText);
            }
        }

        /// <summary>
        /// Untitled four-row property/value table. The three version cells stay "--" unless the
        /// block has a coded block whose compiler block version is present.
        /// </summary>
        private IPrintTable PrintGenerals(IFPlainSourceBlock plainSourceBlock)
        {
            IPrintTable table = new PrintTable(null,
                new PrintTableColumnDefinition(Master.KhpBlocks_Property, 20),
                new PrintTableColumnDefinition(Master.KhpBlocks_Value, 20));

            var safetySystemVersion = "--";
            var safetyVersion = "--";
            var stepVersion = "--";

            if (plainSourceBlock.HasCodedBlock)
            {
                // The cast assumes the coded block's FBlock is a code block; any other type throws
                // InvalidCastException.
                var fCodeBlock = (IFCodeBlock)plainSourceBlock.CodedBlock.FBlock;

                if (fCodeBlock.CompilerBlockVersion.Has)
                {
                    ICompilerBlockVersion compilerBlockVersion = fCodeBlock.CompilerBlockVersion.Load();

                    safetySystemVersion = compilerBlockVersion.SafetySystemVersion;
                    safetyVersion = compilerBlockVersion.SafetyProductVersion;

                    // A safety product version ending in that suffix gets " SP1" appended, so "X
                    // V18" prints as "X V18 SP1".
                    if (safetyVersion.EndsWith("V18"))
                        safetyVersion += " SP1";

                    stepVersion = compilerBlockVersion.Step7ProductVersion;
                }
            }

            // The signature is taken from the plain source block's own FBlock, not from the coded
            // block, and it is printed even when no version data exists.
            table.AddRow(Master.KhpBlocks_FunctionalSignature, GetSignature(plainSourceBlock.FBlock));
            table.AddRow(Master.KhpBlocks_SafetySystemVersion, safetySystemVersion);
            table.AddRow(Master.KhpBlocks_SafetyVersion, safetyVersion);
            table.AddRow(Master.KhpBlocks_Step7Version, stepVersion);

            return table;
        }

        /// <summary>
        /// Lists calls whose block is not of library origin. Multi-instance calls come first, then
        /// single calls, and each group is deduplicated with Distinct, which relies on the equality
        /// of the ident type.
        /// </summary>
        private IPrintTable PrintCalls(IFBlockReferences fBlockReferences)
        {
            IPrintTable table = new PrintTable(Master.KhpBlocks_CallsTitle,
                new PrintTableColumnDefinition(Master.KhpBlocks_Call, 20, 0),
                new PrintTableColumnDefinition(Master.KhpBlocks_Block, 20),
                new PrintTableColumnDefinition(Master.KhpBlocks_FunctionalSignature, 20),
                new PrintTableColumnDefinition(Master.KhpBlocks_Version, 20));

            // ToList materialises the idents once, so both loops enumerate the same list.
            var calledInstanceInfos = fBlockReferences.Select(t => t.Ident).OfType<ICalledInstanceInfo>().ToList();
            
            foreach (var x in calledInstanceInfos.Where(x => x.IsMultiInstance && x.MultiInstanceBlock.FBlockExtension.Origin != BlockOrigin.Library).Distinct())
                table.AddRow(ExtractMultiInstanceRow(x));
            
            foreach (var calledFBlock in calledInstanceInfos.Where(x => !x.IsMultiInstance && x.CalledCodeBlock.FBlockExtension.Origin != BlockOrigin.Library).Distinct())
            {
                // For function block calls, the call column shows the instance data block. For any
                // other block type, the called block itself fills both name columns.
                IFBlock instance = calledFBlock.CalledCodeBlock.BlockType != BlockClass.FunctionBlock ? calledFBlock.CalledCodeBlock : calledFBlock.InstanceDataBlock;

                if (calledFBlock.CalledCodeBlock.FBlockExtension.Origin == BlockOrigin.Library)
                    continue;
                
                if (instance.FBlockExtension.Origin == BlockOrigin.Library && instance.BlockType == BlockClass.Function)
                    throw new InvalidOperationException("A library function found at a place we did not expect.");

                table.AddRow(ExtractInstanceRow(calledFBlock.CalledCodeBlock, instance));
            }

            return table;
        }

        /// <summary>
        /// Column order matches the definition in PrintCalls: instance, block, signature, version.
        /// </summary>
        private string[] ExtractInstanceRow(IFBlock calledCodeBlock, IFBlock calledInstance)
        {
            return new[]
            {
                GetBlockOrInstructionName(calledInstance),
                GetBlockOrInstructionName(calledCodeBlock),
                GetSignature(calledCodeBlock),
                GetVersion(calledCodeBlock)
            };
        }

        /// <summary>
        /// Takes the library-origin counterparts of the calls in PrintCalls from the same
        /// references, so each called instance info lands in exactly one of the two tables.
        /// Functions derived from instruction references are added after them.
        /// </summary>
        private IPrintTable PrintInstructions(IFBlockReferences fBlockReferences)
        {
            IPrintTable table = new PrintTable(Master.KhpBlocks_InstructionsTitle,
                new PrintTableColumnDefinition(Master.KhpBlocks_Call, 20, 0),
                new PrintTableColumnDefinition(Master.KhpBlocks_InstructionName, 20),
                new PrintTableColumnDefinition(Master.KhpBlocks_Version, 20));

            var calledInstanceInfos = fBlockReferences.Select(t => t.Ident).OfType<ICalledInstanceInfo>().ToList();
            
            foreach (var octets in calledInstanceInfos.Where(x => x.IsMultiInstance && x.MultiInstanceBlock.FBlockExtension.Origin == BlockOrigin.Library).Distinct())
                table.AddRow(ExtractMultiInstanceInstructionRow(octets));
            
            foreach (var calledFBlock in calledInstanceInfos.Where(x => !x.IsMultiInstance && x.CalledCodeBlock.FBlockExtension.Origin == BlockOrigin.Library).Distinct())
            {
                IFBlock instance = calledFBlock.CalledCodeBlock.BlockType != BlockClass.FunctionBlock ? calledFBlock.CalledCodeBlock : calledFBlock.InstanceDataBlock;

                table.AddRow(ExtractInstructionRow(calledFBlock.CalledCodeBlock, instance));
            }

            // Instruction references can derive further blocks. Only those whose extension is a
            // plain block and whose FBlock is a function are listed, with the function passed as
            // both instance and instruction, so its name fills the first two columns.
            IEnumerable<IFFunction> functions = fBlockReferences.OfType<IFInstructionReference>().SelectMany(t => t.DerivedFBlocks.Select(x => x.FBlockExtension)).OfType<IFPlainBlock>().Select(t => t.FBlock).OfType<IFFunction>();
            foreach (IFFunction fFunction in functions.Distinct())
                table.AddRow(ExtractInstructionRow(fFunction, fFunction));

            return table;
        }

        private string[] ExtractInstructionRow(IFBlock calledCodeBlock, IFBlock calledInstance)
        {
            return new[]
            {
                GetBlockOrInstructionName(calledInstance),
                GetBlockOrInstructionName(calledCodeBlock),
                GetVersion(calledCodeBlock)
            };
        }
        
        /// <summary>
        /// When the multi-instance has no Member, the localized no-instance text fills the call
        /// column.
        /// </summary>
        private string[] ExtractMultiInstanceInstructionRow(ICalledInstanceInfo calledInstanceInfo)
        {
            return new[]
            {
                calledInstanceInfo.Member != null ? m_QualifierHelper.CreateFullyQualifiedIdentifier(calledInstanceInfo.Member) : Master.KhpBlocks_NoInstance,
                GetBlockOrInstructionName(calledInstanceInfo.MultiInstanceBlock),
                GetVersion(calledInstanceInfo.MultiInstanceBlock)
            };
        }

        /// <summary>
        /// Returns defaultForNullText, which is empty unless given, for null or invalid blocks.
        /// Library blocks print their library instruction's original name, and all other blocks go
        /// through the qualifier helper.
        /// </summary>
        private string GetBlockOrInstructionName(IOfflineBlockBase baseBlock, string defaultForNullText = "")
        {
            if (baseBlock == null || !baseBlock.IsValid)
                return defaultForNullText;

            // The as-chain yields null for inputs that are not IFBlock or whose extension is not a
            // library block, which selects the qualifier path.
            var libraryBlock = (baseBlock as IFBlock)?.FBlockExtension as IFLibraryBlock;
            return libraryBlock != null ? libraryBlock.GetFailsafeLibraryInstruction().OriginalName : m_QualifierHelper.CreateQualifierFor(baseBlock);
        }

        private string[] ExtractMultiInstanceRow(ICalledInstanceInfo calledInstanceInfo)
        {
            return new[]
            {
                calledInstanceInfo.Member != null ? m_QualifierHelper.CreateFullyQualifiedIdentifier(calledInstanceInfo.Member) : Master.KhpBlocks_NoInstance,
                GetBlockOrInstructionName(calledInstanceInfo.MultiInstanceBlock),
                GetSignature(calledInstanceInfo.MultiInstanceBlock),
                GetVersion(calledInstanceInfo.MultiInstanceBlock)
            };
        }
        
        /// <summary>
        /// Formats the functional signature as eight hex digits through Converter. Null blocks and
        /// library blocks give "--".
        /// </summary>
        private string GetSignature(IFBlock fBlock)
        {
            return fBlock != null && !(fBlock.FBlockExtension is IFLibraryBlock)
                ? Converter.Get8digitHexStringFromSignature(fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value)
                : "--";
        }

        private string GetVersion(IFBlock block)
        {
            // An instance data block is replaced by its function block, so the version is read
            // from that code block; any other block is used as given.
            IFBlock used = (block as IFInstanceDataBlock)?.FunctionBlock ?? block;
            
            // Blocks that are not code blocks after that step have no version.
            if (!(used is IFCodeBlock codeBlock))
                return "--";
            
            if (codeBlock.FBlockExtension is IFLibraryBlock fLibraryBlock)
                return fLibraryBlock.GetFailsafeLibraryInstruction().UsedVersion;

            // Non-library code blocks show a version only when they are connected to a type
            // library.
            return codeBlock.TypeLibraryConnection.IsConnected ? codeBlock.TypeLibraryConnection.LibraryVersion : "--";
        }

        /// <summary>
        /// Rows come from four sources, in order: simple accesses and global constants from an
        /// ident manager, data block member accesses, and DB-of-UDT references. Only simple
        /// accesses get a real address; the others print "--".
        /// </summary>
        private IPrintTable PrintAccesses(IFPlainSourceBlock plainSourceBlock)
        {
            IPrintTable table = new PrintTable(Master.KhpBlocks_UsedAccessesTitle,
                                               new PrintTableColumnDefinition(Master.KhpBlocks_AccessParameter, 20, 1),
                                               new PrintTableColumnDefinition(Master.KhpBlocks_Datatype, 20),
                                               new PrintTableColumnDefinition(Master.KhpBlocks_AccessesType, 20, 0),
                                               new PrintTableColumnDefinition(Master.KhpBlocks_Address, 20));

            // The ident manager is registered for this block and disposed by the using block after
            // both ident queries.
            using (IFailsafeIdentManager hotBlockIdentManager = plainSourceBlock.FBlock.RegisterIdentManager(false))
            {
                foreach (var simpleAccess in hotBlockIdentManager.GetIdentsByType(typeof(ISimpleAccess), true).Cast<ISimpleAccessWrapper>())
                    PrintIoAccess(simpleAccess, table);

                foreach (var globalConstant in hotBlockIdentManager.GetIdentsByType(typeof(IGlobalConstant), true).Cast<IConstantWrapper>())
                    PrintGlobalConstant(globalConstant, table);
            }

            IFBlockReferences fBlockReferences = plainSourceBlock.GetFBlock<IFCodeBlock>().UsedReferences(BlockReferenceType.DataBlockAccess);
            // Each distinct data block access prints the member's fully qualified name and type
            // name. A member whose block is an IFBlock is labelled as a failsafe DB, otherwise as
            // a standard DB.
            foreach (var dataBlockox in fBlockReferences.OfType<IFDataBlockAccessReference>().Distinct())
            {
                table.AddRow(
                    m_QualifierHelper.CreateFullyQualifiedIdentifier(dataBlockox.DataMember), 
                    dataBlockox.DataMember.TypeName, 
                    dataBlockox.DataMember.Block is IFBlock ? Master.KhpBlocks_AccessFailsafeDB : Master.KhpBlocks_AccessStandardDb, 
                    "--");
            }

            // DB-of-UDT references print the quoted DB and UDT names instead of a member, with the
            // same failsafe/standard DB labelling.
            foreach (var fDataBlockReference in fBlockReferences.Where(t => t.IsDbOfUdtReference).Distinct())
            {
                var db = fDataBlockReference.GetDbOfUDtIfIsDbOfUdtReference();
                ((IUdtReference)fDataBlockReference).HasUdt(out IUdt udt);
                table.AddRow(
                    "\"" + db.BlockName + "\"",
                    "\"" + udt.UdtName + "\"",
                    (db is IFBlock ? Master.KhpBlocks_AccessFailsafeDB : Master.KhpBlocks_AccessStandardDb),
                    "--");
            }
            
            return table;
        }

        /// <summary>
        /// Defaults to standard IO with the raw absolute address display string.
        /// </summary>
        private void PrintIoAccess(ISimpleAccessWrapper simpleAccess, IPrintTable table)
        {
            var locationType = Master.KhpBlocks_AccessStdIO;
            var replacedAddress = simpleAccess.AbsDispString;

            // Only inputs and outputs are looked up, keyed by absolute offset plus whether the
            // range is Input. A hit relabels the access as failsafe IO and wraps the address with
            // the non-diverse module's hardware name, for example Mod(%I0.0).
            if (IsInputOrOutput(simpleAccess) && m_DiverseModuleBitAddresses.TryGetInfo(new DiverseModuleBitAddress(simpleAccess.AbsOffset, simpleAccess.Range == OperandRange.Input), out IDiverseModuleBitAddressInfo diverseModulBitAddress))
            {
                locationType = Master.KhpBlocks_AccessFIO;
                replacedAddress = diverseModulBitAddress.DiverseFModule.NonDiverseFModule.HwcnName + "(" + replacedAddress + ")";
            }

            table.AddRow(simpleAccess.VariableName,
                GetFormattedTypeName(simpleAccess),
                locationType,
                replacedAddress);
        }

        /// <summary>
        /// System-defined constants and user global constants get different labels, and constants
        /// never show an address.
        /// </summary>
        private void PrintGlobalConstant(IConstantWrapper globalConstant, IPrintTable table)
        {
            IBLTag constan = globalConstant.BLTag;
            table.AddRow(constan.Name, constan.DataTypeName, 
                constan.IsSystemDefined ? Master.KhpBlocks_AccessTypeSystemConstant : Master.KhpBlocks_AccessTypeGlobalConstant, 
                "--");
        }

        private bool IsInputOrOutput(ISimpleAccessWrapper simpleAccess)
        {
            return simpleAccess.Range == OperandRange.Input || simpleAccess.Range == OperandRange.Output;
        }

        /// <summary>
        /// UDTs come from three sources: type references (top-level UDTs with all nested children),
        /// UDT-typed interface members and structured IO tags. Distinct removes duplicates across
        /// the sources before each UDT gets a failsafe or non-failsafe label.
        /// </summary>
        private IPrintTable PrintUdts(IFPlainSourceBlock plainSourceBlock)
        {
            IPrintTable table = new PrintTable(Master.KhpBlocks_UsedUdtsTitle,
                new PrintTableColumnDefinition(Master.KhpBlocks_UsedUdt, 20, 1),
                new PrintTableColumnDefinition(Master.KhpBlocks_TypeOfUdt, 20, 0));

            var codeBlock = plainSourceBlock.GetFBlock<IFCodeBlock>();

            IEnumerable<IUdt> interfaceUdts = codeBlock.BlockInterface.AllMembers.Where(t => t.AreYouA(DataMemberContext.Udt)).Select(t => t.Udt);

            IEnumerable<IUdt> ioUdts = GetIoUdtsOfKhpBlock(plainSourceBlock);

            foreach (IUdt udt in codeBlock.UsedReferences(BlockReferenceType.Type).TopLevelUdtsWithAllNestedChildrenOfTopLevelUdt.Concat(interfaceUdts).Concat(ioUdts).Distinct())
                table.AddRow(udt.Name, udt.IsFailsafeCompliant ? Master.KhpBlocks_UdtTypeFailsafe : Master.KhpBlocks_UdtTypeNonFailsafe);

            return table;
        }

        /// <summary>
        /// Registers its own ident manager, separate from the one in PrintAccesses. Only simple
        /// accesses that are tags of a structured type are matched, by data type name, against
        /// every UDT in the CPU's user data type folder, and names with no match are skipped.
        /// </summary>
        private IEnumerable<IUdt> GetIoUdtsOfKhpBlock(IFPlainSourceBlock plainSourceBlock)
        {
            var blockUdts = new List<IUdt>();
            using (IFailsafeIdentManager hotBlockIdentManager = plainSourceBlock.FBlock.RegisterIdentManager(false))
                foreach (ISimpleAccessWrapper simpleAccess in hotBlockIdentManager.GetIdentsByType(typeof(ISimpleAccess), true).Cast<ISimpleAccessWrapper>().Where(t => t.IsBlTag && t.BlTag.IsStructured))
                {
                    // SingleOrDefault throws if two UDTs in the folder share the name, and returns
                    // null when none matches.
                    IUdt udt = plainSourceBlock.FBlock.FCpu.UserDataTypeFolder.UdtsDeep.SingleOrDefault(t => t.Name.Equals(simpleAccess.BlTag.DataType.Name));

                    if (udt != null)
                        blockUdts.Add(udt);
                }

            return blockUdts;
        }

        /// <summary>
        /// UDT type names are wrapped in double quotes unless they already start with one, so
        /// MyType becomes "MyType". Non-UDT names are returned unchanged.
        /// </summary>
        private string GetFormattedTypeName(ISimpleAccessWrapper simpleAccess)
        {
            var type = simpleAccess.TypeName;
            if (!type.StartsWith("\"") && simpleAccess.HasUdt)
                type = "\"" + type + "\"";
            return type;
        }
    }
}
