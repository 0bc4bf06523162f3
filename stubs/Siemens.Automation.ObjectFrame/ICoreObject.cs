// Stands in for the host framework's object frame: an object of the model. Its attributes are reached
// through the attribute sets its type offers; its relations link it to other objects.
using System;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObject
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
    }
}
