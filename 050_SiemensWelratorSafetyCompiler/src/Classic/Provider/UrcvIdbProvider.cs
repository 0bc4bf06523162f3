/*
 * Creates an instance data block for the URCV function block and supplies that new block's number
 * as the parameter value. The order is fixed: find the FB in the runtimegroup's program, reserve
 * the next free failsafe number for a global DB on the program's controller target, create the IDB
 * under that number in the program's block container, then publish the number. Results go to the
 * inherited Value and IsSet, and Calculate always returns 0.
 */
using System;

using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.CompileMessage;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    class UrcvIdbProvider : ProviderBase
    {
        public IFailsafeRuntimegroup Rtg { get; set; }

        public UrcvIdbProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
            : base(paramDescr, isComplem)
        {
            Rtg = rtg;
        } // UrcvIdbProvider

        public override long Calculate()
        {

            IFailsafeProgram failProg = Rtg.Program;
            IFailsafeInternProgram failProgIntern = Rtg.ProgramIntern;

            // The parameter counts as set from here on; if the FB is missing it keeps the value 0.
            Value = 0;
            IsSet = true;

            IOfflineBlockBase urcvBlk = null;
            if (failProg != null)
            {
                urcvBlk = failProg.GetBlock(BlockClass.FB, KnowhowConstants.V_URCV);
            }

            if (urcvBlk != null)
            {
                // A header family that differs from the expected literal is logged as an internal
                // error, and the IDB is still created.
                if (urcvBlk.HeaderFamily != "xyz")
                {
                    failProgIntern.LogErrorMessage(
                        FCompilerStrings.Messages.ErrInternalFcompiler,
                        "unknown URCV", null, null);
                }

                int NrFailsafeIDB;
                // The as-cast gives null when the found block is not an IFFunctionBlock, and that
                // null is what is then passed to CreateIDB.
                IFFunctionBlock fFB = urcvBlk as IFFunctionBlock;
                // The number must be reserved before CreateIDB, because the new block is created
                // under exactly this number.
                failProgIntern.FailsafeData.GetNextFailsafeBlockNumber(failProg.GetControllerTarget()
                    , BlockClass.GLOBAL_DB
                    , out NrFailsafeIDB);

                // The name "F_FURcvIDB" and the three single-space strings are handed to the block
                // manager unchanged.
                failProgIntern.FailsafeBlockManager.CreateIDB(failProg.BlockContainer, fFB, NrFailsafeIDB,
                    "F_FURcvIDB",
                    " ",
                    " ",
                    " ");

                // Value is the newly reserved IDB number, not the FB's own number; a reserved
                // number of 12 gives Value 12.
                Value = (UInt32)NrFailsafeIDB;  // IDB URCV
            }
            else
            {
                // WELRATOR__SAFETY:Failsafe\Fehlermeldungen.stw(3,$ID_S7FCO_ERR_FB_NOT_FOUND,"*%1*-Baustein nicht gefunden. Bitte laden Sie den *%1*-Baustein in die CPU oder "
                //  "erstellen Sie den *%1*-Baustein in der Projektsicht. Anschließend wird die fehlgeschlagene Übersetzung automatisch fortgesetzt.")
                failProgIntern.LogErrorMessage(FCompilerStrings.Messages.ErrCoBlkNotFound, "URCV");
            }
            return 0;
        } // Calculate
    } // UrcvIdbProvider
} // Siemens.Welrator.Safety.Compiler
