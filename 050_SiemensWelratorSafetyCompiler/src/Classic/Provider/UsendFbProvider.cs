/*
 * Supplies a parameter value equal to the block number of the USEND function block in the
 * runtimegroup's program. It follows the same steps as the URCV FB provider. Here, though, both
 * error logs are guarded by a null check on the internal program, so without one, problems pass
 * silently while Value and IsSet are still written. Calculate always returns 0; its output is
 * Value and IsSet.
 */
using System;

using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.CompileMessage;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    class UsendFbProvider : ProviderBase
    {
        public IFailsafeRuntimegroup Rtg { get; set; }

        public UsendFbProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
            : base(paramDescr, isComplem)
        {
            Rtg = rtg;
        } // UsendFbProvider

        public override long Calculate()
        {

            IFailsafeProgram failProg = Rtg.Program;
            IFailsafeInternProgram failProgIntern = Rtg.ProgramIntern;

            // Resetting before the lookup means a missing USEND block leaves IsSet true with Value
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
                // A header family other than the expected literal is logged only when an internal
                // program exists, and the block number is taken either way.
                if (usendBlk.HeaderFamily != "xyz" &&
                    failProgIntern != null)
                {
                    failProgIntern.LogErrorMessage(
                      FCompilerStrings.Messages.ErrInternalFcompiler,
                      "unknown USEND-block", null, null);
                }
                // For example, a USEND block numbered 401 yields Value 401.
                Value = (UInt32)usendBlk.BlockNumber;
            }
            else
            {
                // WELRATOR__SAFETY:Failsafe\Fehlermeldungen.stw(3,$ID_S7FCO_ERR_FB_NOT_FOUND,"*%1*-Baustein nicht gefunden. Bitte laden Sie den *%1*-Baustein in die CPU oder "
                // "erstellen Sie den *%1*-Baustein in der Projektsicht. Anschließend wird die fehlgeschlagene Übersetzung automatisch fortgesetzt.")
                if (failProgIntern != null)
                {
                    failProgIntern.LogErrorMessage(FCompilerStrings.Messages.ErrCoBlkNotFound, "USEND");
                }
            }

            return 0;
        } // Calculate
    } // UsendFbProvider
} // Siemens.Welrator.Safety.Compiler
