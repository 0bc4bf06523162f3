/*
 * Fallback wrapper for an ident of no specific kind: it reports the Unknown kind, adds no members
 * and keeps all other behaviour from the shared base.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class UnknownIdentWrapper : IdentWrapperBase<IIdent>, IUnknownIdentWrapper
    {
        public UnknownIdentWrapper(IIdent ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        { }

        protected override IdentKind GetIdentKind()
        {
            return IdentKind.Unknown;
        }
    }
}
