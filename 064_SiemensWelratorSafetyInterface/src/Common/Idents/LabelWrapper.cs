/*
 * Wraps a label ident that reports only the Label kind and keeps the base defaults for data block,
 * UDT, member and index idents, with no block interface factory or syntax check assigned.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class LabelWrapper : IdentWrapperBase<ILabel>, ILabelWrapper
    {
        public LabelWrapper(ILabel ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        {
        }

        protected override IdentKind GetIdentKind()
        {
            return IdentKind.Label;
        }
    }
}
