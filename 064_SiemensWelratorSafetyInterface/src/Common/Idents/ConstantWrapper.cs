/*
 * Wraps a literal constant ident, exposing its display string and constant value and, for global
 * constants, the tag that defines it. The ident kind marks it as both a constant and a data
 * access. BLTag first asks the global constant for its tag constant and, when that is null, falls
 * back to the upload regeneration service passed to the constructor.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// This wrapper class encapsulates <see cref="IConstant"/> and provides additional functionality. 
    /// 
    /// This class is used for <see cref="Siemens.Simatic.PlcLanguages.Public.BlockModel.AccessStorageType.Literal"/> constants.
    /// </summary>
    internal class ConstantWrapper : IdentWrapperBase<IConstant>, IConstantWrapper
    {
        private IGlobalConstant GlobalConstant
        {
            // Valid only when HasBLTag is true; any other IConstant throws InvalidCastException
            // here, which is why BLTag checks HasBLTag first.
            get { return (IGlobalConstant)IecplIdent; }
        }

        private readonly IOfflineDataBasedUploadRegenerationService m_OfflineDataBasedUploadRegenerationService;

        public ConstantWrapper(IConstant ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory,
                               IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory,
                               IOfflineDataBasedUploadRegenerationService offlineDataBasedUploadRegenerationService)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        {
            // Stored without a null check; it is used only in BLTag's fallback, when
            // GetTagConstant returns null.
            m_OfflineDataBasedUploadRegenerationService = offlineDataBasedUploadRegenerationService;
        }

        protected override IdentKind GetIdentKind()
        {
            return IdentKind.Constant | IdentKind.DataAccess;
        }

        public string StringValue
        {
            get { return IecplIdent.AbsDispString; }
        }

        public IInitInfo ConstantValue
        {
            get { return IecplIdent.ConstantValue; }
        }

        public bool HasBLTag
        {
            get { return IecplIdent is IGlobalConstant; }
        }

        public IBLTag BLTag
        {
            get
            {
                if (!HasBLTag)
                {
                    throw new InvalidOperationException("This constant has no BLTag. Please ask HasBLTag before!");
                }

                // Because of the null-coalescing fallback, the service is consulted only for
                // global constants that have no tag constant.
                return GlobalConstant.GetTagConstant() ?? m_OfflineDataBasedUploadRegenerationService.GetBlTag(GlobalConstant);
            }
        }
    }
}
