/*
 * Adapts an AUF DB block ident for access by reusing the DB block access behavior of the base
 * wrapper and only extending the ident kind it reports.
 */
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// Wrapper class for access functionalities to an AUF DB block attribute ident.
    /// </summary>
    internal class AufDbAccessWrapper : DBBlockAccessWrapper
    {
        /// <summary>
        /// Hands every dependency unchanged to the base wrapper and keeps no state of its own.
        /// </summary>
        public AufDbAccessWrapper(
            IAufDBBlock ident,
            IOfflineBlockBase blockBase,
            IFailsafeObjectFactory failsafeObjectFactory,
            IFailsafeDevSetting failsafeDevSetting,
            IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        {
        }

        /// <inheritdoc cref="ElementAccessWrapper.GetIdentKind" />
        protected override IdentKind GetIdentKind()
        {
            // The bitwise OR keeps whatever flags the base reports and adds AufDbBlockAccess, so
            // the result carries both.
            return base.GetIdentKind() | IdentKind.AufDbBlockAccess;
        }
    }
}
