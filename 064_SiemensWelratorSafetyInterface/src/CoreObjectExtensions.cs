/*
 * Extension methods on ICoreObject that read attribute sets, query and remove relation links, keep
 * object references stored as attribute values of a generic attribute set T, and set a value
 * through the object's property adapter. Several queries reject links whose target IsTRef, and the
 * attribute-stored references are cleared when their target is no longer valid or is a TRef. Every
 * method here that calls GetLinkedObjects disposes that collection with using before it returns or
 * acts on the result.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.Interface
{
    public static class CoreObjectExtensions
    {
        public static ICoreAttributes GetCoreAttributes(this ICoreObject coreObject, bool throwOnError = true)
        {
            return coreObject.GetAttributeSet<ICoreAttributes>(throwOnError);
        }

        /// <summary>
        /// Looks the set up by typeof(T); the as cast gives null instead of an exception when the
        /// set found is not an IGenericAttributeSet.
        /// </summary>
        public static IGenericAttributeSet GetGenericAttributeSet<T>(this ICoreObject coreObject, bool throwOnError = true) where T : IAttributeSet
        {
            return coreObject.GetAttributeSet(typeof(T), throwOnError) as IGenericAttributeSet;
        }

        /// <summary>
        /// Any non-null link counts; the target's validity and TRef state are not checked.
        /// </summary>
        public static bool TryGetLinkedObject(this ICoreObject coreObject, RelationId relationId, out ICoreObject linkedCoreObject)
        {
            linkedCoreObject = coreObject.GetLinkedObject(relationId);
            return linkedCoreObject != null;
        }

        /// <summary>
        /// Reports true only for a stored core object that is valid and not a TRef. A stored object
        /// failing either test is also erased from the attribute, so this read can modify
        /// coreObject; a value that is not a core object reads as null and stays.
        /// </summary>
        public static bool TryGetExpandoLinkedObject<T>(this ICoreObject coreObject, string relation, out ICoreObject linkedCoreObject) where T : IGenericAttributeSet
        {
            IGenericAttributeSet genericAttributeSet = coreObject.GetGenericAttributeSet<T>();

            linkedCoreObject = genericAttributeSet.GetAttribute(relation) as ICoreObject;

            if (linkedCoreObject == null || !linkedCoreObject.IsValid || linkedCoreObject.IsTRef)
            {
                if (linkedCoreObject != null)
                {
                    genericAttributeSet.SetAttribute(relation, null);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the reference on coreObject only, with no back reference on the target, unlike
        /// SetBidirectionalLink; both arguments are checked before any write.
        /// </summary>
        public static void SetExpandoLink<T>(this ICoreObject coreObject, string relation, ICoreObject linkedObject) where T : IGenericAttributeSet
        {
            if (linkedObject == null)
            {
                throw new ArgumentNullException(nameof(linkedObject));
            }
            if (string.IsNullOrEmpty(relation))
            {
                throw new ArgumentNullException(nameof(relation));
            }

            coreObject.GetGenericAttributeSet<T>().SetAttribute(relation, linkedObject);
        }

        /// <summary>
        /// Removal stores null, which TryGetExpandoLinkedObject then reads as no link.
        /// </summary>
        public static void RemoveExpandoLink<T>(this ICoreObject coreObject, string relation) where T : IGenericAttributeSet
        {
            if (string.IsNullOrEmpty(relation))
            {
                throw new ArgumentNullException(nameof(relation));
            }

            coreObject.GetGenericAttributeSet<T>().SetAttribute(relation, null);
        }

        /// <summary>
        /// Stores each object in the other's attribute set T under the same relation name, so both
        /// sides must have that set; coreObject is written first.
        /// </summary>
        public static void SetBidirectionalLink<T>(this ICoreObject coreObject, string relation, ICoreObject linkedObject) where T : IGenericAttributeSet
        {
            if (linkedObject == null)
            {
                throw new ArgumentNullException(nameof(linkedObject));
            }
            if (string.IsNullOrEmpty(relation))
            {
                throw new ArgumentNullException(nameof(relation));
            }

            coreObject.GetGenericAttributeSet<T>().SetAttribute(relation, linkedObject);
            linkedObject.GetGenericAttributeSet<T>().SetAttribute(relation, coreObject);
        }

        /// <summary>
        /// True only when the link count equals expectedModules exactly and no link is a TRef. E.g.
        /// expectedModules 2 with links A and a TRef B gives false, three plain links also give
        /// false, and expectedModules 0 with an empty collection gives true.
        /// </summary>
        public static bool HasLinkedObjectsNotTRef(this ICoreObject coreObject, RelationId id, int expectedModules)
        {
            using (ICoreObjectCollection links = coreObject.GetLinkedObjects(id))
            {
                if (links == null || links.Count != expectedModules)
                {
                    return false;
                }

                foreach (ICoreObject link in links)
                {
                    if (link.IsTRef)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A null link and a TRef link both give false.
        /// </summary>
        public static bool HasLinkedObjectNotTRef(this ICoreObject coreObject, RelationId id)
        {
            ICoreObject link = coreObject.GetLinkedObject(id);

            if (link == null)
            {
                return false;
            }

            return !link.IsTRef;
        }

        public static bool HasLinkedObject(this ICoreObject coreObject, RelationId relationId)
        {
            return coreObject.GetLinkedObject(relationId) != null;
        }

        /// <summary>
        /// Any link counts here, TRef targets included.
        /// </summary>
        public static bool HasLinkedObjects(this ICoreObject coreObject, RelationId relationId)
        {
            using (ICoreObjectCollection coreObjectCollection = coreObject.GetLinkedObjects(relationId))
            {
                return coreObjectCollection.Count != 0;
            }
        }

        /// <summary>
        /// blockCore is checked before the lookup; the match uses Equals on the single linked
        /// object.
        /// </summary>
        public static bool IsLinkedTo(this ICoreObject coreObject, RelationId relationId, ICoreObject blockCore)
        {
            if (blockCore == null)
            {
                throw new ArgumentNullException(nameof(blockCore));
            }

            ICoreObject linkedObject = coreObject.GetLinkedObject(relationId);
            return linkedObject != null && linkedObject.Equals(blockCore);
        }

        /// <summary>
        /// Removes every link under relationId equal to blockCore, duplicates included. Matches are
        /// collected first and removed only after the collection is disposed, so RemoveLink never
        /// runs while the links are being enumerated.
        /// </summary>
        public static void RemoveLinksBetween(this ICoreObject coreObject, RelationId relationId, ICoreObject blockCore)
        {
            if (blockCore == null)
            {
                throw new ArgumentNullException(nameof(blockCore));
            }

            IList<ICoreObject> linkedObjects = new List<ICoreObject>();

            using (ICoreObjectCollection relationCoreObjects = coreObject.GetLinkedObjects(relationId))
            {
                foreach (ICoreObject relatedSignature in relationCoreObjects)
                {
                    if (relatedSignature.Equals(blockCore))
                    {
                        linkedObjects.Add(relatedSignature);
                    }
                }
            }

            foreach (ICoreObject linkedObject in linkedObjects)
            {
                coreObject.RemoveLink(relationId, linkedObject);
            }
        }

        /// <summary>
        /// Sets the value through the named IPropertyAdapter rather than the attribute directly; a
        /// missing container service or adapter throws InvalidOperationException.
        /// </summary>
        public static void SetValueThroughPropertyAdapter<T>(this ICoreObject coreObject, string name, T value)
        {
            IPropertyContainer propertyContainer = coreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;

            if (propertyContainer == null)
            {
                throw new InvalidOperationException($"Can not resolve property container at core object {coreObject}.");
            }

            IPropertyAdapter propertyAdapter = propertyContainer[name];

            if (propertyAdapter == null)
            {
                throw new InvalidOperationException($"No property adapter {name} found on core object {coreObject}.");
            }

            propertyAdapter.PropertyValue = value;
        }

        /// <summary>
        /// Checks only IsTRef and IsDeleted: true when the object is neither.
        /// </summary>
        public static bool IsValidNoRef(this ICoreObject coreObject)
        {
            return !coreObject.IsTRef && !coreObject.IsDeleted;
        }

        /// <summary>
        /// Same clearing rule as TryGetExpandoLinkedObject: a stored core object that is invalid or
        /// a TRef is set to null, while a valid object or a non-object value is left as it is.
        /// </summary>
        public static void CleanupExpandoLinkIfTargetIsNotValid<T>(this ICoreObject coreObject, string relation) where T : IGenericAttributeSet
        {
            var attributeSet = coreObject.GetGenericAttributeSet<T>();
            var attributeValue = attributeSet.GetAttribute(relation) as ICoreObject;

            if (attributeValue != null)
            {
                if (!attributeValue.IsValid || attributeValue.IsTRef)
                {
                    attributeSet.SetAttribute(relation, null);
                }
            }
        }

        /// <summary>
        /// Whether the object (a CPU program block or a controller target) belongs to a PLUS PLC, as the PLC languages'
        /// IecplUtilities decide it.
        /// </summary>
        public static bool IsPlusPLC(this ICoreObject coreObject)
        {
            return global::Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.IsPlusPLC(coreObject);
        }
    }
}
