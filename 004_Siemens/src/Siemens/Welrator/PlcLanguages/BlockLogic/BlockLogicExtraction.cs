/*
 * Supplies the services the block compiler asks for: parsers, statement compilers, references,
 * error loggers and other helper objects. Most factory methods return a new object on each call; a
 * few lookups forward to static tables. The one larger job is matching an online block to a
 * library element. The library is searched by the block's header data and interface timestamp. The
 * match is then checked by checksum and, if the checksums differ, by a code comparison. Code
 * generation runs statement expansion and binary creation inside one disposable compile context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.DOLExternal.Parser;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic._Utilties;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.PlusCodeGenerator;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using DOLExpand = Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The standard implementation for the block compile part of the AwlToStream component.
    /// </summary>
    internal sealed class BlockLogicExtraction : DlcBase, IBlockCompilerExtractionInterface, IParseConstants, ILocationNavigatorFactoryProvider,
        IBlockCompilerOnlineSupport, IBlockLogicExtractionInterface, IParserFactory
    {
        /* CheckSum is at offset 68 (C.13.2.3)         */
        private const int ClassicOffsetChecksum = 68;

        #region IEPCLExtractionInterface interface

        /// <summary>
        /// Read from the working context on every access, so it follows mnemonic changes;
        /// MNemonicConstants and CreateParser both depend on it.
        /// </summary>
        public Mnemonic CurrentMNemonic
        {
            get
            {
                return WorkingContext.GetCurrentMnemonic();
            }
        }

        public IMnemonicConstants MNemonicConstants
        {
            get
            {
                return MnemonicConstantsByMnemonic(CurrentMNemonic);
            }
        }


        /// <summary>
        /// Forwards to AwlStatement, so constants can be fetched for any mnemonic, not only the
        /// current one.
        /// </summary>
        public IMnemonicConstants MnemonicConstantsByMnemonic(Mnemonic mn)
        {
            return AwlStatement.MnemonicConstantsByMnemonic(mn);
        }
        #endregion

        #region IParserFactory interface

        public IInitInfo CreateInitInfo()
        {
            return new ParserInitInfo();
        }

        /// <summary>
        /// The parser gets the mnemonic that is current at the moment of this call.
        /// </summary>
        public IParserInternal CreateParser()
        {
            return new Parser(CurrentMNemonic, true);
        }

        public IAddInfoManagerInternal CreateAddInfoManager(IBlock block)
        {
            // A null block throws before any manager is built; the second constructor argument is
            // always passed as null.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            return new AddInfoManager(block, null);
        }
        #endregion

        #region IBlockCompilerUtilsInterface interface

        /// <summary>
        /// Finds the library element that matches an online block and decides whether the match
        /// holds. The out flag starts true and stays true when nothing is found or the match holds.
        /// It turns false only when both checksum and code differ for a block that is neither an
        /// InstanceDB nor an ExtDb.
        /// </summary>
        ICoreObject IBlockCompilerExtractionInterface.LookupLibraryElement(VELVOTROLibraryServiceInternal libraryService, ICoreObject onlineCoreObject,
            ICoreObject offlineTarget, out bool isLibDetectionConsistent)
        {
            if (libraryService == null)
            {
                throw new ArgumentNullException("libraryService", "The library-service must not be null!");
            }
            if (onlineCoreObject == null)
            {
                throw new ArgumentNullException("onlineCoreObject", "The online block must not be null!");
            }
            isLibDetectionConsistent = true;
            // The header data supply family, name, author and version for the search. The
            // timestamp data supply the interface-modified time, converted to a time id. The
            // offline target's compatibility version is passed as well.
            VelvoTroHeaderData hd = onlineCoreObject.GetAttributeSet<VelvoTroHeaderData>();
            ITimestampData td = onlineCoreObject.GetAttributeSet<ITimestampData>();
            ICoreObject libBlock = libraryService.FindLibraryElementPart(
              TimestampConverter.DateTimeToTimeId(td.InterfaceModified),
              hd.HeaderFamily,
              hd.HeaderName,
              hd.HeaderAuthor,
              hd.HeaderVersion,
              offlineTarget,
              IecplUtilities.GetTargetInfo(offlineTarget).CompatibilityVersion.ToVersion());
            if (libBlock != null)
            {
                // comparison only to IgnoreRenumberedCalls
                ICodeBlock cbSrc = (ICodeBlock)IecplUtilities.GetIECPLObject(onlineCoreObject);
                ICodeBlock cbCmp = (ICodeBlock)IecplUtilities.GetIECPLObject(libBlock);

                // consider "White card" = 'Suppress consistency check property"
                // is in LinkageDescriptor not available in the library
                bool wcSrc = GetFbit(cbSrc);
                // GetFbit yields false for a block that is not detached or has no classic binary,
                // and SetFbit does nothing for such a block, so the alignment below only acts on
                // detached classic blocks.
                bool wcCmp = GetFbit(cbCmp);
                // The online block takes the library block's bit while the checks run. The same
                // condition at the end writes the original bit back, so the caller sees the online
                // block unchanged.
                if (wcSrc != wcCmp)
                    SetFbit(cbSrc, wcCmp);

                // check check sum
                if (GetChecksum(cbSrc) != GetChecksum(cbCmp))
                {
                    // GetChecksum returns -1 when it finds no checksum, so two blocks without one
                    // count as equal and keep the match with no code comparison. Differing
                    // checksums alone never reject the match; only a failed code comparison does.
                    MC7Comparer comparer = new MC7Comparer();
                    if (comparer.Compare(cbSrc, cbCmp, MC7Comparer.CompareOptions.IgnoreRenumberedCalls) == false)
                    {
                        // Clearing libBlock makes the method report no match.
                        libBlock = null;

                        // only FB/DB are handled as consisten copies with different checksums
                        if (cbSrc.Blocktype != BlockClass.InstanceDB &&
                          cbSrc.Blocktype != BlockClass.ExtDb)
                        {
                            // For InstanceDB and ExtDb blocks a mismatch still yields null, but
                            // the flag stays true.
                            isLibDetectionConsistent = false;
                        }
                    }
                }
                // restore "white card"
                if (wcSrc != wcCmp)
                    SetFbit(cbSrc, wcSrc);
            }
            // Null when the search found nothing or the code comparison failed.
            return libBlock;
        }


        /// <summary>
        /// Sets bit 0x40 of header byte 6 when fBit is true and clears it otherwise. The header is
        /// written back with the MC7, AddInfo and ASSSB parts passed unchanged. Example: a byte of
        /// 0x05 becomes 0x45 when set and returns to 0x05 when cleared. Nothing happens for a null
        /// block, a non-classic binary, a block that is not detached, or a header of six bytes or
        /// fewer.
        /// </summary>
        public void SetFbit(IBlock block, bool fBit)
        {
            if (block?.LoadableBinary is IClassicLoadableBinary lbi)
            {
                if (block.CurrentChangeState == ChangeState.Detached)
                {
                    byte[] buffer = lbi.Header;
                    if (buffer != null && buffer.Length > 6)
                    {
                        if (fBit)
                        {
                            buffer[6] |= 0x40;
                        }
                        else
                        {
                            // 0xBF is the complement of 0x40, so only that one bit is cleared and
                            // the other bits of byte 6 keep their values.
                            buffer[6] &= 0xBF;
                        }
                        lbi.SetBinaryData(buffer, lbi.MC7, lbi.AddInfo, lbi.ASSSB);
                    }
                }
            }
        }

        /// <summary>
        /// get the fbit
        /// </summary>
        /// <param name="block">block the Mc7 code describing the block</param>
        /// <returns>fbit</returns>
        private static bool GetFbit(ICodeBlock block)
        {
            if (block?.LoadableBinary is IClassicLoadableBinary lb)
            {
                if (block.CurrentChangeState == ChangeState.Detached)
                {
                    byte[] header = lb.Header;
                    if (header != null && header.Length > 6)
                    {
                        // Tests the same bit that SetFbit writes; the other bits of byte 6 are
                        // ignored.
                        return 0x40 == (header[6] & 0x40);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a checksum cached in the block's expando data when one is there. Otherwise it
        /// reads two bytes at ClassicOffsetChecksum from the single linked S7 loadable object, low
        /// byte first. Example: bytes 0x34 then 0x12 give 0x1234, that is 4660. The result is -1
        /// when nothing is cached and there is not exactly one linked object of that type holding
        /// binary data.
        /// </summary>
        internal static int GetChecksum(IBlock block)
        {
            // Only a null block throws; every other case returns a value.
            if (block == null)
                throw new ArgumentNullException("block");

            // -1 is both the default and the not-found result, so a stored -1 is treated as absent
            // and the binary is read instead.
            int chk = block.GetExpandoDataRaw<int>("BlockChecksum", -1);
            if (chk != -1)
                return chk;
            // The linked-object collection is disposed when the lookup ends, whichever branch
            // returns.
            using (ICoreObjectCollection list = block.CoreObject.GetLinkedObjects(CodeBlockData.LoadableBinaries, (GetLinkedObjectsFlags)32))
            {
                if (list.Count == 1 && list[0].IsTypeOf(LoadableSWObjectS7Data.FullName))
                {
                    ILoadableObjectS7 os = list[0].GetAttributeSet<ILoadableObjectS7>();
                    if (os.BinaryData != null)
                    {
                        Stream stream = os.BinaryData.GetStream(BlobMode.Read, FileAccess.Read);

                        stream.Seek(ClassicOffsetChecksum, SeekOrigin.Begin);
                        // ReadByte returns -1 at the end of the stream; a -1 here keeps the result
                        // at -1 after the OR that follows.
                        chk = stream.ReadByte();
                        chk |= stream.ReadByte() << 8;
                        stream.Close();
                        return chk;
                    }
                }
            }
            return -1;
        }
        #endregion

        #region IBlockLogicExtractionInterface implementation

        /// <summary>
        /// Expands the statement list, then turns the expanded list into a binary, all within one
        /// compile context that is disposed on every return path. On expansion failure both outputs
        /// are null and the result is false. On binary failure the outputs are whatever
        /// CreateBinary left in them.
        /// </summary>
        bool IBlockCompilerOnlineSupport.GenerateCode(VELVOTROInfo plc, IIdentManager identManager, IPlusCodegenerator plusCodegenerator,
            IList<IBaseStatement> statementList, out byte[] codeBinary, out LocalNativeRessources usedResources)
        {
            using (CodeBlockCompileContext context = new CodeBlockCompileContext(null))
            {
                // The code generator's immediate long table is wrapped and registered as a context
                // service before PlusExpand receives the context.
                context.AddService<IImmediateLongTable>(new SplittableImmediateLongTable(plusCodegenerator.GetImmediateLongTable()));
                DOLExpand.PlusExpand plusExpand = new DOLExpand.PlusExpand(plc, identManager, context);
                if (!plusExpand.ExpandStatements(statementList))
                {
                    codeBinary = null;
                    usedResources = null;
                    return false;
                }
                if (!plusCodegenerator.CreateBinary(plusExpand.ExpandedList, out codeBinary, out usedResources))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Forwards to the static GetChecksum, so the cached-expando rule and the -1 result apply
        /// here too.
        /// </summary>
        int IBlockCompilerOnlineSupport.GetChecksum(IBlock block)
        {
            return GetChecksum(block);
        }

        /// <summary>
        /// The operator table is picked per mnemonic, so the same operator can yield different
        /// strings under different mnemonics.
        /// </summary>
        public string GetAwlOperatorString(Mnemonic mnemonic, AwlOperator awlOperator)
        {
            return AwlTables.GetInstance(mnemonic).OperatorString(awlOperator);
        }

        public IOperandTypeStringConverter CreateOperandTypeStringConverter(VELVOTROInfo plc)
        {
            return new OperandTypeStringConverter(plc);
        }

        public IReference CreateAwlReference(int uid, IIdent operand)
        {
            return new AwlReference(uid, operand);
        }

        public IReference CreateInstructionCompilerReference(int uid, IIdent operand)
        {
            return new InstructionCompilerReference(uid, operand);
        }

        public IReference CreateInstructionCompilerReference(IReference source)
        {
            return new InstructionCompilerReference(source, false);
        }

        public IIdentInfo CreateIdentInfo()
        {
            return new IdentInfoAdapter();
        }

        public IErrorLogger CreateErrorLogger()
        {
            return new ErrorLogger();
        }

        public IErrorLogger CreateDummyErrorLogger()
        {
            return new DummyErrorLogger();
        }

        /// <summary>
        /// Provides an instance of an object implementing IAwlStatementCompilerInternal interface.
        /// </summary>
        /// <param name="compileUnit">the compile unit containing all resources</param>
        /// <param name="setDebugUnitInfoCreator">
        /// true:  if the compiler should use the debug information creator provided by the pre-compile step
        /// false: no extra debug information creator will be set
        /// </param>
        /// <returns>the instance of an object implementing the IAwlStatementCompilerInternal interface</returns>
        public IAwlStatementCompilerInternal CreateAwlStatmentCompiler(ICompileUnitInternal compileUnit, bool setDebugUnitInfoCreator)
        {
            AwlStatementListCompiler compiler = new AwlStatementListCompiler(compileUnit);
            // When requested, PreCompile runs on the compile unit here and the debug information
            // creator it produces is attached. Otherwise no pre-compile runs and no creator is
            // set.
            if (setDebugUnitInfoCreator)
            {
                IDebugUnitInformationCreator debugUnitCreator;
                BaseUnitCompiler.PreCompile(compileUnit, out debugUnitCreator);
                compiler.DebugUnitInformationCreator = debugUnitCreator;
            }
            return compiler;
        }

        public IPlusStatementCompiler CreatePlusStatementCompiler(ICompileUnitInternal compileUnit)
        {
            return new PlusStatementListCompiler(compileUnit);
        }

        public ICompilerTempIdentProvider CreateCompilerTempIdentProvider(IIdentManager identManager)
        {
            return new CompilerTempIdentProvider(identManager);
        }

        public IUnitCompilerServices CreateIUnitCompilerServices()
        {
            return new UnitCompilerServices();
        }

        public IBlockSyntaxCheckInternal CreateBlockSyntaxCheck()
        {
            return new BlockSyntaxCheck();
        }

        public IAwlXRefLocationCreator CreateAwlXRefLocationCreator()
        {
            return new AwlXRefLocationCreator();
        }

        public IStandardLocationNavigatorFactory CreateStandardLocationNavigatorFactory()
        {
            return new StandardLocationNavigator();
        }

        /// <summary>
        /// Every id defaults to 0, so callers pass only the ones they have.
        /// </summary>
        public IInstanceToUpdateInfo CreateInstanceToUpdateInfo(int instanceIdentRefId = 0, int instructionIdentRefId = 0, int netId = 0, int uId = 0)
        {
            return new InstanceToUpdateInfoClass()
            {
                InstanceIdentRefId = instanceIdentRefId,
                InstructionIdentRefId = instructionIdentRefId,
                NetId = netId,
                UId = uId
            };
        }

        public IInstructionTemplates CreateInstructionTemplates(IOperandTypeStringConverter typeConverter, IInstruction instruction,
          int templateValueUId, int templateValueNetId)
        {
            return InstructionTemplates.Create(typeConverter, instruction, templateValueUId, templateValueNetId);
        }

        public IPlusExpandUtilities CreatePlusExpandUtilities()
        {
            return new PlusExpandUtilities();
        }


        public IPlusStatement CreatePlusStatement(PlusOperator operation)
        {
            return new PlusStatement(operation);
        }

        public IPatchCallInfoForInstructionsInternal CreatePatchCallInfoForInstructions(ICompileUnit compileUnit)
        {
            return new PatchCallInfoForInstructions(compileUnit);
        }

        public IParameterManager CreateParameterManager()
        {
            return new ParameterManager();
        }

        public IStringRidHandler CreateStringRidHandler(ICompilerTempIdentProvider compilerTempIdentProvider)
        {
            return new StringRidHandler(compilerTempIdentProvider);
        }

        public IUIdProvider CreateStatementListUIdProvider(ICompileUnit compileUnit)
        {
            // The second constructor argument is always null here.
            return new StatementListUIdProvider(compileUnit, null);
        }

        public _Utilties.IStringUtilities CreateStringUtilities()
        {
            return new StringUtilities();
        }

        public ICompilerUtility CreateCompilerUtility()
        {
            return new CompilerUtilityAdapter();
        }

        public IInstructionInfoManagerInternal CreateInstructionInfoManager()
        {
            return new InstructionInfoManager();
        }

        public IAwlAccessExtension CreateAwlAccessExtension()
        {
            return new AwlAccessExtensionAdapter();
        }

        public ICallExpandDiActionList CreateCallExpandDiActionList()
        {
            return new CallExpandDiActionList();
        }

        public IIdentXRefLocationUpdateForSymbolPathRequested CreateIIdentXRefLocationUpdateForSymbolPathRequested(ICompileUnit compileUnit, IInstruction instruction, IBlockInterfaceInfo calleeblockInterfaceInfo)
        {
            return new IdentXRefLocationUpdateForSymbolPathRequested(compileUnit, instruction, calleeblockInterfaceInfo);
        }

        public CrossRefAccessKind GetBasicOrAndSymbolAccessKind(CrossRefAccessKind origAccessKind, bool isSymbolPathRequested)
        {
            return IdentXRefLocationUpdateForSymbolPathRequested.GetBasicOrAndSymbolCrossRefAccessKindAccessKind(origAccessKind, isSymbolPathRequested);
        }

        /// <summary>
        /// Forwards to SimaticPlusBlockCompilerBase.
        /// </summary>
        public uint GetLanguageLevel(ICodeBlock codeBlock)
        {
            return SimaticPlusBlockCompilerBase.GetLanguageLevel(codeBlock);
        }

        public IIdentFactoryExtensions CreateIIdentFactoryExtensions(IIdentFactory identFactory)
        {
            return new IdentFactoryExtensionsAdapter(identFactory);
        }


        #endregion
    }
}
