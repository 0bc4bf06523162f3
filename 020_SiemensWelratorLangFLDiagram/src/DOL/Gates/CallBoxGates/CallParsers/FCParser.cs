using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers
{
    /// <summary>
    /// Undocumented class FCParser.
    /// </summary>
    internal class FCParser : CallParser
    {
        /// <summary>
        /// Undocumented method FCParser.FCParser.
        /// </summary>
        /// <param name="gate"></param>
        public FCParser(IFLDCallBoxGate gate) : base(gate) { }

        /// <summary>
        /// Undocumented method FCParser.Sons.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        protected override int Sons(IFLDNode current) => current.CountSons() - 2;
        /// <summary>
        /// Undocumented method FCParser.GetInputNode.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        protected override IFLDNode GetInputNode(IFLDNode current) => current.First.Right;

        /// <summary>
        /// Undocumented method FCParser.FirstFormalParam.
        /// </summary>
        /// <param name="current"></param>
        /// <param name="bHasEN"></param>
        /// <returns></returns>
        protected override IFLDNode FirstFormalParam(IFLDNode current, bool bHasEN) =>
            current.First.Right.Right;
    }
}
