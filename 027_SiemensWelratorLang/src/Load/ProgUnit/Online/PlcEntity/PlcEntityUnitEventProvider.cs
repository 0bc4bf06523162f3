/*
 * Records which program units own the handlers linked to an event object, and whether the event's
 * parent is a controller target, in a PlcUnitEvent. CreateInstance builds the provider and reads
 * the object at once. ReadDestinationData only runs when the target exposes a unit manager.
 * WriteDestinationData changes nothing and reports only whether Data was set.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// Implementation of VelvoTroEntityProvider for a program unit event.
    /// </summary>
    class PlcEntityUnitEventProvider : PlcUnitEventProvider, VelvoTroEntityProvider<ICoreObject>
    {
        /// <summary>
        /// Resolves the target's unit manager and the unit code element of each handler.
        /// </summary>
        readonly ICoreExtensionFacade m_CoreExtensionAccessor;

        public PlcEntityUnitEventProvider(
            ICoreExtensionFacade coreExtensionAccessor,
            IXmlSerializer<VelvoTroUnitEvent> serializer ) : base(serializer)
        {
            m_CoreExtensionAccessor = coreExtensionAccessor;
        }

        /// <summary>
        /// Create an instance of a PlcEntityUnitEventProvider.
        /// </summary>
        /// <param name="entity">The entity to read the data from.</param>
        /// <param name="coreObject">The CoreObject the entity data should be created for.</param>
        public static PlcEntityUnitEventProvider CreateInstance(VelvoTroEntityInfo         entity,
                                                ICoreObject             coreObject,
                                                ICoreExtensionFacade    coreExtensionAccessor)
        {
            // A null entity is rejected later by ReadDestinationData.
            if (coreObject == null) throw new ArgumentNullException(nameof(coreObject));

            var source = new PlcEntityUnitEventProvider( coreExtensionAccessor, XmlSerializerFactory.Create<VelvoTroUnitEvent>());
            // The read result is discarded. When the target has no unit manager, Data is not
            // filled by this call.
            source.ReadDestinationData(entity, coreObject);
            return source;
        }

        /// <summary>
        /// Nothing to do as nothing is changeable at this point of time.
        /// </summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            // The arguments are not checked here, because nothing is written to the object.
            if (Data == null)
                return false;

            return true;
        }

        /// <summary>
        /// Read the data from the object and store values in the PlcUnitEvent.
        /// </summary>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (plcEntity       == null) throw new ArgumentNullException(nameof(plcEntity));
            if (destinationData == null) throw new ArgumentNullException(nameof(destinationData));

            // The unit manager serves only as a gate: without it, nothing is read and false is
            // returned.
            var unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(destinationData.GetTarget());

            if(unitManager == null)
                return false;

            var unitNames = new HashSet<string>();
            // Handlers that have no unit code element, or whose element has no unit, add nothing
            // to the set.
            using (var handlers = destinationData.GetLinkedObjects(ControllerEventData.Handler))
            {
                foreach (ICoreObject handler in handlers)
                {
                    var handlerUnit = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitCodeElement>(handler);
                    if (handlerUnit?.Unit != null)
                    {
                        var unitName = handlerUnit.Unit.Name;
                        // Each unit name is stored once. For example, three handlers in units A, A
                        // and B yield the set {A, B}.
                        if (!unitNames.Contains(unitName))
                        {
                            unitNames.Add(unitName);
                        }
                    }
                }
            }

            // IsPlcEvent is true when the event's parent is of type ControllerTargetData. The set
            // of names is stored directly as Units.
            Data = new PlcUnitEvent
            {
                IsPlcEvent = destinationData.GetParent().IsTypeOf(ControllerTargetData.FullName),
                Units = unitNames,
            };

            return true;
        }
    }
}
