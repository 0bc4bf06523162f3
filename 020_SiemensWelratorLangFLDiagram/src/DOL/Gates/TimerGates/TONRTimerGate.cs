using Siemens.Welrator.Lang.CrossReference.UnitModule;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.BlockJobs.Internal;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.Base.Symbols;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.PartsDescriptionInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates
{
    /// <summary>
    /// IEC TimerGate.
    /// </summary>
    internal class TONRTimerGate : IECTimerGate
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="family">TimerGate's Family</param>
        /// <param name="type">type of gate</param>
        public TONRTimerGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
        }


        /// <summary>
        /// Checks whether node attached to second son of the box gate is correct or not
        /// </summary>
        /// <param name="errorMessage">the error message reference</param>
        /// <param name="gt">gatetype of the gate</param>
        /// <param name="son">top node of the subexpression</param>
        protected override void CheckSon2(ref ErrorMessage errorMessage, GateTypeInternal gt, IFLDNode son)
        {
            if(!son.IsSetBoxNodeOrLeaf())
            {
                errorMessage = new ErrorMessage(null, 33, new string[] { son.GateType.ToString(), gt.ToString() });
            }
        }

    }
}
