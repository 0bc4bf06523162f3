using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers
{
    /// <summary>
    /// Undocumented class FBParserPolymorphic.
    /// </summary>
    internal class FBParserPolymorphic : FBParser
    {
        /// <summary>
        /// Undocumented method FBParserPolymorphic.FBParserPolymorphic.
        /// </summary>
        /// <param name="gate"></param>
        public FBParserPolymorphic(IFLDCallBoxGate gate) : base(gate) { }

        /// <summary>
        /// Undocumented method FBParserPolymorphic.Sons.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        protected override int Sons(IFLDNode current) => current.CountSons() - 1;
        /// <summary>
        /// Undocumented method FBParserPolymorphic.GetInputNode.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        protected override IFLDNode GetInputNode(IFLDNode current) => current.First;

        /// <summary>
        /// Undocumented method FBParserPolymorphic.FirstFormalParam.
        /// </summary>
        /// <param name="current"></param>
        /// <param name="bHasEN"></param>
        /// <returns></returns>
        protected override IFLDNode FirstFormalParam(IFLDNode current, bool bHasEN) => bHasEN ? current.First.Right : current.First;
    }
}
