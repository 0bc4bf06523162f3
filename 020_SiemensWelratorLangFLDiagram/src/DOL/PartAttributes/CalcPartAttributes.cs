/*
 * Keeps a part's equation text and its validity flag in plain fields on top of the templated base
 * attributes, and declares that equations are supported.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;

    internal class CalcPartAttributes : GenericTemplatedPartAttributes
    {
        private string m_Equation = "";

        private bool m_EquationValid = true;

        internal CalcPartAttributes(IFLDNet net, IFLDGate gate) : base(net, gate)
        {
        }

        /// <summary>
        /// The equation starts as the empty string and is valid until a caller sets either
        /// property. Both setters store any value without checking it.
        /// </summary>
        public override string Equation
        {
            get { return m_Equation; }
            set { m_Equation = value; }
        }

        public override bool EquationValid
        {
            get { return m_EquationValid; }
            set { m_EquationValid = value; }
        }

        public override bool SupportsEquation => true;

        public override TypeClass SrcType
        {
            // The source type can only be read. It is taken from the operand software type found
            // under "SrcType", and setting it throws PartException.
            get { return GetOperandSoftwareType("SrcType").TypeClass; }

            set { throw new PartException("set SrcType not supported for CalcPart"); }
        }
    }
}
