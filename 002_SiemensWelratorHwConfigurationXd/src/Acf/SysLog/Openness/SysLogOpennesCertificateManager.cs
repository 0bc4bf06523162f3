using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness
{
    /// <summary>
    /// Adds the openness property adapters for SysLog certificates.
    /// </summary>
    /// <seealso cref="ISysLogOpennesCertificateManager" />
    internal class SysLogOpennesCertificateManager : ISysLogOpennesCertificateManager
    {
        /// <summary>
        /// The CPU object.
        /// </summary>
        private IConfigObject m_CpuObject;

        /// <summary>
        /// The prio edit action data.
        /// </summary>
        private IPrioEditActionData m_PrioEditActionData;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SysLogOpennesCertificateManager" />
        /// class.
        /// </summary>
        /// <param name="cpuObject">The CPU object.</param>
        /// <param name="prioEditActionData">The prio edit action data.</param>
        /// <exception cref="System.ArgumentNullException">The following errors can occur:
        /// - "cpuObject": The CPU object is NULL.
        /// - "prioEditActionData": The prio edit action data is NULL. </exception>
        internal SysLogOpennesCertificateManager(IConfigObject cpuObject, IPrioEditActionData prioEditActionData)
        {
            // Both arguments are required; they are kept for the lifetime of the manager.
            if (cpuObject == null)
            {
                throw new ArgumentNullException(nameof(cpuObject));
            }

            if (prioEditActionData == null)
            {
                throw new ArgumentNullException(nameof(prioEditActionData));
            }

            m_CpuObject = cpuObject;
            m_PrioEditActionData = prioEditActionData;
        }

        /// <summary>
        /// Adds the SysLog openness certificate adapters.
        /// </summary>
        /// <param name="isAllReadableEomAttributes">if set to
        /// <c>true</c>
        /// [is all readable EOM attributes].</param>
        /// <returns>
        /// <c>
        /// true
        /// </c>
        /// , if all adapters could be added; otherwise,
        /// <c>
        /// false
        /// </c>
        /// .
        /// </returns>
        bool ISysLogOpennesCertificateManager.AddSysLogOpennesCertificateAdapters(bool isAllReadableEomAttributes)
        {
            // Starts true, so the result stays true when there are no items or no supported names
            // are requested.
            var isAdded = true;
            ISysLogCertiticateEomAdapterFactory sysLogCertiticateEomAdapterFactory =
                new SysLogCertiticateEomAdapterFactory(m_CpuObject);
            // Materialized once and used both as the full request set and as the filter.
            var supportedPropertyAdapterNames = sysLogCertiticateEomAdapterFactory.GetAllPropertyAdapterNames().ToList();
            var actionObjects =
                m_PrioEditActionData.GetItems(
                    m_CpuObject.ConfigObject,
                    ActionObjectRoles.PrioEditItem);
            foreach (var item in actionObjects)
            {
                var prioEditItem = (IActionDataPrioEditItem)item;

                // In all-readable mode every supported adapter is requested for each item,
                // ignoring the item's own names.
                var adapterNames = isAllReadableEomAttributes
                    ? supportedPropertyAdapterNames
                    : prioEditItem.AdapterNames;
                // The result is passed along so that one failure makes the whole call false while
                // the remaining items are still processed.
                isAdded = TryAddPropertyAdapter(
                    isAdded,
                    sysLogCertiticateEomAdapterFactory,
                    supportedPropertyAdapterNames,
                    prioEditItem,
                    adapterNames);
            }

            return isAdded;
        }

        /// <summary>Tries to add the property adapter for the given adapter names.</summary>
        /// <param name="isAdded">if set to <c>true</c> [is added].</param>
        /// <param name="sysLogCertiticateEomAdapterFactory">SysLog certiticate eom adapter factory.</param>
        /// <param name="supportedPropertyAdapterNames">The supported property adapter names.</param>
        /// <param name="prioEditItem">The prio edit item.</param>
        /// <param name="requestedAdapterNames">Attribute adapter names.</param>
        /// <returns>Is adapter added to prio edit item collection.</returns>
        private bool TryAddPropertyAdapter(
            bool isAdded,
            ISysLogCertiticateEomAdapterFactory sysLogCertiticateEomAdapterFactory,
            ICollection<string> supportedPropertyAdapterNames,
            IActionDataPrioEditItem prioEditItem,
            IEnumerable<string> requestedAdapterNames)
        {
            // Requested names the factory does not support are skipped silently and do not count
            // as failures.
            var requestedSupportedAdapters = requestedAdapterNames.Where(x => supportedPropertyAdapterNames.Contains(x));
            foreach (var adapterName in requestedSupportedAdapters)
            {
                var adapter = sysLogCertiticateEomAdapterFactory.GetPropertyAdapter(adapterName);
                // An adapter the factory cannot build is skipped without affecting the result.
                if (adapter is null) continue;

                // &= does not short-circuit, so every adapter is attempted even after a failure.
                isAdded &= prioEditItem.TryAddPropertyAdapter(adapter, 42);
            }

            return isAdded;
        }
    }
}
