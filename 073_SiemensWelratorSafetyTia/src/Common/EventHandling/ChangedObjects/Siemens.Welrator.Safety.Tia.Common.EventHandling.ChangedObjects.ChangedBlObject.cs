using System;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    /// <summary>
    /// Defines an implementation of the IChangedObject interface and provides definition of a changed block object.
    /// </summary>
    public class ChangedBlObject : IChangedObject
    {
        /// <summary>
        /// Initializes a new instance of the ChangedBlObject class.
        /// </summary>
        /// <param name="id">The ObjectId of the changed block object.</param>
        /// <param name="description">The object data of the changed block object.</param>
        /// <param name="name">The object name of the changed block object.</param>
        /// <param name="relatedPlcId">The PLC id to which the changed block object belongs.</param>
        public ChangedBlObject(string id, string description, string name, string relatedPlcId)
        {
            // All values are stored without checks, so any of them may be null.
            this.Id = id;
            this.Description = description;
            this.Name = name;
            this.RelatedPlcId = relatedPlcId;
        }

        /// <summary>
        /// The object type of the changed block object.
        /// </summary>
        public ChangedObjectType ObjectType
        {
            get { return ChangedObjectType.BlObject; }
        }

        /// <summary>
        /// The ObjectId of the changed block object.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// The PLC id to which the changed block object belongs.
        /// </summary>
        public string RelatedPlcId { get; }

        /// <summary>
        /// The object data of the changed block object.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// The object name of the changed block object.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The flag indicating whether the changed object has a valid caused object. Has to be false, if InitCausingObject is not called.
        /// </summary>
        public bool HasValidCausingObject => false;

        /// <summary>
        /// Not supported in <see cref="ChangedBlObject"/>. Always throws an exception.
        /// </summary>
        /// <param name="loadDeletedObjects">Ignored.</param>
        /// <returns>A boolean value that signalizes whether the operation was successful.</returns>
        public bool InitCausingObject(bool loadDeletedObjects = false)
        {
            // Block objects never carry a raw causing object, so HasValidCausingObject stays false
            // and this method always throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not set in <see cref="ChangedBlObject"/>. Always null.
        /// </summary>
        public object CausingObject { get; }
    }
}
