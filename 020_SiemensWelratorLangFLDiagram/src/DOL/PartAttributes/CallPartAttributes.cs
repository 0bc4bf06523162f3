/*
 * Stores the block interface info of a call part in a plain field. It is null until a caller sets
 * it, and the setter stores any value unchecked.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    internal class CallPartAttributes : PartAttributes
    {
        private IBlockInterfaceInfo m_BlockIF;

        internal CallPartAttributes(IFLDNet net) : base(net)
        {
        }

        public override IBlockInterfaceInfo BlockIF
        {
            get { return m_BlockIF; }
            set { m_BlockIF = value; }
        }
    }
}
