/*
 * Dumps a sync domain's IRT-top islands to a fixed XML file in the temporary folder.
 * CreatePnPlannerInput opens the file and writes a root element carrying the sync domain's name.
 * Under it comes one Controller element per dictionary key, holding one Frame element per frame in
 * that key's list, with each frame value written as an attribute string. The writer holds only the
 * domain given at construction, so one instance can write any number of times, each call replacing
 * the previous file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>
    /// Writes the input file of the PN-Planner (a debug setting): the IRT-top islands of a sync domain, each
    /// controller with the frames it sends or receives.
    /// </summary>
    internal class PnPlannerInputWriter
    {
        private const string s_InputFileName = "PnPlannerInput.xml";

        private readonly AcfSyncDomain m_SyncDomain;

        public PnPlannerInputWriter(AcfSyncDomain syncDomain)
        {
            m_SyncDomain = syncDomain;
        }

        /// <summary>The file is written to the temporary folder, one Controller element per controller of the islands.</summary>
        public void CreatePnPlannerInput(Dictionary<IConfigBase, List<IPnFrameData>> topIslands)
        {
            // The using block disposes the writer, which closes the file even when a write throws;
            // the text is encoded as UTF-8.
            using (XmlTextWriter writer = new XmlTextWriter(Path.Combine(Path.GetTempPath(), s_InputFileName), Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("PnPlannerInput");
                writer.WriteAttributeString("SyncDomain", AttributeUtilities.GetName(m_SyncDomain.ConfigObject));
                // A null dictionary still gives a valid file: just the XML declaration and an
                // empty PnPlannerInput root with its SyncDomain attribute.
                if (topIslands != null)
                {
                    foreach (KeyValuePair<IConfigBase, List<IPnFrameData>> controller in topIslands)
                    {
                        writer.WriteStartElement("Controller");
                        writer.WriteAttributeString("Name", AttributeUtilities.GetName(controller.Key));
                        foreach (IPnFrameData frame in controller.Value)
                        {
                            writer.WriteStartElement("Frame");
                            writer.WriteAttributeString("FrameID", frame.FrameID.ToString());
                            writer.WriteAttributeString("RedundantFrameID", frame.RedundantFrameID.ToString());
                            writer.WriteAttributeString("FrameClass", frame.FrameClass.ToString());
                            writer.WriteAttributeString("FrameType", frame.FrameType.ToString());
                            writer.WriteAttributeString("FrameDirection", frame.FrameDirection.ToString());
                            writer.WriteAttributeString("DataLength", frame.DataLength.ToString());
                            writer.WriteAttributeString("SendClockFactor", frame.SendClockFactor.ToString());
                            // The controller-local reduction ratio is written under the shorter
                            // attribute name ReductionRatio.
                            writer.WriteAttributeString("ReductionRatio", frame.ControllerLocalReductionRatio.ToString());
                            writer.WriteAttributeString("StationNumber", frame.StationNumber.ToString());
                            // Each Frame element is closed right after its attributes, so frames
                            // never carry child elements.
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}
