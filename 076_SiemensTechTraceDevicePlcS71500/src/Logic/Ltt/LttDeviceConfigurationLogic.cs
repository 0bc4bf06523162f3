/*
 * Configuration-side logic for an LTT trace device, built on BaseDeviceConfigurationLogic. A
 * static constructor extends the base property descriptors with the recording folder path, and
 * that list is handed to every instance through the base constructor. The container it creates is
 * an LttConfigurationContainer whose read-only state follows the working context, and the
 * persisted configuration is found through the LTT aggregation relation of the trace core object.
 * The folder path is exposed both as a property and through a folder path controller in the object
 * table.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.Model;
using Siemens.TechTrace.Device.Plc.Model.V14;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy;
using PropertyAdapterIds = Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy.PropertyAdapterIds;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Ltt
{
    internal class LttDeviceConfigurationLogic : BaseDeviceConfigurationLogic, ILttDeviceConfigurationLogic
    {
        /// <summary>
        /// Shared by all instances; filled once by the static constructor.
        /// </summary>
        private static readonly List<HostedPropertyDescriptor> s_LttDeviceConfigurationLogicPropertyDescriptors;

        /// <summary>
        /// The job and record logic name the same property editor XML.
        /// </summary>
        protected override string DeviceXmlPath { get; } = "TechTrace-Device-S71500-PropertyEditor-Ltt.xml";

        public string RecordingSettingsFolderPath
        {
            // The getter reads the container's folder path object directly, while the setter goes
            // through the property container's "FolderPath" entry; both casts rely on the
            // container returned by CreateConfigurationContainer.
            get => ((LttConfigurationContainer)Configuration).LttConfigurationFolderPath.FolderPath;
            set => ((IPropertyContainer)Configuration)["FolderPath"].PropertyValue = value;
        }

        static LttDeviceConfigurationLogic()
        {
            HostedPropertyDescriptor recordingSettingsFolderPathPropertyDescriptor = MetaDataHelper.CreateDescriptor(
                typeof(Siemens.TechTrace.Device.Plc.CultureVariant.Resources),
                typeof(LttDeviceConfigurationLogic),
                PropertyRecordingSettingsResourcePrefix,
                PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsFolderPath);

            // Copies the base ConfigurationLogicPropertyDescriptors into a new list and appends
            // the folder path descriptor, so the base list itself is not modified.
            s_LttDeviceConfigurationLogicPropertyDescriptors =
                new List<HostedPropertyDescriptor>(ConfigurationLogicPropertyDescriptors)
                {
                    recordingSettingsFolderPathPropertyDescriptor
                };
        }

        public LttDeviceConfigurationLogic(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation, bool enableIdentManagerEvents)
            : base(s_LttDeviceConfigurationLogicPropertyDescriptors, workingContext, deviceInformation, enableIdentManagerEvents)
        {
        }

        void ILttDeviceConfigurationLogic.ReadConfiguration(ILttConfiguration configuration, bool readOnly)
        {
            // Unlike the record logic, this forwards the caller's readOnly flag.
            UpdateIdentsReadConfiguration(configuration, readOnly);
        }

        protected override ICoreObject GetPlcConfigurationPersistence(ITraceConfigurationReadOnly configuration)
        {
            // Rejects a null configuration before following its core object's relation.
            ExceptionHelper.ThrowIfNull(configuration, "configuration");
            return configuration.TraceCoreObject.GetLinkedObject(TracePlcConfigurationData.InRelations.LttTraceDeviceConfigurationAggregation);
        }

        protected override IBaseConfigurationContainer CreateConfigurationContainer()
        {
            // Read-only follows the working context here; shareRecordProperties is true, whereas
            // the job and record logic pass false and are always read-only.
            bool isReadOnly = BusinessLogicHelper.IsCoreContexReadOnly(WorkingContext);
            return new LttConfigurationContainer(this, TraceDeviceInformation, readOnly: isReadOnly, shareRecordProperties: true, useIdents: true);
        }

        protected override IReadOnlyDictionary<string, object> GetObjectTable()
        {
            // A new controller pair is built on each call, under the same keys the job and record
            // logic use.
            return new ReadOnlyDictionary<string, object>(new Dictionary<string, object>
            {
                { "SignalsGridHandling", new SignalsController(this) },
                { "FolderPathHandling", new LttConfigurationFolderPathController(this) }
            });
        }
    }
}
