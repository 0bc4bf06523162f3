/*
 * Supplies a parameter value equal to the block number of the URCV function block in the
 * runtimegroup's program. The group is taken from the constructor, or later through the public
 * setter. Calculate writes its result into the inherited Value and IsSet and always returns 0. Any
 * problem found is reported through the group's internal program, and the parameter is still
 * marked as set.
 */
using System;

using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.CompileMessage;
namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    class UrcvFbProvider : ProviderBase
    {
        public IFailsafeRuntimegroup Rtg { get; set; }

        public UrcvFbProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
            : base(paramDescr, isComplem)
        {
            Rtg = rtg;
        } // UrcvFbProvider

        public override long Calculate()
        {

            IFailsafeProgram failProg = Rtg.Program;
            IFailsafeInternProgram failProgIntern = Rtg.ProgramIntern;

            // Value is reset and IsSet raised before the lookup, so a missing block still leaves
            // the parameter set, holding 0.
            Value = 0;
            IsSet = true;

            IOfflineBlockBase urcvBlk = null;
            // With no program, the block stays null and the not-found branch below runs.
            if (failProg != null)
            {
                urcvBlk = failProg.GetBlock(BlockClass.FB, KnowhowConstants.V_URCV);
            }

            if (urcvBlk != null)
            {
                // A header family other than the expected literal is logged as an internal
                // compiler error, but the branch continues and the block number is still used.
                if (urcvBlk.HeaderFamily != " ")
                {
                    failProgIntern.LogErrorMessage(
                      FCompilerStrings.Messages.ErrInternalFcompiler,
                      "unknown URCV", null, null);
                }
                // For example, a URCV block numbered 400 yields Value 400.
                Value = (UInt32)urcvBlk.BlockNumber;
            }
            else
            {
                // WELRATOR__SAFETY:Failsafe\Fehlermeldungen.stw(3,$ID_S7FCO_ERR_FB_NOT_FOUND,"*%1*-Baustein nicht gefunden. Bitte laden Sie den *%1*-Baustein in die CPU oder "
                // "erstellen Sie den *%1*-Baustein in der Projektsicht. Anschließend wird die fehlgeschlagene Übersetzung automatisch fortgesetzt.")
                failProgIntern.LogErrorMessage(FCompilerStrings.Messages.ErrCoBlkNotFound, "URCV");
            }

            return 0;
        } // Calculate
    } // UrcvFbProvider
} // Siemens.Welrator.Safety.Compiler
