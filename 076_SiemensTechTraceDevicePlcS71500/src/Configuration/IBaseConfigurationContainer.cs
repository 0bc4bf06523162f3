using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Lib.Threading;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System;
using System.Collections.Generic;
using System.Xml;
using Version = System.Version;
using TimeUnit = Siemens.TechTrace.Editor.Interfaces.Presentation.TimeUnit;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// Shared contract for the standard and Ltt configuration containers; it is IDisposable, so
    /// whoever creates one must dispose it.
    /// </summary>
    internal interface IBaseConfigurationContainer : IDisposable
    {
        IServiceProvider Services { get; }
        /// <summary>
        /// Highest UID handed out so far; new UIDs must stay above this value so that none is
        /// reused.
        /// </summary>
        int MaximumUsedUid { get; set; }
        /// <summary>
        /// The name to identify the device configuration in the project tree.
        /// </summary>
        string DeviceName { get; }
        /// <summary>
        /// Specifies, which role a configuration has (regular trace job or configuration of the device itself)
        /// </summary>
        TraceConfigurationSource Source { get; }

        /// <summary>
        /// Project object of the device this configuration belongs to.
        /// </summary>
        ICoreObject DeviceCoreObject { get; }

        string RecordName{ get; set; }
        string RecordComment{ get; set; }
        string RecordAuthor{ get; set; }

        /// <summary>
        /// The unique Id to identify the TECH_TRACE configuration.
        /// </summary>
        Guid Id { get; set; }
        /// <summary>
        /// The name which can be displayed in the TECH_TRACE configuration/editor control.
        /// </summary>
        string ConfigurationName{ get; set; }

        /// <summary>
        /// The comment of the TECH_TRACE configuration which can be displayed in the TECH_TRACE configuration/editor control.
        /// In order to write the public <see cref="TraceConfigurationData.Configuration.Comment"/> property it's necessary to import it.
        /// </summary>
        string ConfigurationComment{ get; set; }

        /// <summary>
        /// The author of the TECH_TRACE configuration which can be displayed in the TECH_TRACE configuration/editor control.
        /// In order to write the public <see cref="TraceConfigurationData.Configuration.Author"/> property it's necessary to import it.
        /// </summary>
        string ConfigurationAuthor{ get; set; }

        /// <summary>
        /// While ReadOnly is true, editing members are expected not to change the configuration.
        /// </summary>
        bool ReadOnly { get; set; }

        #region A reference to the external services

        /// <summary>
        /// Device limits, such as the maximum number of signals, are read from here.
        /// </summary>
        ITraceDeviceInformation DeviceInformation { get; }

        #endregion

        #region Configuration Trigger

        /// <summary>
        /// List of the signals which should be traced.
        /// </summary>
        IObservableList<DeviceConfigurationSignal> Signals { get; }
        /// <summary>
        /// Standard containers hide this member with a more specific
        /// IDeviceConfigurationSampleEvent.
        /// </summary>
        IBaseDeviceConfigurationSampleEvent DeviceConfigurationSampleEvent { get; }

        #endregion

        #region Client data and configuration reader/writer

        /// <summary>
        /// Reads the TECH_TRACE configuration from the client data. The read value then is returned.
        /// </summary>
        /// <param name="currentConfiguration">The current TECH_TRACE configuration data.</param>
        /// <returns>
        /// The read version of the TECH_TRACE configuration if available. In case of an empty generated configuration 
        /// or a legacy version with a factory default configuration no version is returned. Useful for copy/paste and
        /// import/export functionality to detect discrepancies.
        /// </returns>
        Version ReadConfiguration(ITraceConfigurationReadOnly currentConfiguration, bool useIdentPersistency);

        /// <summary>
        /// Reads the client data and updates the Configuration instance
        /// </summary>
        /// <param name="xmlReader">The XmlReader object, which reads the client data.</param>
        /// <param name="useIdentPersistency">
        /// True when the client data read should behave like an Ident Persistency implementation.
        /// </param>
        /// <returns>
        /// The version number from the client data when applicable otherwise null.
        /// Null values are returned in case of an empty generated configuration or
        /// a configuration before introduction of versioning.
        /// </returns>
        Version ReadDeviceData(XmlReader xmlReader, bool useIdentPersistency);

        /// <summary>
        /// Writes the changes in the configuration instance to the client data.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter object, which writes the client data.</param>
        /// <param name="useIdentPersistency">Ident persistency</param>
        void WriteDeviceData(XmlWriter xmlWriter, bool useIdentPersistency);
        #endregion

        #region Handle changed operands and newly added operands even when offline so that the sampleEvent or trigger matches calls the newly added operand    

        /// <summary>
        /// Each inner list holds the operand updates for one batch of changes.
        /// </summary>
        void AdaptIdents(IEnumerable<List<OperandUpdateInfo>> adaptedIdents);
        /// <summary>
        /// Gathers the errors from all parts of the configuration for display.
        /// </summary>
        IEnumerable<MultiLanguageString> CollectErrorDescriptions();

        #endregion

        #region signals configuration

        /// <summary>
        /// index is the position in Signals where the new signal is inserted.
        /// </summary>
        DeviceConfigurationSignal CreateConfigurationSignal(int index);

        void MoveConfigurationSignal(DeviceConfigurationSignal deviceConfigurationSignal, int newIndex);

        /// <summary>
        /// Removing a signal also changes the indexes of the signals after it.
        /// </summary>
        void RemoveConfigurationSignal(DeviceConfigurationSignal deviceConfigurationSignal);

        /// <summary>
        /// This method enables the possibility to set a edited cyle time. This function is important to update DataGridView edited values immediately.
        /// </summary>
        /// <returns>True when cycle should be updated and invalidated</returns>
        bool UpdateSampleEventCycleTime();

        #endregion

        #region Version support

        /// <summary>
        /// Creates a version number which describes the current structure of the device configuration.
        /// </summary>
        Version GetVersion(bool getHighestVersion);
        #endregion

        /// <summary>
        /// CheckForInitialization and the lifecycle methods below attach and detach a
        /// configuration; UIDs come from a shared provider.
        /// </summary>
        bool CheckForInitialization();
        void HandleNewConfiguration(ICommonUIdProvider commonUidProvider);
        void ReloadConfiguration(ICommonUIdProvider commonUidProvider);
        /// <summary>
        /// isDisposing tells detaching during disposal apart from a normal detach.
        /// </summary>
        void DetachNewConfiguration(bool isDisposing = false);
        void UpdateAddressMnemonic();

        #region Unit and Conversion operation support

        /// <summary>
        /// Converts a duration between the stored count and a display value in timeUnit, taking
        /// reduction into account.
        /// </summary>
        object ConvertTo(long duration, TimeUnit timeUnit, long reduction);
        /// <summary>
        /// Results are kept within lowerBound and upperBound.
        /// </summary>
        long ConvertFrom(object value, TimeUnit timeUnit, long reduction, uint lowerBound, uint upperBound);
        TimeSpan CalculateDurationTime(ulong cycleTime, long duration, long reduction);
        long CalculateDurationTimeFromTimeSpan(TimeSpan timeSpan, ulong cycleTime, long reduction);

        #endregion
    }
}
