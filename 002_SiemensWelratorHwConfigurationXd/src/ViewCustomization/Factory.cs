using System;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization
{

    /// <summary>
    /// The attribute "Identification" declares a new view customizing dlc.
    /// </summary>
    [Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization.Identification(@"CFU.DeviceEditor.View")]
    internal sealed class Factory : Siemens.Automation.Basics.IDlc, IServiceProvider
    {
        /// <summary>
        /// Computed once in the constructor so IDlc.ClassName always reports the concrete type's
        /// namespace-qualified name.
        /// </summary>
        private readonly string m_ClassName;
        /// <summary>
        /// One-way flag. Once Detach sets it, nothing resets it, so this instance cannot be
        /// reattached.
        /// </summary>
        private bool m_DetachCalled;

        /// <summary>
        /// Returns the working context.
        /// </summary>
        /// <value> This returns the <see cref="Siemens.Automation.Basics.IWorkingContext"/>. </value>
        public Siemens.Automation.Basics.IWorkingContext WorkingContext
        {
            get;
            private set;
        }

        /// <summary>
        /// The private constructor of the <see cref="Factory"/> class.
        /// </summary>
        private Factory()
        {
            Type type = GetType();
            this.m_ClassName = type.FullName;
        }


        /// <summary>
        /// A service provider, e.g. Dlc.DlcResolver.Get&lt;IServiceProvider>()!.GetService(typeof (ICatalogFilterStrategy)) as ICatalogFilterStrategy;
        /// </summary>
        public object GetService(Type serviceType)
        {
            // Only the catalog filter strategy is served. Each call returns a new
            // CFUCatalogFilter.
            if (serviceType == typeof(Application.UserInterface.Basics.Customization.ICatalogFilterStrategy))
            {
                return new CFUCatalogFilter();
            }

            // Any other service type yields null, so callers must null-check the result.
            return null;
        }

        /// <summary>
        /// Implementationsdetail.
        /// </summary>
        /// <param name="workingContext"> the work scope </param>
        /// <returns> returns true. </returns>
        bool Siemens.Automation.Basics.IDlc.Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // Attaching after Detach throws ObjectDisposedException before the argument is
            // checked.
            CheckForDetach();

            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // Attach can be called again and replaces the context. It always returns true.
            WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Implementationsdetail.
        /// </summary>
        void Siemens.Automation.Basics.IDlc.PostAttach()
        {
            CheckForDetach();
        }

        /// <summary>
        /// Implementationsdetail.
        /// </summary>
        void Siemens.Automation.Basics.IDlc.PreDetach()
        {
        }

        /// <summary>
        /// Implementationsdetail.
        /// </summary>
        /// <returns> Always OK. </returns>
        Siemens.Automation.Basics.PreDetachResults Siemens.Automation.Basics.IDlc.CanUnload => Siemens.Automation.Basics.PreDetachResults.DoIt;

        /// <summary>
        /// Implementationsdetail.
        /// </summary>
        void Siemens.Automation.Basics.IDlc.Detach()
        {
            // After this, Attach, PostAttach, Clone and the explicit IDlc.WorkingContext getter
            // throw. The public WorkingContext property does not check the flag.
            m_DetachCalled = true;
        }

        /// <summary>
        /// Implementationsdetail.
        /// </summary>
        /// <param name="workingContext"> the new work scope </param>
        /// <returns> returns the new dlc. </returns>
        Siemens.Automation.Basics.IDlc Siemens.Automation.Basics.IDlc.Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            CheckForDetach();

            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            // The clone is a new instance with its own detach flag. Detaching the original does
            // not affect it.
            Siemens.Automation.Basics.IDlc dlc = new Factory();
            // PostAttach runs only after a successful Attach, which matches the
            // Attach-then-PostAttach order.
            if (dlc.Attach(workingContext))
            {
                dlc.PostAttach();
            }
            return dlc;
        }

        /// <summary>
        /// the full class name - including namespace
        /// </summary>
        /// <value> Returns the <see cref="System.String"/>. </value>
        string Siemens.Automation.Basics.IDlc.ClassName => this.m_ClassName;

        /// <summary>
        /// This throws an exception if the dlc is already detached.
        /// </summary>
        /// <value> This returns the <see cref="Siemens.Automation.Basics.IWorkingContext"/>. </value>
        Siemens.Automation.Basics.IWorkingContext Siemens.Automation.Basics.IDlc.WorkingContext
        {
            get
            {
                // Reaching the context through the IDlc interface fails after detach. The public
                // property returns the stored value without this check.
                CheckForDetach();
                return this.WorkingContext;
            }
        }

        /// <summary>
        /// Guard used by every lifecycle member except PreDetach, Detach and CanUnload.
        /// </summary>
        private void CheckForDetach()
        {
            if (m_DetachCalled)
            {
                throw new ObjectDisposedException("Class DiagnosticsSdalPluginDlc", "Detach already called");
            }
        }
    }
}
