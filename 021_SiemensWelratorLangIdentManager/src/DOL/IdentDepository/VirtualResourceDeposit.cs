/*
 * Wraps a virtual-resource ident on top of NativeIdentDeposit rather than the operand deposits. It
 * exposes the area, the member container and the widest member's bit size by reading each one from
 * the wrapped ident. The class is sealed, unlike its sibling deposits.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.W;
using Siemens.Welrator.Lang.IdentManager.DOL.XRef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    sealed class VirtualResourceDeposit : NativeIdentDeposit, IVirtualResource
    {
        private IVirtualResource MyVirtualResource
        {
            get
            {
                return this.MyIdent as IVirtualResource;
            }
        }

        /// <summary>
        /// The explicit cast to INativeIdent is checked at run time and throws InvalidCastException
        /// if the object does not implement it.
        /// </summary>
        public VirtualResourceDeposit(IVirtualResource realIdent, IdentDepository depository)
            : base((INativeIdent)realIdent, depository)
        {
        }

        public ParameterArea Area { get { return MyVirtualResource.Area; } }
        public IMemberContainer MemberContainer { get { return MyVirtualResource.MemberContainer; } }
        public uint WidestMemberBitSize { get { return MyVirtualResource.WidestMemberBitSize; } }
    }
}
