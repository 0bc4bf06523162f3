using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;


namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc
{
    /// <summary>
    /// Implementation of 'No Dil Factory Provider' supply factories with 'their' business calls.
    /// 
    /// </summary>
    public sealed class NoDilFactoryProvider : INoDilFactoryProvider, IDlc, IDisposable
    {
        /// <summary>
        /// Cleared by Detach. After PreDetach or Detach, the WorkingContext property throws
        /// ObjectDisposedException.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        private bool m_PreDetachCalled;

        private bool m_DetachCalled;

        private bool m_IsDisposed;

        /// <summary>
        /// Gets the current working context.
        /// </summary>
        /// <value>
        /// The current working context.
        /// </value>
        public IWorkingContext WorkingContext
        {
            get { CheckForDetach(); return m_WorkingContext; }
        }

        /// <summary>
        /// Gets the full qualified class name.
        /// </summary>
        /// <value>
        /// The class name.
        /// </value>
        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        /// <summary>
        /// Determines whether the DLC can be PreDetached or Detached. The HD should implment the verification only. PreDetach and
        /// Detach functionality is handled by the associated HD.
        /// </summary>
        /// <value>
        /// Checks whether the DLC can be PreDetached or Detached.
        /// </value>
        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.UnloadAlways; }
        }

        /// <summary>
        /// Maps each factory interface to the static method that supplies it. It is null until
        /// PostAttach runs, so GetFactory must not be called before then.
        /// </summary>
        private Dictionary<Type, Func<object>> m_PossibleFactories;

        /// <summary>
        /// Private: inside this class, new instances come only from Clone.
        /// </summary>
        private NoDilFactoryProvider()
        {
        }

        /// <summary>
        /// Attach is called when the DLC is loaded. This is the synchronous part of the two phase initialization of the DLC.
        /// </summary>
        /// <param name="workingContext">The working context for the DLC.</param>
        /// <returns>
        /// true, if the attach is successful; otherwise, false.
        /// </returns>
        /// <exception cref="DlcManagerException">In case the DLC load fails.</exception>
        /// <exception cref="ArgumentNullException">In case the passed working context is null.</exception>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            return true; //Attach() done.
        }

        /// <summary>
        /// This is the asynchronous part of the two phase initialization of the DLC.
        /// If a DLC needs another DLC in Attach(), this can lend to a deadlock. The new DLC will attach in a handler in the attaching
        /// thread. To avoid the deadlock this second attaching is done in PostAttach() - which is called asynchronously in its own task.
        /// </summary>
        public void PostAttach()
        {
            // Lookup is by exact interface type, and a type not listed here makes GetFactory
            // return null. Entries are delegates, so nothing is created until a factory is
            // requested.
            m_PossibleFactories = new Dictionary<Type, Func<object>>
                                  {
                                      {typeof (INoDilControllerFactory), NoDilControllerFactory.GetNoDilControllerFactory},
                                      {typeof (INoDilDeviceCreationFactory), NoDilDeviceCreationFactory.GetNoDilDeviceFactory},
                                      {typeof (INoDilProxyFactory), NoDilProxyFactory.GetNoDilProxyFactory},
                                      {typeof (INoDilOnlineServiceFactory), NoDilOnlineServiceFactory.GetReaderWriterFactory},
                                      {typeof (INoDilFALComponentFactory), NoDilFALComponentFactory.GetFALComponentFactory},
                                      {typeof (INoDilAddressComparisonResultFactory), NoDilAddressComparisonResultFactory.GetComparisonResultFactory}
                                  };
        }

        /// <summary>
        /// Is called when the system unloades the DLC in case of a removeset is reloaded. Used to indicate a detach will happen.
        /// </summary>
        public void PreDetach()
        {
            m_PreDetachCalled = true;
        }

        /// <summary>
        /// Is called when the system unloades the DLC in case of a removeset is reloaded. Used to indicate a detach happens. Types should release all resources they have referenced. This
        /// - together with their reference counting - will enable the GC to remove all back-pointers that might have been created.
        /// </summary>
        public void Detach()
        {
            // Dispose only sets the flag. The factory table stays in place, and GetFactory does
            // not check the detach flags.
            Dispose();
            m_DetachCalled = true;

            m_WorkingContext = null;
        }

        /// <summary>
        /// Clones the DLC used in multi-client environment.
        /// </summary>
        /// <param name="workingContext">A working context to bind this DLC to.</param>
        /// <returns>
        /// A clone of it self.
        /// </returns>
        /// <exception cref="DlcManagerException">In the case, that the method is called for an unintentional reason.</exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when one or more arguments are null.
        /// </exception>
        public IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The clone has no factory table until its own PostAttach runs.
            var noDily = new NoDilFactoryProvider();
            if (!noDily.Attach(workingContext))
            {
                noDily.Dispose();
                throw new DlcManagerException(ClassName + ".Attach method failed");
            }
            return noDily;
        }

        /// <summary>
        /// Supplies the factory of T.
        /// </summary>
        /// <typeparam name="T">Type of Factory base.</typeparam>
        public T GetFactory<T>() where T : class, INoDilFactoryBase
        {
            // Invokes the registered delegate on every call. Whether that gives a new or a shared
            // factory is up to the static method. The as-cast yields null if the delegate returns
            // another type.
            if (m_PossibleFactories.ContainsKey(typeof(T)))
            {
                return m_PossibleFactories[typeof(T)].Invoke() as T;
            }

            return null;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing, and nothing else is released.
            if (!m_IsDisposed)
            {
                GC.SuppressFinalize(this);
                m_IsDisposed = true;
            }
        }

        /// <summary>
        /// Checks that no detach is not called before methods are called.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown when detach method was called before.</exception>
        void CheckForDetach()
        {
            if (m_DetachCalled || m_PreDetachCalled)
            {
                throw new ObjectDisposedException(ClassName, "PreDetach or Detach already called");
            }
        }
    }
}
