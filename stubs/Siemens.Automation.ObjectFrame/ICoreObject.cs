// Stands in for the host framework's object frame: an object of the model. Its attributes are reached
// through the attribute sets its type offers; its relations link it to other objects. It is browsable (its related
// objects by relation name) and gives the services of its business logic.
using System;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObject : Siemens.Automation.Basics.Browsing.IBrowsable, IServiceProvider
    {
        ICoreContext Context { get; }

        /// <summary>The object's id in its context.</summary>
        ObjectId Id { get; }

        /// <summary>Whether the object stands for a type reference (objects in memory never do).</summary>
        bool IsTRef { get; }

        /// <summary>Deletes the object from its context; the links to it are removed.</summary>
        void Delete();

        /// <summary>Whether the object lives only in memory and is never stored with the project.</summary>
        bool IsTransient { get; }

        /// <summary>Gives the attribute set of the given interface type over this object.</summary>
        IAttributeSet GetAttributeSet(Type attributeSetType);

        /// <summary>Gives the attribute set; <paramref name="create"/> false only looks for one the object already offers.</summary>
        IAttributeSet GetAttributeSet(Type attributeSetType, bool create);

        IObjectTypeInfo GetObjectType();

        /// <summary>The first object this object links to through the relation, or null.</summary>
        ICoreObject GetLinkedObject(RelationId relation);

        ICoreObject GetLinkedObject(RelationId relation, GetLinkedObjectsFlags flags);

        ICoreObjectCollection GetLinkedObjects(RelationId relation, GetLinkedObjectsFlags flags);

        ICoreObjectCollection GetLinkedObjects(RelationId relation);

        /// <summary>Whether the object was deleted, or is being deleted.</summary>
        bool IsDeleted { get; }

        /// <summary>Whether the object was created or changed since the project was last saved.</summary>
        bool IsModified { get; }

        bool IsDeleting { get; }

        /// <summary>Whether the object was created completely (its creation is over).</summary>
        bool IsCreated { get; }

        /// <summary>Whether the object is still being created.</summary>
        bool IsCreating { get; }

        /// <summary>Whether the object may still be used (it was not deleted).</summary>
        bool IsValid { get; }

        /// <summary>The object this object was created under, or null.</summary>
        ICoreObject GetParent();

        /// <summary>The root of the objects this object was created under (the project).</summary>
        ICoreObject GetEnvironment();

        /// <summary>The device (target) this object belongs to: the nearest object above it, or itself, that is a target; null when none is.</summary>
        ICoreObject GetTarget();

        /// <summary>Whether the object's type is the one of the model class given.</summary>
        bool IsTypeOf(Type modelClass);

        bool IsTypeOf(string modelClassName);

        /// <summary>Links the object to another through the relation.</summary>
        /// <returns>The position of the new link among the relation's links.</returns>
        int AddLink(RelationId relation, ICoreObject target);

        /// <summary>Removes the object's link to <paramref name="target"/> through the relation.</summary>
        void RemoveLink(RelationId relation, ICoreObject target);

        /// <summary>Removes every link of the object through the relation.</summary>
        void RemoveLinks(RelationId relation);

        /// <summary>As GetLinkedObjects: an object in memory has all its links at hand, so the try always succeeds.</summary>
        ICoreObjectCollection TryGetLinkedObjects(RelationId relation);

        ICoreObjectCollection TryGetLinkedObjects(RelationId relation, GetLinkedObjectsFlags flags);

        /// <summary>The attribute set the object already offers, or null.</summary>
        IAttributeSet TryGetAttributeSet(Type attributeSetType);

        /// <summary>Loads the object's cluster from the store, as the parameters say.</summary>
        ICoreCluster LoadCluster(ILoadParams loadParams);

        /// <summary>The object's name (its core attribute Name).</summary>
        string GetName();

        /// <summary>The object's globally unique id.</summary>
        Guid Guid { get; }

        /// <summary>Whether the object can't be changed (its context is read-only).</summary>
        bool IsReadOnly { get; }

        /// <summary>The persistence of the project the object is kept in.</summary>
        ICorePersistence Persistence { get; }

        /// <summary>The service of the type the object offers (e.g. its working context provider), or null.</summary>
        object GetCoreService(Type serviceType);

        /// <summary>The service of the type the object offers, as GetCoreService finds it.</summary>
        object GetService(Type serviceType);

        /// <summary>Whether the object is a library type.</summary>
        bool IsType { get; }

        /// <summary>Whether the object is a part of a library type.</summary>
        bool IsTypePart { get; }
    }
}
