/*
 * Reads a code block's program-unit membership, access qualifier and library type GUID from the
 * online model into a PlcBlockUnit, and later applies the loaded unit and access back to the
 * block. CreateInstance builds the provider and immediately calls ReadDestinationData, which fills
 * the inherited Data property. WriteDestinationData uses that Data and calls SetBelongsToUnit
 * before SetBlockAccessibility. Both directions depend on the unit code element that the core
 * extension facade resolves for the block. Without that element, reading returns false and writing
 * returns true without changing anything.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOL;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// Implementation of VelvoTroEntityProvider for a program unit code block.
    /// </summary>
    class PlcEntityUnitBlockProvider : PlcBlockUnitProvider, VelvoTroEntityProvider<ICoreObject>
    {
        /// <summary>
        /// Resolves unit services for core objects: the unit code element of a block and the unit
        /// manager of its target.
        /// </summary>
        readonly ICoreExtensionFacade m_CoreExtensionAccessor;

        public PlcEntityUnitBlockProvider(
                        ICoreExtensionFacade    coreExtensionAccessor,
                        IXmlSerializer<VelvoTroBlockUnit>  serializer): base(serializer)
        {
            m_CoreExtensionAccessor = coreExtensionAccessor;
        }

        /// <summary>
        /// Create an instance of a PlcEntityUnitBlockProvider.
        /// </summary>
        /// <param name="entity">The entity to read the data from.</param>
        /// <param name="coreObject">The CoreObject the entity data should be created for.</param>
        public static PlcEntityUnitBlockProvider CreateInstance(VelvoTroEntityInfo         entity,
                                                ICoreObject             coreObject,
                                                ICoreExtensionFacade    coreExtensionAccessor)
        {
            // Only coreObject is checked here, but a null entity still fails because
            // ReadDestinationData throws ArgumentNullException for it.
            if (coreObject == null) throw new ArgumentNullException(nameof(coreObject));

            var source = new PlcEntityUnitBlockProvider(coreExtensionAccessor, XmlSerializerFactory.Create<VelvoTroBlockUnit>());
            // The read result is discarded, so a provider is returned even when no unit code
            // element was found and Data was not filled by this call.
            source.ReadDestinationData(entity, coreObject);
            return source;
        }

        /// <summary>
        /// Write the data that was loaded to the online model.
        /// Writing is done if element is not contained in destination data.
        /// </summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (plcEntity == null) throw new ArgumentNullException(nameof(plcEntity));
            if (destinationData == null) throw new ArgumentNullException(nameof(destinationData));

            // Objects that are deleted or being deleted, and providers without loaded data, are
            // skipped and report false.
            if (destinationData.IsDeleted || destinationData.IsDeleting || Data == null)
                return false;

            var splUnitCodeElement = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitCodeElement>(destinationData);

            if (splUnitCodeElement != null)
            {
                // Unit membership is set before access. SetBelongsToUnit can throw
                // InvalidOperationException when the named unit is missing. Both helpers return
                // true, so the combined result is true whenever no exception occurs.
                var belongsToFound = SetBelongsToUnit(destinationData, splUnitCodeElement);
                var accessFound = SetBlockAccessibility(splUnitCodeElement);

                return belongsToFound && accessFound;
            }

            return true;
        }

        /// <summary>
        /// Read the data from the object and store values in the PlcBlockUnit.
        /// </summary>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (plcEntity == null) throw new ArgumentNullException(nameof(plcEntity));
            if (destinationData == null) throw new ArgumentNullException(nameof(destinationData));

            var splUnitCodeElement = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitCodeElement>(destinationData);

            if (splUnitCodeElement == null)
                return false;

            // UnitName is null when the block has no unit. UnitAccess holds the enum name as text
            // so that SetBlockAccessibility can parse it back. TypeGuid stays empty unless the
            // library lookup below succeeds.
            Data = new PlcBlockUnit
            {
                UnitName = splUnitCodeElement.Unit?.Name,
                UnitAccess = splUnitCodeElement.AccessQualifier.ToString(),
                TypeGuid = "",
            };

            // The linked-object collection is disposed by the using block once the derived-from
            // links have been counted.
            using (var linkedObjects = destinationData.GetLinkedObjects(SWObjectData.IsDerivedFrom,
                                            GetLinkedObjectsFlags.SourceContainerElement))
            {
                // A library type GUID is taken only when exactly one derived-from link exists.
                // Zero links or several links leave TypeGuid empty.
                var oneTypeLinked = linkedObjects.Count == 1;

                if (oneTypeLinked && PLCLibraryUtilities.GetLibraryTypeGuidInformations(
                                                                destinationData,
                                                                out var typeGuid,
                                                                out var interfaceGuid,
                                                                out var instanceOfLinked))
                {
                    // Only the type GUID is kept; the interface GUID and the instance-of flag are
                    // discarded.
                    Data.TypeGuid = typeGuid;
                }
            }

            return true;
        }

        /// <summary>
        /// Set the block accessibility according to loaded data.
        /// </summary>
        bool SetBlockAccessibility(ISplSwUnitCodeElement splUnitCodeElement)
        {
            // The loaded text is parsed back into UnitElementAccess. If the text does not parse,
            // or it equals the current qualifier, the block is left unchanged.
            if (Enum.TryParse(Data.UnitAccess, out UnitElementAccess loadedUnitAccess) &&
                loadedUnitAccess != splUnitCodeElement.AccessQualifier)
            {
                // Elements that do not implement IUnitElementAccessUpdater keep their access
                // unchanged, and no error is reported.
                if (splUnitCodeElement is IUnitElementAccessUpdater updater)
                {
                    updater.UpdateElementAccess(loadedUnitAccess);
                }
            }

            return true;
        }

        /// <summary>
        /// Set the block as member to the unit it belonged to at project creation.
        /// </summary>
        bool SetBelongsToUnit(ICoreObject destinationData, ISplSwUnitCodeElement unitElement)
        {
            // A null name means the block had no unit when it was read, so the block's current
            // membership is kept.
            var unitName = Data.UnitName;
            if (unitName != null)
            {
                //  Check if current unit is already set; if so nothing to be done
                if (unitName != unitElement.Unit?.Name)
                {
                    // The unit manager is looked up on the block's target, not on the block
                    // itself. If the target has no manager, the assignment is skipped without
                    // error.
                    var unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(destinationData.GetTarget());

                    if (unitManager != null)
                    {
                        var unit = unitManager.FindUnit(unitName);

                        if (unit != null)
                        {
                            unitElement.Unit = unit;
                        }
                        else
                        {
                            // A unit name that the target's manager cannot find aborts the write
                            // with an exception instead of returning false.
                            throw new InvalidOperationException(
                                $"SetBelongsToUnit: Try to link a online block as unit code element to a program unit - could not find program unit \'{unitName}\'!");
                        }
                    }
                }
            }

            return true;
        }
    }
}
