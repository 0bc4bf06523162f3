using System.ComponentModel.Design;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.Common
{
    /// <summary>
    /// This class can create the intellisense support for the trace configuration
    /// </summary>
    internal sealed class IntellisenseSupportCreator
    {
        #region construction and destruction

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="workingContext">working context of the configuration</param>
        /// <param name="controllerTarget">The control target</param>
        public IntellisenseSupportCreator(IWorkingContext workingContext, ICoreObject controllerTarget)
        {
            m_WorkingContext = workingContext;
            m_ControllerTarget = controllerTarget;
        }
        #endregion

        #region Methods

        /// <summary>
        /// This method add the intellisense support for a specific kind of search to the given service container.
        /// If the intellisense support can't be created, nothing will be added.
        /// </summary>
        /// <param name="kindOfSearch">search kind like index or address</param>
        /// <param name="serviceContainer">service container into which the support is added</param>
        /// <param name="pinTypes">types of the signal</param>
        public void AddIntellisenseSupport(IServiceContainer serviceContainer, SearchKind kindOfSearch, IList<ISplSwType> pinTypes)
        {
            ExceptionHelper.ThrowIfNull(serviceContainer, "serviceContainer");
            // May return null, in which case the container is left unchanged.
            IIntellisenseSupport intellisenseSupportt = CreateIntellisenseSupport(kindOfSearch, pinTypes);

            if (intellisenseSupportt != null)
            {
                serviceContainer.AddService(typeof(IIntellisenseSupport), intellisenseSupportt);
                // The solution provider and the listener are registered as callbacks, so they are
                // obtained only when requested. Every request for the listener creates a new one.
                serviceContainer.AddService(typeof(IAutoCompletionSolutionProvider),
                                            (IServiceContainer IServiceContainer, System.Type Type) => intellisenseSupportt.SolutionProvider);
                serviceContainer.AddService(typeof(ISelectedSolutionListener),
                                            (IServiceContainer IServiceContainer, System.Type Type) => intellisenseSupportt.CreateSelectedSolutionListener());
            }
        }

        /// <summary>
        /// This method creates the intellisense support using the service IIntellisenseSupportFactory.
        /// </summary>
        /// <param name="kindOfSearch">The kind of the search for the autocompletion solution
        /// provider. Typically "SearchKind.OnlyAddresses".</param>
        /// <param name="pinTypes">types of the signal</param>
        public IIntellisenseSupport CreateIntellisenseSupport(SearchKind kindOfSearch, IList<ISplSwType> pinTypes)
        {
            // Returns null rather than throwing when the factory cannot be loaded or yields no
            // support, so callers can treat autocompletion as optional.
            var intellisenseSupportFactory = m_WorkingContext.DlcManager.Load(DlcServiceId.IntellisenseSupportFactory)
                as IIntellisenseSupportFactory;
            if (intellisenseSupportFactory == null)
            {
                return null;
            }

            IIntellisenseSupport intellisenseSupport = intellisenseSupportFactory.CreateIntellisenseSupportForControllerTarget(m_ControllerTarget);
            if (intellisenseSupport == null)
            {
                return null;
            }

            // The pin types are copied, so later changes to the caller's list do not affect the
            // support. A null list throws here.
            intellisenseSupport.PinTypes = new List<ISplSwType>(pinTypes);
            intellisenseSupport.KindOfSearch = kindOfSearch;
            return intellisenseSupport;
        }
        #endregion

        #region Fields

        private readonly ICoreObject m_ControllerTarget;
        private readonly IWorkingContext m_WorkingContext;
        #endregion
    }
}
