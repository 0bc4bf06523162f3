using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.TechTrace.Editor.Model;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Hepler functions for object types.
    /// </summary>
    internal class ObjectTypeHelper : IObjectTypeHelper
    {
        /// <summary>
        /// Private constructor; the only instance is the static Instance property at the end of the
        /// class.
        /// </summary>
        private ObjectTypeHelper()
        {
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceConfigurationData or LttConfigurationData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a configuration object.</returns>
        public bool IsConfigurationObject(ICoreObject coreObject)
        {
            // Each check tests inheritance, so a type deriving from either base counts.
            return IsStandardConfigurationObject(coreObject) || IsLttConfigurationObject(coreObject);
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceConfigurationData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a configuration object.</returns>
        public bool IsStandardConfigurationObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(TraceConfigurationData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from LttConfigurationData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a configuration object.</returns>
        public bool IsLttConfigurationObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(LttConfigurationData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceJobData or LttJobData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a job object.</returns>
        public bool IsJobObject(ICoreObject coreObject)
        {
            return IsStandardJobObject(coreObject) || IsLttJobObject(coreObject);
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceJobData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a job object.</returns>
        public bool IsStandardJobObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(TraceJobData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from LttJobData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a job object.</returns>
        public bool IsLttJobObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(LttJobData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceRecordData or LttRecordData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a record object.</returns>
        public bool IsRecordObject(ICoreObject coreObject)
        {
            return IsStandardRecordObject(coreObject) || IsLttRecordObject(coreObject);
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceRecordData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a record object.</returns>
        public bool IsStandardRecordObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(TraceRecordData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from LttRecordData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a record object.</returns>
        public bool IsLttRecordObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(LttRecordData));
        }

        /// <summary>
        /// Checks if the given core object is a TraceMeasurementData object.
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a measurement object.</returns>
        public bool IsMeasurementObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(TraceMeasurementData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceCombinedRecordData or LttCombinedRecordData.
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a combined record object.</returns>
        public bool IsCombinedRecordObject(ICoreObject coreObject)
        {
            return IsStandardCombinedRecordObject(coreObject) || IsLttCombinedRecordObject(coreObject);
        }

        /// <summary>
        /// Checks if the given core object is inherited from TraceCombinedRecordData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a combined record object.</returns>
        public bool IsStandardCombinedRecordObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(TraceCombinedRecordData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from LttCombinedRecordData
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is a combined record object.</returns>
        public bool IsLttCombinedRecordObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(LttCombinedRecordData));
        }

        /// <summary>
        /// Checks if the given core object is inherited from optical trace related classes (<see cref="IsStandardConfigurationObject"/>, <see cref="IsStandardJobObject"/>, <see cref="IsStandardRecordObject"/>)
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is inherited from optical trace related classes</returns>
        public bool IsStandardObject(ICoreObject coreObject)
        {
            // Combined record and measurement types are not included, unless they derive from one
            // of the three checked types.
            return IsStandardConfigurationObject(coreObject) || IsStandardJobObject(coreObject) || IsStandardRecordObject(coreObject);
        }

        /// <summary>
        /// Checks if the given core object is inherited from LTT trace related classes (<see cref="IsLttConfigurationObject"/>, <see cref="IsLttJobObject"/>, <see cref="IsLttRecordObject"/>)
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is inherited from LTT trace related classes</returns>
        public bool IsLttObject(ICoreObject coreObject)
        {
            // Combined record types are not included here either.
            return IsLttConfigurationObject(coreObject) || IsLttJobObject(coreObject) || IsLttRecordObject(coreObject);
        }

        /// <summary>
        /// Checks if the given core object is of type <see cref="FolderData"/>
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is an object of type <see cref="FolderData"/></returns>
        public bool IsFolderObject(ICoreObject coreObject)
        {
            return CheckCoreObjectType(coreObject, typeof(FolderData));
        }

        /// <summary>
        /// Checks if the given core object is a job or measurement object
        /// </summary>
        /// <param name="coreObject">The object to check.</param>
        /// <returns>Returns <c>true</c> if the given object is an online relevant object</returns>
        public bool IsOnlineObject(ICoreObject coreObject)
        {
            // Measurement objects count as online only through the standard type; there is no LTT
            // measurement check.
            return IsJobObject(coreObject) || IsMeasurementObject(coreObject);
        }


        /// <summary>
        /// Checks if the given core object is inherited from the given type.
        /// </summary>
        /// <param name="coreObject">The core object to check.</param>
        /// <param name="type">The base type to check.</param>
        /// <returns>Returns <c>true</c> if the given core object is derived from the given base type.</returns>
        private bool CheckCoreObjectType(ICoreObject coreObject, System.Type type)
        {
            // Null input always yields false, so every Is method in this class accepts null.
            return coreObject != null && coreObject.IsTypeOf(type);
        }

        public static IObjectTypeHelper Instance { get; } = new ObjectTypeHelper();
    }
}
