using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model;


namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
    /// <summary>
    /// Per-database view of the fingerprint data store, holding its versioned store, data version
    /// and validity byte, plus the test whether a model change forces a reload.
    /// </summary>
    internal interface IDataBaseAbstractionLayer
    {
        /// <summary>The DB the data store is active for</summary>
        ICoreObject DataBaseObject { get; }


        /// <summary>The configuration data</summary>
        Fingerprints.ConfigurationData ConfigurationData();

        /// <summary>Store for DB specific information</summary>
        VersionedDataStore DataStore { get; set; }

        /// <summary>Version number for changes of DB specific data</summary>
        long DataVersion { get; set; }

        /// <summary>Validity state for the DB</summary>
        byte ValidState { get; set; }

        /// <summary>
        /// Checks how modifications in the DB make a reload necessary
        /// </summary>
        /// <param name="modelChanges">relevant information about changes, can be null</param>
        /// <returns></returns>
        bool IsReloadRequiredModelChange(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges);
    }
}
