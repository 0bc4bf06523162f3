/*
 * Compiles the equation text of a calculation box into the given fragment. Generate wraps any
 * failure in a PlusGeneratorException, and GenerateEquation(frag) skips an empty equation. The
 * two-argument overload does the work: it hands the CalcCompiler the wire on the EqIn pin and
 * registers a debug operand for each EqVar wire. It then compiles, logs any compile error to the
 * compile unit and finally attaches the part to the fragment's debug RLO.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    using System;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    internal class CalcPart : Part, IFLDCalcPart
    {
        #region IFLDCalcPart Members

        public CalcPart(int iPart)
            : base(iPart)
        { }

        #endregion

        #region IFLDPart Member

        public override void Generate(IFLDPlusFragment frag)
        {
            if (null == frag) { throw new ArgumentNullException("frag"); }

            // Every exception from the equation path, whatever its type, leaves as the same
            // PlusGeneratorException message.
            try
            {
                if (string.IsNullOrEmpty(this.Equation) == false)
                {
                    this.GenerateEquation(frag);
                }
            }
            catch
            {
                throw new PlusGeneratorException("CalcBox exception");
            }
        }

        /// <summary>
        /// Compiles the equation attribute of this calc part to an fragment. 
        /// This method handles the pin instance variables of the calc element.
        /// It build a connection array
        /// </summary>
        /// <param name="frag">the to compile fragment</param>
        /// <returns>true if compilation retruns without error</returns>
        /// <exception cref="System.ArgumentNullException"/> 
        public bool GenerateEquation(IFLDPlusFragment frag)
        {
            if (null == frag) { throw new ArgumentNullException("frag"); }

            // An empty or null Equation returns false without running the compiler.
            return string.IsNullOrEmpty(this.Equation) == false
                && this.GenerateEquation(frag, this.Equation);
        }

        /// <summary>
        /// Compiles the string strEquation to fragment. 
        /// This method handles the pin instance variables of the calc element.
        /// It build a connection array
        /// </summary>
        /// <param name="frag">the to compile fragment</param>
        /// <param name="strEquation">the equation string</param>
        /// <returns>true if compilation retruns without error</returns>
        /// <exception cref="System.ArgumentNullException"/> 
        public bool GenerateEquation(IFLDPlusFragment frag, String strEquation)
        {
            if (null == frag) { throw new ArgumentNullException("frag"); }
            if (null == strEquation) { throw new ArgumentNullException("strEquation"); };

            IFLDPartConnection inpConn = this.AccessHelper.GetConnection(PinNames.EqIn);

            CalcCompiler calcCompiler = new CalcCompiler(frag.IdentInfo, this.IdentManager, inpConn.Wire, this.SrcType);
            BlockLogicError error;

            // The cardinality of the family pin at index 1 bounds the EqVar loop below, which
            // reads cards 1 through that count, and the same count is also passed to the compiler.
            var gatePin = this.GateFacade.FamilyFacade.GetPins().Values[1];
            int cardForPin = this.GateFacade.GetCardForPin(gatePin);
            CalcCompilerDebugInfo calcDebugInfo = new CalcCompilerDebugInfo();
            for (Int32 iCard = 1; iCard <= cardForPin; ++iCard)
            {
                IFLDWire wire = this.AccessHelper.GetWire(PinNames.EqVar, iCard);
                IConvertibleOperand tempOperand = frag.DebugInfo.ReadInConvertibleOperand(wire);
                // Each operand is attached to its wire and stored under the wire UId in the debug
                // info that is handed to the compiler.
                tempOperand.SrcOperand.Attach(wire, null);
                calcDebugInfo.StoreConvertibleOperand(wire.UId, tempOperand);
            }
            var ok = calcCompiler.GenerateEquation(frag, strEquation, this, cardForPin, calcDebugInfo, out error);

            // Errors are only logged, and the return value still comes from the compiler. A
            // BlockLogicError whose name contains "BL" is used as its own message key, and any
            // other error falls back to BL_COMPILE_FAILED.
            if (error != BlockLogicError.OK)
            {
                string messageKey = "BL_COMPILE_FAILED";
                if (EnumConverter.ToString<BlockLogicError>(error).Contains("BL"))
                {
                    messageKey = EnumConverter.ToString<BlockLogicError>(error);
                }
                this.Net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", messageKey, DisplayStrategy.PROPERTY_ERRORLIST, this.UId);

            }
            // With ENO disabled, the existing debug RLO is kept and only gets this part attached;
            // otherwise a fresh RLO is read from the debug info and replaces it.
            if (this.DisableENO)
            {
                frag.DebugRlo.Attach(this);
            }
            else
            {
                frag.DebugRlo = frag.DebugInfo.ReadRlo().Attach(this);
            }

            return ok;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The value is stored in the part attributes rather than in this class.
        /// </summary>
        public string Equation
        {
            get
            {
                return this.PartAttributes.Equation;
            }
            set
            {
                this.PartAttributes.Equation = value;
            }
        }
        #endregion
    }
}
