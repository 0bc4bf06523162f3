/*
 * Read-only pair of a type operand and block interface info, both set once by the constructor; the
 * constructor stores null values as given.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData
{
    internal class CallPartIdentInfo : ICallPartIdentInfo
    {
        public CallPartIdentInfo(ITypeOperand typeOperand, IBlockInterfaceInfo blockInterfaceInfo)
        {
            TypeOperand = typeOperand;
            BlockInterfaceInfo = blockInterfaceInfo;
        }

        public ITypeOperand TypeOperand { get; }
        public IBlockInterfaceInfo BlockInterfaceInfo { get; }
    }
}
