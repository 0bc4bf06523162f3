using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// Implementation of DLC developer service IIdentManagerContextProvider to configure 
    /// the creation of IdentManager models for VAT in the LangComp module.
    /// </summary>
    public class VatIdentManagerContextProvider : IDlc, IIdentManagerContextProvider
    {
        /// <summary>
        /// This instance's working context
        /// </summary>
        private IWorkingContext m_WorkingContext;
        #region IDlc-Members

        /// <summary>
        /// IDlc.Attach method, which attaches the Dlc to the framework.
        ///
        /// Services are specialized functions provided by a DLC. The user of such function must be known by the Dlc.
        /// The attach method hands over of the protocol engine, from where it's possible to load and query services.
        ///
        /// All services must be loaded and stored in the attach method. At this time the dependences are created.
        /// </summary>
        /// <param name="workingContext">
        /// The actual working context in the time of the attach method.
        /// </param>
        /// <returns>
        /// Attach status.
        /// </returns>
        public bool Attach(IWorkingContext workingContext)
        {
            // A null context is rejected up front; otherwise Attach always reports success.
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// IDlc.CanUnload-Property
        /// </summary>
        public PreDetachResults CanUnload
        {
            // Unloading is never blocked by this DLC.
            get
            {
                //always is a can unload possible!
                return PreDetachResults.Detach;
            }
        }

        /// <summary>
        /// IDlc.ClassName-Property
        /// </summary>
        public string ClassName
        {
            get
            {
                // Uses the runtime type name, so a derived class reports its own name.
                return GetType().Name;
            }
        }

        /// <summary>
        /// IDlc.Clone-Method 
        /// </summary>
        /// <param name="workingContext">
        /// working context for cloned instance to work in
        /// </param>
        /// <returns>
        /// Reference to new cloned instance. 
        /// </returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            // The clone is attached on its own with the given context.
            var cln = new VatIdentManagerContextProvider();
            cln.Attach(workingContext);
            return cln;
        }

        /// <summary> 
        /// IDlc.Detach-method Detach from protocol engine and all other services.
        /// </summary>
        public void Detach()
        {
            // After Detach, WorkingContext returns null until Attach is called again.
            m_WorkingContext = null;
        }

        /// <summary>
        /// IDlc.PostAttach-method is synchronuously called after Attach()
        /// and allows to do some initialization if all Dlcs have been attached.
        /// </summary>
        public void PostAttach()
        {
            // nothing to do.
        }

        /// <summary>
        /// IDlc.PreDetach called from core after check all plugins if they can be unloaded
        /// and before detach protocol engine and all other services.
        /// Callback to notify active plugin that core is going to detach context (for dynamicly unload plugin)
        /// </summary>
        public void PreDetach()
        {
            // nothing to do.
        }

        /// <summary>
        /// IDlc.WorkingContext property get method
        /// </summary>
        /// <returns>
        /// Working context, ready to detach
        /// </returns>
        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }
        #endregion

        #region IIdentManagerContextProvider Members

        /// <summary>
        /// See <see cref="IIdentManagerContextProvider.GetIdentManagerContext"/>.
        /// </summary>
        /// <param name="identManagerHost"></param>
        public IIdentManagerContext GetIdentManagerContext(ICoreObject identManagerHost)
        {
            // VatServiceHook.InstantiateIdentManagerModel passes the same identifier literal; keep
            // the two equal. A new context is created on every call, and identManagerHost is not
            // checked for null here.
            IIdentManagerContext identManagerContext =
                new IdentManagerContext("5A17885B-96B9-4BED-89AA-0F1C3A209109", identManagerHost,
                    IdentManagerContextType.CommandOfDomainService);
            
            return identManagerContext;
        }

        #endregion
    }
}
