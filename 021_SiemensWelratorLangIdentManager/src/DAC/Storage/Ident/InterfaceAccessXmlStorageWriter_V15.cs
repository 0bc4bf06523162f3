/*
 * Writes the V15 form of interface-access idents: the base writer's data followed by an IAD
 * element with PN and RO attributes, the same layout as the V14 writer.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using DACPrivate.DataAbstraction;
    using Interfaces;
    using System.Xml;

    /// <summary>
    /// Defines the writer for ident data.
    /// </summary>
    internal class InterfaceAccessXmlStorageWriter_V15 : SimaticStorageXmlStorageWriter_V15
    {
        public static readonly InterfaceAccessXmlStorageWriter_V15 Instance = new InterfaceAccessXmlStorageWriter_V15();

        protected InterfaceAccessXmlStorageWriter_V15()
        {
        }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base here is SimaticStorageXmlStorageWriter_V15, and its output precedes IAD.
            // The cast below throws when IdentData is not TempInterfaceAccessData.
            base.StoreIdentData(requirements);
            TempInterfaceAccessData tempInterfaceAccessData = (TempInterfaceAccessData)requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("IAD");
            requirements.XmlWriter.WriteAttributeString("PN", tempInterfaceAccessData.ParaNum.ToString());
            requirements.XmlWriter.WriteAttributeString("RO", tempInterfaceAccessData.RelOffset.ToString());
            requirements.XmlWriter.WriteEndElement();
        }
    }
}
