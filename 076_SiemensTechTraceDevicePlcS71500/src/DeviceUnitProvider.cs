/*
 * Resolves the unit text for a member path of a core object by handing the request to a unit
 * provider chosen per object. The technological service loaded in the constructor maps each core
 * object to a service id. That id is loaded as a DLC through the working context's DLC manager,
 * and an IUnitProvider service is taken from the DLC. Both the object-to-id lookup and the
 * id-to-provider lookup are cached for the life of the instance, including null or empty results,
 * so a failed lookup is not tried again. Dispose unloads the technological service and every
 * provider DLC, but only while the working context is neither detached nor detaching.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500 {

    #region Class DeviceUnitProvider

    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Class DeviceUnitProvider
    /// </summary>
    internal sealed class DeviceUnitProvider: IDisposable {

        #region Fields

        private readonly IWorkingContext                            m_WorkingContext;
        private readonly IDlcManager                                m_DlcManager;
        /// <summary>
        /// Caches the service id per core object, so GetServiceId is asked once per object even
        /// when it returns null or empty.
        /// </summary>
        private readonly IDictionary<ICoreObject, string>           m_CoreObjectDictionary;

        /// <summary>
        /// Holds every provider DLC this instance loaded; these are the DLCs that Dispose unloads.
        /// </summary>
        private readonly IDictionary<string, IDlc>                  m_UnitProviderDlcDictionary;
        /// <summary>
        /// Caches the provider per service id; an entry can be null when the DLC did not load or
        /// offered no IUnitProvider.
        /// </summary>
        private readonly IDictionary<string, IUnitProvider>         m_UnitProviderDictionary;

        /// <summary>
        /// Not readonly because Dispose sets it to null; when the load or the cast fails it stays
        /// null, GetUnitProvider then always returns null, and GetUnit yields an empty string.
        /// </summary>
        private ITechnologicalService                               m_TechnologicalService;

        #endregion

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// initializes a new instance of the DeviceUnitProvider class
        /// </summary>
        /// <param name="workingContext">The current working context</param>
        public DeviceUnitProvider(IWorkingContext workingContext) {
            ExceptionHelper.ThrowIfNull(workingContext, "workingContext");

            this.m_WorkingContext = workingContext;
            this.m_DlcManager = workingContext.DlcManager;
            this.m_TechnologicalService = this.m_DlcManager.Load(CommonIds.TechnologicalService) as ITechnologicalService;
            this.m_CoreObjectDictionary = new PEDictionary<ICoreObject, string>();

            this.m_UnitProviderDlcDictionary = new PEDictionary<string, IDlc>();
            this.m_UnitProviderDictionary = new PEDictionary<string, IUnitProvider>();
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Get the unit for the given core object and member path
        /// </summary>
        /// <param name="coreObject">The core object to get the unit for</param>
        /// <param name="memberPath">The member path to get the unit for</param>
        /// <returns>The corresponding unit or an string.empty for an unknown unit</returns>
        public string GetUnit(ICoreObject coreObject, string memberPath) {
            ExceptionHelper.ThrowIfNull(coreObject, "coreObject");
            ExceptionHelper.ThrowIfEmpty(memberPath, "memberPath");

            var unit = string.Empty;
            var unitProvider = this.GetUnitProvider(coreObject);
            if (unitProvider != null) {
                // A null unit from the provider is turned into an empty string, so callers never
                // receive null.
                unit = unitProvider.GetUnit(coreObject, memberPath) ?? string.Empty;
            }

            return unit;
        }

        #region Interface IDisposable

        //////////////////////////////////////////////////////////////////////
        void IDisposable.Dispose() {
            // While the context is detached or detaching, no DLC is unloaded; the dictionary below
            // is still cleared.
            if (!this.m_WorkingContext.IsDetached && !this.m_WorkingContext.IsDetaching) {
                if (this.m_TechnologicalService != null) {
                    this.m_DlcManager.Unload((IDlc)this.m_TechnologicalService);
                    this.m_TechnologicalService = null;
                }

                foreach (var dlc in this.m_UnitProviderDlcDictionary.Values) {
                    this.m_DlcManager.Unload(dlc);
                }
            }

            // Cleared in every case, so a second Dispose finds no provider DLCs left to unload.
            this.m_UnitProviderDlcDictionary.Clear();
        }

        #endregion
        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Return the unit provider
        /// </summary>
        /// <param name="coreObject">The name of coreObject</param>
        /// <returns>The specific unit provider</returns>
        private IUnitProvider GetUnitProvider(ICoreObject coreObject) {
            if (this.m_TechnologicalService == null) {
                return null;
            }

            var unitProviderServiceId = this.GetUnitProviderServiceId(coreObject);
            // A null or empty id means the object has no unit provider; because the id is cached,
            // such an object stays without units.
            if (string.IsNullOrEmpty(unitProviderServiceId)) {
                return null;
            }

            IUnitProvider unitProvider;
            if (!this.m_UnitProviderDictionary.TryGetValue(unitProviderServiceId, out unitProvider)) {
                // The result is added even when it is null, so a failed load is not repeated for
                // the same id; Add cannot collide because TryGetValue has just missed.
                unitProvider = this.LoadUnitProvider(unitProviderServiceId);
                this.m_UnitProviderDictionary.Add(unitProviderServiceId, unitProvider);
            }

            return unitProvider;
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Loads the unit provider with the given service id
        /// </summary>
        /// <param name="unitProviderServiceId">The name of unit provider service</param>
        /// <returns>The specific unit provider</returns>
        private IUnitProvider LoadUnitProvider(string unitProviderServiceId) {
            IUnitProvider unitProvider = null;
            var unitProviderDlc = this.m_DlcManager.Load(unitProviderServiceId) as IDlc;
            if (unitProviderDlc != null) {
                // Registered before the service lookup, so the DLC is unloaded on Dispose even
                // when it offers no IUnitProvider.
                this.m_UnitProviderDlcDictionary.Add(unitProviderServiceId, unitProviderDlc);
                var serviceProvider = unitProviderDlc as IServiceProvider;
                if (serviceProvider != null) {
                    unitProvider = BusinessLogicHelper.GetService<IUnitProvider>(serviceProvider);
                }
            }

            return unitProvider;
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Return the unit provider service id
        /// </summary>
        /// <param name="coreObject">The core object</param>
        /// <returns>The service id of unit provider</returns>
        private string GetUnitProviderServiceId(ICoreObject coreObject) {
            string serviceId;
            // The first call for an object asks the technological service; later calls return the
            // cached id.
            if (!this.m_CoreObjectDictionary.TryGetValue(coreObject, out serviceId)) {
                serviceId = this.m_TechnologicalService.GetServiceId(coreObject);
                this.m_CoreObjectDictionary.Add(coreObject, serviceId);
            }

            return serviceId;
        }
    }

    #endregion
}
