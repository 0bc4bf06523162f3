/*
 * Keeps one FailsafeAdapterBroker per core object id, built on first request and then reused, and
 * disposes it when that object is deleted or the factory detaches. It also answers validation
 * summary-state queries. For a controller target, or a device that leads to one, it finds the
 * failsafe CPU and returns the cached broker for that CPU's failsafe info core as the summary
 * state. The dictionary is the only state shared by these paths. OnPostAttach registers the
 * property adapter factory that broker creation later resolves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.DomainServices.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using System.Collections;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Factory of FailsafeAdapterBroker
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Adapter"),
    SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dlc")]
    internal class FailsafeAdapterBrokerFactory : AbstractDlc, IBusinessLogicObjectFactory, ISummaryStateProvider
    {
        /// <summary>
        /// Dictionary contains broker per fail safe object.
        /// </summary>
        private readonly Dictionary<ObjectId, FailsafeAdapterBroker> m_BusinessLogicObjectDictionary = new Dictionary<ObjectId, FailsafeAdapterBroker>();

        /// <summary>
        /// Summary state provider types.
        /// </summary>
        private IEnumerable<string> SummaryStateProviderTypes
        {
            // This is an iterator, so it yields its two full type names afresh each time
            // IsResponsible calls Contains on it.
            get
            {
                yield return typeof(DeviceData).FullName;
                yield return typeof(S7ControllerTargetData).FullName;
            }
        }

        /// <summary>
        /// Construktor of FailsafeAdapterBrokerFactory
        /// </summary>
        private FailsafeAdapterBrokerFactory()
        {
        }

        #region IBusinessLogicObjectFactory Members

        /// <summary>
        /// Create Business logic object of CoreObject with FailsafeAdapter. 
        /// </summary>
        /// <param name="coreObject">CoreObject for BusinesLogicObject.</param>
        /// <param name="serviceCookie">Cookie of Service.</param>
        /// <returns>BusinessLogicObject</returns>
        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // The cookie is ignored, so callers with different cookies get the same broker for a
            // given core object.
            _ = serviceCookie;
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // A repeated request for an id skips this block, so the delete handler is attached
            // only once per cached id.
            if (!this.m_BusinessLogicObjectDictionary.ContainsKey(coreObject.Id))
            {
                //Create failsafe object if not exist.
                this.m_BusinessLogicObjectDictionary.Add(coreObject.Id, new FailsafeAdapterBroker(coreObject, this.Resolve<IPnvPropertyAdapterFactory>(), this.FailsafeObjectFactory));
                // The delete handler is attached only after the broker is stored, because
                // FailsafeInfoDeleted looks it up by the same id.
                this.RegisterDeleteEvent(coreObject);
            }
            return this.m_BusinessLogicObjectDictionary[coreObject.Id];
        }

        #endregion

        #region Overrides of AbstractDlc

        /// <summary>
        /// Overwrites OnPostAttach.
        /// </summary>
        protected override void OnPostAttach()
        {
            // CreateBusinessLogicObject resolves this interface for each new broker, so this
            // registration must happen before any broker is created.
            this.Register<IPnvPropertyAdapterFactory, PnvPropertyAdapterFactory>();
        }

        /// <summary>
        /// Overwrites OnDetach.
        /// </summary>
        protected override void OnDetach()
        {
            //Dispose failsafe adapter
            foreach (var keyValuePair in m_BusinessLogicObjectDictionary)
            {
            ((IDisposable)keyValuePair.Value).Dispose();
            }
            // Clearing after disposal means a later request builds a fresh broker instead of
            // returning a disposed one.
            m_BusinessLogicObjectDictionary.Clear();
        }

        #endregion

        #region Implementation of ISummaryStateProvider

        /// <summary>
        /// Gets a description about member statement <see cref="ISummaryStateProvider.GetSummaryState"/>
        /// </summary>
        public ISummaryState GetSummaryState(SummaryStateType summaryStateType, IBrowsable browsable)
        {
            if (this.TryGetControllerTargetForSummaryState(browsable, out ICoreObject controllerTarget))
            {
                if (FailsafeObjectFactory.TryCreate(controllerTarget, out IUnspecificCpu fCpu))
                {
                    if (fCpu.CpuModel.HasFailsafeInfoCore)
                    {
                        // The same cached broker is returned here as from a direct factory call
                        // for the failsafe info core; cookie 0 has no effect.
                        return (ISummaryState)((IBusinessLogicObjectFactory)this).CreateBusinessLogicObject(fCpu.CpuModel.FailsafeInfoCore, 0);
                    }
                }
            }

            // Null is returned when the browsable is not a core object, no controller target is
            // found, no failsafe CPU can be created, or the CPU model has no failsafe info core.
            return null;
        }

        /// <summary>
        /// Gets a description about member statement <see cref="ISummaryStateProvider.IsResponsible"/>
        /// </summary>
        public bool IsResponsible(SummaryStateType summaryStateType, IBrowsableTypeInfo browsableType)
        {
            // Only validation queries can be claimed; any other type returns false without reading
            // browsableType, so null is accepted there.
            var isResponsible = summaryStateType == SummaryStateType.Validation;

            if (isResponsible)
            {
                if (browsableType == null)
                {
                    throw new ArgumentNullException("browsableType");
                }

                // The type and all of its ancestors are compared by full name. For example, a type
                // derived from DeviceData lists DeviceData among its ancestors, so the result is
                // true.
                isResponsible = this.GetBaseBrowsableTypeInfos(browsableType)
                    .Select(t => t.TypeName)
                    .ToList()
                    .Select(t => this.SummaryStateProviderTypes.Contains(t))
                    .Any(t => t);
            }

            return isResponsible;
        }

        /// <summary>
        /// Gets all base browsable type infos of <paramref name="browsableType"/>.
        /// </summary>
        private IEnumerable<IBrowsableTypeInfo> GetBaseBrowsableTypeInfos(IBrowsableTypeInfo browsableType)
        {
            // The type itself comes first, then each base type depth-first; a base reached through
            // two paths is yielded twice, which Any in IsResponsible tolerates.
            yield return browsableType;
            foreach (var baseBrowsableType in browsableType.GetBaseTypes())
            {
                foreach (var baseBrowsableTypeInfo in GetBaseBrowsableTypeInfos(baseBrowsableType))
                {
                    yield return baseBrowsableTypeInfo;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Registers <see cref="ICoreObjectEvents.ObjectDeletedEvent"/> of <paramref name="coreObject"/>
        /// </summary>
        private void RegisterDeleteEvent(ICoreObject coreObject)
        {
            // Objects that do not raise delete events keep their broker until OnDetach.
            if (coreObject is ICoreObjectEvents coreObjectEvents)
            {
                coreObjectEvents.ObjectDeletedEvent += this.FailsafeInfoDeleted;
            }
        }

        /// <summary>
        /// Remove Adapter from broker and deregister ObjectedDeletedEvent.
        /// </summary>
        private void FailsafeInfoDeleted(object sender, CoreObjectEventArgs e)
        {
            if (e.Object is ICoreObjectEvents coreObjectEvents)
            {
                // Unsubscribing first stops the deleted object from holding a reference to this
                // factory.
                coreObjectEvents.ObjectDeletedEvent -= this.FailsafeInfoDeleted;
            }

            // This check skips ids that were never cached or were already removed by OnDetach.
            if (this.m_BusinessLogicObjectDictionary.ContainsKey(e.Object.Id))
            {
                ((IDisposable)this.m_BusinessLogicObjectDictionary[e.Object.Id]).Dispose();
                // Removing the entry lets a new object with the same id get a new broker.
                this.m_BusinessLogicObjectDictionary.Remove(e.Object.Id);
            }
        }

        /// <summary>
        /// Gets the controllertype core object
        /// </summary>
        /// <param name="tryedBrowsable">The browsable to examine.</param>
        /// <param name="controllerTarget">The controller target core object, if found.</param>
        /// <returns>True if a controller target was found.</returns>
        private bool TryGetControllerTargetForSummaryState(IBrowsable tryedBrowsable, out ICoreObject controllerTarget)
        {
            controllerTarget = null;
            if (tryedBrowsable is ICoreObject coreObject)
            {
                // A controller target is tested first, so it is used directly even if it is also
                // of type DeviceData.
                if (coreObject.IsTypeOf(typeof(S7ControllerTargetData)))
                {
                    controllerTarget = coreObject;
                }
                else if (coreObject.IsTypeOf(typeof(DeviceData)))
                {
                    // A device reaches its controller through the failsafe device wrapper; if no
                    // wrapper is created, or its S7ControllerTarget is null, the method returns
                    // false.
                    if (FailsafeObjectFactory.TryCreate(coreObject, out IFDeviceDataBase deviceData))
                    {
                        controllerTarget = deviceData.S7ControllerTarget;
                    }
                }
            }

            return controllerTarget != null;
        }

        #endregion
    }
}
