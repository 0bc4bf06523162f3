using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA
{
    ///<summary>
    /// This abstract class is the basis for classes for PnSendClockAlignment configuration.
    ///</summary>
    internal abstract class SendClockAlignmentBase
    {
        /// <summary>
        /// Filled on first read of InterfaceSubmodulesOfCpu. A null result is not cached, so the
        /// lookup runs again on the next read.
        /// </summary>
        private IConfigObjectCollection m_InterfaceSubmodulesOfCpu;


        /// <summary>
        /// Each subclass resolves the CPU. InterfaceSubmodulesOfCpu navigates from it, so it must
        /// be usable by the first access.
        /// </summary>
        protected abstract IConfigObject Cpu
        {
            get;
        }

        /// <summary>
        /// Gets the interface submodules of CPU.
        /// </summary>
        /// <value>
        /// The interface submodules of CPU.
        /// </value>
        protected IConfigObjectCollection InterfaceSubmodulesOfCpu
        {
            get
            {
                if (m_InterfaceSubmodulesOfCpu == null)
                {
                    m_InterfaceSubmodulesOfCpu = NavigationUtilities.GetInterfaceSubmodules(Cpu);
                }
                return m_InterfaceSubmodulesOfCpu;
            }
        }

        private readonly ObjectId m_ObjectId;

        /// <inheritdoc />
        public ObjectId ObjectId
        {
            get { return m_ObjectId; }
        }

        protected AttributeAccessCode AttributeAccessCode
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendClockAlignmentBase"/> class.
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        protected SendClockAlignmentBase(IConfigObject configObject)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }
            // Only the id is kept. Peripheries are compared by ObjectId because the factory builds
            // a new wrapper on each navigation.
            m_ObjectId = configObject.ConfigObject.CoreObject.Id;
            // Shared access code for this instance.
            AttributeAccessCode = new AttributeAccessCode();
        }
    }
}
