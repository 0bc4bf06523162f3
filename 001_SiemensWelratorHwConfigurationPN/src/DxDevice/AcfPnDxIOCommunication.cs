namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// The ACF of the direct data exchange (DX) object of an interface: the sending interface (the one the DX
    /// object belongs to) and the receiving partner interface, the number of the partner, and the object each
    /// section of the DX dialog shows (the section shown last is the current one).
    /// </summary>
    [Acf("AcfPnDxIOCommunication", 10, 5, 0, 0)]
    public class AcfPnDxIOCommunication : AcfBase
    {
        private readonly Dictionary<string, IConfigBase> m_SectionObjects = new Dictionary<string, IConfigBase>();
        private string m_CurrentSection;
        private IConfigBase m_ReceiverInterfaceSubmodule;

        public AcfPnDxIOCommunication(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The DX object.</summary>
        public new IConfigObject ConfigObject => base.ConfigObject;

        /// <summary>The interface whose DX object this is.</summary>
        public IConfigBase SenderInterfaceSubmodule => ConfigObject == null ? null : NavigationUtilities.GetInterfaceFromSubDeviceItem(ConfigObject) ?? ConfigObject.GetParent();

        /// <summary>The partner interface the data go to; null until a partner is chosen.</summary>
        public IConfigBase ReceiverInterfaceSubmodule
        {
            get => m_ReceiverInterfaceSubmodule;
            set => m_ReceiverInterfaceSubmodule = value;
        }

        /// <summary>The number of the partner (its position among the DX partners of the sender).</summary>
        public int NumberOfPartner { get; set; }

        public IConfigBase GetSenderDeviceItem() => SenderInterfaceSubmodule == null ? null : NavigationUtilities.GetOwnerOfInterface(SenderInterfaceSubmodule);

        public IConfigBase GetReceiverDeviceItem() => ReceiverInterfaceSubmodule == null ? null : NavigationUtilities.GetOwnerOfInterface(ReceiverInterfaceSubmodule);

        /// <summary>Makes the section current (without changing the object it shows).</summary>
        public void SetSectionObject(string section)
        {
            m_CurrentSection = section;
        }

        /// <summary>Makes the section current, showing the object.</summary>
        public void SetSectionObject(string section, IConfigBase sectionObject)
        {
            m_CurrentSection = section;
            m_SectionObjects[section] = sectionObject;
        }

        /// <summary>The object the current section shows, or null.</summary>
        public IConfigBase GetSectionObject() => m_CurrentSection == null ? null : GetSectionObject(m_CurrentSection);

        public IConfigBase GetSectionObject(string section) => section != null && m_SectionObjects.TryGetValue(section, out IConfigBase sectionObject) ? sectionObject : null;

        public void ClearSectionObject()
        {
            m_SectionObjects.Clear();
            m_CurrentSection = null;
        }
    }
}
