/*
 * Runs the send clock factor calculation of the SLC core for one PROFINET controller interface. It
 * writes the controller's supported and current send clock factors, adaption flags and sync role,
 * plus one element per frame, into an input XML document. It passes that document to the core and
 * optionally writes input and result to files. It then reads the Controller attributes of the
 * result back into the model. The current send clock factor is stored as a transient attribute,
 * and the possible common factors go to the domain dirty flag DLC.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient
{
    /// <summary>
    /// Only the Scf step of the SLC run is handled here; the base class supplies
    /// ControllerInterfaceSubmodule, SyncDomain and GenerateXmlFiles.
    /// </summary>
    internal class SlcScfCalculation : SlcCalculation
    {
        /// <summary>Standard constructor</summary>
        /// <param name="controllerInterfaceSubmodule">Controller interface submodule</param>
        public SlcScfCalculation(IConfigBase controllerInterfaceSubmodule) : base(controllerInterfaceSubmodule)
        {
        }

        /// <summary>Master calculation function</summary>
        /// <param name="cytatoAndSlcRunMode">Cytato and SLC calculation performed in this run</param>
        /// <param name="checkData">Instance of ICheckConsistencyMethodData which is required if cytatoAndSlcRunMode equals 2.</param>
        /// <param name="exportPathForANP">path to the ANP folder, currently used for export</param>
        /// <param name="filesToGenerate">Holds flags of files to be generated (check GenerateFiles enumeration for available flags)</param>
        internal override void ExecuteSlcCalculation(int cytatoAndSlcRunMode, ICheckConsistencyMethodData checkData = null, string exportPathForANP = "", byte filesToGenerate = 31)
        {
            // Execute SLCScf
            if (cytatoAndSlcRunMode == 1)
            {
                // Only run mode 1 triggers the calculation; any other mode returns without effect,
                // and checkData is not used.
                MethodCalculateSLCScf(exportPathForANP, filesToGenerate);
            }
        }

        /// <summary>Method for calculating Scf</summary>
        /// <param name="exportPathForANP">path to the ANP folder, currently used for export</param>
        /// <param name="filesToGenerate">Holds flags of files to be generated (check GenerateFiles enumeration for available flags)</param>
        private void MethodCalculateSLCScf(string exportPathForANP, byte filesToGenerate)
        {
            IConfigBase controllerInterfaceSubmodule = this.ControllerInterfaceSubmodule.ConfigObject;
            // The DLC is loaded by type name and cast with as, so it may be null; possible factors
            // are then not stored, but the send clock factor still is.
            IDomainDirtyFlag pnFlagDlc = controllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;

            // Nothing is calculated or changed when the controller operating mode is inactive or
            // no input could be built.
            if (!PnAttributeUtility.IsPnIoControllerOperatingModeActive(controllerInterfaceSubmodule))
            {
                return;
            }

            string inputXml = this.CreateInputForControllerScf(controllerInterfaceSubmodule);

            if (inputXml == null)
            {
                return;
            }

            // Call Scf-Calculation
            StringBuilder resultsXml;
            // The core wrapper is disposed right after the call, so only the returned builder is
            // used afterwards.
            using (ISLCCoreWrapper SLCCore = new SLCCoreWrapper())
            {
                resultsXml = SLCCore.StartScfCalculation(inputXml);
            }

            // Because && binds tighter than ||, files are written either when diagnostics are
            // enabled for an existing sync domain or when an export path is given.
            if (SyncDomain != null && NetworkDebugSettings.IsCytatoSlcDiagnosticsEnabled(SyncDomain.ConfigObject.CoreObject) ||
                !String.IsNullOrEmpty(exportPathForANP))
            {
                string projectName = AttributeUtilities.GetName(controllerInterfaceSubmodule.GetOwnerOfInterface());

                // Bit 0 of filesToGenerate selects the input and result XML files; no other bit is
                // checked here.
                if ((filesToGenerate & 1) != 0)
                {
                    this.GenerateXmlFiles(projectName, "", inputXml, resultsXml, "CalcSCF", exportPathForANP);
                }
            }

            // Only the attributes of each Controller element are read; other elements and their
            // attributes are ignored.
            using (XmlTextReader reader = SecureXmlTextReader.Create(resultsXml.ToString(), XmlNodeType.Document, null))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "Controller")
                        {
                            // On the first pass, the reader still sits on the Controller element,
                            // so no case matches. Each MoveToNextAttribute then exposes one
                            // attribute's name and value until none is left.
                            do
                            {
                                switch (reader.Name)
                                {
                                    case "SendClockFactor":
                                        {
                                            // Int64.Parse throws FormatException or
                                            // OverflowException on a non-numeric or out-of-range
                                            // value, which aborts the rest of the parsing.
                                            long sendClockFactor = Int64.Parse(reader.Value);
                                            AttributeUtilities.SetTransientPnSendClockFactor(controllerInterfaceSubmodule, sendClockFactor);
                                            break;
                                        }

                                    case "PossibleSendClockFactors":
                                        {
                                            if (String.IsNullOrEmpty(reader.Value))
                                            {
                                                break;
                                            }

                                            // The list is separated by single spaces. Example: "1
                                            // 2 4 8" yields 1, 2, 4, 8. A doubled space yields an
                                            // empty piece, on which Convert.ToInt64 throws
                                            // FormatException.
                                            string[] valueStrings = reader.Value.Split(' ');
                                            List<long> commonSendClockFactors = new List<long>();

                                            // Without the DLC there is nowhere to store the list,
                                            // so it is discarded.
                                            if (pnFlagDlc == null)
                                            {
                                                break;
                                            }

                                            foreach (string valueString in valueStrings)
                                            {
                                                commonSendClockFactors.Add(Convert.ToInt64(valueString));
                                            }

                                            // The list is stored under the Id of the core object
                                            // of the controller's AcfManager config object.
                                            pnFlagDlc.SetPnIoPossibleSendClockFactors(controllerInterfaceSubmodule.ConfigObject.AcfManager.ConfigObject.CoreObject.Id, commonSendClockFactors);
                                        }
                                        break;
                                }
                            }
                            while (reader.MoveToNextAttribute());
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>Create input for SLC-Scf calulation</summary>
        /// <param name="controllerInterfaceSubmodule">Controller interface submodule</param>
        /// <returns>Input XML for the calculation</returns>
        private string CreateInputForControllerScf(IConfigBase controllerInterfaceSubmodule)
        {
            // Builds SLCInputData with one Controller element and a Frames element, then returns
            // the document as a string. Frames are left empty when the model returns no frame
            // list.
            IAttributeAccess attributeAccess = controllerInterfaceSubmodule.AttributeAccess;
            MemoryStream formatter = new MemoryStream();
            // Encoding.UTF8 makes the declaration written by WriteStartDocument name UTF-8.
            XmlTextWriter writer = new XmlTextWriter(formatter, Encoding.UTF8);
            string inputXml = null;

            writer.WriteStartDocument();
            writer.WriteStartElement("SLCInputData");

            writer.WriteStartElement("Controller");

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // supported send clock factors 1 - 2 ms
            writer.WriteStartAttribute("SupportedSendClockFactors12");
            // The value comes from the enumerated Xdd attribute when it reads okay, otherwise from
            // the default supported send clock factor list; the same default serves as fallback
            // for the factors above 2 ms.
            ICompositeAttribute attrSupportedSendClockFactors12 = attributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppSCF12/Enumerated",
                                                                                  attributeAccessCode, null);
            if (attributeAccessCode.IsOkay)
            {
                WriteComplexXmlAttribute(attrSupportedSendClockFactors12.Children, writer);
            }
            else
            {
                WriteComplexXmlAttribute(BusinessLogic.Constants.AttributeValues.PNFunctionsDefaultAttributeValues.DefaultPnRTSupportedSendClockFactors, writer);
            }

            attributeAccessCode.Reset();

            // supported send clock factors > 2 ms
            writer.WriteStartAttribute("SupportedSendClockFactors3");
            ICompositeAttribute attrSupportedSendClockFactors3 = null;
            if (Utility.GetSupportedSendClockFactors3(controllerInterfaceSubmodule, out attrSupportedSendClockFactors3))
            {
                WriteComplexXmlAttribute(attrSupportedSendClockFactors3.Children, writer);
            }
            else
            {
                WriteComplexXmlAttribute(BusinessLogic.Constants.AttributeValues.PNFunctionsDefaultAttributeValues.DefaultPnRTSupportedSendClockFactors, writer);
            }

            writer.WriteEndAttribute();

            // Currently used send clock factor
            long sendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(controllerInterfaceSubmodule, 0);
            // The transient value read with fallback 0 is written, so 0 means no factor has been
            // stored yet; the parser in MethodCalculateSLCScf later overwrites it with the result.
            writer.WriteAttributeString("SendClockFactor", sendClockFactor.ToString());

            // scf adaption 
            bool scfAdapationSupported = attributeAccess.GetAnyAttribute<bool>("PnIoScfAdaptionSupported",
                                                                               attributeAccessCode.GetNew(), false);
            // Convert.ToUInt32 turns false and true into 0 and 1, the form written for both
            // adaption flags; a missing attribute counts as false.
            uint scfAdapationSupportedValue = Convert.ToUInt32(scfAdapationSupported);
            writer.WriteAttributeString("ScfAdaptionSupported", scfAdapationSupportedValue.ToString());

            // scf adaption nonpow 2
            bool scfAdapationNonPow2Supported = attributeAccess.GetAnyAttribute<bool>("PnIoScfAdaptionNonPow2Supported",
                                                                               attributeAccessCode.GetNew(), false);
            uint scfAdapationNonPow2SupportedValue = Convert.ToUInt32(scfAdapationNonPow2Supported);
            writer.WriteAttributeString("ScfAdaptionNonPow2Supported", scfAdapationNonPow2SupportedValue.ToString());

            // ioSyncRole
            byte ioSyncRole = (byte)PnAttributeUtility.GetAdjustedSyncRole(controllerInterfaceSubmodule.CoreObject.GetIOController());
            writer.WriteAttributeString("IoSyncRole", ioSyncRole.ToString());

            writer.WriteEndElement();

            // Output
            writer.WriteStartElement("Frames");

            // PnFrameDatas
            List<IPnFrameData> frameDataListOfController = controllerInterfaceSubmodule.GetPnFrameDataObjectsOfControllerForSLCSCF();

            // Frames whose fragment comes back null are skipped.
            if (frameDataListOfController != null)
            {
                string inputForPnFrameDataXml = null;
                foreach (IPnFrameData item in frameDataListOfController)
                {
                    inputForPnFrameDataXml = this.CreateInputForPnFrameDataScf(controllerInterfaceSubmodule, item);
                    if (inputForPnFrameDataXml != null)
                    {
                        // WriteRaw inserts the fragment without escaping, so each fragment must be
                        // well-formed XML and must not carry its own declaration.
                        writer.WriteRaw(inputForPnFrameDataXml);
                    }
                }
            }

            writer.WriteEndElement();

            writer.WriteEndElement();

            // Flush moves buffered output into the memory stream, and resetting Position lets the
            // reader start at the beginning instead of the end, where it would read an empty
            // string.
            writer.Flush();
            formatter.Position = 0;

            // Disposing the StreamReader also closes the memory stream it reads from.
            using (StreamReader sr = new StreamReader(formatter))
            {
                inputXml = sr.ReadToEnd();
                sr.Close();
            }

            writer.Close();
            formatter.Close();

            return inputXml;
        }

        /// <summary>Create input for Scf-Calculation for given PnFrameData
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">The controler interface submodule</param>
        /// <param name="frameData">Frame data of controler</param>
        /// <returns>Input XML of the frame</returns>
        private string CreateInputForPnFrameDataScf(IConfigBase controllerInterfaceSubmodule, IPnFrameData frameData)
        {
            // Builds one Frame element with ID, type, class, send clock factor, supported factors
            // and sync role, and returns it as a string fragment for the Frames element.
            MemoryStream formatter = new MemoryStream();
            // No WriteStartDocument is called, so the fragment has no XML declaration and can be
            // embedded raw.
            XmlTextWriter writer = new XmlTextWriter(formatter, null);
            string pnFrameDataInputXml = null;

            writer.WriteStartElement("Frame");
            writer.WriteAttributeString("FrameID", frameData.FrameID.ToString());
            writer.WriteAttributeString("FrameType", frameData.FrameType.ToString());

            long frameClass = frameData.FrameClass;
            // For an I-Device, a type 3 frame with a non-zero sync role is reported as frame class
            // 3 when PnIDeviceMultipleSendClock is set; otherwise the frame's own class is written
            // unchanged.
            if (AttributeUtilities.IsIDevice(controllerInterfaceSubmodule) && frameData.FrameType == 3 && frameData.IoSyncRole != 0)
            {
                bool usePnIDeviceMultipleSendClock = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceMultipleSendClock", new Basics.Basics.AttributeAccessCode(), false);
                if (usePnIDeviceMultipleSendClock)
                {
                    frameClass = 3;
                }
            }

            writer.WriteAttributeString("FrameClass", frameClass.ToString());
            writer.WriteAttributeString("SendClockFactor", frameData.SendClockFactor.ToString());
            writer.WriteAttributeList("SupportedSendClockFactors", frameData.SuppSendClockFactors);
            writer.WriteAttributeString("IoSyncRole", frameData.IoSyncRole.ToString());
            writer.WriteEndElement();

            writer.Flush();
            formatter.Position = 0;

            using (StreamReader sr = new StreamReader(formatter))
            {
                pnFrameDataInputXml = sr.ReadToEnd();
                sr.Close();
            }

            writer.Close();
            formatter.Close();

            return pnFrameDataInputXml;
        }
    }
}
