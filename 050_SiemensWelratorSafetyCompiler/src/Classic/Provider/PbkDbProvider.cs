/*
 * Works out one size or count parameter for a failsafe communication block from the data block
 * wired to its SEND_DB or RCV_DB input. Calculate finds that DB through the runtime group, swaps
 * in its coded counterpart when a complemented value is wanted, and checks the DB's failsafe type.
 * It then has GetCommDbParamCount count the DB's static members by type and turns the counts into
 * the requested value. Value, IsSet and IsComplem are the state left for the caller. Every failure
 * is logged through the runtime group's internal program.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider of PBK and DB  parameter determination
    /// </summary>
    internal class PbkDbProvider : ProviderBase
    {
        /// <summary>
        /// Failsafe runtime group to which the failsafe block belongs
        /// </summary>
        private IFailsafeRuntimegroup Rtg { get; }

        /// <summary>
        /// KFB or KFU tree instance to get parameter
        /// </summary>
        private IFailsafeNode TrInst { get; }

        /// <summary>
        /// Standard constructor for PbkDbProvider
        /// </summary>
        /// <param name="paramDescr">Failsafe block parameter description</param>
        /// <param name="rtg">Failsafe runtime gruop to which the failsafe block belongs</param>
        /// <param name="treeInst">KFB or KFU tree instance</param>
        /// <param name="isComplem">Speciifies whether the coded value is in the complemented value</param>
        public PbkDbProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, IFailsafeNode treeInst, bool isComplem)
            : base(paramDescr, isComplem)
        {
            // Both references are kept only for Calculate; either may be null, which Calculate
            // checks before using them for lookups.
            Rtg = rtg;
            TrInst = treeInst;
            IsComplem = isComplem;
        }

        /// <summary>
        /// Calculates the PBK and DB parameter based on the user defined parameter at failsafe block and the failsafe block itself
        /// </summary>
        /// <returns>the return value zero indicates success, for example, the PROVIDE already has an such an attempt by IsIgnore </returns>
        public override long Calculate()
        {
            // Value and IsSet are reset first so a repeated Calculate never reports a result left
            // over from an earlier call.
            long ret = 0;
            IOfflineBlockBase sendDb = null;
            Value = 0;
            IsSet = false;

            if (TrInst != null)
            {
                // SEND_DB is preferred; RCV_DB is used only when the tree instance has no actual
                // parameter for SEND_DB.
                IFailsafeParam param = TrInst.GetActPar2FormParName("SEND_DB");
                if (param == null)
                {
                    param = TrInst.GetActPar2FormParName("RCV_DB");
                }
                if (param != null)
                {
                    IIdent iIdent = param.StdParam;

                    if (iIdent != null)
                    {
                        // Only a DB actual parameter can be resolved; any other kind of ident
                        // leaves sendDb null and ends in the block-not-found error below.
                        IDBBlock iDB = iIdent as IDBBlock;

                        if (Rtg != null && iDB != null)
                        {
                            // The DB is fetched again from the runtime group's program by its
                            // number, so the rest of the method works on the program's own block
                            // object.
                            sendDb = Rtg.Program.GetBlock(BlockClass.DB, iDB.Number);
                        }

                        // For complemented values the coded block registered under the DB's name
                        // replaces it; if none exists, the original DB is kept.
                        if (IsComplem && sendDb != null)
                        {
                            string blockNr = sendDb.Name;
                            IFBlock complemBlock = Rtg.GetCodedBlock(blockNr);

                            if (complemBlock != null)
                            {
                                sendDb = complemBlock;
                            }
                        }

                        if (Rtg != null && sendDb != null)
                        {
                            //check the block type
                            FailsafeBlockType fBlkType = Rtg.Program.KnowHow.GetS7FBlkType(sendDb, Rtg.Program, null);

                            // Plain and instance failsafe DBs take the direct word arithmetic
                            // below; image DBs take the coded branch after it.
                            if (fBlkType == FailsafeBlockType.S7DFDB || fBlkType == FailsafeBlockType.S7DFDIDB)
                            {
                                int allBoolCount;
                                int all16Count;
                                int all32Count;
                                // Passing false makes 16-bit members count as count16 and rejects
                                // a 16-bit member declared after a 32-bit one.
                                string dbErrMsg = GetCommDbParamCount((IFBlock)sendDb, false, out allBoolCount, out all16Count, out all32Count);
                                if (dbErrMsg != null)
                                {
                                    Rtg.ProgramIntern.LogErrorMessage(dbErrMsg, null, null, null);
                                    // Leaving IsSet false also makes the general internal error at
                                    // the end be logged after this declaration error.
                                    IsSet = false;
                                }
                                else
                                {
                                    switch (ParamDescr.ParamType)
                                    {
                                        case FailsafeLibBlkParamType.PBK_DB_1_SIZE:
                                            // GetCommDbParamCount rejects bool counts that are not
                                            // a multiple of 16, so on success the rounding is
                                            // exact: 32 bools give (32 + 15) / 16 = 2 words.
                                            Value = (uint)allBoolCount;
                                            //convert bits in words
                                            Value = (Value + 15) / 16;
                                            IsSet = true;
                                            break;
                                        case FailsafeLibBlkParamType.PBK_DB_1_BOOL_CNT:
                                        case FailsafeLibBlkParamType.PBK_DB_2_BOOL_CNT:
                                            Value = (uint)all16Count;
                                            IsSet = true;
                                            break;
                                        case FailsafeLibBlkParamType.PBK_DB_1_NUM_32:
                                            Value = (uint)all32Count;
                                            //convert double words in words
                                            Value *= 2;
                                            IsSet = true;
                                            break;
                                        case FailsafeLibBlkParamType.PBK_DB_2_NUM_32:
                                            // The second DB's 32-bit count is always reported as
                                            // zero, for both DB families.
                                            Value = 0;
                                            IsSet = true;
                                            break;
                                        default:
                                            // An unhandled parameter type returns -1 and leaves
                                            // IsSet false, so the general internal error is logged
                                            // too.
                                            ret = -1;
                                            break;
                                    }
                                }
                            }
                            else if (fBlkType == FailsafeBlockType.S7DFDBIMAGE)
                            {
                                int allBoolCount;
                                int all16Count;
                                int all32Count;
                                string dbErrMsg = GetCommDbParamCount((IFBlock)sendDb, true, out allBoolCount, out all16Count, out all32Count);
                                // As in the branch above, a declaration error is logged here and
                                // IsSet stays false, so the general internal error at the end is
                                // logged as well.
                                if (dbErrMsg != null)
                                {
                                    Rtg.ProgramIntern.LogErrorMessage(dbErrMsg, null, null, null);
                                }
                                if (dbErrMsg == null)
                                {
                                    switch (ParamDescr.ParamType)
                                    {
                                        case FailsafeLibBlkParamType.PBK_DB_1_SIZE:
                                            Value = (uint)allBoolCount;
                                            // The coded value is built with unchecked 32-bit
                                            // arithmetic. For n bools, cs + 1 is -31541 * n, so
                                            // the test passes whenever that product does not
                                            // overflow.
                                            int cs = unchecked(((int)Value * 31541 * -1) - 1);
                                            if ((cs + 1) % 31541 == 0)
                                            {
                                                // Since ~cs is 31541 * n and 504656 is 16 * 31541,
                                                // the division gives -(n / 16) truncated, and the
                                                // result is ~(31541 * (n / 16)). For n = 32 that is
                                                // -63083, stored as its uint bit pattern.
                                                cs = unchecked(~(~cs / -504656 * -31541));
                                                Value = (uint)cs;
                                                // The value now holds its coded form, so IsComplem
                                                // is cleared to show no further complementing is
                                                // wanted.
                                                IsComplem = false;
                                            }
                                            else
                                            {
                                                Value = 0;
                                                Rtg.ProgramIntern.LogErrorMessage("S7FCO_ERR_INTERNAL_FCOMPILER", null, null, null);
                                            }
                                            IsSet = true;
                                            break;
                                        case FailsafeLibBlkParamType.PBK_DB_1_BOOL_CNT:
                                        case FailsafeLibBlkParamType.PBK_DB_2_BOOL_CNT:
                                            Value = (uint)all16Count;
                                            IsSet = true;
                                            break;
                                        case FailsafeLibBlkParamType.PBK_DB_1_NUM_32:
                                            Value = (uint)all32Count;
                                            // For m double words, cs2 is -31541 * m and cs32
                                            // becomes 63082 * m. The modulo test then holds, so
                                            // the stored value is ~(63082 * m). For m = 1 that is
                                            // -63083 as a uint.
                                            int cs32 = unchecked(((int)Value * 31541 * -1) - 1);
                                            int cs2 = cs32 + 1;
                                            cs32 = unchecked(cs2 / 31541 * -63082);
                                            if ((cs2 - 63082) % 31541 == 0)
                                            {
                                                cs32 = ~cs32;
                                            }
                                            Value = (uint)cs32;
                                            IsComplem = false;
                                            IsSet = true;
                                            break;
                                        case FailsafeLibBlkParamType.PBK_DB_2_NUM_32:
                                            Value = 0;
                                            IsSet = true;
                                            break;
                                        default:
                                            ret = -1;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // A DB of any other failsafe type yields 0 with IsSet true, so
                                // only the family error is logged and not the general one.
                                Value = 0;
                                IsSet = true;
                                Rtg.ProgramIntern.LogErrorMessage("S7FCO_ERR_PBK_DB_WRONG_FAMILY_ATTRIBUTE", " ", null, null);
                            }
                        }
                        else
                        {
                            // Reached when no runtime group is available or the DB could not be
                            // resolved.
                            Value = 0;
                            IsSet = true;
                            Rtg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", " ", null, null);
                        }
                    }
                }
            }

            // General software error
            if (!IsSet)
            {
                // Reached whenever no branch set IsSet: no tree instance, no SEND_DB or RCV_DB
                // parameter, no ident, a declaration error, or an unhandled parameter type.
                Value = 0;
                Rtg.ProgramIntern.LogErrorMessage("S7FCO_ERR_INTERNAL_FCOMPILER", null, null, null);
            }

            // Logged errors do not change the return value; only an unhandled parameter type
            // returns -1.
            return ret;
        }

        /// <summary>
        /// Determines the countings of all boolean, all words and all double words of the failsafe communication DB
        /// </summary>
        /// <param name="commDb">failsafe communication DB</param>
        /// <param name="isImageDb">flag that identifies the PBK-DB can be an image DB</param>
        /// <param name="countBool">counter of boolean in word filling case in communication DB</param>
        /// <param name="count16">counter of 16 bit data variables in communication DB</param>
        /// <param name="count32">counter of 32 bit data variables in communication DB</param>
        /// <returns>null: o k, otherwise error text</returns>
        private string GetCommDbParamCount(IFBlock commDb, bool isImageDb, out int countBool, out int count16, out int count32)
        {
            // Only the last error found survives, because each check overwrites errMsg. The two
            // limit checks after the loop run last and therefore take precedence.
            string errMsg = null;
            TypeClass lastType = TypeClass.VOID;
            bool foundImageLow = false;
            bool foundImageHigh = false;
            countBool = 0;
            count16 = 0;
            count32 = 0;

            // Only the STAT section is inspected; members in other sections do not affect any
            // count.
            IMemberView mView = GetMemberView(commDb);
            IMemberContainer statSc = GetSectionContainer(mView, Section.STAT);
            if (statSc != null && statSc.Children != null)
            {
                foreach (IMember t in statSc.Children)
                {
                    // attention extra code for image DB needed
                    if (isImageDb)
                    {
                        // foundImageLow is recomputed for every member, but foundImageHigh stays
                        // true after the first member whose name ends in _H. From then on every
                        // later 32-bit member is counted as count32.
                        foundImageLow = (t.Name).EndsWith("_L");
                        if (t.Name.EndsWith("_H"))
                        {
                            foundImageHigh = true;
                        }
                    }

                    if (t != null)
                    {
                        TypeClass type = t.TypeData.OperandType;

                        switch (type)
                        {
                            case TypeClass.BOOL:
                                // Bools must form one leading group: a bool after a member of
                                // another type, once bools have been counted, is an order error,
                                // as is any bool after a 16-bit or 32-bit member.
                                if (type != lastType && countBool != 0)
                                {
                                    errMsg = "S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER";
                                }
                                if (count16 != 0 || count32 != 0)
                                {
                                    errMsg = "S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER";
                                }
                                countBool++;
                                break;
                            case TypeClass.BYTE:
                            case TypeClass.CHAR:
                                errMsg = "S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE";
                                break;
                            case TypeClass.INT:
                            case TypeClass.WORD:
                                if (isImageDb)
                                {
                                    // In image DBs a 16-bit variable without the _L suffix counts
                                    // as 16 bools' worth of space, by adding 16 to countBool.
                                    if (!foundImageLow)
                                    {
                                        // A 16-bit member whose name ends in _L is not counted at
                                        // all in an image DB.
                                        countBool += 16;
                                    }
                                }
                                else
                                {
                                    if (count32 != 0)
                                    {
                                        errMsg = "S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER";
                                    }
                                    count16++;
                                }
                                break;
                            case TypeClass.DINT:
                            case TypeClass.TIME:
                            case TypeClass.DWORD:
                                if (isImageDb)
                                {
                                    // In an image DB a 32-bit member counts as one 16-bit value
                                    // unless it ends in _L or an _H member has appeared. Otherwise
                                    // it counts as a 32-bit value.
                                    if (!foundImageLow && !foundImageHigh)
                                    {
                                        count16++;
                                    }
                                    else
                                    {
                                        count32++;
                                    }
                                }
                                else
                                {
                                    // In non-image DBs 32-bit members are counted without any
                                    // order check, since only bools and 16-bit members test what
                                    // came before them.
                                    count32++;
                                }
                                break;
                            case TypeClass.REAL:
                                errMsg = "S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE";
                                break;
                            default:
                                errMsg = "S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE";
                                break;
                        }
                        lastType = type;
                    }
                }
            }
            // check multiple of 16 possible calculation error
            if (countBool % 16 != 0)
            {
                // For image DBs this also covers the 16 units added per unsuffixed 16-bit member.
                // For example, 8 bools plus one such word give 24, which is rejected.
                errMsg = "S7FCO_ERR_PBK_DB_BOOL_DECLARATION_COUNT_NO_MULTIPLE_OF_WORD";
            }

            // Boolean array G_DADDR-1 can contain words[0..8] max 128 bool is allowed
            if (countBool > 128)
            {
                // Exceeding 128 reports the limit error even when the multiple-of-16 check also
                // failed, since this check runs last.
                errMsg = "S7FCO_ERR_PBK_DB_BOOL_COUNT_LIMIT_EXCEEDED";
            }
            return errMsg;
        }
    }
}
