/*
 * Writes every F-communication of a CPU into one FCommunications element and recreates them from
 * that element on import. Each FCommunication child holds the name, direction, GUID, timeout and
 * optional UDT name, plus a FCommunicationStartValues list. That list holds named long values
 * taken from the pass values when the communication has a cover instance. Import creates each
 * communication by command, looking up its UDT by name, then sets the GUID from the file and
 * writes each start value into the PASS_VALUES member of the new instance's block interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Utilities.Commands;
using Direction = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal class FCommunicationHandler : ExportImportHandlerBase
    {
        public const string FCommunicationFilename = "FCommunication.xml";
        public const string FCommunicationElement = "FCommunication";
        public const string FCommunicationsElement = "FCommunications";
        public const string FCommunicationStartValuesElement = "FCommunicationStartValues";
        public const string FCommunicationStartValueElement = "FCommunicationStartValue";
        /// <summary>
        /// Used as the XML attribute that keys each start value to its member under PASS_VALUES.
        /// </summary>
        public const string Name = "Name";

        public override string FileName
        {
            get
            {
                return FCommunicationFilename;
            }
        }

        public override void Import(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root)
        {
            // Only direct FCommunication children of the root are read; a root without them
            // imports nothing.
            foreach (var fCommunicationElement in root.Elements(FCommunicationElement))
            {
                OnImportFCommunication(fCpu, commandProcessor, fCommunicationElement);
            }
        }

        public override XElement Export(IFCpu fCpu)
        {
            XElement fCommunicationElements = new XElement(FCommunicationsElement);
            foreach (var fCommunication in fCpu.FCommunications)
            {
                XElement fCommunicationElement = new XElement(FCommunicationElement);
                fCommunicationElements.Add(fCommunicationElement);

                foreach (var exportArgument in GetExportArguments(fCommunication))
                {
                    // XElement turns each value into text. The Direction enum is written by its
                    // member name, which Enum.Parse reads back on import.
                    fCommunicationElement.Add(new XElement(exportArgument.Item1, exportArgument.Item2));
                }

                // The start-values element is always added, even if empty, so every exported
                // communication has the same shape.
                fCommunicationElement.Add(ExportFCommunicationStartValues(fCommunication));
            }

            return fCommunicationElements;
        }

        private XElement ExportFCommunicationStartValues(IFCommunication fCommunication)
        {
            XElement fCommunicationStartValuesElement = new XElement(FCommunicationStartValuesElement);

            if (fCommunication.HasCommunicationCoverInstance)
            {
                // Each returned pass value is written with its name as the attribute and its value
                // read as long, matching the long.Parse used on import.
                var passValues = FlexibleFLinkConstants.GetUserExplicitStartValuesOnPassValue(fCommunication);
                foreach (var passValue in passValues)
                {
                    fCommunicationStartValuesElement.Add(new XElement(FCommunicationStartValueElement,
                        new XAttribute(Name, passValue.Name), passValue.GetValue<long>()));
                }
            }

            return fCommunicationStartValuesElement;
        }

        private IEnumerable<Tuple<string, object>> GetExportArguments(IFCommunication fCommunication)
        {
            yield return new Tuple<string, object>("CommunicationName", fCommunication.Name);
            yield return new Tuple<string, object>("CommunicationDirection", fCommunication.Direction);
            yield return new Tuple<string, object>("CommunicationGuid", fCommunication.CommunicationGuid);
            yield return new Tuple<string, object>("CommunicationTimeout", fCommunication.Timeout);

            // Leaving the element out when there is no UDT makes GetFUdt return null on import,
            // because CommunicationUdtName is an optional name.
            if (fCommunication.HasUdt)
            {
                yield return new Tuple<string, object>("CommunicationUdtName", fCommunication.Udt.Name);
            }
        }

        private void OnImportFCommunication(IFCpu fCpu, ICommandProcessor commandProcessor, XElement fCommunicationElement)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            // The timeout goes through int.Parse, and the direction through Enum.Parse, which
            // takes a member name or numeric text and throws ArgumentException on an unknown name.
            // A communication without a UDT element is created with a null UDT.
            var fCommunication = FCommunicationCommandExecution.ExecuteCreateFCommunication(commandProcessor, fCpu,
                GetFUdt(fCpu, fCommunicationElement), GetElementValue(fCommunicationElement, "CommunicationName"),
                (Direction)Enum.Parse(typeof(Direction), GetElementValue(fCommunicationElement, "CommunicationDirection")),
                int.Parse(GetElementValue(fCommunicationElement, "CommunicationTimeout")));

            // CommunicationGuid is required; Guid.Parse throws FormatException on malformed text,
            // and by then the communication has already been created.
            fCommunication.CommunicationGuid = Guid.Parse(GetElementValue(fCommunicationElement, "CommunicationGuid"));

            // This must come after creation, because the start values are written into the new
            // communication's instance block interface.
            RecreateFCommunicationStartValues(fCommunicationElement, fCommunication);
        }

        private void RecreateFCommunicationStartValues(XElement fCommunicationElement, IFCommunication fCommunication)
        {
            // The interface is read before the loop, so the created communication must have an
            // instance even when the file lists no start values.
            var interface_ = fCommunication.Instance.FBlock.BlockInterface;

            // Descendants matches start-value elements at any depth below any
            // FCommunicationStartValues element inside this one communication.
            foreach (var fCommunicationStartValueElement in fCommunicationElement.Descendants(FCommunicationStartValuesElement).Descendants(FCommunicationStartValueElement))
            {
                // Each value is parsed with long.Parse, which throws on non-numeric text, and
                // stored under the member named by the Name attribute.
                interface_.GetChildByName("PASS_VALUES")
                    .GetChildByName(fCommunicationStartValueElement.Attribute(Name).Value)
                    .SetValue(long.Parse(fCommunicationStartValueElement.Value));
            }
        }

        private IUdt GetFUdt(IFCpu fCpu, XElement fCommunicationElement)
        {
            string udtName = GetElementValue(fCommunicationElement, "CommunicationUdtName");

            // No UDT is used when the element was absent, so the name is null.
            if (udtName == null)
            {
                return null;
            }

            // Single throws when no UDT or more than one UDT has the name.
            return fCpu.UserDataTypeFolder.UdtsDeep.Single(t => t.Name.Equals(udtName));
        }
    }
}
