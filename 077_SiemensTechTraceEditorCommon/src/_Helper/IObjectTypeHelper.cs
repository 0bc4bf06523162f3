using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Interface for helper class for object type checks
    /// </summary>
    interface IObjectTypeHelper
    {
        /// <summary>
        /// Determines whether coreObject is a standard configuration core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a standard configuration core object</returns>
        bool IsStandardConfigurationObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a ltt configuration core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a ltt configuration core object</returns>
        bool IsLttConfigurationObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a configuration core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a configuration core object</returns>
        bool IsConfigurationObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a standard job core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a standard job core object</returns>
        bool IsStandardJobObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a ltt job core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a ltt job core object</returns>
        bool IsLttJobObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a job core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a job core object</returns>
        bool IsJobObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a standard record core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a standard record core object</returns>
        bool IsStandardRecordObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject a ltt record core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject a ltt record core object</returns>
        bool IsLttRecordObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a record core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a record core object</returns>
        bool IsRecordObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a Measurement core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a Measurement core object</returns>
        bool IsMeasurementObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a combined record core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a combined record core object</returns>
        bool IsCombinedRecordObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a standard combined record core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a standard combined record core object</returns>
        bool IsStandardCombinedRecordObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a ltt combined record core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a ltt combined record core object</returns>
        bool IsLttCombinedRecordObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a standard (offline, no LTT) core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a standard core object</returns>
        bool IsStandardObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a dedicated LTT core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a dedicated LTT core object</returns>
        bool IsLttObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a folder core object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a folder core object</returns>
        bool IsFolderObject(ICoreObject coreObject);

        /// <summary>
        /// Determines whether coreObject is a device core object in online mode.
        /// </summary>
        /// <param name="coreObject">CoreObject to check</param>
        /// <returns>true, if coreObject is a device core object in online mode</returns>
        bool IsOnlineObject(ICoreObject coreObject);
    }
}
