using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System.Collections.Generic;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary> 
    /// Helper interface for creating the required default <see cref="ICoreObject"/> of the <see cref="ICoreObject"/>s 
    /// </summary>
    interface ICoreObjectFactoryHelper
    {
        /// <summary>
        /// Creates the configuration core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the configuration core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateConfigurationCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the job core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the job core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateJobCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the record core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the record core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateRecordCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the measurement core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the measurement core object</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateMeasurementCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the combined record core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the snapshot record core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateCombinedRecordCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the snapshot record core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the snapshot record core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateSnapshotCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the ltt_configuration core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the configuration core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateLttConfigurationCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the ltt_job core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the job core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateLttJobCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the ltt_record core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the record core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateLttRecordCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the ltt_combinedrecord core object initialized
        /// </summary>
        /// <param name="objectTypeId">the object type id </param>
        /// <param name="nameServiceScope">the name service scope</param>
        /// <param name="parentCoreObject">the parent core object.</param>
        /// <param name="coreObjectInitializer">the core object initializer.</param>
        /// <returns>the snapshot record core object initialized</returns>
        /// <exception cref="System.ArgumentNullException">
        /// objectTypeId
        /// or
        /// nameServiceScope
        /// or
        /// parentCoreObject
        /// </exception>
        ICoreObject CreateLttCombinedRecordCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer);

        /// <summary>
        /// Creates the measurement core objects.
        /// </summary>
        /// <param name="parentCoreObject">parent core object</param>
        /// <param name="count">count of elements</param>
        /// <param name="objectInitializer">object initializer</param>
        /// <returns>collection of core objects</returns>
        ICoreObjectCollection CreateMeasurementCoreObjects(ICoreObject parentCoreObject, int count, IDictionary<string, IDictionary<string, object>> objectInitializer);

        /// <summary>
        /// Creates the snapshot core object.
        /// </summary>
        /// <param name="parentCoreObject">parent core object</param>
        /// <param name="objectInitializer">object initializer</param>
        /// <returns>new core object</returns>
        ICoreObject CreateSnapshotCoreObject(ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> objectInitializer);
    }
}
