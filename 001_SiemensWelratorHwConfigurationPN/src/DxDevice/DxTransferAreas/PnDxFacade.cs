/*
 * Two plain data holders with no logic of their own: PnDxOutputConnection pairs an output
 * submodule with a destination string, fixed at construction and read-only afterwards, while
 * PnDxAttributeSet is a mutable property bag whose properties read and write their backing fields
 * without checks. Neither type validates input, so null arguments or values are stored as given
 * and returned unchanged. The attribute set starts with empty strings, a false IsSlave flag and
 * null for every object reference, so readers must handle those defaults when a property was never
 * assigned.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    /// <summary>
    /// Immutable once built: the constructor is the only place that sets either field, and neither
    /// property has a setter.
    /// </summary>
    public class PnDxOutputConnection
    {
        private IConfigBase m_OutputSubmodule;
        private string m_OutputDestination;

        public IConfigBase OutputSubmodule
        {
            get { return m_OutputSubmodule; }
        }

        public string OutputDestination
        {
            get { return m_OutputDestination; }
        }

        /// <summary>
        /// Accepts null for either argument and stores it as is, so OutputSubmodule and
        /// OutputDestination return exactly what was passed in.
        /// </summary>
        public PnDxOutputConnection(IConfigBase outputSubmodule, string outputDestination)
        {
            m_OutputSubmodule = outputSubmodule;
            m_OutputDestination = outputDestination;
        }
    }

    internal class PnDxAttributeSet
    {
        /// <summary>
        /// String fields default to string.Empty rather than null, so name and item checks see a
        /// non-null string unless a caller assigns null through a setter.
        /// </summary>
        private string m_CurrentItem = string.Empty;
        private object m_GridContextItem = null;
        private string m_Id = string.Empty;
        private bool m_IsSlave = false;
        /// <summary>
        /// Object references start as null, so any of these that was never assigned reads back as
        /// null.
        /// </summary>
        private IConfigBase m_DirectDataExchange = null;
        private IConfigBase m_AddressObject = null;
        private IConfigBase m_SlaveObject = null;
        private IConfigBase m_LocalDeviceItem = null;
        private IConfigBase m_LocalInterfaceDeviceItem = null;
        private string m_LocalDeviceItemName = string.Empty;
        private IConfigBase m_RemoteDeviceItem = null;
        private string m_RemoteDeviceItemName = string.Empty;
        private string m_DeviceItem1Name = string.Empty;
        private PnDxTableServiceCollection m_TableServiceCollection = null;

        public bool IsSlave
        {
            set { m_IsSlave = value; }
            get { return m_IsSlave; }
        }
        public string CurrentItem
        {
            get { return m_CurrentItem; }
            set { m_CurrentItem = value; }
        }

        public object GridContextItem
        {
            set { m_GridContextItem = value; }
            get { return m_GridContextItem; }
        }

        public string Id
        {
            set { m_Id = value; }
            get { return m_Id; }
        }

        public IConfigBase DirectDataExchange
        {
            set { m_DirectDataExchange = value; }
            get { return m_DirectDataExchange; }
        }

        public IConfigBase AddressObject
        {
            set { m_AddressObject = value; }
            get { return m_AddressObject; }
        }

        public IConfigBase SlaveObject
        {
            set { m_SlaveObject = value; }
            get { return m_SlaveObject; }
        }

        public IConfigBase LocalDeviceItem
        {
            set { m_LocalDeviceItem = value; }
            get { return m_LocalDeviceItem; }
        }


        public IConfigBase LocalInterfaceDeviceItem
        {
            set { m_LocalInterfaceDeviceItem = value; }
            get { return m_LocalInterfaceDeviceItem; }
        }

        public string LocalDeviceItemName
        {
            set { m_LocalDeviceItemName = value; }
            get { return m_LocalDeviceItemName; }
        }

        public IConfigBase RemoteDeviceItem
        {
            set { m_RemoteDeviceItem = value; }
            get { return m_RemoteDeviceItem; }
        }

        public string RemoteDeviceItemName
        {
            set { m_RemoteDeviceItemName = value; }
            get { return m_RemoteDeviceItemName; }
        }

        public string DeviceItem1Name
        {
            set { m_DeviceItem1Name = value; }
            get { return m_DeviceItem1Name; }
        }
       
        public PnDxTableServiceCollection TableServiceCollection
        {
            set { m_TableServiceCollection = value; }
            get { return m_TableServiceCollection; }
        }

    }
}
