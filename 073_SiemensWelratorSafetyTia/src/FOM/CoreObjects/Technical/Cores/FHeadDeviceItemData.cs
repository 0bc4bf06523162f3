/*
 * Holds device data for a head device item and takes the rest of its behaviour from
 * FDeviceDataBase. It overrides only the S7 controller target. That target is the core object
 * wrapped inside the first entry of FCpus.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.DataModel.FrameObjectRelations;
using Siemens.Welrator.Hwcn.Basics.Utility.Basics.Extensions;
using Siemens.Welrator.Hwcn.DataModel;
using Siemens.Welrator.Hwcn.DataModel.Contracts;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM.Exceptions;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Helpers;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FHeadDeviceItemData : FDeviceDataBase
    {
        /// <summary>
        /// Forwards every argument to FDeviceDataBase in the same order.
        /// </summary>
        public FHeadDeviceItemData(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IEnumerable<IDeviceConnectionResolver> deviceConnectionResolvers, IHwcnInfo hwcnInfo): base(coreObject, failsafeObjectFactory, deviceConnectionResolvers, hwcnInfo)
        {
        }

        /// <summary>
        /// Gives null when FCpus is empty or when its first entry is null, because FirstOrDefault
        /// returns null and the null-conditional operator stops there. Any later F-CPUs are
        /// ignored.
        /// </summary>
        public override ICoreObject S7ControllerTarget => 
            FCpus.FirstOrDefault()?.ExtractEncapsulatedCoreObject();
    }
}
