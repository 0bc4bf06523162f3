using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossReference;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Moves IEC timer TCSs after the before marked plusstatements
    /// </summary>
    public interface IMoveIecTimerTCS
    {
        /// <summary>
        /// ordered list of plusStatement and all TCSs at the position "index"
        /// are moved after the plusStatement
        /// </summary>
        /// <param name="plusStatements"></param>
        /// <param name="index"></param>
        /// <param name="parameterManager"></param>
        void MoveIEC_TimerTCS(IList<IBaseStatement> plusStatements, int index, ParameterManager parameterManager);
    }
}
