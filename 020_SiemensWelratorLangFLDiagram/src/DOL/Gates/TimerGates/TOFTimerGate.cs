using Siemens.Welrator.Lang.CrossReference.UnitModule;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.BlockJobs.Internal;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.Base.Symbols;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.PartsDescriptionInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates
{
    /// <summary>
    /// IEC Timer Gate.
    /// </summary>
    internal class TOFTimerGate : IECTimerGate
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="family">TimerGate's Family</param>
        /// <param name="type">type of gate</param>
        public TOFTimerGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
        }


        /// <summary>
        /// Checks whether the pin is connectable or not
        /// </summary>
        /// <param name="pinID">the pin's ID to connect</param>
        /// <returns>true if connectable</returns>
        public override bool IsPinConnectable(IFLDPartConnectionInternalUId pinID)
        {
            if(pinID.Name == PinNames.EN_R)
            {
                return false;
            }

            return base.IsPinConnectable(pinID);
        }

    }
}
