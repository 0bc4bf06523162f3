/*
 * Creates an instance data block for the USEND function block and supplies that new block's number
 * as the parameter value. It finds the FB in the runtimegroup's program, reserves the next free
 * failsafe global-DB number on the program's controller target, and creates the IDB with that
 * number in the program's block container. It then stores the number in the inherited Value, with
 * IsSet raised at the start. Calculate always returns 0.
 */
using System;

using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.CompileMessage;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    class UsendIdbProvider : ProviderBase
    {
        public IFailsafeRuntimegroup Rtg { get; set; }

        public UsendIdbProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
            : base(paramDescr, isComplem)
        {
            Rtg = rtg;
        } // UsendIdbProvider

        public override long Calculate()
        {

            IFailsafeProgram failProg = Rtg.Program;
            IFailsafeInternProgram failProgIntern = Rtg.ProgramIntern;

            // The parameter counts as set from here on, so a missing USEND block leaves Value at
            // 0.
            Value = 0;
            IsSet = true;

            IOfflineBlockBase usendBlk = null;
            if (failProg != null)
            {
                usendBlk = failProg.GetBlock(BlockClass.FB, KnowhowConstants.V_USEND);
            }

            if (usendBlk != null)
            {
                // A header family that differs from the expected literal is logged as an internal
                // error, and IDB creation still goes ahead.
                if (usendBlk.HeaderFamily != "xyz")
                {
                    failProgIntern.LogErrorMessage(
                      FCompilerStrings.Messages.ErrInternalFcompiler,
                      "unknown USEND", null, null);
                }

                int NrFailsafeIDB;
                // The as-cast yields null for a block that is not an IFFunctionBlock, and that
                // null reaches CreateIDB.
                IFFunctionBlock fFB = usendBlk as IFFunctionBlock;
                // The number is reserved first because CreateIDB needs it to place the new block.
                failProgIntern.FailsafeData.GetNextFailsafeBlockNumber(failProg.GetControllerTarget()
                    , BlockClass.GLOBAL_DB
                    , out NrFailsafeIDB);

                failProgIntern.FailsafeBlockManager.CreateIDB(failProg.BlockContainer, fFB, NrFailsafeIDB,
                    "F_FUSendIDB",
                    " ",
                    " ",
                    " ");

                // The published value is the new IDB's number, for example 13, not the USEND FB's
                // number.
                Value = (UInt32)NrFailsafeIDB;  // IDB USEND
            }
            else
            {
                // WELRATOR__SAFETY:Failsafe\Fehlermeldungen.stw(3,$ID_S7FCO_ERR_FB_NOT_FOUND,"*%1*-Baustein nicht gefunden. Bitte laden Sie den *%1*-Baustein in die CPU oder "
                //  "erstellen Sie den *%1*-Baustein in der Projektsicht. Anschließend wird die fehlgeschlagene Übersetzung automatisch fortgesetzt.")
                failProgIntern.LogErrorMessage(FCompilerStrings.Messages.ErrCoBlkNotFound, "USEND");
            }
            return 0;
        } // Calculate
    } // UsendIdbProvider
} // Siemens.Welrator.Safety.Compiler
