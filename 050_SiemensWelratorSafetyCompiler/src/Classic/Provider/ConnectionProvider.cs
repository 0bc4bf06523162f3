/*
 * Resolves a library-block parameter whose value comes from a connected block or from
 * runtime-group data, chosen by the connect type in the parameter description. Calculate clears
 * every result property, looks up the named block in the runtime group's program, then dispatches:
 * FromCallId reads the F-call number, FromOwnIdb uses the given instance DB, IsBlockOfIdb and
 * IsBlock use the looked-up block, and FromAttrOfTarget, FromFixedValue and IsK7Block set nothing.
 * It returns 0, or -1 after logging an error when the named block or the F-call info is missing.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class ConnectionProvider : ProviderBase
    {
        /// <summary>
        /// Instance DB whose number FromOwnIdb supplies and which becomes ProvideWithNumber.
        /// </summary>
        public IFDataBlock Idb { get; set; }
        /// <summary>
        /// Fallback instance block for a connected code block when no tree instance is set.
        /// </summary>
        public IOfflineBlockBase StdIdb { get; set; }
        /// <summary>
        /// Supplies the program, algorithm info, diagnostic call and error log; Calculate reads its
        /// Program first, so it must be non-null.
        /// </summary>
        public IFailsafeRuntimegroup Alg { get; set; }
        /// <summary>
        /// Tree instance whose IDB is preferred over StdIdb for a connected code block.
        /// </summary>
        public IFailsafeNode TrInst { get; set; }

        public ConnectionProvider(IFailsafeLibBlkParamDescr paramDescr, IFDataBlock idb, IOfflineBlockBase stdIdb, IFailsafeRuntimegroup alg,
                                  IFailsafeNode trInst, bool isComplem)
          : base(paramDescr, isComplem)
        {
            Idb = idb;
            StdIdb = stdIdb;
            Alg = alg;
            TrInst = trInst;
        }

        public override long Calculate()
        {
            IOfflineBlockBase connectBlk = null;
            long retVal = 0;
            IFailsafeProgram prog = Alg.Program;
            Value = 0;
            ProvideWithNumber = null;
            IsSet = false;
            IsComplemNr = false;
            IsIgnore = false;

            string blkName = ParamDescr.ConnectDescr.BstName;
            prog = Alg.Program;

            if (prog != null)
            {
                // TryGetValue leaves connectBlk null for an unknown name, which sends block-based
                // connect types to the error branch.
                prog.GetBlockList().TryGetValue(blkName, out connectBlk);
            }

            if (ParamDescr.ConnectDescr.ConnectType == FailsafeLibBlkCorrelType.FromCallId)
            {
                retVal = GetCallNumber();
            }
            else if (ParamDescr.ConnectDescr.ConnectType == FailsafeLibBlkCorrelType.FromOwnIdb)
            {
                // Its outcome lives only in the result properties; the return value stays 0 even
                // if the IDB has no number.
                GetOwnIdbNumber();
            }
            else if (ParamDescr.ConnectDescr.ConnectType == FailsafeLibBlkCorrelType.FromAttrOfTarget ||
              ParamDescr.ConnectDescr.ConnectType == FailsafeLibBlkCorrelType.FromFixedValue)
            {
                // no Init needed
            }
            else
            {
                if (connectBlk != null)
                {
                    if (ParamDescr.ConnectDescr.ConnectType == FailsafeLibBlkCorrelType.IsBlockOfIdb)
                    {
                        GetConnectedIdb(blkName, connectBlk);
                    }
                    else if (ParamDescr.ConnectDescr.ConnectType == FailsafeLibBlkCorrelType.IsBlock)
                    {
                        GetConnectedBlock(connectBlk, prog);
                    }
                    else if (ParamDescr.ConnectDescr.ConnectType == FailsafeLibBlkCorrelType.IsK7Block)
                    {
                        // not handled in provider
                    }
                }
                else if (!IsIgnore)
                {
                    ILocationNavigator locationNavigator = null;
                    // The lookup name goes into the message, and -1 reports that this parameter
                    // could not be resolved.
                    Alg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", blkName, null, locationNavigator);
                    retVal = -1;
                }
            }

            return retVal;
        }

        /// <summary>
        /// A block number of -1 means none is assigned and nothing is set; only this path fills
        /// ProvideWithNumber and raises IsComplemNr.
        /// </summary>
        private void GetOwnIdbNumber()
        {
            int blkNr = Idb.BlockNumber;
            if (blkNr != -1)
            {
                Value = (uint)blkNr;
                ProvideWithNumber = Idb;
                IsComplemNr = true;
                IsSet = true;
                IsIgnore = false;
            }
        }

        /// <summary>
        /// Takes FCallNr from the algorithm info; if that info is absent it logs the not-found
        /// error under the fixed name F-Call and returns -1.
        /// </summary>
        private long GetCallNumber()
        {
            long retVal = 0;

            if (Alg != null && Alg.AlgInfo != null)
            {
                Value = (uint)Alg.AlgInfo.FCallNr;
                IsIgnore = false;
                IsSet = true;
            }
            else if (!IsIgnore)
            {
                ILocationNavigator locationNavigator = null;
                Alg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", "F-Call", null, locationNavigator);
                retVal = -1;
            }

            return retVal;
        }

        /// <summary>
        /// The block's own number becomes the value unless it is -1; independently, a program
        /// implementing IFailsafeInternProgram registers the block: flagged for the loadable
        /// binary, its F-block info added to the runtime group, and recorded as used.
        /// </summary>
        private void GetConnectedBlock(IOfflineBlockBase connectBlk, IFailsafeProgram prog)
        {
            int blkNr = connectBlk.BlockNumber;
            if (blkNr != -1)
            {
                Value = (uint)blkNr;
                IsSet = true;
                IsIgnore = false;
            }

            IFailsafeInternProgram ifp = prog as IFailsafeInternProgram;
            if (ifp != null)
            {
                SetFailsafeInLoadableBinary(connectBlk, true);
                Alg.AddFBlockInfo((IFBlock)connectBlk);
                ifp.AddUsedBlock(connectBlk);
            }
        }

        /// <summary>
        /// F_CTRL_1 and F_CTRL_2 take the control numbers from the algorithm info, and F_DIAG_N
        /// takes the number of the diagnostic call's instance DB, none of them reading connectBlk;
        /// any other name must be a code block, whose instance DB comes from TrInst first and
        /// StdIdb second.
        /// </summary>
        private void GetConnectedIdb(string blkName, IOfflineBlockBase connectBlk)
        {
            if (blkName == "F_CTRL_1")
            {
                if (Alg != null)
                {
                    Value = (uint)Alg.AlgInfo.Ctrl1Nr;
                    IsSet = true;
                    IsIgnore = false;
                }
            }
            else if (blkName == "F_CTRL_2")
            {
                if (Alg != null)
                {
                    Value = (uint)Alg.AlgInfo.Ctrl2Nr;
                    IsSet = true;
                    IsIgnore = false;
                }
            }
            else if (blkName == "F_DIAG_N")
            {
                if (Alg != null)
                {
                    FBlockInstance diag = Alg.DiagCall;
                    if (diag != null)
                    {
                        IFDataBlock idb = diag.Idb;
                        if (idb != null)
                        {
                            Value = (uint)idb.BlockNumber;
                            IsSet = true;
                            IsIgnore = false;
                        }
                    }
                }
            }
            else
            {
                // For a code block, having neither TrInst nor StdIdb, or a tree instance without
                // an IDB, leaves the parameter unset with no error.
                if (connectBlk is IFCodeBlock)
                {
                    if (TrInst != null)
                    {
                        IFDataBlock idb = TrInst.GetIDB();
                        if (idb != null)
                        {
                            Value = (uint)idb.BlockNumber;
                            IsSet = true;
                            IsIgnore = false;
                        }
                    }
                    else if (StdIdb != null)
                    {
                        Value = (uint)StdIdb.BlockNumber;
                        IsSet = true;
                        IsIgnore = false;
                    }

                    return;
                }

                ILocationNavigator locationNavigator = null;
                if (ParamDescr != null && ParamDescr.ConnectDescr != null && ParamDescr.ConnectDescr.BstName != null)
                {
                    blkName = ParamDescr.ConnectDescr.BstName;
                }
                // A non-code block is reported here, yet Calculate still returns 0 for it, unlike
                // the missing-block case.
                Alg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", blkName, null, locationNavigator);
            }
        }
    }
}
