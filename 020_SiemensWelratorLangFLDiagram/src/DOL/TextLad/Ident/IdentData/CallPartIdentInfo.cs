/*
 * Holds a type operand and a block interface info, both set once in the constructor and never
 * checked, so either may be null.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.IdentData
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal class CallPartIdentInfo : ICallPartIdentInfo
    {

        #region constructor

        public CallPartIdentInfo(ITypeOperand typeOperand, IBlockInterfaceInfo blockInterfaceInfo)
        {
            this.TypeOperand = typeOperand;
            this.BlockInterfaceInfo = blockInterfaceInfo;
        }

        #endregion

        #region ICallPartIdentInfo
        public ITypeOperand TypeOperand { get; }
        public IBlockInterfaceInfo BlockInterfaceInfo { get; }
        #endregion
    }
}
