/*
 * Builds statement lists that test breakpoint trigger conditions on a tag: edges, rising or
 * falling signals, ranges, equality, bit patterns, value changes, or never. Separate helpers fill
 * lists that the caller owns.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    public interface IDebugTriggerInstructionFactory
    {
        /// <summary>
        /// The edge, signal and value-change variants also report a byte count through
        /// triggerGlobalBytes; the range, equality and pattern variants have no such output.
        /// </summary>
        IList<IBaseStatement> CreateMC7CodeForEdgeDetection(IIdent tag, bool rising, out uint triggerGlobalBytes);

        IList<IBaseStatement> CreateMC7CodeForRisingOrFallingSignal(IIdent tag, IIdent value, bool rising, out uint triggerGlobalBytes);

        IList<IBaseStatement> CreateMC7CodeTagInRange(IIdent tag, IIdent lowerLimit, IIdent upperLimit, bool inRange);

        IList<IBaseStatement> CreateMC7CodeTagEqualsValue(IIdent tag, IIdent value, bool negate);

        IList<IBaseStatement> CreateMC7CodeTagMatchesPattern(IIdent tag, IIdent pattern, IIdent mask, bool negate);

        IList<IBaseStatement> CreateMC7CodeOnValueChanged(IIdent tag, out uint triggerGlobalBytes);

        IList<IBaseStatement> CreateMC7CodeNever();

        /// <summary>
        /// These helpers return nothing and instead work on the passed temp identifier and
        /// statement lists.
        /// </summary>
        void CreateDbEntryMC7p(List<IIdent> tempIdentList, List<IBaseStatement> statementList, int ptrNr, int dbNr);

        void CheckStackDepthMC7p(List<IIdent> tempIdentList, List<IBaseStatement> statementList, int depth);

        void CreateCallPathEntryMC7p(List<IIdent> tempIdentList, List<IBaseStatement> statementList, int level, DebugCodeAddress codeAddress, CallPathQuality quality);
    }
}
