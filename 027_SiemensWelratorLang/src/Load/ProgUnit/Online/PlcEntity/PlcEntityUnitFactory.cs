/*
 * Picks and builds the entity provider for program-unit data, starting from either an XML element
 * or a core object. For XML, the Id attribute selects Target, Block or Event, and the provider is
 * built unread with its serializer. That provider is returned only when the XML has a child
 * element named by its ProviderId. For core objects, the target must expose a unit manager, and
 * the entity id must match the object's type. A match goes through a virtual create method that
 * also reads the object's data. Every other combination yields null.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Linq;
using System.Xml.Linq;

using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// Factory that creates the VelvoTroEntityProvider for program unit related objects.
    /// </summary>
    class PlcEntityUnitFactory : VelvoTroEntityProviderFactory
    {
        /// <summary>
        /// These ids are compared with VelvoTroEntityInfo.EntityId and with the XML Id attribute
        /// value, using exact, case-sensitive string comparison.
        /// </summary>
        const string EntityIdTarget = "Target";
        const string EntityIdBlock  = "Block";
        const string EntityIdEvent  = "Event";
        const string EntityIdAttribute = "Id";

        /// <summary>
        /// Passed only to the target provider.
        /// </summary>
        readonly IIecplFacade                   m_IecplFacadeAccessor;

        readonly ICoreExtensionFacade           m_CoreExtensionAccessor;

        public PlcEntityUnitFactory(IIecplFacade iecplFacadeAccessor, ICoreExtensionFacade coreExtensionAccessor)
        {
            m_IecplFacadeAccessor          = iecplFacadeAccessor ?? throw new ArgumentNullException(nameof(iecplFacadeAccessor));
            m_CoreExtensionAccessor        = coreExtensionAccessor ?? throw new ArgumentNullException(nameof(coreExtensionAccessor));
        }

        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (destination == null) throw new ArgumentNullException(nameof(destination));

            // The XML branch is taken before plcEntity is checked, so the entity may be null for
            // XML destinations.
            if(destination is XElement)
                return CreatePlcEntityProviderImpl(destination as XElement);

            if (plcEntity == null) throw new ArgumentNullException(nameof(plcEntity));
            // A destination that is neither an XElement nor an ICoreObject yields null rather than
            // an exception.
            if (!(destination is ICoreObject coreObject)) return null;

            return CreatePlcEntityProviderImpl(plcEntity, coreObject);
        }

        VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            // Without a unit manager on the object's target, no provider is created for any entity
            // id.
            var unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(coreObject.GetTarget());

            if (unitManager == null)
                return null;

            if (plcEntity.EntityId == EntityIdTarget)
            {
                // A Target id on an object that is not a controller target falls through to the
                // null at the end.
                if (coreObject.IsTypeOf(typeof(Automation.DomainModel.ControllerTargetData)))
                    return CreatePlcEntityUnitTarget(plcEntity, coreObject);
            }
            else if (plcEntity.EntityId == EntityIdBlock)
            {
                // Only code blocks, data blocks, user types and classes can have a block provider.
                if (!coreObject.IsTypeOf(typeof(CodeBlockData))     &&
                    !coreObject.IsTypeOf(typeof(DataBlockData))     &&
                    !coreObject.IsTypeOf(typeof(UserTypeData))      &&
                    !coreObject.IsTypeOf(typeof(ClassData)))
                {
                    return null;
                }

                // filter blocks with invalid block type
                if (!coreObject.IsTypeOf(typeof(UserTypeData)))
                {
                    // User types skip this filter. Any other object is rejected if it has no IEC
                    // object, or if its block type is system, interface block, DBI, DataBlockF or
                    // PytDBI.
                    var iecplObject = IecplUtilities.GetIECPLObject(coreObject);
                    if (iecplObject == null                                    ||
                        iecplObject.Blocktype == BlockClass.Type_System        ||
                        iecplObject.Blocktype == BlockClass.Type_InterfaceBlock||
                        iecplObject.Blocktype == BlockClass.Type_DBI           ||
                        iecplObject.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.DataBlockF ||
                        iecplObject.Blocktype == BlockClass.Type_PytDBI
                    )
                        return null;
                }

                return CreatePlcEntityUnitBlock(plcEntity, coreObject);
            }
            else if (plcEntity.EntityId == EntityIdEvent)
            {
                if (!coreObject.IsTypeOf(typeof(OrganizationBlockEventData)))
                    return null;

                return CreatePlcEntityUnitEvent(plcEntity, coreObject);
            }

            return null;
        }

        /// <summary>
        /// These creators are virtual, so a subclass can replace how providers are built while
        /// keeping the selection rules.
        /// </summary>
        internal virtual VelvoTroEntityProvider CreatePlcEntityUnitTarget(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            return PlcEntityUnitTargetProvider.CreateInstance(plcEntity, coreObject, m_CoreExtensionAccessor, m_IecplFacadeAccessor);
        }

        internal virtual VelvoTroEntityProvider CreatePlcEntityUnitBlock(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            return PlcEntityUnitBlockProvider.CreateInstance(plcEntity, coreObject, m_CoreExtensionAccessor);
        }

        internal virtual VelvoTroEntityProvider CreatePlcEntityUnitEvent(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            return PlcEntityUnitEventProvider.CreateInstance(plcEntity, coreObject, m_CoreExtensionAccessor);
        }

        VelvoTroEntityProvider CreatePlcEntityProviderImpl(XElement entityXml)
        {
            // A missing Id attribute throws NotSupportedException, whereas an unknown id value
            // just yields null.
            var idAttribute = entityXml.Attribute(EntityIdAttribute);

            if (idAttribute == null)
                 throw new NotSupportedException("Entity needs id attribute");

            VelvoTroEntityProvider result = null;

            var entityType = idAttribute.Value;
            if (entityType == EntityIdTarget)
            {
                // XML-created providers read no core object. Each one receives only the facades
                // and a serializer for its own model type.
                result = new PlcEntityUnitTargetProvider(m_CoreExtensionAccessor, m_IecplFacadeAccessor, XmlSerializerFactory.Create<PlcContent.VelvoTroUnitManager>());
            }
            if (entityType == EntityIdBlock)
            {
                result = new PlcEntityUnitBlockProvider(m_CoreExtensionAccessor, XmlSerializerFactory.Create<VelvoTroBlockUnit>());
            }
            if (entityType == EntityIdEvent)
            {
                result = new PlcEntityUnitEventProvider(m_CoreExtensionAccessor, XmlSerializerFactory.Create<VelvoTroUnitEvent>());
            }

            var providerId = result?.ProviderId;
            // A provider is returned only when the XML holds its data. For example, Id="Block"
            // with no child element named by the block provider's ProviderId returns null.
            if (string.IsNullOrEmpty(providerId) || !entityXml.Elements(providerId).Any())
                    return null;

            return result;
        }
    }
}
