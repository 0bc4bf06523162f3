using System;
using System.Windows.Forms;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// A details controller of one kind of i-device (NCM PROFIsafe, transfer module, isochronous mode,
    /// F-proxy) that the common details controller hands its controls and property container to.
    /// </summary>
    public interface IDeviceDetalisControllerClient : IDisposable
    {
        /// <summary>Takes a control of the details view once it is created.</summary>
        void ClientCallBack1(Control control);

        /// <summary>Adds the client's property adapters to the container of the details view.</summary>
        void AddPropertyAdapters(IConfigPropertyContainer propertyContainer);

        /// <summary>Changes the template of the details view (e.g. removes the controls it doesn't show).</summary>
        void EditSlotXML(XmlNode templateXml);
    }
}
