using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    /// <summary>
    /// A class from which a proxy object intializer service is created for Hwcn
    /// </summary>
    /// <seealso cref="Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory" />
    /// <seealso cref="Siemens.Automation.Basics.IDlc" />
    internal class HwcnIntializerFactory : IBusinessLogicObjectFactory, IDlc
    {
        /// <summary>
        /// Set by Attach and cleared by Detach, so it is null outside the attached lifetime.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Creates and returns an object instance of the given type.
        /// </summary>
        /// <param name="coreObject">The core object the business logic object will be associated with.</param>
        /// <param name="serviceCookie">The serviceCookie of the service to be used to create the concrete business logic object.</param>
        /// <returns>
        /// A business logic object reference if the creation of the object was successful; otherwise NULL.
        /// </returns>
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // Every core object gets its own initializer; serviceCookie has no effect on what is
            // created.
            return new HwcnIntializer(coreObject);
        }

        /// <summary>
        /// Attach with the specified work context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>Returns boolean true</returns>

        public bool Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Creates a new instance of the dynamic-link-connect class with the same settings.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>Returns a new instance of the dynamic-link-connect class with the same settings.
        /// </returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // The clone starts detached; the given context is applied only when Attach is called.
            return new HwcnIntializerFactory();
        }

        /// <summary>
        /// Detaches this instance.
        /// </summary>
        public void Detach()
        {
            this.m_WorkingContext = null;
        }

        /// <summary>
        /// Allows additional setup after a DLC was attached to a WorkingContext.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Allows to perform operations before detaching the class from the working context.
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// Gets a PreDetachResults structure that describes whether the instance can be unloaded.
        /// </summary>
        /// <value>The PreDetachResults to enum.</value>
        public PreDetachResults CanUnload
        {
            get
            {
                // Holds no resources, so unloading is always allowed.
                return PreDetachResults.Success;
            }
        }

        /// <summary>
        /// Gets the name of this class.
        /// </summary>
        /// <value>The class.</value>
        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        /// <value>Returns a IWorkingContext instance.</value>
        public IWorkingContext WorkingContext
        {
            get
            {
                return this.m_WorkingContext;
            }
        }
    }
}
