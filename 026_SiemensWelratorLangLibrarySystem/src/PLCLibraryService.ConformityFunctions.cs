/*
 * Resolves the parts that library instructions reference and checks whether the element versions
 * stored for a controller target still fit the versions that are requested. Part lookups read
 * reference nodes from an instruction, take the "Code" attribute as the referenced object name,
 * and, when "DefinedIn" is present, look in the instruction with that version guid instead.
 * Version checks compare a requested version guid with the stored version node of the target,
 * accept a mismatch only when both implementations have the same structure timestamp and rid, and
 * recurse into stored dependant child nodes. Results of the public version check are kept per
 * target in a least recently used cache. Upgrade and convert helpers refuse to run unless project
 * conversion is active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Expressions;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Query.Expressions;
using Siemens.Automation.ObjectFrame.PersistenceSupport;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks.Utilities;
using Siemens.Welrator.Lang.Model.Core.Queries;
using Siemens.Welrator.Lang.Model.Core.Utilities;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.LangImpl.PLInternal;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using VersionCheckResult = Siemens.Welrator.PlcLanguages.BlockLogic.LVSDefines.VersionCheckResult;
using Siemens.Welrator.Lang.Model.Events;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Interfaces;
using Siemens.Welrator.Lang.Toolbox.Tia;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal sealed partial class PLCLibraryService : DlcBase, VELVOTROLibraryServicePrivate
    {
        #region VELVOTROLibraryService conformity functions

        /// <summary>
        /// Collects the UDT and FT parts that the instruction with this version guid references for
        /// the given PLC family, one entry per part name. It returns an empty array when the
        /// instruction is not found, and throws when a "DefinedIn" owner instruction or a
        /// referenced object cannot be resolved.
        /// </summary>
        public IPartInformationNode[] GetPartInformationForInstruction(Guid versionGuid, string libraryPlcFamily)
        {
            if (libraryPlcFamily == null)
            {
                throw new ArgumentNullException("libraryPlcFamily");
            }
            PEDictionary<String, IPartInformationNode> returnValue =
                new PEDictionary<String, IPartInformationNode>();
            // The resource manager is used both for the instruction itself and for every owner
            // instruction named by a "DefinedIn" attribute.
            Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.SysLibResourceManager slrm =
                (Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.SysLibResourceManager)
                m_LibraryContentService.LibraryVersionService.LCSResourceManager.SysLibResourceManagerInternal;
            ICoreObject instructionObject = slrm.GetTypeCoreObjectFromLib(QueryOptions.IecplInstructionDataQuery,
                                                                          versionGuid);
            if (instructionObject == null)
            {
                return returnValue.Values.ToArray();
            }
            foreach (XmlNode xmlNode in EnumerateReferenceNodes(instructionObject, libraryPlcFamily))
            {
                ICoreObject referencedObject;
                XmlAttribute referencedNameAttribute = xmlNode.Attributes["Code"];
                XmlAttribute impleOwnerInstructionVersionGuidAttribute = xmlNode.Attributes["DefinedIn"];
                String referencedObjectName = referencedNameAttribute.Value;
                // Without "DefinedIn" the referenced object lives in the instruction itself;
                // otherwise the attribute holds the version guid of the instruction that owns the
                // implementation.
                if (impleOwnerInstructionVersionGuidAttribute == null)
                {
                    referencedObject = GetRefObject(instructionObject, referencedObjectName);
                }
                else
                {
                    // The owner instruction is looked up by the guid text of the attribute, so
                    // text that is not a valid guid makes the Guid constructor throw.
                    ICoreObject implOwnerInstruction = slrm.GetTypeCoreObjectFromLib(
                        QueryOptions.IecplInstructionDataQuery,
                        new Guid(impleOwnerInstructionVersionGuidAttribute.Value));
                    if (implOwnerInstruction == null)
                    {
                        throw new BlockLogicException(@"Error getting implementation owner instruction with version guid '" +
                                                      impleOwnerInstructionVersionGuidAttribute.Value +
                                                      @"' for blockname '" + referencedObjectName + @"'");
                    }
                    referencedObject = GetRefObject(implOwnerInstruction, referencedObjectName);
                }
                if (referencedObject == null)
                {
                    throw new BlockLogicException("Error getting implementation with name '" + referencedObjectName + "'");
                }

                // code refobjects defined in implementation oder iecplinstruction can be used in IML
                if (!referencedObject.IsTypeOf(CodeBlockData.FullName))
                {
                    continue;
                }
                IGeneralBlockSourceData blockInfo = referencedObject.GetAttributeSet<IGeneralBlockSourceData>();
                BlockClass partType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClassConversion.ToBlockClass(blockInfo.BlockType);
                // Only UDT and FT blocks are reported; any other block class is skipped.
                if (partType != BlockClass.Udt && partType != BlockClass.Ft)
                {
                    continue;
                }
                String partName = referencedObject.GetName();
                // Several reference nodes can name the same part, so the first one found wins and
                // later duplicates are skipped.
                if (returnValue.ContainsKey(partName))
                {
                    continue;
                }
                // The icon is optional: a missing property, a value that is not an ImageResource,
                // or a missing resource all leave Icon null instead of failing.
                IPropertyAdapter iconProperty = referencedObject.TryGetPropertyAdapter("Icon");
                ImageResource iconResource = iconProperty != null ? iconProperty.PropertyValue as ImageResource : null;
                Image imageResource = iconResource != null ? iconResource.Bitmap(new Size(16, 16)) : null;
                PartInformationNode partInfoNode = new PartInformationNode()
                                                       {
                                                           Type = partType,
                                                           Number = blockInfo.Number,
                                                           InternalName = partName,
                                                           DisplayName =
                                                               PLCLibraryUtilities.GetLibraryPartDisplayName(
                                                                   referencedObject),
                                                           Icon = imageResource
                                                       };
                returnValue.Add(partName, partInfoNode);
            }

            return returnValue.Values.ToArray();
        }

        #endregion

        #region VELVOTROLibraryServicePrivate conformity functions

        /// <summary>
        /// Returns the interface root part of the named library type at the given version, or null
        /// when the library holds no such type. It refuses to run unless the persistence is
        /// converting a project or the working context is under test.
        /// </summary>
        public ICoreObject GetInterfaceRootPartForSysLibUpgrade(ICorePersistence persistence, String partName, Guid versionGuid)
        {
            if (partName == null)
            {
                throw new ArgumentNullException("partName");
            }
            if (!persistence.IsProjectConversionActive &&
                !((IWorkingContextDebugFacade)WorkingContextExtensionFacade.Instance).IsUnderTest(WorkingContext))
            {
                throw new BlockLogicException("Method GetInterfaceRootPartForSysLibUpgrade is intended to be used during upgrade only!");
            }
            Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.SysLibResourceManager slrm =
                (Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.SysLibResourceManager)
                m_LibraryContentService.LibraryVersionService.LCSResourceManager.SysLibResourceManagerInternal;
            ICoreObject instructionObject = slrm.GetTypeCoreObjectFromLib(partName, versionGuid);
            if (instructionObject == null)
            {
                return null;
            }
            return InterfaceModelHelper.GetRootPart(instructionObject);
        }

        /// <summary>
        /// Throws unless the target's persistence is converting a project, and then resolves the
        /// part with availability ignored, so the target's PLC family does not filter the lookup.
        /// </summary>
        public ICoreObject GetPartFromIECPLInstructionForSysLibConvert(ICoreObject instruction, String partName,
                                                                       ICoreObject controllerTarget)
        {
            if (!controllerTarget.Persistence.IsProjectConversionActive)
            {
                throw new BlockLogicException("Method GetPartFromIECPLInstructionForSysLibConvert is intended to be used during convert only!");
            }
            return GetPartFromIECPLInstruction(instruction, partName, controllerTarget, true);
        }

        /// <summary>
        /// Registers the block numbers that are blocked for this controller target during a
        /// conversion, until ResetBlockedNumbersForSysLibConvert removes the entry for the same
        /// target.
        /// </summary>
        public void SetBlockedNumbersForSysLibConvert(ICoreObject controllerTarget, ISet<int> blockedNumbers)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            if (blockedNumbers == null)
            {
                throw new ArgumentNullException("blockedNumbers");
            }
            m_ControllerTargetBlockedNumbersHt.Add(controllerTarget, blockedNumbers);
        }

        /// <summary>
        /// Removes the blocked number set registered for the target; pair each
        /// SetBlockedNumbersForSysLibConvert call with this once the conversion of that target is
        /// done.
        /// </summary>
        public void ResetBlockedNumbersForSysLibConvert(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            m_ControllerTargetBlockedNumbersHt.Remove(controllerTarget);
        }

        /// <summary>
        /// Validates the arguments, finds the instruction's reference node for the part name and
        /// hands it to the node-based overload.
        /// </summary>
        private ICoreObject GetPartFromIECPLInstruction(ICoreObject instruction, String partName,
                                                        ICoreObject controllerTarget, bool ignoreAvailability)
        {
            if (instruction == null)
            {
                throw new ArgumentNullException("instruction");
            }
            if (partName == null)
            {
                throw new ArgumentNullException("partName");
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // When availability is ignored no PLC family is passed, so the node is found by name
            // alone; otherwise the family of the controller target narrows the search.
            XmlNode xmlNode = GetReferenceNodeByName(instruction, partName,
                                                     ignoreAvailability
                                                         ? null
                                                         : LCSDefines.GetLibraryPLCFamily(controllerTarget));

            return GetPartFromIECPLInstruction(instruction, xmlNode, controllerTarget, ignoreAvailability);
        }

        /// <summary>
        /// Loads the core persistence, looks up the instruction with this version guid in the
        /// library or system library context, and returns its generic interface attribute set, or
        /// null when no instruction is found.
        /// </summary>
        public IGenericInterfaceData GetGenericInterface(Guid versionGuid)
        {
            ICorePersistence coreData = WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence") as ICorePersistence;
            if (coreData == null)
            {
                throw new BlockLogicException("Error loading CorePersistence!");
            }

            String queryString = GetElementWithVersionGuidQueryString(IECPLInstructionData.FullName);
            IQueryExpression query = coreData.CreateQuery(queryString);

            var resourceManager = (Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.SysLibResourceManager)
                m_LibraryContentService.LibraryVersionService.LCSResourceManager.SysLibResourceManagerInternal;
            ICoreObject instructionObject = resourceManager.GetInstructionFromLibOrSysLib(query, versionGuid,
                                                                                coreData.LibraryContext);
            if (instructionObject == null)
            {
                return null;
            }
            return instructionObject.GetAttributeSet<IGenericInterfaceData>();
        }

        /// <summary>
        /// Resolves the implementation part of the instruction with the given version guid for the
        /// target. It returns null when the instruction or the part is missing, or when the
        /// implementation's own version id is listed as incompatible by definition.
        /// </summary>
        private ICoreObject GetImplementation(IQueryExpression query, String partname,
                                              Guid versionGuid, ICoreObject controllerTarget, Boolean secondLevelElement)
        {
            var resourceManager = (SysLibResourceManager)m_LibraryContentService.LibraryVersionService.LCSResourceManager.SysLibResourceManagerInternal;
            ICoreObject iecplInstructionObject = resourceManager.GetInstructionFromLibOrSysLib(query, versionGuid,
                                                                                     controllerTarget.Persistence.LibraryContext);

            if (iecplInstructionObject == null)
            {
                return null;
            }
            // secondLevelElement is passed on as ignoreAvailability, so nested elements are found
            // regardless of the target's PLC family.
            ICoreObject implementation = GetPartFromIECPLInstruction(iecplInstructionObject, partname, controllerTarget, secondLevelElement);
            if (implementation == null)
            {
                return null;
            }
            // already defined incompatible
            ICoreTypeObjectAttributes coreTypeObjectAttributes = implementation.GetAttributeSet<ICoreTypeObjectAttributes>();
            if (LcsResourceManager.IncompatibleVersionsPerDefinition.Contains(coreTypeObjectAttributes.VersionId))
            {
                return null;
            }

            return implementation;
        }

        /// <summary>
        /// Builds the query that selects every object of the given type whose VersionId equals the
        /// $versionGuid parameter; the parameter is filled in where the query is run with a
        /// concrete version guid.
        /// </summary>
        private static String GetElementWithVersionGuidQueryString(String elementType)
        {
            return "USING Siemens.Automation.ObjectFrame USING Siemens.Automation.DomainModel USING Siemens.Welrator.Lang.Model.Idents SELECT type.OBJECTS FROM " + elementType +
                   " type WHERE type.ICoreTypeObjectAttributes.VersionId = $versionGuid";
        }

        /// <summary>
        /// Decides whether a stored version can stand in for a needed version of a call. Null names
        /// and versions listed as incompatible are rejected first, an empty name is accepted, and
        /// otherwise both implementations must resolve and match in structure timestamp and rid.
        /// </summary>
        private Boolean IsCallCompatibleImplementation(String partname, Guid versionGuid,
                                                       Guid storedVersionGuid, ICoreObject controllerTarget, Boolean secondLevelElement)
        {
            if (partname == null)
            {
                return false;
            }
            // already defined incompatible
            if (LcsResourceManager.IncompatibleVersionsPerDefinition.Contains(versionGuid))
            {
                return false;
            }

            // already defined incompatible
            if (LcsResourceManager.IncompatibleVersionsPerDefinition.Contains(storedVersionGuid))
            {
                return false;
            }

            // predefined needed version guid or named element no longer availabe
            if (@"" == partname)
            {
                return true;
            }

            String queryString = GetElementWithVersionGuidQueryString(IECPLInstructionData.FullName);
            // One query is built and reused for both lookups; only the version guid differs
            // between them.
            IQueryExpression query =
                controllerTarget.Persistence.CreateQuery(queryString);

            ICoreObject neededImpl = GetImplementation(query, partname, versionGuid, controllerTarget, secondLevelElement);
            if (neededImpl == null)
            {
                return false;
            }

            ICoreObject storedImpl = GetImplementation(query, partname, storedVersionGuid, controllerTarget, secondLevelElement);
            if (storedImpl == null)
            {
                return false;
            }

            ITimestampData neededReferenceTimestamp = neededImpl.GetAttributeSet<ITimestampData>();
            ITimestampData storedReferenceTimestamp = storedImpl.GetAttributeSet<ITimestampData>();

            // still the same last modified ? o.k.
            if (neededReferenceTimestamp.StructureModified != storedReferenceTimestamp.StructureModified)
            {
                return false;
            }

            // Equal timestamps are not enough on their own; both implementations must also have
            // the same rid.
            if (IEPCLExtensions.GetRid(neededImpl) != IEPCLExtensions.GetRid(storedImpl))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the requested version with the version stored for the target and walks the
        /// stored dependant children recursively. It returns Ok for an exact match, Compatible for
        /// an accepted mismatch, UnknownVersionGuid when nothing is stored or the mismatch is
        /// rejected, and IncompatibleVersion when any dependant child is not Ok.
        /// </summary>
        private VersionCheckResult CheckElementVersionInternal(ICoreObject controllerTarget, String typeGuid,
                                                               String versionGuid, Boolean dependantElement, out Boolean detailedInformationAvailable,
                                                               out String conflictingLdtName, out String neededDisplayVersion, String partname, Boolean secondLevelElement)
        {
            detailedInformationAvailable = false;
            conflictingLdtName = null;
            neededDisplayVersion = null;

            // A top-level element must have a stored version node on the target itself. Only
            // dependant elements may fall back to the version node stored for the library element.
            XmlElement storedVersionNode = m_LibraryContentService.LibraryVersionService.GetStoredElementVersionNode(controllerTarget, typeGuid, null, null);
            if (storedVersionNode == null)
            {
                if (dependantElement)
                {
                    storedVersionNode = m_LibraryContentService.LibraryVersionService.GetStoredLibraryElementVersionNode(controllerTarget, typeGuid, null);
                    if (storedVersionNode == null)
                    {
                        return VersionCheckResult.UnknownVersionGuid;
                    }
                }
                else
                {
                    return VersionCheckResult.UnknownVersionGuid;
                }
            }

            var checkResult = VersionCheckResult.Ok;
            // Only the requested guid is upper-cased here, and the stored attribute is compared to
            // it as an ordinal string.
            versionGuid = versionGuid.ToUpperInvariant();
            String storedVersionGuid = storedVersionNode.GetAttribute("VersionGuid");
            if (versionGuid != storedVersionGuid)
            {
                // Children are checked with a null part name, so a child whose stored guid differs
                // from the recorded one always gets UnknownVersionGuid, and the parent then
                // becomes IncompatibleVersion. For example, with stored child version A and
                // recorded version B, IsCallCompatibleImplementation returns false at once.
                if (!IsCallCompatibleImplementation(partname, new Guid(versionGuid), new Guid(storedVersionGuid),
                                                    controllerTarget, secondLevelElement))
                {
                    return VersionCheckResult.UnknownVersionGuid;
                }
                checkResult = VersionCheckResult.Compatible;
            }

            if (storedVersionNode.HasChildNodes)
            {
                foreach (XmlElement storedDependantChildNode in storedVersionNode.ChildNodes)
                {
                    // The recursive call fills the same out values first. A conflict found deeper
                    // down therefore keeps its details, and this child's own LdtName is used only
                    // when no deeper detail was set.
                    if (CheckElementVersionInternal(controllerTarget,
                                            storedDependantChildNode.GetAttribute("TypeGuid"),
                                            storedDependantChildNode.GetAttribute("VersionGuid"),
                                            true, out detailedInformationAvailable,
                                            out conflictingLdtName, out neededDisplayVersion, null, true)
                        != VersionCheckResult.Ok)
                    {
                        // Set detailed information about first new incompatible version
                        String ldtName = storedDependantChildNode.GetAttribute("LdtName");
                        if (!String.IsNullOrEmpty(ldtName) && !detailedInformationAvailable)
                        {
                            conflictingLdtName = ldtName;
                            neededDisplayVersion =
                                storedDependantChildNode.GetAttribute("DisplayVersion");
                            detailedInformationAvailable = true;
                        }
                        checkResult = VersionCheckResult.IncompatibleVersion;
                        break; // Exit loop on first conflict
                    }
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Wraps the PLC info, this service and a locator for the working context in a service
        /// provider, and builds the target accessor on top of it.
        /// </summary>
        public VelvoTroLibTargetAccess CreateTargetAccessor(VELVOTROInfo plc)
        {
            PlcLibServiceProvider targetAccessorProvider = new PlcLibServiceProvider(plc, this, new Lang.Toolbox.DlcLocater(WorkingContext));
            return new PlcLibTargetAccessor(targetAccessorProvider);
        }

        /// <summary>
        /// Checks the version with the result cached per target. An empty version guid, or a target
        /// that does not allow version storage, counts as Ok without any lookup. An empty type guid
        /// is taken from the common library info of the version guid, and an unknown version gives
        /// UnknownVersionGuid.
        /// </summary>
        public VersionCheckResult CheckElementVersion(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, String partname = null)
        {
            if (versionGuid == Guid.Empty)
            {
                return VersionCheckResult.Ok;
            }

            if (!m_LibraryContentService.LibraryVersionService.VersionStorageIsAllowed(controllerTarget))
            {
                return VersionCheckResult.Ok;
            }

            if (typeGuid == Guid.Empty)
            {
                InternalElementNode peekedElementNode;
                LcsResourceManager lcsResourceManager = m_LibraryContentService.LibraryVersionService.LCSResourceManager;
                if (!lcsResourceManager.VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue(versionGuid, out peekedElementNode))
                {
                    return VersionCheckResult.UnknownVersionGuid;
                }
                typeGuid = peekedElementNode.TypeGuid;
            }

            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(controllerTarget);
            VelvoTroVersionInfo versionInfo = targetInfo.VersionInfo;
            // The key joins the configuration type name and version, the target id, the version
            // guid and the part name with "_$_". A null part name adds nothing after the last
            // separator, so calls with a null name and with an empty name share one entry.
            string cacheKey = versionInfo.ConfigTypeName + "_$_" + versionInfo.ConfigTypeVersion + "_$_"
                              + controllerTarget.Id + "_$_" + versionGuid + "_$_" + partname;
            PELeastRecentlyUsedCache<string, VersionCheckResult> cache =
                m_LibraryContentService.LibraryVersionService.GetProgramInformationDataBLIfAllowed(controllerTarget).VersionCheckCache;
            VersionCheckResult cachedResult;
            if (cache.TryGetValue(cacheKey, out cachedResult))
            {
                return cachedResult;
            }

            String typeGuidUpper = typeGuid.ToString().ToUpperInvariant();
            // The version guid is upper-cased inside CheckElementVersionInternal, so the
            // lower-case text from ToString is enough here.
            String versionGuidUpper = versionGuid.ToString();
            Boolean detailedInformationAvailable;
            String conflictingLdtName, neededDisplayVersion;
            VersionCheckResult result = CheckElementVersionInternal(controllerTarget, typeGuidUpper, versionGuidUpper,
                                                   false, out detailedInformationAvailable, out conflictingLdtName,
                                                   out neededDisplayVersion, partname, false);
            // The result is stored whatever it is, so later calls with the same key return it
            // without checking the stored versions again.
            cache.Add(cacheKey, result);
            return result;
        }

        /// <summary>
        /// Runs the uncached version check and returns true only when the result is
        /// IncompatibleVersion and a conflicting dependant element with an LdtName was found; the
        /// out values then hold that element's name and display version.
        /// </summary>
        public Boolean GetFirstVersionConflictOfDependantElements(ICoreObject controllerTarget,
                                                                  Guid typeGuid, Guid versionGuid,
                                                                  out String conflictingLdtName,
                                                                  out String neededDisplayVersion, String partname)
        {
            Boolean detailedInformationAvailable;
            String typeGuidUpper = typeGuid.ToString().ToUpperInvariant();
            String versionGuidUpper = versionGuid.ToString();
            if (VersionCheckResult.IncompatibleVersion != CheckElementVersionInternal(controllerTarget,
                typeGuidUpper, versionGuidUpper, false, out detailedInformationAvailable,
                out conflictingLdtName, out neededDisplayVersion, partname, false))
            {
                return false;
            }
            return detailedInformationAvailable;
        }

        /// <summary>
        /// Resolves a part through a PNV instruction proxy, using the "Code" and "DefinedIn"
        /// attributes of the instruction's reference node. It returns null for TRef instructions,
        /// when no reference node exists, or when the owning instruction cannot be resolved.
        /// </summary>
        public ICoreObject GetPartFromPnvInstructionProxy(ICoreObject instruction, String partName, ICoreObject controllerTarget)
        {
            if (instruction == null)
            {
                throw new ArgumentNullException("instruction");
            }
            if (partName == null)
            {
                throw new ArgumentNullException("partName");
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            // because of some codepaths with vct ce
            if (instruction.IsTRef)
            {
                return null;
            }

            // from "???(IECPLInstruction)" to "instruction(IECPLInstruction)" to "implementation(BRIVOBEXBlock/Ft)" to "???(BRIVOBEXBlock/Ft)"
            XmlNode xmlNode = GetReferenceNodeByName(instruction, partName, null);

            if (xmlNode == null)
            {
                return null;
            }

            // Code -> refobject name
            XmlAttribute referencedNameAttribute = xmlNode.Attributes["Code"];

            // DefinedIn -> version guid of the owner element (null if owner is instruction)
            XmlAttribute impleOwnerInstructionVersionGuidAttribute = xmlNode.Attributes["DefinedIn"];

            String referencedObjectName = referencedNameAttribute.Value; // "refobject name"

            if (impleOwnerInstructionVersionGuidAttribute == null)
            {
                return GetRefObject(instruction, referencedObjectName);
            }

            // Unlike GetPartInformationForInstruction, the owner is resolved through the proxy
            // helper from the instruction and the object name, not by loading the instruction with
            // the "DefinedIn" guid.
            ICoreObject implOwnerInstruction = GetLibraryTargetBlockOwnerProxyIncludingDependOn(instruction, referencedObjectName);
            if (implOwnerInstruction == null)
            {
                return null;
            }
            ICoreObject referencedObject = GetRefObject(implOwnerInstruction, referencedObjectName);
            return referencedObject;
        }
        #endregion

        /// <summary>
        /// Builds part information from the interface modified id and the ext fields, with type
        /// Unknown and number int.MaxValue, and lets the library content service find the matching
        /// part for the target and project version.
        /// </summary>
        public ICoreObject FindLibraryElementPart(long interfaceModifiedId, String extFamily, String extName,
            String extProducer, String extVersion, ICoreObject controllerTarget, Version projectVersion)
        {
            if (projectVersion == null)
            {
                throw new System.ArgumentNullException("projectVersion");
            }
            var partInfo = new PlcLibraryPartInformation(interfaceModifiedId, extFamily, extName, extProducer, extVersion, BlockClass.Unknown, int.MaxValue);
            return m_LibraryContentService.FindLibraryElementPart(partInfo, controllerTarget, projectVersion);
        }

        /// <summary>
        /// Joins the seven fields of the part information with tabs, for example
        /// "12\tFam\tName\tProd\t1.0\tFt\t5". The block class is written by name, which lets
        /// GeneratePartInformationForId parse it back.
        /// </summary>
        private static String GenerateIdForPartInformation(PlcLibraryPartInformation partInfo)
        {
            return partInfo.InterfaceModifiedId.ToString() + "\t" + partInfo.ExtFamily
                   + "\t" + partInfo.ExtName + "\t" + partInfo.ExtProducer
                   + "\t" + partInfo.ExtVersion + "\t" + partInfo.Type
                   + "\t" + partInfo.Number;
        }

        /// <summary>
        /// Reverses GenerateIdForPartInformation by splitting on tabs. The fields must therefore
        /// contain no tab characters, and fewer than seven parts, a block class name that does not
        /// parse (compared case-insensitively), or numbers that do not parse all make it throw.
        /// </summary>
        private static PlcLibraryPartInformation GeneratePartInformationForId(String id)
        {
            var parts = id.Split('\t');
            BlockClass type;
            if (!Enum.TryParse(parts[5], true, out type))
            {
                throw new BlockLogicException("error parsing '" + parts[5] + "' as BlockClass!");
            }
            return new PlcLibraryPartInformation(
                Int64.Parse(parts[0]), // interface modified
                parts[1], // family
                parts[2], // name
                parts[3], // producer
                parts[4], // version
                type,
                Int32.Parse(parts[6])); // number
        }

        /// <summary>
        /// Keeps only entries equal to the needed version and lowers the shared count once per
        /// removed entry. For example, [A, B, C] with B needed leaves [B] and lowers the count by
        /// 2; if the needed guid is absent, the list ends up empty.
        /// </summary>
        private static void RemoveNotNeededVersions(List<Guid> versionGuidList, Guid neededVersionGuid, ref int versionGuidCount)
        {
            // Remove not needed versions
            for (int j = versionGuidList.Count; j > 0; j--)
            {
                Guid storedVersionGuid = versionGuidList[j - 1];
                if (storedVersionGuid != neededVersionGuid)
                {
                    versionGuidList.Remove(storedVersionGuid);
                    versionGuidCount--;
                }
            }
        }

        /// <summary>
        /// For every type that is not discontinued, drops versions whose needed version of another
        /// candidate type is no longer among that type's remaining versions, lowering the shared
        /// count for each removal. Every version guid of a checked type must be a key of the
        /// needed-types map, and each needed set must have at least one entry, or the lookups
        /// throw.
        /// </summary>
        private static void RemoveTypeWithInvalidDeriveFrom(IDictionary<Guid, List<Guid>> typeVersionGuidListHt,
            IDictionary<Guid, IDictionary<Guid, HashSet<Guid>>> versionGuidNeededTypeGuidVersionGuidsListHt, ref int versionGuidCount)
        {
            foreach (Guid typeGuid in typeVersionGuidListHt.Keys)
            {
                // For types there are no needed type versions
                if (LcsResourceManager.DiscontinuedTypes.Contains(typeGuid))
                {
                    continue;
                }

                // Remove Types with unreachable DeriveFrom
                List<Guid> versionGuidList = typeVersionGuidListHt[typeGuid];

                for (int j = versionGuidList.Count; j > 0; j--)
                {
                    Guid versionGuid = versionGuidList[j - 1];
                    foreach (Guid neededTostypeGuid in versionGuidNeededTypeGuidVersionGuidsListHt[versionGuid].Keys)
                    {
                        List<Guid> neededVersions;
                        // Needed types that are not candidates themselves are ignored, so only
                        // dependencies inside the candidate set can remove a version.
                        if (!typeVersionGuidListHt.TryGetValue(neededTostypeGuid, out neededVersions))
                        {
                            continue;
                        }
                        Guid neededVersionGuid =
                            versionGuidNeededTypeGuidVersionGuidsListHt[versionGuid][neededTostypeGuid].ElementAt(0);

                        // The Count > 1 check means this step never removes the last remaining
                        // version of a type, and the break stops further checks of that version
                        // once it has been removed.
                        if (!neededVersions.Contains(neededVersionGuid) && versionGuidList.Count > 1)
                        {
                            versionGuidList.Remove(versionGuid);
                            versionGuidCount--;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any version in the list derives to a different type that is also a key
        /// of the candidate map. Versions without entries in the derives-to table are skipped, and
        /// an empty list gives false.
        /// </summary>
        private Boolean TypeHasDerivedTos(Guid typeGuid, List<Guid> versionGuidList, IDictionary<Guid, List<Guid>> typeVersionGuidListHt)
        {
            foreach (Guid currentVersionGuid in versionGuidList)
            {
                List<InternalElementNode> versionGuidDerivesToVersionTypeGuidList;
                if (!m_LibraryContentService.LibraryVersionService.VersionGuidDerivesToVersionTypeGuidHt.TryGetValue(
                    new PlcLibElementVersionId(currentVersionGuid), out versionGuidDerivesToVersionTypeGuidList))
                {
                    continue;
                }
                foreach (InternalElementNode derivesToElementNode in versionGuidDerivesToVersionTypeGuidList)
                {
                    Guid derivesToTypeGuid = derivesToElementNode.TypeGuid;
                    // A derives-to entry that points back to the same type guid does not count.
                    if (typeGuid != derivesToTypeGuid && typeVersionGuidListHt.ContainsKey(derivesToTypeGuid))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
