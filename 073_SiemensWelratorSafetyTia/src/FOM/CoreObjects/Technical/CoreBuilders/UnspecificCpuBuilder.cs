/*
 * Builds UnspecificCpu wrappers for controller target core objects. The classifier and the
 * IFOnlineDlc, block service and IHwcnInfo dependencies are required and checked at construction.
 * They are then passed, together with both factories, to each CPU created.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class UnspecificCpuBuilder : FailsafeCoreObjectBuilder
    {
        private readonly IClassifier m_Classifier;

        private readonly IFOnlineDlc m_FOnlineDlc;

        private readonly IBlockService m_BlockService;

        private readonly IHwcnInfo m_HwcnInfo;

        public UnspecificCpuBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IClassifier classifier, IFOnlineDlc fOnlineDlc, IBlockService blockService, IHwcnInfo hwcnInfo)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // All four dependencies are checked before any field is set, and the exception names
            // the first null one.
            if(classifier == null)
            {
                throw new ArgumentNullException(nameof(classifier));
            }

            if (fOnlineDlc == null)
            {
                throw new ArgumentNullException(nameof(fOnlineDlc));
            }

            if(blockService == null)
            {
                throw new ArgumentNullException(nameof(blockService));
            }

            if (hwcnInfo == null)
            {
                throw new ArgumentNullException(nameof(hwcnInfo));
            }

            m_Classifier = classifier;
            m_FOnlineDlc = fOnlineDlc;
            m_BlockService = blockService;
            m_HwcnInfo = hwcnInfo;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Matches by type alone. No classifier check happens here; the classifier is handed to
            // the created CPU instead.
            return coreObject.IsTypeOf(typeof(S7ControllerTargetData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // The technical factory comes before the object factory here, the reverse of the order
            // in the base constructor.
            return new UnspecificCpu(coreObject, FomTechnicalCoreObjectsBlFactory, FailsafeObjectFactory, m_FOnlineDlc, m_Classifier, m_BlockService, m_HwcnInfo);
        }
    }
}
