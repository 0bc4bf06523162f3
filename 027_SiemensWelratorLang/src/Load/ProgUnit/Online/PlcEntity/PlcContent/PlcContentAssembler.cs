/*
 * Assembles the PLC content model for one controller target: a unit container with one converted
 * unit per software unit of the controller's unit manager, a system object container holding
 * system blocks and (behind a feature toggle) system named value types, and a system constant
 * container. Each Assemble method asks the factory for an empty container and fills it with
 * objects converted by the builder, keyed into a set or dictionary. The three container methods do
 * not depend on each other, so callers build them first and hand the results to
 * AssemblePlcUnitManager, which wires them into one manager. While system blocks are added, their
 * RIDs are tracked across the loop, and a repeated RID aborts assembly with a diagnostic
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.HwConfigInformation;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Online.Namingservice.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.CrossReference;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.Rid.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Structure.Typed;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Variables.Infrastructure;
using Siemens.Welrator.Lang.Types.Enums;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.IoType;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using FeatureNamedValueTypesPlcLibraryOnline = Siemens.Welrator.Lang.SharedServices.FeatureToggles.FeatureNamedValueTypesPlcLibraryOnline;
using ISplSwUnitManager = Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitManager;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    internal class PlcContentAssembler
    {
        /// <summary>
        /// Produces the empty containers and the unit manager that the Assemble methods then
        /// populate.
        /// </summary>
        private readonly VelvoTroContentObjectFactory m_PlcContentObjectCreator;
        /// <summary>
        /// Converts each source object (software unit, system block, named value type, system
        /// constant) into its content object; every Assemble loop delegates conversion here.
        /// </summary>
        private readonly VelvoTroContentObjectBuilder m_PlcContentObjectBuilder;
        /// <summary>
        /// Resolves the unit manager service of a controller and, in the duplicate RID report, the
        /// display names of system blocks.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionAccessor;

        /// <summary>
        /// All three dependencies are rejected when null, so the members below use the fields
        /// without further checks.
        /// </summary>
        public PlcContentAssembler(VelvoTroContentObjectFactory plcContentObjectFactory, VelvoTroContentObjectBuilder plcContentObjectBuilder, ICoreExtensionFacade coreExtensionAccessor)
        {
            if (plcContentObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(plcContentObjectFactory));
            }

            if (plcContentObjectBuilder == null)
            {
                throw new ArgumentNullException(nameof(plcContentObjectBuilder));
            }

            if (coreExtensionAccessor == null)
            {
                throw new ArgumentNullException(nameof(coreExtensionAccessor));
            }

            m_PlcContentObjectCreator = plcContentObjectFactory;
            m_PlcContentObjectBuilder = plcContentObjectBuilder;
            m_CoreExtensionAccessor = coreExtensionAccessor;
        }

        /// <summary>
        /// Builds the VelvoTroUnitContainer (above "Conversion from DOL to PLCInternal object model"), referenced by PlcUnitManager
        /// and containing IEC language specific target data.
        /// Requires that "Conversion from PMC to DOL object model" has been performed.
        /// </summary>
        /// <returns> VelvoTroUnitContainer </returns>
        internal VelvoTroUnitContainer AssemblePlcUnitContainer(ICoreObject controllerTarget, ISplSwUnitReferenceAnalyzer unitReferenceAnalyzer, IBlockInformationProvider blockInformation, IHwcnMethodFacade hwcnMethodFacade)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            if (unitReferenceAnalyzer == null)
            {
                throw new ArgumentNullException(nameof(unitReferenceAnalyzer));
            }

            // Create container object
            VelvoTroUnitContainer plcUnitContainer = m_PlcContentObjectCreator.CreatePlcUnitContainer();

            // First, get the ISplSwUnitManager from the controller.
            // Then iterate over all ISplSwUnits of the manager.
            // A ISplSwUnit is an element of a user UDT or user FB/FC, but not a system block.
            ISplSwUnitManager unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(controllerTarget);
            // When the controller exposes no unit manager, the container is returned without Units
            // being assigned, so it keeps whatever the factory gave it.
            if (unitManager != null)
            {
                // A set, so adding the same unit object more than once keeps a single entry.
                ISet<VelvoTroUnit> plcUnits = new HashSet<VelvoTroUnit>();
                // Queries units with the false flag; AssemblePlcSystemObjectContainer queries the
                // same manager with true to decide the safe system software flag.
                foreach (ISplSwUnit splSwUnit in unitManager.GetUnits(false))
                {
                    // Convert segment information (call tree and code segment hash values)
                    VelvoTroUnitReferenceContainer plcUnitReferenceContainer = m_PlcContentObjectBuilder.BuildPlcUnitReferenceContainer(splSwUnit, unitReferenceAnalyzer);

                    //Convert published interface fingerprint
                    IFingerprintInfo publishedInterfaceFingerprint = m_PlcContentObjectBuilder.BuildPublishedInterfaceFingerprint(splSwUnit);

                    // Convert unit fingerprints
                    IEnumerable<IFingerprintInfo> unitFingerprints = m_PlcContentObjectBuilder.BuildUnitFingerprints(splSwUnit, hwcnMethodFacade);

                    //Convert block info
                    VelvoTroUnitBlockInfo blockInfo = m_PlcContentObjectBuilder.BuildPlcUnitBlockInfo(splSwUnit, blockInformation);

                    // Convert VelvoTroUnit
                    VelvoTroUnit plcUnit = m_PlcContentObjectBuilder.BuildPlcUnit(splSwUnit, plcUnitReferenceContainer, publishedInterfaceFingerprint, unitFingerprints, blockInfo);
                    // Every unit is first converted in full (references, published interface
                    // fingerprint, unit fingerprints, block info) and only then added.
                    plcUnits.Add(plcUnit);
                }
                // The set is assigned only after the loop, so a builder exception leaves the
                // container without any units.
                plcUnitContainer.Units = plcUnits;
            }

            return plcUnitContainer;
        }

        /// <summary>
        /// Builds the VelvoTroSystemObjectContainer (above "Conversion from DOL to PLCInternal object model"), referenced by PlcUnitManager
        /// and containing IEC language specific target data.
        /// Requires that "Conversion from PMC to DOL object model" has been performed.
        /// </summary>
        internal VelvoTroSystemObjectContainer AssemblePlcSystemObjectContainer(ICoreObject controllerTarget, ISystemBlockUsageInfo usageInfo, IRidService ridService, IIecplFacade iecplFacade, ISystemNamedValueTypeUsageInfo snvtUsageInfo)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            if (usageInfo == null)
            {
                throw new ArgumentNullException(nameof(usageInfo));
            }

            if (ridService == null)
            {
                throw new ArgumentNullException(nameof(ridService));
            }

            if (iecplFacade == null)
            {
                throw new ArgumentNullException(nameof(iecplFacade));
            }

            if (snvtUsageInfo == null)
            {
                throw new ArgumentNullException(nameof(snvtUsageInfo));
            }

            // Create container object
            VelvoTroSystemObjectContainer plcSystemObjectContainer = m_PlcContentObjectCreator.CreatePlcSystemObjectContainer();

            // System blocks
            Dictionary<string, VelvoTroSystemBlock> sysBlockList = new Dictionary<string, VelvoTroSystemBlock>();
            // This list feeds the conversion loop and is also handed to CheckForDuplicateRid so a
            // failure report can list every used system block.
            IList<ICoreObject> systemBlockObjects = usageInfo.GetSystemLibraryObjects(controllerTarget);
            // If the controller has no unit manager, the null-conditional yields a null count and
            // null > 0 is false; for example, two units returned for the true flag give 2 > 0, so
            // true is passed to every block conversion.
            bool isSafeSystemSoftware = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(controllerTarget)?.GetUnits(true).Count > 0;
            // Check for duplicate RIDs
            HashSet<uint> usedRids = new HashSet<uint>();
            foreach (ICoreObject sysBlock in systemBlockObjects)
            {
                // Convert VelvoTroSystemBlock
                VelvoTroSystemBlock plcSystemBlock = m_PlcContentObjectBuilder.BuildPlcSystemBlock(sysBlock, usageInfo, ridService, isSafeSystemSoftware);
                // A null conversion result is skipped silently: the block is neither listed nor
                // its RID recorded.
                if (plcSystemBlock != null)
                {
                    // Keyed by TypeGuid, so a later block with the same TypeGuid replaces the
                    // earlier entry. The insert happens before the check, so the report lists the
                    // new block too. A replaced block's RID stays in usedRids: blocks A and B both
                    // with TypeGuid "x" and RID 5 leave only B in the list, yet B still fails the
                    // check.
                    sysBlockList[plcSystemBlock.TypeGuid] = plcSystemBlock;
                    CheckForDuplicateRid(sysBlockList, plcSystemBlock, sysBlock, systemBlockObjects, usedRids, iecplFacade);
                }
            }

            plcSystemObjectContainer.SystemBlockList = sysBlockList;

            // System Named Value Types
            var sysNVTList = new Dictionary<string, VelvoTroSystemNamedValueType>();

            // With the toggle off, the loop is skipped and an empty dictionary, not null, is
            // stored below.
            if (FeatureNamedValueTypesPlcLibraryOnline.IsFeatureEnabled())
            {
                IEnumerable<INamedValueTypeDeclaration> sysNamedValues = snvtUsageInfo.GetSystemNamedValueTypes(controllerTarget);

                foreach (INamedValueTypeDeclaration snvtDeclaration in sysNamedValues)
                {
                    // Convert VelvoTroSystemNamedValueType
                    VelvoTroSystemNamedValueType plcSystemNamedValueType = m_PlcContentObjectBuilder.BuildPlcSystemNamedValueType(snvtDeclaration, snvtUsageInfo, controllerTarget);
                    if (plcSystemNamedValueType != null)
                    {
                        // Keyed by fully qualified name; a later declaration with the same name
                        // overwrites the earlier one, and null conversions are dropped.
                        sysNVTList[plcSystemNamedValueType.FullyQualifiedName] = plcSystemNamedValueType;
                    }
                }
            }

            plcSystemObjectContainer.SystemNamedValueTypeList = sysNVTList;

            return plcSystemObjectContainer;
        }

        /// <summary>
        /// Builds the VelvoTroSystemConstantContainer (above "Conversion from DOL to PLCInternal object model"), referenced by PlcUnitManager
        /// and containing IEC language specific target data.
        /// Requires that "Conversion from PMC to DOL object model" has been performed.
        /// </summary>
        internal VelvoTroSystemConstantContainer AssemblePlcSystemConstantContainer(ICoreObject controllerTarget, ISystemConstantUsageInfo usageInfo)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            if (usageInfo == null)
            {
                throw new ArgumentNullException(nameof(usageInfo));
            }

            // Create container object
            VelvoTroSystemConstantContainer plcSystemConstantContainer = m_PlcContentObjectCreator.CreatePlcSystemConstantContainer();
            // System constants
            Dictionary<string, VelvoTroSystemConstant> sysConstantList = new Dictionary<string, VelvoTroSystemConstant>();
            // Unlike system blocks, each used system constant must convert to an object; a null
            // result is treated as fatal below.
            IList<IBLTag> usedSystemConstants = usageInfo.GetUsedSystemConstants(controllerTarget);
            foreach (IBLTag systemConstant in usedSystemConstants)
            {
                var plcSystemConstant = m_PlcContentObjectBuilder.BuildPlcSystemConstant(systemConstant, usageInfo);
                if (plcSystemConstant != null)
                {
                    // Keyed by name, so the last constant with a given name wins.
                    sysConstantList[plcSystemConstant.Name] = plcSystemConstant;
                }
                else
                {
                    // Throwing here discards the whole container; nothing partially filled is
                    // returned.
                    throw new InvalidOperationException($"for used system constant no actual usage was found.");
                }
            }

            plcSystemConstantContainer.SystemConstantList = sysConstantList;
            return plcSystemConstantContainer;
        }

        /// <summary>
        /// Performs no null checks; each container is assigned exactly as passed, so a null
        /// argument ends up as a null property on the manager.
        /// </summary>
        internal VelvoTroUnitManager AssemblePlcUnitManager(VelvoTroUnitContainer plcUnitContainer, VelvoTroSystemObjectContainer plcSystemObjectContainer, VelvoTroSystemConstantContainer plcSystemConstantContainer)
        {
            var unitManager = m_PlcContentObjectCreator.CreatePlcUnitManager();
            unitManager.UnitContainer = plcUnitContainer;
            unitManager.SystemObjectContainer = plcSystemObjectContainer;
            unitManager.SystemConstantContainer = plcSystemConstantContainer;
            return unitManager;
        }

        /// <summary>
        /// Tests the block's RID against the RIDs recorded so far. On a repeat it writes a
        /// multi-line report of the RID, the block being added, every entry already in the block
        /// dictionary and every used system block with its IECPL type, number and RID, then throws.
        /// Otherwise it records the RID, so it must run once for each non-null block in loop order.
        /// </summary>
        private void CheckForDuplicateRid(IDictionary<string, VelvoTroSystemBlock> container, VelvoTroSystemBlock sysBlockEntity, ICoreObject sysBlock, IList<ICoreObject> systemBlockObjects, HashSet<uint> usedRids, IIecplFacade iecplFacade)
        {
            if (usedRids.Contains(sysBlockEntity.Rid))
            {
                StringBuilder log = new StringBuilder();
                log.Append("Found duplicate Rid ");
                log.AppendLine(sysBlockEntity.Rid.ToString());
                log.Append("System block to be added: ");
                // The name comes from the core object's attributes, since the converted block
                // exposes only GUIDs and the RID.
                log.Append(m_CoreExtensionAccessor.GetCoreAttributes(sysBlock).Name);
                log.Append(", TypeGuid: ");
                log.Append(sysBlockEntity.TypeGuid ?? "null");
                log.Append(", VersionGuid: ");
                log.Append(sysBlockEntity.VersionGuid ?? "null");
                log.Append(", Rid: ");
                log.AppendLine(sysBlockEntity.Rid.ToString());
                log.AppendLine("System block list:");
                foreach (var keyBlockPair in container)
                {
                    log.Append("Key: ");
                    log.Append(keyBlockPair.Key);
                    log.Append(" Block: ");
                    // Null entries are reported as "null" instead of dereferenced, so building the
                    // report cannot itself fail on a missing value.
                    if (keyBlockPair.Value == null)
                    {
                        log.AppendLine("null");
                    }
                    else
                    {
                        log.Append("TypeGuid: ");
                        log.Append(keyBlockPair.Value.TypeGuid ?? "null");
                        log.Append(", VersionGuid: ");
                        log.Append(keyBlockPair.Value.VersionGuid ?? "null");
                        log.Append(", Rid: ");
                        log.AppendLine(keyBlockPair.Value.Rid.ToString());
                    }
                }

                log.AppendLine("Used system blocks:");
                foreach (ICoreObject SystemBlockObject in systemBlockObjects)
                {
                    log.Append("Name: ");
                    log.Append(m_CoreExtensionAccessor.GetCoreAttributes(SystemBlockObject).Name);
                    IIECPLObject iecplSystemBlock = iecplFacade.GetIECPLObject(SystemBlockObject);
                    // Blocks without an IECPL object contribute only their name, without type,
                    // number or RID.
                    if (iecplSystemBlock != null)
                    {
                        log.Append(", Type: ");
                        log.Append(iecplSystemBlock.Blocktype.ToString());
                        log.Append(", Number: ");
                        log.Append(iecplSystemBlock.Number.ToString());
                        log.Append(", RID: ");
                        log.AppendLine(iecplSystemBlock.RId.ToString());
                    }
                }
                // The report becomes the exception message, so the whole system object assembly is
                // aborted on the first duplicate.
                throw new InvalidOperationException(log.ToString());
            }

            // Reached only when the RID is new, so each recorded RID belongs to exactly one
            // accepted block conversion.
            usedRids.Add(sysBlockEntity.Rid);
        }
    }
}
