/*
 * Base for failsafe device objects. It keeps an injected list of connection resolvers and the
 * hardware configuration reader. S7ControllerTarget searches the device items linked to this core
 * object for a controller target. FCpus hands the work to the first resolver that accepts this
 * core object; if no resolver fits, it returns an empty list. Subclasses can override both
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Utils;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CodeGeneration;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores {
    /// <summary>
    /// Base class for all core objects representing a device.
    /// </summary>
    internal class FDeviceDataBase : FailsafeObjectBase, IFDeviceDataBase {
        protected readonly IEnumerable<IDeviceConnectionResolver> m_DeviceConnectionResolvers;
        protected IHwcnInfo m_HwcnInfo;

        public FDeviceDataBase(ICoreObject coreObject,
                               IFailsafeObjectFactory failsafeObjectFactory,
                               IEnumerable<IDeviceConnectionResolver> deviceConnectionResolvers,
                               IHwcnInfo hwcnInfo)
            : base(coreObject, failsafeObjectFactory) {
            // A null resolver list is rejected at construction, so Resolve can enumerate it
            // without a null check.
            m_DeviceConnectionResolvers = deviceConnectionResolvers ?? throw new ArgumentNullException("deviceConnectionResolvers");
            m_HwcnInfo = hwcnInfo;
        }
        #region IFDeviceDataBase implementation

        public virtual ICoreObject S7ControllerTarget {
            get {
                // Returns the first linked device item of type S7ControllerTargetData, or null if
                // there is none.
                return m_HwcnInfo.GetLinkedDeviceItems(CoreObject).ToArray().FirstOrDefault(t => t.IsTypeOf(typeof(S7ControllerTargetData)));
            }
        }

        public virtual IEnumerable<IFCpu> FCpus {
            get {
                return Resolve(t => t.ResolveFCpus());
            }
        }
        #endregion IFDeviceDataBase implementation

        private IEnumerable<T> Resolve<T>(Func<IDeviceConnectionResolver, IEnumerable<T>> callback) {
            // The first resolver that reports CanResolve wins. The order of the injected sequence
            // therefore decides when several resolvers accept the same object.
            IDeviceConnectionResolver resolver = m_DeviceConnectionResolvers.FirstOrDefault(t => t.CanResolve(CoreObject));
            if (resolver != null) {
                return callback(resolver);
            }

            // With no matching resolver the result is an empty list, not null.
            return new List<T> { };
        }
    }
}
