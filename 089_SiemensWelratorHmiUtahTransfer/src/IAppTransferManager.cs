using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Transfer manager 
    /// </summary>
    public interface IAppTransferManager
    {
        /// <summary>
        /// Start the backup process.
        /// </summary>
        /// <param name="selectedDevice">The selected device.</param>
        /// <param name="backupType">The backup type.</param>
        /// <param name="backupFile">The backup file.</param>
        /// <returns>The backup result.</returns>
        bool Backup(IHmiDevice selectedDevice, string backupType, string backupFile);

        /// <summary>
        /// Start the restore process.
        /// </summary>
        /// <param name="selectedDevice">The selected device.</param>
        /// <param name="restoreFile">The restore file.</param>
        /// <returns>The restore result.</returns>
        bool Restore(IHmiDevice selectedDevice, string restoreFile);

        /// <summary>
        /// Start the options process.
        /// </summary>
        /// <param name="selection">The selection type</param>
        /// <param name="param">The parameter.</param>
        /// <returns>True if operation is succeeded otherwise returns false.</returns>
        bool Options(string selection, string param);

        /// <summary>
        /// Get the restore information.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>The backup type.</returns>
        string RestoreInfo(string filePath);

        /// <summary>
        /// Get communication setting based on given hmi device.
        /// </summary>
        /// <param name="selectedDevice">The selected device.</param>
        /// <param name="forceDialog">Force dialog show.</param>
        /// <param name="suppressDialog">Suppress dialog show.</param>
        /// <param name="checkSettings">Check settings.</param>
        /// <returns>The combobox communication setting string.</returns>
        string GetCommunicationSettings(IHmiDevice selectedDevice, bool forceDialog = false, bool suppressDialog = false,  bool checkSettings = true);

        /// <summary>
        /// Try get selected device information.
        /// </summary>
        /// <returns>return the selected deivce instance, null if no selected device.</returns>
        IHmiDevice GetSelectedDevice();

        /// <summary>
        /// Gets HMI firmware image file from Plug-In path
        /// </summary>
        /// <param name="deviceType">Device type.</param>
        /// <returns>Image Path.</returns>
        string GetImagePath(string deviceType);

        /// <summary>
        /// Open up the Project upload UI control
        /// </summary>
        void ShowProjectUploadControl();

        /// <summary>
        /// Restore device specific database
        /// </summary>
        /// <param name="dbFile">database file.</param>
        /// <returns>true if operation is succeeded otherwise returns false.</returns>
        bool RestoreDatabase(string dbFile);

        /// <summary>
        /// Backup device specific database
        /// </summary>
        /// <param name="dbFile">database file.</param>
        /// <returns>true if operation is succeeded otherwise returns false.</returns>
        bool BackupDatabase(string dbFile);

        /// <summary>
        /// Save database file
        /// </summary>
        void SaveDatabase();
    }
}
