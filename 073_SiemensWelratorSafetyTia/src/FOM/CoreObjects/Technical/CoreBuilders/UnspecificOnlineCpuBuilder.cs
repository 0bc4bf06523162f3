/*
 * Builds UnspecificOnlineCpu wrappers for online controller target core objects. The online CPU
 * information is resolved from IHwcnInfo at build time; the service itself is not handed to the
 * created object.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class UnspecificOnlineCpuBuilder : FailsafeCoreObjectBuilder
    {
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly IHwcnInfo m_HwcnInfo;

        public UnspecificOnlineCpuBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IFOnlineDlc fOnlineDlc, IHwcnInfo hwcnInfo)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Both dependencies are checked before either field is set; a null one throws at
            // construction.
            if (fOnlineDlc == null)
            {
                throw new ArgumentNullException(nameof(fOnlineDlc));
            }

            if (hwcnInfo == null)
            {
                throw new ArgumentNullException(nameof(hwcnInfo));
            }

            m_HwcnInfo = hwcnInfo;
            m_FOnlineDlc = fOnlineDlc;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(S7ControllerOnlineTargetData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // GetOnlineCpuInfo is called on each creation with the target's core object. The CPU
            // therefore receives information fetched for that target at the moment it is built.
            return new UnspecificOnlineCpu(coreObject, FomTechnicalCoreObjectsBlFactory,
                FailsafeObjectFactory, m_FOnlineDlc, m_HwcnInfo.GetOnlineCpuInfo(coreObject));
        }
    }
}
