/*
 * Lists the blocks a code block calls, and rewrites those calls from an old callee number to a new
 * one. It picks one of three routes by block kind and language level. Plus blocks below level 3
 * are decoded into call statements and re-encoded one statement at a time, plus blocks at level 3
 * or above are handled only through their callee list, and classic blocks are expanded from their
 * MC7 bytes and re-encoded per statement. PatchCall reads every binary part and lets one of the
 * private patch helpers change the code bytes or the callee list. It writes the parts back and
 * stamps the block only when that helper reports a change. Each public entry runs inside an
 * IdentManager registration that is disposed when it returns.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class CallPatcher : ICallPatcher
    {
        /// <summary>
        /// Resolved once in the constructor from the block, and used for every code generator and
        /// regenerator lookup.
        /// </summary>
        private readonly Siemens.Welrator.Lang.Toolbox.DlcLocater m_DlcLocater;

        /// <summary>
        /// Filled on first use by the PlusCodegenerator property and then reused for the life of
        /// this instance.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.PlusCodeGenerator.IPlusCodegenerator m_PlusCodegenerator;

        private readonly IBlock m_CurrentBlock;

        private Siemens.Welrator.PlcLanguages.PlusCodeGenerator.IPlusCodegenerator PlusCodegenerator
        {
            get
            {
                // The null-coalescing assignment loads the generator only on the first read; later
                // reads return the cached one.
                return m_PlusCodegenerator ?? (m_PlusCodegenerator = m_DlcLocater.LoadDlc<Siemens.Welrator.PlcLanguages.PlusCodeGenerator.IPlusCodegenerator>("Siemens.Simatic.PlcLanguages.PlusCodeGenerator.PlusCodeGenerator"));
            }
        }

        private Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IParseConstants BlockCompilerFacade
        {
            get
            {
                // Unlike PlusCodegenerator, this is not cached: each read asks the locater for the
                // service again.
                return m_DlcLocater.GetCommonService<Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IParseConstants>();
            }
        }

        /// <summary>
        /// Rejects a null block before anything else, because the locater is derived from the block
        /// itself.
        /// </summary>
        public CallPatcher(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new System.ArgumentNullException("codeBlock");
            }
            m_CurrentBlock = codeBlock;
            m_DlcLocater = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.DlcLocater(codeBlock);
        }

        /// <summary>
        /// Returns each distinct called block once, in order of first occurrence. Returns null when
        /// the plus decoder finds no call statements or the classic regenerator yields no
        /// statements; otherwise the list can still be empty, for example when no classic statement
        /// passes the call filter.
        /// </summary>
        public System.Collections.Generic.IList<BlockInfo> GetCalledBlocks()
        {
            System.Collections.Generic.List<BlockInfo> calledBlocks = new System.Collections.Generic.List<BlockInfo>();
            using (m_CurrentBlock.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ExecutionContextAndCurrentChangeState))
            {
                IPlusCodeBlock plusCodeBlock = m_CurrentBlock as IPlusCodeBlock;
                // Plus blocks below language level 3 are read from their compiled code; at level 3
                // or above the callee list is the only source, the same split PatchCall uses.
                if (plusCodeBlock != null && GetLanguageLevel() < 3L)
                {
                    // This is a direct cast, so a plus block carrying a binary of another kind
                    // throws InvalidCastException here.
                    IPlusLoadableCodeBlockBinary plusLoadableCodeBlockBinary = (IPlusLoadableCodeBlockBinary)m_CurrentBlock.LoadableBinary;
                    byte[] mC7Plus = plusLoadableCodeBlockBinary.GetMC7Plus(PlusBinaryType.Compiled);

                    IPlusStatementFactory plusStatementFactory = new PlusStatementFactory();
                    System.Collections.Generic.IList<IPlusStatement> callStatements = PlusCodegenerator.GetCallStatements(mC7Plus, plusStatementFactory, m_CurrentBlock.IdentManager);
                    if (callStatements == null || callStatements.Count == 0)
                    {
                        return null;
                    }
                    foreach (IPlusStatement callStatement in callStatements)
                    {
                        // Each call statement carries the callee number as a constant in operand 1
                        // and the callee type in Types[0]; PatchPlusCall matches on the same two
                        // fields.
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)callStatement.Operands[1].Operand;
                        long dintVal = constant.ConstantValue.DintVal;
                        // In the default unchecked context the ushort cast keeps only the low 16
                        // bits, so a constant of 70000 would be listed as 4464.
                        BlockInfo item = new BlockInfo(BlockUtilities.OperandTypeToBlockType(callStatement.Types[0]), (ushort)dintVal);
                        // Contains uses BlockInfo equality, so a callee that is called several
                        // times is listed once.
                        if (!calledBlocks.Contains(item))
                        {
                            calledBlocks.Add(item);
                        }
                    }
                }
                else if (plusCodeBlock != null)
                {
                    // At level 3 and above, each entry in the callee list decoded by
                    // AddInfoManager already names its type and number.
                    System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.PLInterface.CalleeListEntry> calleeEntries = AddInfoManager.DisassembleCalleeList(plusCodeBlock);
                    foreach (Siemens.Welrator.PlcLanguages.PLInterface.CalleeListEntry current2 in calleeEntries)
                    {
                        BlockInfo item2 = new BlockInfo(BlockUtilities.OperandTypeToBlockType(current2.BlockType), current2.BlockNumber);
                        if (!calledBlocks.Contains(item2))
                        {
                            calledBlocks.Add(item2);
                        }
                    }
                }
                else
                {
                    // Classic blocks must expose IClassicLoadableBinary; any other binary throws
                    // rather than giving an empty result.
                    Siemens.Welrator.Lang.Blocks.DOLExternal.IClassicLoadableBinary classicLoadableBinary = m_CurrentBlock.LoadableBinary as Siemens.Welrator.Lang.Blocks.DOLExternal.IClassicLoadableBinary;
                    if (classicLoadableBinary == null)
                    {
                        throw new BlockLogicException("loadableBinary can not be null.");
                    }
                    byte[] mC = classicLoadableBinary.MC7;
                    Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IAwlRegenerator awlRegenerator = m_DlcLocater.LoadDlc<Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IAwlRegenerator>("Siemens.Simatic.Lang.CodeGenClassic.DOL.AwlRegenerator");

                    IExpandedStatement[] expandedStatements;
                    if (!awlRegenerator.RegenerateExpanded(mC, out expandedStatements))
                    {
                        throw new BlockLogicException("Binary cant be regenerated.");
                    }
                    if (expandedStatements == null || expandedStatements.Length == 0)
                    {
                        return null;
                    }
                    for (int i = 0; i < expandedStatements.Length; i++)
                    {
                        IExpandedStatement expandedStatement = expandedStatements[i];
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Off;
                        // Only bit-width immediate statements are treated as calls; their range
                        // then selects the type class, for example an SFC range gives Block_SFC.
                        if (expandedStatement.StatementWidth == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Bit && expandedStatement.Access == Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.Immediate)
                        {
                            // Ranges outside these four are not call targets, so such statements
                            // are skipped.
                            switch (expandedStatement.StatementRange)
                            {
                                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CodeBlock:
                                    typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_FC;
                                    break;
                                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.SFC:
                                    typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_SFC;
                                    break;
                                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.DataBlock:
                                    typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_FB;
                                    break;
                                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.SFB:
                                    typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_SFB;
                                    break;
                                default:
                                    // A continue inside the switch advances the for loop, so no
                                    // BlockInfo is ever built with TypeClass.Off.
                                    continue;
                            }
                            // ConstValue holds the callee number and is cast to ushort the same
                            // way as in the plus path.
                            BlockInfo item3 = new BlockInfo(BlockUtilities.OperandTypeToBlockType(typeClass), (ushort)expandedStatement.ConstValue);
                            if (!calledBlocks.Contains(item3))
                            {
                                calledBlocks.Add(item3);
                            }
                        }
                    }
                }
            }
            return calledBlocks;
        }

        /// <summary>
        /// Returns -1 for blocks without a plus binary, and 6 whenever the compiled closed
        /// immediate long table is non-empty. Otherwise it returns the level the plus code
        /// generator derives from the compiled code.
        /// </summary>
        int ICallPatcher.GetHighestLanguageLevel()
        {
            int result = -1;
            IPlusLoadableCodeBlockBinary plusLoadableCodeBlockBinary = m_CurrentBlock.LoadableBinary as IPlusLoadableCodeBlockBinary;
            if (plusLoadableCodeBlockBinary == null)
            {
                return result;
            }
            using (m_CurrentBlock.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ExecutionContextAndCurrentChangeState))
            {
                // This check runs first, so a non-empty table returns 6 without decoding any code.
                if (plusLoadableCodeBlockBinary.GetClosedImmediateLongTable(PlusBinaryType.Compiled).Length != 0)
                {
                    return 6;
                }
                byte[] mC7Plus = plusLoadableCodeBlockBinary.GetMC7Plus(PlusBinaryType.Compiled);
                result = PlusCodegenerator.GetHighestLanguageLevel(mC7Plus);
            }
            return result;
        }

        /// <summary>
        /// Returns true when the block was changed and its binary written back. On false no binary
        /// part and no timestamp is touched. Exceptions from the helpers also leave the stored
        /// binary as it was, since write-back comes after them.
        /// </summary>
        public bool PatchCall(CallUpdateInfo updateInfo)
        {
            bool patched = true;
            if (updateInfo == null)
            {
                throw new System.ArgumentNullException("updateInfo");
            }
            // Captured once, so the classic LastModified stamp, the expando attribute and the
            // CallPatchTime timestamp all carry the same instant.
            System.DateTime enhancedUtcNow = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow;
            using (m_CurrentBlock.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ExecutionContextAndCurrentChangeState))
            {
                IPlusCodeBlock plusCodeBlock = m_CurrentBlock as IPlusCodeBlock;
                if (plusCodeBlock != null)
                {
                    IPlusLoadableCodeBlockBinary plusLoadableCodeBlockBinary = (IPlusLoadableCodeBlockBinary)m_CurrentBlock.LoadableBinary;
                    if (plusLoadableCodeBlockBinary == null)
                    {
                        throw new BlockLogicException("loadableBinary can not be null.");
                    }
                    // All parts are read before patching, so the unpatched ones can be passed back
                    // unchanged to the two setters below.
                    byte[] mC7Plus = plusLoadableCodeBlockBinary.GetMC7Plus(PlusBinaryType.Compiled);

                    byte[] immediateLongTable = plusLoadableCodeBlockBinary.ImmediateLongTable;
                    byte[] closedImmediateLongTable = plusLoadableCodeBlockBinary.GetClosedImmediateLongTable(PlusBinaryType.Compiled);
                    byte[] optimizeInfo = plusLoadableCodeBlockBinary.GetOptimizeInfo(PlusBinaryType.Compiled);
                    byte[] ownSignature = plusLoadableCodeBlockBinary.OwnSignature;
                    int penaltyBytes = plusLoadableCodeBlockBinary.PenaltyBytes;
                    if (mC7Plus == null)
                    {
                        throw new BlockLogicException("mc7Plus can not be null.");
                    }
                    // Both plus routes need the callee list: the route below level 3 updates it
                    // after patching code, and the other route patches only the list.
                    byte[] calleeList = plusLoadableCodeBlockBinary.CalleeList;
                    if (calleeList == null)
                    {
                        throw new BlockLogicException("calleeList can not be null.");
                    }
                    // Below level 3 both the code bytes and the callee list are rewritten; at
                    // level 3 or above only the callee list changes, and mC7Plus is written back
                    // as it was read.
                    if (GetLanguageLevel() < 3L)
                    {
                        patched = PatchPlusCall(ref mC7Plus, ref calleeList, updateInfo);
                    }
                    else
                    {
                        // Debug information of each compile unit and of the block is reset before
                        // the callee list is examined, so the reset happens even when no entry
                        // ends up changed; units whose DebugUnitInformation is null are skipped.
                        foreach (ICompileUnit item in plusCodeBlock.CompileUnits)
                        {
                            IDebugInfoXmlAccess debugUnitInformation = (IDebugInfoXmlAccess)item.DebugUnitInformation;
                            debugUnitInformation?.Reset();
                        }
                        ICodeBlock codeBlock = m_CurrentBlock as ICodeBlock;
                        IDebugInfoXmlAccess debugBlockInformation = (IDebugInfoXmlAccess)codeBlock.DebugBlockInformation;
                        debugBlockInformation.Reset();
                        patched = PatchPlusCall(calleeList, updateInfo);
                    }
                    // The common data carries the callee list and the dependent data carries the
                    // code bytes, so both are set to store either kind of change.
                    if (patched == true)
                    {
                        plusLoadableCodeBlockBinary.SetCommonBinaryData(immediateLongTable, ownSignature, calleeList, penaltyBytes);
                        plusLoadableCodeBlockBinary.SetDependentBinaryData(mC7Plus, closedImmediateLongTable, optimizeInfo, null, PlusBinaryType.Compiled);
                    }
                }
                else if (m_CurrentBlock is ICodeBlock)
                {
                    Siemens.Welrator.Lang.Blocks.DOLInternal.IClassicLoadableBinaryInternal classicLoadableBinaryInternal = m_CurrentBlock.LoadableBinary as Siemens.Welrator.Lang.Blocks.DOLInternal.IClassicLoadableBinaryInternal;
                    if (classicLoadableBinaryInternal == null)
                    {
                        throw new BlockLogicException("loadableBinary can not be null.");
                    }
                    byte[] mC7Plus2 = classicLoadableBinaryInternal.MC7;
                    byte[] addInfo = classicLoadableBinaryInternal.AddInfo;
                    byte[] assssb = classicLoadableBinaryInternal.ASSSB;
                    if (mC7Plus2 == null)
                    {
                        throw new BlockLogicException("mc7Plus can not be null.");
                    }
                    patched = PatchClassicCall(ref mC7Plus2, updateInfo);
                    if (patched == true)
                    {
                        // When the classic local data length is still 0 but LocalDataLength is
                        // non-zero, that value is copied over as an int before the binary is set.
                        if (classicLoadableBinaryInternal.LocalClassicDataLength == 0 && classicLoadableBinaryInternal.LocalDataLength != 0)
                        {
                            classicLoadableBinaryInternal.LocalClassicDataLength = (int)classicLoadableBinaryInternal.LocalDataLength;
                        }
                        classicLoadableBinaryInternal.SetBinaryData(mC7Plus2, addInfo, assssb);
                        // Only the classic route sets LastModified; plus binaries are written back
                        // without it.
                        classicLoadableBinaryInternal.SetLastModified(enhancedUtcNow);
                    }
                }
                if (patched)
                {
                    // The patch time is also stored in ticks as an expando attribute, but only
                    // while the block is in the BeingUpToDate change state; CallPatchTime is set
                    // on every successful patch.
                    if (m_CurrentBlock.CurrentChangeState == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.BeingUpToDate)
                    {
                        m_CurrentBlock.SetExpandoBlockAttribute("CallPatchTimeBeeingUpToDate", enhancedUtcNow.Ticks);
                    }
                    m_CurrentBlock.TimeStamps.Set(Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.CallPatchTime, enhancedUtcNow);
                }
            }
            return patched;
        }

        /// <summary>
        /// Rewrites every decoded call statement whose constant operand equals OldCalleeNumber and
        /// whose Types[0] equals CalleeBlockType, then updates the matching callee list entry.
        /// Returns false with codeBinary untouched when no call statements are decoded; otherwise
        /// codeBinary is replaced by a copy, whether patched or not.
        /// </summary>
        private bool PatchPlusCall(ref byte[] codeBinary, ref byte[] calleeListBinary, CallUpdateInfo updateInfo)
        {
            if (codeBinary == null)
            {
                throw new System.ArgumentNullException("codeBinary");
            }
            if (calleeListBinary == null)
            {
                throw new System.ArgumentNullException("calleeListBinary");
            }
            if (updateInfo == null)
            {
                throw new System.ArgumentNullException("updateInfo");
            }
            IPlusCodeBlock plusCodeBlock = (IPlusCodeBlock)m_CurrentBlock;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager = plusCodeBlock.IdentManager;
            // The code is patched in a List copy, so byte ranges can be removed and inserted; the
            // copy is stored back into codeBinary only after every match succeeded.
            System.Collections.Generic.List<byte> patchedCode = new System.Collections.Generic.List<byte>(codeBinary);
            IPlusStatementFactory plusStatementFactory = new PlusStatementFactory();
            System.Collections.Generic.IList<IPlusStatement> callStatements = PlusCodegenerator.GetCallStatements(codeBinary, plusStatementFactory, m_CurrentBlock.IdentManager);
            if (callStatements == null || callStatements.Count == 0)
            {
                return false;
            }
            long lengthDelta = 0L;
            long offsetShift = 0L;
            byte[] newCallBinary = null;
            bool result = false;
            foreach (IPlusStatement item in callStatements)
            {
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant = item.Operands[1].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
                Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo constantValue = constant.ConstantValue;
                long dintVal = constant.ConstantValue.DintVal;
                // Both number and block type must match, so two callee types that share a number
                // are kept apart.
                if (dintVal == updateInfo.OldCalleeNumber && item.Types[0] == updateInfo.CalleeBlockType)
                {
                    long sac = item.Sac;
                    long oldLength = item.Length;
                    // Only the first match is compiled; every later match receives the same
                    // newCallBinary bytes, and only the first statement's operand is replaced in
                    // the decoded list.
                    if (newCallBinary == null)
                    {
                        // The new constant keeps the old constant's data type and changes only
                        // DintVal, so only the callee number differs.
                        Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo iInitInfo = BlockCompilerFacade.CreateInitInfo();
                        iInitInfo.DintVal = (int)updateInfo.NewCalleeNumber;
                        iInitInfo.DataType = constantValue.DataType;
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant ident = identManager.IdentFactory.CreateConstant(null, string.Empty, iInitInfo, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.DontForceNegativeInterpretation);
                        item.Operands[1].Operand = ident;
                        System.Collections.Generic.List<IBaseStatement> statements = new System.Collections.Generic.List<IBaseStatement>();
                        statements.Add(item);
                        // CreateBinary is given a list holding this one statement, so
                        // newCallBinary holds just the bytes of this call.
                        if (!PlusCodegenerator.CreateBinary(statements, out newCallBinary))
                        {
                            throw new BlockLogicException("Call not compilable.");
                        }
                        if (newCallBinary == null || newCallBinary.Length == 0)
                        {
                            throw new BlockLogicException("No binary created.");
                        }
                        // item.Length and oldLength are read before the change, so this adds zero and
                        // replacements must keep the statement length.
                        lengthDelta += item.Length - oldLength;
                    }
                    // A length mismatch throws before codeBinary is assigned, so the caller keeps
                    // the bytes it passed in.
                    if (oldLength + lengthDelta != newCallBinary.Length)
                    {
                        throw new BlockLogicException("Statements differ in length.");
                    }
                    // Offsets from the decoder refer to the original bytes, so offsetShift shifts them
                    // past earlier replacements.
                    patchedCode.RemoveRange((int)(sac + offsetShift), (int)oldLength);
                    // For example, a call at Sac 20 with length 8 has bytes 20 to 27 removed and
                    // the new 8 bytes inserted at 20; offsetShift stays 0 while lengthDelta is 0.
                    patchedCode.InsertRange((int)(sac + offsetShift), newCallBinary);
                    offsetShift += lengthDelta;
                    // When the old and new numbers are equal the bytes are still spliced, but the
                    // result stays false, so PatchCall writes nothing back.
                    if (
                        updateInfo.OldCalleeNumber != updateInfo.NewCalleeNumber)
                    {
                        result = true;
                    }
                }
            }
            codeBinary = patchedCode.ToArray();
            if (result)
            {
                // The entries are decoded from the block's stored callee list, not from
                // calleeListBinary. Only the first entry with the old type and number is updated,
                // because the loop breaks after it. UpdateEntry is handed the calleeListBinary
                // array that PatchCall later writes back.
                System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.PLInterface.CalleeListEntry> calleeEntries = AddInfoManager.DisassembleCalleeList(plusCodeBlock);
                AddInfoManager addInfoManager = new AddInfoManager(m_CurrentBlock, null);
                foreach (Siemens.Welrator.PlcLanguages.PLInterface.CalleeListEntry item2 in calleeEntries)
                {
                    if (item2.BlockType == updateInfo.CalleeBlockType && item2.BlockNumber == updateInfo.OldCalleeNumber)
                    {
                        item2.BlockNumber = updateInfo.NewCalleeNumber;
                        addInfoManager.UpdateEntry(item2, calleeListBinary);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Variant for level 3 and above: it changes only the first callee list entry that matches
        /// the type and old number, and never touches code bytes. Returns false when no entry
        /// matches or when the old and new numbers are equal.
        /// </summary>
        private bool PatchPlusCall(byte[] calleeListBinary, CallUpdateInfo updateInfo)
        {
            if (calleeListBinary == null)
            {
                throw new System.ArgumentNullException("calleeListBinary");
            }
            if (updateInfo == null)
            {
                throw new System.ArgumentNullException("updateInfo");
            }

            bool result = false;
            // As in the other overload, the entries are decoded from the block itself, and
            // UpdateEntry writes into the calleeListBinary argument.
            System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.PLInterface.CalleeListEntry> calleeEntries = AddInfoManager.DisassembleCalleeList((IPlusCodeBlock)m_CurrentBlock);
            AddInfoManager addInfoManager = new AddInfoManager(m_CurrentBlock, null);
            foreach (Siemens.Welrator.PlcLanguages.PLInterface.CalleeListEntry item in calleeEntries)
            {
                if (item.BlockType == updateInfo.CalleeBlockType && item.BlockNumber == updateInfo.OldCalleeNumber)
                {
                    if (updateInfo.OldCalleeNumber == updateInfo.NewCalleeNumber)
                    {
                        break;
                    }
                    item.BlockNumber = updateInfo.NewCalleeNumber;
                    addInfoManager.UpdateEntry(item, calleeListBinary);
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Re-encodes every classic call statement whose mapped type class and constant match the
        /// update, and splices the new bytes into a copy of codeBinary. Unlike the plus route, the
        /// result becomes true on any match, even when the old and new numbers are equal. Throws
        /// when the code cannot be regenerated or a call cannot be compiled.
        /// </summary>
        private bool PatchClassicCall(ref byte[] codeBinary, CallUpdateInfo updateInfo)
        {
            if (codeBinary == null)
            {
                throw new System.ArgumentNullException("codeBinary");
            }
            if (updateInfo == null)
            {
                throw new System.ArgumentNullException("updateInfo");
            }
            System.Collections.Generic.List<byte> patchedCode = new System.Collections.Generic.List<byte>(codeBinary);
            // Both components are loaded on every call: the regenerator finds the calls, and the
            // MC7 generator compiles the changed one.
            Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IAwlRegenerator awlRegenerator = m_DlcLocater.LoadDlc<Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IAwlRegenerator>("Siemens.Simatic.Lang.CodeGenClassic.DOL.AwlRegenerator");
            Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IMC7Generator mC7Generator = m_DlcLocater.LoadDlc<Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IMC7Generator>("Siemens.Simatic.Lang.CodeGenClassic.DOL.MC7Generator");
            IExpandedStatement[] expandedStatements;
            if (!awlRegenerator.RegenerateExpanded(codeBinary, out expandedStatements))
            {
                throw new BlockLogicException("Binary cant be regenerated.");
            }
            long lengthDelta = 0L;
            long offsetShift = 0L;
            byte[] newCallBinary = null;
            bool result = false;
            for (int i = 0; i < expandedStatements.Length; i++)
            {
                IExpandedStatement expandedStatement = expandedStatements[i];
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Off;
                if (expandedStatement.StatementWidth == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Bit && expandedStatement.Access == Siemens.Welrator.PlcLanguages.PLInterface.AwlAccess.Immediate)
                {
                    // There is no default branch: unmapped ranges leave typeClass at Off, and the
                    // check below filters them out.
                    switch (expandedStatement.StatementRange)
                    {
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CodeBlock:
                            typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_FC;
                            break;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.SFC:
                            typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_SFC;
                            break;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.DataBlock:
                            typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_FB;
                            break;
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.SFB:
                            typeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block_SFB;
                            break;
                    }
                    if (typeClass != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Off && typeClass == updateInfo.CalleeBlockType && expandedStatement.ConstValue == updateInfo.OldCalleeNumber)
                    {
                        long address = expandedStatement.Address;
                        long byteLen = expandedStatement.ByteLen;
                        if (newCallBinary == null)
                        {
                            result = true;
                            // The first matching statement is changed in place and compiled; its
                            // bytes are reused for every later match.
                            expandedStatement.ConstValue = (int)updateInfo.NewCalleeNumber;
                            if (!mC7Generator.GetMC7ForExpanded(expandedStatement, out newCallBinary))
                            {
                                throw new BlockLogicException("New call cant be compiled.");
                            }
                            if (newCallBinary == null || newCallBinary.Length == 0)
                            {
                                throw new BlockLogicException("No binary created.");
                            }
                            // For example a 4-byte call compiled to 6 bytes gives lengthDelta 2, which the
                            // length check then rejects.
                            lengthDelta += newCallBinary.Length - byteLen;
                        }
                        // lengthDelta is set by the first match alone, so this check passes for
                        // that match and for any later match with the same ByteLen, and throws for
                        // a later match of another length.
                        if (byteLen + lengthDelta != newCallBinary.Length)
                        {
                            throw new BlockLogicException("Statements differ in length.");
                        }
                        patchedCode.RemoveRange((int)(address + offsetShift), (int)byteLen);
                        patchedCode.InsertRange((int)(address + offsetShift), newCallBinary);
                        // For example, two matching 4-byte calls at addresses 10 and 30 with a
                        // 6-byte replacement give lengthDelta 2: the first is spliced at 10,
                        // offsetShift becomes 2, and the second is spliced at 32.
                        offsetShift += lengthDelta;
                    }
                }
            }
            // If nothing matched, codeBinary is still replaced by an equal copy and false is
            // returned.
            codeBinary = patchedCode.ToArray();
            return result;
        }

        /// <summary>
        /// Reads the BlockLanguageLevel expando attribute, which must hold a boxed long for the
        /// unboxing cast to succeed. A block without the attribute counts as level 1.
        /// </summary>
        private long GetLanguageLevel()
        {
            if (m_CurrentBlock.GetExpandoBlockAttribute("BlockLanguageLevel") != null)
            {
                return (long)m_CurrentBlock.GetExpandoBlockAttribute("BlockLanguageLevel");
            }
            return 1L;
        }
    }
}
