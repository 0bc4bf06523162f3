/*
 * Record-side logic for a stored LTT record. It reads the record into an LttConfigurationContainer
 * that is always read-only and does not share record properties. It exposes the same signal grid
 * and folder path controllers as the job and configuration logic.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Ltt
{
    internal sealed class LttDeviceRecordLogic : DeviceLogic, ILttDeviceRecordLogic
    {
        protected override string DeviceXmlPath { get; } = "TechTrace-Device-S71500-PropertyEditor-Ltt.xml";

        public LttDeviceRecordLogic(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
            : base(workingContext, deviceInformation)
        {
        }

        void ILttDeviceRecordLogic.ReadRecord(ILttRecord record, bool readOnly)
        {
            // The readOnly argument is ignored, and false is always passed to ReadConfiguration.
            ReadConfiguration(record, false);
        }

        /// <summary>
        /// A record keeps no client data of its own (as the standard record logic's), and its container asks for none.
        /// </summary>
        protected override uint GetClientDataLength()
        {
            throw new System.NotSupportedException();
        }

        protected override IBaseConfigurationContainer CreateConfigurationContainer()
        {
            return new LttConfigurationContainer(this, TraceDeviceInformation, readOnly: true, shareRecordProperties: false, useIdents: true);
        }

        protected override IReadOnlyDictionary<string, object> GetObjectTable()
        {
            // A new controller pair is built on each call, under the same keys the other LTT logic
            // classes use.
            return new ReadOnlyDictionary<string, object>(new Dictionary<string, object>
            {
                { "SignalsGridHandling", new SignalsController(this) },
                { "FolderPathHandling", new LttConfigurationFolderPathController(this) }
            });
        }
    }
}
