using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject
{
    /// <summary>
    /// Gives a controller of the hardware configuration as its domain object (<see cref="IHwTarget"/>), and the controller
    /// of such a domain object: the service its callers resolve under this id. The domain object's id is the bytes of the
    /// controller's object id.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider")]
    internal class HwTargetProvider : ICoreToDomainObjectSupport, IDomainToCoreObjectSupport
    {
        readonly Dictionary<string, HwTarget> m_Targets = new Dictionary<string, HwTarget>();

        public IEnumerable<ICoreToDomainObjectDescription> Descriptions
        {
            get { yield return new CoreToDomainObjectDescription(ControllerTargetData.TypeId, new[] { typeof(IHwTarget) }); }
        }

        /// <summary>The controller as an <see cref="IHwTarget"/>; null for another role or an object that is no controller.</summary>
        public IDomainObject TryGetDomainObject(Type role, ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            if (role != typeof(IHwTarget) || !coreObject.IsTypeOf(typeof(ControllerTargetData)))
            {
                return null;
            }
            var target = new HwTarget(coreObject);
            lock (m_Targets)
            {
                m_Targets[Convert.ToBase64String(target.EntityId.GetData())] = target;
            }
            return target;
        }

        /// <summary>The controller of a domain object this provider gave; null for another.</summary>
        public ICoreObject TryGetCoreObject(Type role, DomainEntityId id)
        {
            HwTarget target = null;
            lock (m_Targets)
            {
                if (role == typeof(IHwTarget) && id != null)
                {
                    m_Targets.TryGetValue(Convert.ToBase64String(id.GetData()), out target);
                }
            }
            return target?.CoreObject;
        }

        public ICoreObject TryGetCoreObject(Type role, IDomainObject domainObject)
        {
            return role == typeof(IHwTarget) ? (domainObject as HwTarget)?.CoreObject : null;
        }

        sealed class HwTarget : IHwTarget
        {
            public HwTarget(ICoreObject coreObject)
            {
                CoreObject = coreObject;
                EntityId = new DomainEntityId(coreObject.Id.ToByteArray());
            }

            public ICoreObject CoreObject { get; }

            public DomainEntityId EntityId { get; }
        }
    }
}
