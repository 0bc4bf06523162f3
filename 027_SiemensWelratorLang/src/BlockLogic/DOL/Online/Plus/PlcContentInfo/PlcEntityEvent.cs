/*
 * Provides the event header entity for an organization block event, as a provider over XML
 * elements named "Header". CreateInstance builds it from an event core object, taking the Rid from
 * the global rid service and the name from the object. WriteDestinationData adds the Name and LUM
 * attributes to a Header element and leaves out any attribute whose value is the default.
 * ReadDestinationData registers those two properties on the given entity and fills them from the
 * attributes, using defaults when an attribute is absent. The Rid is written to neither XML
 * direction. For an element with any other name, both methods return false and change nothing.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    using BlockLogic.DOL.Online.Plus.RidService;
    using Loader.PlcContent.DOLExternal;
    using Loader.PlcContent.DOLInternal;
    using Lang.Model.Blocks;
    using PlcLanguages.PLInterface;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.PlcLanguages.Online;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Stores its values as properties on the shared VelvoTroEntityInfo, so every read and write goes
    /// through that entity.
    /// </summary>
    internal class PlcEntityEvent : VelvoTroEntityProvider<XElement>
    {
        private const string EventHeaderId = "Header";
        private const string RidAttribute = "Rid";
        private const string NameAttribute = "Name";
        private const string LastUserModifiedAttribute = "LUM";
        /// <summary>
        /// Every property call on this class is forwarded to this entity, so two providers built on
        /// the same entity share their values.
        /// </summary>
        private VelvoTroEntityInfo PlcEntity { get; set; }

        public PlcEntityEvent(VelvoTroEntityInfo plcEntity)
        {
            PlcEntity = plcEntity;
            // Registers Rid, Name and LUM up front with their starting values: Rid 0, an empty
            // Name and a default DateTime for LUM. The property setters only store values and
            // never add properties, so this registration must come first.
            this.AddProperty(new PlcEntityProperty<EntityInstanceId>(RidAttribute) { Value = new EntityInstanceRid(0) });
            this.AddProperty(new PlcEntityProperty<string>(NameAttribute) { Value = string.Empty });
            this.AddProperty(new PlcEntityProperty<DateTime>(LastUserModifiedAttribute));
        }

        public EntityInstanceId Rid { get => GetPropertyValue<EntityInstanceId>(RidAttribute); private set => SetPropertyValue(RidAttribute, value); }

        public string Name { get => GetPropertyValue<string>(NameAttribute);  private set => SetPropertyValue(NameAttribute, value); }

        public DateTime LastUserModified { get => GetPropertyValue<DateTime>(LastUserModifiedAttribute); set => SetPropertyValue(LastUserModifiedAttribute, value); }

        public static VelvoTroEntityProvider CreateInstance(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Only organization block event data is accepted; any other core object is rejected
            // with an ArgumentException.
            if (!coreObject.IsTypeOf(typeof(OrganizationBlockEventData)))
            {
                throw new ArgumentException($"{nameof(ICoreObject)} is no valid SW event.");
            }

            // The object initializer runs after the constructor, so Rid and Name are already
            // registered when the private setters store the values from the core object.
            var plcEntityEvent = new PlcEntityEvent(plcEntity)
            {
                Rid = new RidServiceFactory().GetGlobalRidService().GetEventRid(coreObject).ToEntityInstanceId(),
                Name = coreObject.GetName()
            };

            return plcEntityEvent;
        }

        public bool AddProperty<T>(VelvoTroEntityProperty<T> property)
        {
            return PlcEntity.AddProperty(property);
        }

        public bool RemoveProperty<T>(VelvoTroEntityProperty<T> property)
        {
            return PlcEntity.RemoveProperty(property);
        }

        public IEnumerable<VelvoTroEntityProperty<T>> GetProperties<T>()
        {
            return PlcEntity.GetProperties<T>();
        }

        public VelvoTroEntityProperty<T> GetProperty<T>(string propertyIdentifyer)
        {
            return PlcEntity.GetProperty<T>(propertyIdentifyer);
        }

        public bool SetPropertyValue<T>(string propertyIdentifyer, T value)
        {
            return PlcEntity.SetPropertyValue(propertyIdentifyer, value);
        }

        public T GetPropertyValue<T>(string propertyIdentifyer)
        {
            return PlcEntity.GetPropertyValue<T>(propertyIdentifyer);
        }

        public string ProviderId => EventHeaderId;

        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException(nameof(plcEntity));
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException(nameof(destinationData));
            }

            // XName.ToString includes any namespace, so only an element whose full name is exactly
            // "Header" matches.
            if (destinationData.Name.ToString() != ProviderId)
            {
                return false;
            }

            // XContainer.Add ignores null content, so a property at its default adds no attribute.
            // For example, an empty Name together with a default LUM leaves the Header element
            // unchanged.
            destinationData.Add(SerializeProperty(plcEntity, NameAttribute, string.Empty),
                                SerializeDateTimeProperty(plcEntity, LastUserModifiedAttribute));
            return true;
        }

        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException(nameof(plcEntity));
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException(nameof(destinationData));
            }

            if (destinationData.Name.ToString() != ProviderId)
            {
                return false;
            }           

            // The properties are added to the entity passed in, not to the stored PlcEntity,
            // before their values are set.
            plcEntity.AddProperty(new PlcEntityProperty<string>(NameAttribute));
            // The explicit string conversion of a missing attribute yields null, which becomes an
            // empty Name.
            plcEntity.SetPropertyValue(NameAttribute, (string) destinationData.Attribute(NameAttribute) ?? "");

            plcEntity.AddProperty(new PlcEntityProperty<DateTime>(LastUserModifiedAttribute));
            // A missing LUM attribute converts to a null DateTime? and is stored as
            // default(DateTime).
            plcEntity.SetPropertyValue(LastUserModifiedAttribute,
                (DateTime?) destinationData.Attribute(LastUserModifiedAttribute) ?? default(DateTime));

            return true;
        }

        private XAttribute SerializeProperty<T>(VelvoTroEntityInfo plcEntity, string propertyId, T defaultValue)
        {
            var value = plcEntity.GetPropertyValue<T>(propertyId);
            if (defaultValue == null)
            {
                defaultValue = default(T);
            }

            // A value equal to the default produces no attribute. For example, a Name of ""
            // against the default "" returns null.
            if (value.Equals(defaultValue))
            {
                return null;
            }

            return new XAttribute(propertyId, value);
        }

        private XAttribute SerializeDateTimeProperty(VelvoTroEntityInfo plcEntity, string propertyId)
        {
            var value = plcEntity.GetPropertyValue<DateTime>(propertyId);
            // The attribute is dropped whenever IsDefault reports the DateTime as default.
            if (value.IsDefault())
            {
                return null;
            }

            return new XAttribute(propertyId, value);
        }
    }
}
