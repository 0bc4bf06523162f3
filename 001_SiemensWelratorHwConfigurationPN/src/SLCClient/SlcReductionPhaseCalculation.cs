using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient
{
    /// <summary>
    /// The second run of the SLC for an IO controller: from the controller's send clock and IO ratio and its
    /// frames it lets the SLC work out each frame's reduction ratio and phase, writes them back to the frames
    /// and keeps the RT and IRT bandwidth the frames need. An exception the SLC reports breaks the sequence.
    /// </summary>
    internal class SlcReductionPhaseCalculation : SlcCalculation
    {
        public SlcReductionPhaseCalculation(IConfigBase controllerInterfaceSubmodule)
            : base(controllerInterfaceSubmodule)
        {
        }

        /// <summary>The IRT bandwidth the controller's frames need (from the last run).</summary>
        public long CalculatedIrtBandwidth { get; private set; }

        /// <summary>The RT bandwidth the controller's frames need (from the last run).</summary>
        public long CalculatedRtBandwidth { get; private set; }

        /// <summary>Whether the SLC reported an exception, so the calculation sequence stops.</summary>
        public bool BreakExecution { get; private set; }

        /// <summary>The frames the controller shares with the other controllers of its sync domain; none here.</summary>
        public List<IPnFrameData> SharedPnFrames { get; private set; }

        internal override void ExecuteSlcCalculation(int cytatoAndSlcRunMode, ICheckConsistencyMethodData checkData = null, string exportPathForANP = "", byte filesToGenerate = 31)
        {
            CalculatedIrtBandwidth = 0;
            CalculatedRtBandwidth = 0;
            BreakExecution = false;

            IConfigBase controllerInterfaceSubmodule = ControllerInterfaceSubmodule.ConfigObject;
            List<IPnFrameData> frames = NavigationUtilities.GetPnFrameDataListOfController(controllerInterfaceSubmodule) ?? new List<IPnFrameData>();
            string inputXml = CreateInput(controllerInterfaceSubmodule, frames);

            StringBuilder resultsXml;
            using (ISLCCoreWrapper slcCore = new SLCCoreWrapper())
            {
                resultsXml = slcCore.StartReductionPhaseCalculation(inputXml, cytatoAndSlcRunMode);
            }

            if ((filesToGenerate & 2) != 0 && (SyncDomain != null && NetworkDebugSettings.IsCytatoSlcDiagnosticsEnabled(SyncDomain.ConfigObject.CoreObject) || !string.IsNullOrEmpty(exportPathForANP)))
            {
                string projectName = AttributeUtilities.GetName(controllerInterfaceSubmodule.GetOwnerOfInterface());
                GenerateXmlFiles(projectName, cytatoAndSlcRunMode.ToString(CultureInfo.InvariantCulture), inputXml, resultsXml, "CalcRP", exportPathForANP);
            }

            ReadResults(resultsXml.ToString(), frames);
        }

        private string CreateInput(IConfigBase controllerInterfaceSubmodule, IList<IPnFrameData> frames)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new XmlTextWriter(text))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(SlcXmlStrings.SLCInputDataText);

                writer.WriteStartElement(SlcXmlStrings.ControllerText);
                writer.WriteAttributeString(SlcXmlStrings.SendClockFactorText, Number(AttributeUtilities.GetTransientPnSendClockFactor(controllerInterfaceSubmodule, 0)));
                writer.WriteAttributeString(SlcXmlStrings.IoRatioText, Number(controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoRatio", new AttributeAccessCode(), 0)));
                writer.WriteEndElement();

                writer.WriteStartElement(SlcXmlStrings.FramesText);
                foreach (IPnFrameData frame in frames)
                {
                    writer.WriteStartElement(SlcXmlStrings.FrameText);
                    writer.WriteAttributeString(SlcXmlStrings.FrameIDText, Number(frame.FrameID));
                    writer.WriteAttributeString(SlcXmlStrings.FrameTypeText, Number(frame.FrameType));
                    writer.WriteAttributeString(SlcXmlStrings.FrameDirectionText, Number(frame.FrameDirection));
                    writer.WriteAttributeString(SlcXmlStrings.FrameClassText, Number(frame.FrameClass));
                    writer.WriteAttributeString(SlcXmlStrings.FrameLengthText, Number(frame.DataLength));
                    writer.WriteAttributeString(SlcXmlStrings.StationNoText, Number(frame.StationNumber));
                    writer.WriteAttributeString(SlcXmlStrings.SlotNoText, Number(frame.SlotNumber));
                    writer.WriteAttributeString(SlcXmlStrings.SubSlotNoText, Number(frame.SubSlotNumber));
                    writer.WriteAttributeString(SlcXmlStrings.UpdateTimeModeText, Number(frame.UpdateTimeMode));
                    writer.WriteAttributeString(SlcXmlStrings.WatchdogFactorText, Number(frame.WatchdogFactor));
                    writer.WriteAttributeString(SlcXmlStrings.DataHoldFactorText, Number(frame.DataHoldFactor));
                    writer.WriteAttributeString(SlcXmlStrings.FrameMultiplierText, Number(frame.FrameMultiplier));
                    writer.WriteAttributeString(SlcXmlStrings.ProxyNumberText, Number(frame.ProxyNumber));
                    writer.WriteAttributeString(SlcXmlStrings.FixedPhaseNumberText, Number(frame.FixedPhaseNumber));
                    writer.WriteAttributeString(SlcXmlStrings.DeviceLocalReductionRatioText, Number(frame.DeviceLocalReductionRatio));
                    writer.WriteAttributeString(SlcXmlStrings.ControllerLocalReductionRatioText, Number(frame.ControllerLocalReductionRatio));
                    writer.WriteStartAttribute(SlcXmlStrings.PossibleReductionRatiosText);
                    WriteComplexXmlAttribute((frame.PossibleReductionRatios ?? new List<long>()).Select(r => (int)r).ToList(), writer);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return text.ToString();
        }

        private void ReadResults(string resultsXml, IList<IPnFrameData> frames)
        {
            if (string.IsNullOrEmpty(resultsXml))
            {
                return;
            }
            using (XmlTextReader reader = SecureXmlTextReader.Create(resultsXml, XmlNodeType.Document, null))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    if (reader.Name == SlcXmlStrings.ExceptionText)
                    {
                        BreakExecution = true;
                    }
                    else if (reader.Name == SlcXmlStrings.ControllerText)
                    {
                        CalculatedIrtBandwidth = ReadLong(reader, SlcXmlStrings.IRTBandwidthText, CalculatedIrtBandwidth);
                        CalculatedRtBandwidth = ReadLong(reader, SlcXmlStrings.RTBandwidthText, CalculatedRtBandwidth);
                    }
                    else if (reader.Name == SlcXmlStrings.FrameText)
                    {
                        long frameId = ReadLong(reader, SlcXmlStrings.FrameIDText, -1);
                        IPnFrameData frame = frames.FirstOrDefault(f => f.FrameID == frameId);
                        if (frame != null)
                        {
                            frame.DeviceLocalReductionRatio = ReadLong(reader, SlcXmlStrings.DeviceLocalReductionRatioText, frame.DeviceLocalReductionRatio);
                            frame.ControllerLocalReductionRatio = ReadLong(reader, SlcXmlStrings.ControllerLocalReductionRatioText, frame.ControllerLocalReductionRatio);
                            frame.DeviceLocalPhase = ReadLong(reader, SlcXmlStrings.DeviceLocalPhaseText, frame.DeviceLocalPhase);
                            frame.ControllerLocalPhase = ReadLong(reader, SlcXmlStrings.ControllerLocalPhaseText, frame.ControllerLocalPhase);
                            frame.Sequence = ReadLong(reader, SlcXmlStrings.SequenceText, frame.Sequence);
                        }
                    }
                }
            }
        }

        private static long ReadLong(XmlReader reader, string attributeName, long defaultValue)
        {
            string value = reader.GetAttribute(attributeName);
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number) ? number : defaultValue;
        }

        private static string Number(long value) => value.ToString(CultureInfo.InvariantCulture);
    }
}
