/*
 * Builds an XML input from an IO controller's send clock factor, IO ratio and frames, hands it to
 * the SLC core for the reduction-and-phase run, and writes the ratios, phases and sequence that
 * come back onto the same frame objects. ExecuteSlcCalculation fixes the order: reset the results,
 * collect the frames, create the input, run the core, optionally export the input and result
 * files, then read the results. CreateInput and ReadResults share one frame list, so the results
 * land on the objects that were sent. The bandwidths and the break flag are instance state that
 * each run resets before it reads.
 */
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

        /// <summary>
        /// Each call starts from zero bandwidths and no break. Without this reset, values from an
        /// earlier run would survive a run whose result is empty or has no Controller element.
        /// </summary>
        internal override void ExecuteSlcCalculation(int cytatoAndSlcRunMode, ICheckConsistencyMethodData checkData = null, string exportPathForANP = "", byte filesToGenerate = 31)
        {
            CalculatedIrtBandwidth = 0;
            CalculatedRtBandwidth = 0;
            BreakExecution = false;

            IConfigBase controllerInterfaceSubmodule = ControllerInterfaceSubmodule.ConfigObject;
            // The frames are collected once and passed both to the input writer and to the result
            // reader, which updates these same objects.
            List<IPnFrameData> frames = FramesOfController(controllerInterfaceSubmodule);
            string inputXml = CreateInput(controllerInterfaceSubmodule, frames);

            StringBuilder resultsXml;
            // The core wrapper is disposed right after the call, so only the returned builder is
            // used afterwards.
            using (ISLCCoreWrapper slcCore = new SLCCoreWrapper())
            {
                resultsXml = slcCore.StartReductionPhaseCalculation(inputXml, cytatoAndSlcRunMode);
            }

            // Files are written only when the mask has the 2 bit set, which the default 31 has. In
            // addition, either the CytatoSlc diagnostics must be on for the sync domain or an
            // export path must be given. Because && binds tighter than ||, a non-empty export path
            // still exports when there is no sync domain.
            if ((filesToGenerate & 2) != 0 && (SyncDomain != null && NetworkDebugSettings.IsCytatoSlcDiagnosticsEnabled(SyncDomain.ConfigObject.CoreObject) || !string.IsNullOrEmpty(exportPathForANP)))
            {
                // The name of the device that owns the interface and the invariant run-mode text
                // go into the generated file names.
                string projectName = AttributeUtilities.GetName(NavigationUtilities.GetOwnerOfInterface(controllerInterfaceSubmodule));
                GenerateXmlFiles(projectName, cytatoAndSlcRunMode.ToString(CultureInfo.InvariantCulture), inputXml, resultsXml, "CalcRP", exportPathForANP);
            }

            // Reading comes last and changes the frames in the list built above.
            ReadResults(resultsXml.ToString(), frames);
        }

        private string CreateInput(IConfigBase controllerInterfaceSubmodule, IList<IPnFrameData> frames)
        {
            // The invariant culture keeps any culture-dependent formatting by the writer
            // independent of the user's locale.
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new XmlTextWriter(text))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(SLCXmlStrings.SLCInputDataText);

                writer.WriteStartElement(SLCXmlStrings.ControllerText);
                writer.WriteAttributeString(SLCXmlStrings.SendClockFactorText, Number(AttributeUtilities.GetTransientPnSendClockFactor(controllerInterfaceSubmodule, 0)));
                writer.WriteAttributeString(SLCXmlStrings.IoRatioText, Number(controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoRatio", new AttributeAccessCode(), 0)));
                writer.WriteEndElement();

                // One Frame element is written per frame, in list order; an empty list gives an
                // empty Frames element.
                writer.WriteStartElement(SLCXmlStrings.FramesText);
                foreach (IPnFrameData frame in frames)
                {
                    writer.WriteStartElement(SLCXmlStrings.FrameText);
                    writer.WriteAttributeString(SLCXmlStrings.FrameIDText, Number(frame.FrameID));
                    writer.WriteAttributeString(SLCXmlStrings.FrameTypeText, Number(frame.FrameType));
                    writer.WriteAttributeString(SLCXmlStrings.FrameDirectionText, Number(frame.FrameDirection));
                    writer.WriteAttributeString(SLCXmlStrings.FrameClassText, Number(frame.FrameClass));
                    writer.WriteAttributeString(SLCXmlStrings.FrameLengthText, Number(frame.DataLength));
                    writer.WriteAttributeString(SLCXmlStrings.StationNoText, Number(frame.StationNumber));
                    writer.WriteAttributeString(SLCXmlStrings.SlotNoText, Number(frame.SlotNumber));
                    writer.WriteAttributeString(SLCXmlStrings.SubSlotNoText, Number(frame.SubSlotNumber));
                    writer.WriteAttributeString(SLCXmlStrings.UpdateTimeModeText, Number(frame.UpdateTimeMode));
                    writer.WriteAttributeString(SLCXmlStrings.WatchdogFactorText, Number(frame.WatchdogFactor));
                    writer.WriteAttributeString(SLCXmlStrings.DataHoldFactorText, Number(frame.DataHoldFactor));
                    writer.WriteAttributeString(SLCXmlStrings.FrameMultiplierText, Number(frame.FrameMultiplier));
                    writer.WriteAttributeString(SLCXmlStrings.ProxyNumberText, Number(frame.ProxyNumber));
                    writer.WriteAttributeString(SLCXmlStrings.FixedPhaseNumberText, Number(frame.FixedPhaseNumber));
                    writer.WriteAttributeString(SLCXmlStrings.DeviceLocalReductionRatioText, Number(frame.DeviceLocalReductionRatio));
                    writer.WriteAttributeString(SLCXmlStrings.ControllerLocalReductionRatioText, Number(frame.ControllerLocalReductionRatio));
                    // All possible reduction ratios go into one attribute through the base class
                    // writer. A null list is written as an empty one, and each long is narrowed to
                    // int first.
                    writer.WriteStartAttribute(SLCXmlStrings.PossibleReductionRatiosText);
                    WriteComplexXmlAttribute((frame.PossibleReductionRatios ?? new List<long>()).Select(r => (int)r).ToList(), writer);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            // The text is read only after the using block, when the writer has been flushed and
            // closed.
            return text.ToString();
        }

        private void ReadResults(string resultsXml, IList<IPnFrameData> frames)
        {
            // With an empty or null result nothing is set, so the bandwidths stay 0,
            // BreakExecution stays false and the frames are unchanged.
            if (string.IsNullOrEmpty(resultsXml))
            {
                return;
            }
            using (XmlTextReader reader = SecureXmlTextReader.Create(resultsXml, XmlNodeType.Document, null))
            {
                // The whole document is scanned, so element order does not matter; a later
                // Controller element overrides an earlier one.
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    // An Exception element only sets the flag; reading goes on, so frames listed
                    // after it are still updated.
                    if (reader.Name == SLCXmlStrings.ExceptionText)
                    {
                        BreakExecution = true;
                    }
                    else if (reader.Name == SLCXmlStrings.ControllerText)
                    {
                        // A missing or unparseable attribute keeps the current value, which is 0
                        // after the reset in ExecuteSlcCalculation.
                        CalculatedIrtBandwidth = ReadLong(reader, SLCXmlStrings.IRTBandwidthText, CalculatedIrtBandwidth);
                        CalculatedRtBandwidth = ReadLong(reader, SLCXmlStrings.RTBandwidthText, CalculatedRtBandwidth);
                    }
                    else if (reader.Name == SLCXmlStrings.FrameText)
                    {
                        // A missing or unparseable FrameID gives -1, so the element updates
                        // nothing unless a frame carries that ID.
                        long frameId = ReadLong(reader, SLCXmlStrings.FrameIDText, -1);
                        // With duplicate IDs only the first frame is updated. For example, a
                        // result Frame with FrameID="32768" and DeviceLocalPhase="3" sets phase 3
                        // on the first frame whose FrameID is 32768 and leaves every other frame
                        // alone.
                        IPnFrameData frame = frames.FirstOrDefault(f => f.FrameID == frameId);
                        if (frame != null)
                        {
                            // Each value falls back to the frame's own current value, so a result
                            // that omits an attribute leaves that property as it was sent.
                            frame.DeviceLocalReductionRatio = ReadLong(reader, SLCXmlStrings.DeviceLocalReductionRatioText, frame.DeviceLocalReductionRatio);
                            frame.ControllerLocalReductionRatio = ReadLong(reader, SLCXmlStrings.ControllerLocalReductionRatioText, frame.ControllerLocalReductionRatio);
                            frame.DeviceLocalPhase = ReadLong(reader, SLCXmlStrings.DeviceLocalPhaseText, frame.DeviceLocalPhase);
                            frame.ControllerLocalPhase = ReadLong(reader, SLCXmlStrings.ControllerLocalPhaseText, frame.ControllerLocalPhase);
                            frame.Sequence = ReadLong(reader, SLCXmlStrings.SequenceText, frame.Sequence);
                        }
                    }
                }
            }
        }

        /// <summary>The frames of the interface's IO controller, as the frame generation prepares them for the SLC.</summary>
        private static List<IPnFrameData> FramesOfController(IConfigBase controllerInterfaceSubmodule)
        {
            var generation = new PnFrameGeneration.FrameGeneration(controllerInterfaceSubmodule);
            // This preparation must run before PnFrameDataList is read, since the list is taken
            // from the generation afterwards.
            generation.MethodPrepareForSLCScf(false, null);
            // A null list becomes an empty one, so CreateInput writes an empty Frames element
            // instead of failing.
            return generation.PnFrameDataList ?? new List<IPnFrameData>();
        }

        private static long ReadLong(XmlReader reader, string attributeName, long defaultValue)
        {
            string value = reader.GetAttribute(attributeName);
            // Only integer text is accepted: "12" gives 12 and "-5" gives -5, while null, "" or
            // "1.5" give the default.
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number) ? number : defaultValue;
        }

        /// <summary>
        /// Invariant formatting writes, for example, 1000 as "1000" and -1 as "-1", whatever the
        /// current culture is.
        /// </summary>
        private static string Number(long value) => value.ToString(CultureInfo.InvariantCulture);
    }
}
