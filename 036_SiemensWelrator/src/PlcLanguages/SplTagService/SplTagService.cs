using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.SplTagService
{
    /// <summary>
    /// Implementation for the ISplTagService.</summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "There is no good reason to split it.")]
    public class SplTagService : AbstractDlc, ISplTagService
    {
        private ITagService m_TagService = null;
        private ICoreExtensionFacade m_CoreExtensionFacade;

        protected override bool OnAttach()
        {
            // The underlying tag service is loaded once during attach; every forwarding member
            // below relies on this having happened first.
            m_TagService = (ITagService)WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.TagService");
            m_CoreExtensionFacade = CoreExtensionFacade.Instance;
            return base.OnAttach();
        }

        /// <summary>
        /// Creates a tag table as child of a given unit or controller target.</summary>
        /// <param name="parent">The parent unit or controller target.</param>
        /// <param name="isDefaultTagTable">To create a default tag table.</param>
        /// <returns>The newly created tag table.</returns>
        public ICoreObject CreateTagTable(string name, ICoreObject parent, bool isDefaultTagTable = false)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // Online targets and card reader slots do not use the navigator command; the table is
            // created directly as an online tag table instead.
            if (IsOnlineScenario(parent.GetTarget()))
            {
                return CreateOnlineTagTable(name, parent, isDefaultTagTable);
            }

            var workingContext = parent.GetWorkingContext();
            // A unit or controller target is resolved to its PLC tags folder, and any other parent
            // is used as the folder as it is. If no tags folder is found, a null command object is
            // passed on.
            var folderToBeUsed = parent.IsTypeOf(BaseUnitData.FullName) ? GetPlcTagsFolder(parent) : parent;
            var commandProcessor = WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(workingContext);
            var command = isDefaultTagTable
                                ? commandProcessor.CreateCommand("TagService.CreateDefaultTagTable")
                                : commandProcessor.CreateCommand("TagService.AddNewTagTable");
            command.WorkingContext = workingContext;
            command.Arguments.Add("GenericBrowser.ID", "ProjectNavigator");
            // The command runs from code, so navigation to the new table is turned off.
            command.Arguments.Add("DoNotExecuteGotoNavigation", true);
            command.Arguments.Add("Name", name);
            command.CommandObjects = new List<ICoreObject> { folderToBeUsed };
            commandProcessor.Execute(command);
            // The result is null when the command's return value is not a core object.
            return command.CommandResult.ReturnValue as ICoreObject;
        }

        /// <summary>
        /// Gets valid and unique name for the tag.</summary>
        /// <param name="suggestedName">Suggested name for tag.</param>
        /// <param name="target">Tag target object.</param>
        /// <returns>Unique name for the tag.</returns>
        public string GetUniqueTagTableName(string suggestedName, ICoreObject target)
        {
            // The suggested name is returned unchanged when the name service reports it as valid;
            // otherwise the generated unique value is used instead.
            var uniqueTagTableName = suggestedName;
            var nameService = WorkingContextExtensionFacade.Instance.GetCommonService<INameService>(target.GetWorkingContext());
            var objType = target.Context.Meta.GetObjectType(EAMTZTagTableData.FullName);

            var nameAttributeInfo = objType.AttributeSets[typeof(ICoreAttributes).FullName].Attributes["Name"];
            var res = nameService.GetUniqueValue(target.Context, target, objType, nameAttributeInfo, suggestedName, null, null, TRefBehaviour.GenerateUniqueName);

            if (res.Return != ReturnCode.Valid)
            {
                uniqueTagTableName = (string)res.Value;
                // The generated name is released at once, so it is not kept reserved; two callers
                // could therefore receive the same name before either creates its table.
                nameService.ReleaseValue(target.Context, target, objType, nameAttributeInfo, uniqueTagTableName, null, null);
            }

            return uniqueTagTableName;
        }

        /// <summary>
        /// Creates a tag object.</summary>
        /// <param name="target">Parentobject of the tag.</param>
        /// <param name="tagInfo">Structure, which provides information about the tag.</param>
        /// <param name="tagTable">Eventual parent tagtable.</param>
        /// <returns>The newly created tag object.</returns>
        public IBLTag CreateRootTag(ICoreObject target, IBLTag tagInfo, ICoreObject tagTable = null)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (tagInfo == null)
            {
                throw new ArgumentNullException(nameof(tagInfo));
            }

            IDictionary<string, object> initializer = new PEDictionary<string, object>();
            initializer.Add("Siemens.Automation.DomainServices.IBLTag.Name", tagInfo.Name);

            if (tagInfo.DataType != null)
            {
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.DataType", tagInfo.DataType);
            }
            else
            {
                // When the tag has no resolved data type, the type is given by name so it can be
                // resolved later; only one of the two keys is ever set.
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.DataTypeNameStructureRef", tagInfo.DataTypeName);
            }

            initializer.Add("Siemens.Automation.DomainServices.IBLTag.Comment", tagInfo.CommentObject);

            // An explicit table argument takes priority over the table recorded in the tag info;
            // when neither is set, no table key is added.
            var tagTableToUse = tagTable ?? tagInfo.TagTable;
            if (tagTableToUse != null)
            {
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.TagTable", tagTableToUse);
            }

            IObjectTypeInfo tagType;
            // Tags are created as constants when the target name matches ignoring case; any other
            // target, including null, creates an address-based tag with the address, identifier
            // and HMI flags.
            if (string.Compare(tagInfo.Target, "SimaticConstantTagData", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tagType = target.Context.Meta.GetObjectType(SimaticConstantTagData.TypeId);
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.Value", tagInfo.Value);
            }
            else
            {
                tagType = target.Context.Meta.GetObjectType(EAMTZTagData.TypeId);
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.LogicalAddress", tagInfo.LogicalAddressDescriptor);
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.LocalIdentifier", tagInfo.LocalIdentifier);
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.HmiVisible", tagInfo.HmiVisible);
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.HmiStructureTypeRelevant", tagInfo.HmiStructureTypeRelevant);
                initializer.Add("Siemens.Automation.DomainServices.IBLTag.HmiReadOnly", tagInfo.HmiReadOnly);
            }

            IBLTag createdTag = m_TagService.CreateRootTag(target, tagType, initializer);

            // The new tag is marked for check-in as soon as it is created, so it is included in
            // multiuser check-in.
            Siemens.Welrator.PlcLanguages.Utilities.Toolbox.MultiUserExtensions.MarkForCheckin((ICoreObject)((IServiceProvider)createdTag).GetService(typeof(ICoreObject)), true);

            return createdTag;
        }

        /// <summary>
        /// Gets a collection of tags.</summary>
        /// <param name="tagTable">Tag table from which the tags shall be retrieved.</param>
        /// <param name="includeTags">Flag, if tags shall be in result or not.</param>
        /// <param name="includeUserConstants">Flag, if user constants shall be in result or not.</param>
        /// <param name="includeSystemConstants">Flag, if system constants shall be in result or not.</param>
        /// <returns>Collection of tags.</returns>
        public IEnumerable<IBLTag> GetTags(ICoreObject tagTable, bool includeTags, bool includeUserConstants, bool includeSystemConstants)
        {
            if (tagTable == null)
            {
                throw new ArgumentNullException(nameof(tagTable));
            }

            if (!tagTable.IsTypeOf(EAMTZTagTableData.FullName))
            {
                throw new ArgumentException("Argument must be of type EAMTZTagTableData", nameof(tagTable));
            }

            IList<IBLTag> tags = new List<IBLTag>();

            // Children are read from both the modified and the targeted target, so tags that have
            // not been committed yet are included.
            using (ICoreObjectCollection children = tagTable.GetLinkedObjects(CoreObject.Children,
                GetLinkedObjectsFlags.GetFromModifiedTarget | GetLinkedObjectsFlags.GetFromTargettedTarget))
            {
                foreach (ICoreObject childCoreObject in children)
                {
                    if ((childCoreObject == null) || childCoreObject.IsDeleting || childCoreObject.IsDeleted)
                    {
                        continue;
                    }

                    // Tags and constants are kept apart; constants are split by the system-defined
                    // flag of their structure root into system-defined and user constants, and each
                    // group is included only when its flag is set.
                    if (includeTags && childCoreObject.IsTypeOf(EAMTZTagData.FullName))
                    {
                        var tagService = childCoreObject.GetService<IBLTag>();
                        if (tagService != null)
                        {
                            tags.Add(tagService);
                        }
                    }
                    else if ((includeUserConstants || includeSystemConstants) && childCoreObject.IsTypeOf(SimaticConstantTagData.FullName))
                    {
                        bool isSystemDefined = childCoreObject.GetAttributeSet<IStructureRoot>()?.IsSystemDefined ?? false;

                        if ((includeUserConstants && !isSystemDefined) || (includeSystemConstants && isSystemDefined))
                        {
                            var tagService = childCoreObject.GetService<IBLTag>();
                            if (tagService != null)
                            {
                                tags.Add(tagService);
                            }
                        }
                    }
                }
            }

            return tags;
        }

        /// <summary>
        /// Retrieves the PLC tags folder corresponding to a controller target or unit.</summary>
        /// <param name="parent">The controller target or unit to search the PLC tags folder for.</param>
        /// <returns>The corresponding PLC tags folder.</returns>
        public ICoreObject GetPlcTagsFolder(ICoreObject parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            const string controllerTagsOnlineFolder = "ControllerTagsOnlineFolder";
            const string controllerTagsFolder = "ControllerTagsFolder";

            // The check only admits units and card reader slots, so the message names only part of
            // what is allowed.
            if (!parent.IsTypeOf(BaseUnitData.FullName) && !parent.IsTypeOf(CardReaderSlotData.FullName))
            {
                throw new ArgumentException("Argument must be of type BaseUnitData (i.e. a controller target or a unit)", nameof(parent));
            }

            // Online scenarios look for the online tags folder subtype. The first live folder with
            // the matching subtype wins, and null is returned when none matches.
            var desiredSubtype = IsOnlineScenario(parent.GetTarget()) ? controllerTagsOnlineFolder : controllerTagsFolder;

            // We need to search through the linked folders, and then validate their subtype
            ICoreObject folderToBeUsed = null;
            // The flags include GetFromReference, so folders reached only through references are
            // considered too.
            const GetLinkedObjectsFlags linkedObjFlags = GetLinkedObjectsFlags.GetFromReference | GetLinkedObjectsFlags.GetFromModifiedTarget | GetLinkedObjectsFlags.GetFromTargettedTarget;
            using (ICoreObjectCollection linkedObjects = parent.GetLinkedObjects(FolderParentData.Folders, linkedObjFlags))
            {
                foreach (ICoreObject linkedObject in linkedObjects)
                {
                    if ((linkedObject == null) || linkedObject.IsDeleting || linkedObject.IsDeleted)
                    {
                        continue;
                    }

                    if (!linkedObject.IsTypeOf(FolderData.FullName))
                    {
                        continue;
                    }

                    // Now check that subtype is correct
                    if (linkedObject.GetAttributeSet<ICoreAttributes>().Subtype == desiredSubtype)
                    {
                        folderToBeUsed = linkedObject;
                        break;
                    }
                }
            }

            return folderToBeUsed;
        }

        /// <summary>
        /// Gets all tag tables that are children of either a unit or a controller target.</summary>
        /// <param name="scope">A unit or that unit's controller target or an HMI unit.</param>
        /// <returns>A list of tag tables.</returns>
        public ICollection<ICoreObject> GetAllTagTables(ICoreObject scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException(nameof(scope));
            }

            List<ICoreObject> tagTables = new List<ICoreObject>();

            var controllerTarget = scope.GetTarget();
            // The scope is reduced to its target, so any object inside a controller gives the
            // tables of the whole controller: its own tags folder first, then each code unit's
            // folder.
            if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName)
                && !controllerTarget.IsTypeOf(CardReaderSlotData.FullName))
            {
                throw new ArgumentException("Target must be of type ControllerTargetData (i.e. a controller target or a unit)", nameof(scope));
            }

            var tagsFolder = GetPlcTagsFolder(controllerTarget);
            AddChildTagTables(tagsFolder, tagTables);

            var splUnitManager = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(controllerTarget);
            if (splUnitManager != null)
            {
                // GetUnits(true) is used here and in FindTagTable, so both walk the same set of
                // units.
                var codeUnits = splUnitManager.GetUnits(true);
                foreach (var codeUnit in codeUnits)
                {
                    tagsFolder = GetPlcTagsFolder(codeUnit.CoreObject);
                    AddChildTagTables(tagsFolder, tagTables);
                }
            }

            return tagTables;
        }

        /// <summary>
        /// Gets all tag tables that are children of either a unit.</summary>
        /// <param name="unit">A unit objekt.</param>
        /// <returns>A list of tag tables.</returns>
        public ICollection<ICoreObject> GetTagTables(ISplSwUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException(nameof(unit));
            }

            List<ICoreObject> tagTables = new List<ICoreObject>();

            var tagsFolder = GetPlcTagsFolder(unit.CoreObject);
            AddChildTagTables(tagsFolder, tagTables);

            return tagTables;
        }

        /// <summary>
         /// Gets all tag tables that are children of a given unit, or controller target or folder.</summary>
         /// <param name="parent">A parent.</param>
         /// <returns>A list of tag tables.</returns>
        public ICollection<ICoreObject> GetTagTables(ICoreObject parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            List<ICoreObject> tagTables = new List<ICoreObject>();

            // Controller targets, card reader slots and units are resolved to their tags folder,
            // and a folder is searched directly; a missing tags folder gives an empty list instead
            // of an error.
            if (parent.IsTypeOf(ControllerTargetData.FullName) || parent.IsTypeOf(CardReaderSlotData.FullName))
            {
                var tagsFolder = GetPlcTagsFolder(parent);
                if (tagsFolder != null)
                {
                    AddChildTagTables(tagsFolder, tagTables);
                }
            }
            else if (parent.IsTypeOf(UnitData.FullName))
            {
                var tagsFolder = GetPlcTagsFolder(parent);
                if (tagsFolder != null)
                {
                    AddChildTagTables(tagsFolder, tagTables);
                }
            }
            else if (parent.IsTypeOf(FolderData.FullName))
            {
                AddChildTagTables(parent, tagTables);
            }
            else
            {
                string typeName = parent.GetObjectType().FullName;
                throw new ArgumentException("Unsupported argument type )" + typeName, nameof(parent));
            }

            return tagTables;
        }

        /// <summary>
        /// Gets the default tag table.</summary>
        /// <param name="parent">Parent.</param>
        /// <returns>Default tag table</returns>
        public ICoreObject GetDefaultTagTable(ICoreObject parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // Only tables found through GetTagTables are searched, so the parent must be a type
            // that method accepts, or it throws. The first table that IsDefaultTagTable reports as
            // default is returned.
            return GetTagTables(parent).FirstOrDefault(tagTable => IsDefaultTagTable(tagTable));
        }

        /// <summary>
        /// Checks if a parameter object is a tag table object.</summary>
        /// <param name="objectToCheck">Parameter object.</param>
        /// <returns>True if parameter object is a tag table object, otherwise false.</returns>
        public bool IsTagTable(ICoreObject objectToCheck)
        {
            return (objectToCheck != null)
                   && (objectToCheck.IsTypeOf(EAMTZTagTableData.FullName)
                       || objectToCheck.IsTypeOf(OnlineEAMTZTagTableData.FullName));
        }

        /// <summary>
        /// Assigns a newly generated unique local identifier to the given tag.</summary>
        /// <param name="offlineTag">The tag to be modified.</param>
        public void AssignUniqueLocalIdentifier(IBLTag offlineTag)
        {
            if (offlineTag == null)
            {
                throw new ArgumentNullException(nameof(offlineTag));
            }

            var offlinePlc = offlineTag.GetPlc();
            // Identifiers are only generated for offline data, because they are read from the
            // offline controller target's attributes.
            if (offlinePlc.IsOnlineObject())
            {
                throw new InvalidOperationException("This method does not work with online objects.");
            }

            // Tags are numbered per address range, using the range's text form as the key, while
            // system constants share the single "Constant" key.
            uint newLocalIdent = GetNextFreeLocalIdentifier(offlineTag.GetAddressRange().ToString(), offlinePlc);

            offlineTag.LocalIdentifier = newLocalIdent;
        }

        /// <summary>
        /// Assigns a newly generated unique local identifier to the given system constant.</summary>
        /// <param name="offlineConstant">The system constant to be modified.</param>
        public void AssignUniqueLocalIdentifierForSystemConstant(IBLTag offlineConstant)
        {
            if (offlineConstant == null)
            {
                throw new ArgumentNullException(nameof(offlineConstant));
            }

            if (!offlineConstant.IsSystemDefined)
            {
                throw new ArgumentException("offlineConstant is not a system constant!");
            }

            var offlinePlc = offlineConstant.GetPlc();
            if (offlinePlc.IsOnlineObject())
            {
                throw new InvalidOperationException("This method does not work with online objects.");
            }

            uint newLocalIdent = GetNextFreeLocalIdentifier("Constant", offlinePlc);

            // The system-defined flag is cleared only for the assignment and always restored in
            // the finally block, even if setting the identifier throws, so the constant never
            // stays marked as user-defined.
            try
            {
                offlineConstant.IsSystemDefined = false;
                offlineConstant.LocalIdentifier = newLocalIdent;
            }
            finally
            {
                offlineConstant.IsSystemDefined = true;
            }
        }

        /// <summary>
        /// Returns one more than the highest identifier already recorded for the address range, but
        /// never less than 9. For example, a recorded maximum of 20 gives 21, a recorded maximum of
        /// 3 gives 9, and a range with no entry gives 9.
        /// </summary>
        private static uint GetNextFreeLocalIdentifier(string addressRange, ICoreObject offlineTarget)
        {
            uint newLocalIdent = 9;

            // The maximum is read from the controller target's per-range record, not by scanning
            // tags; the new value is only returned, so callers that assign it are relied on to
            // keep that record up to date.
            var used = offlineTarget.GetAttributeSet<IControllerTarget>().MaxUsedLidForRange;

            if ((used != null) && (used.Contains(addressRange)))
            {
                var val = used[addressRange];
                // A stored value that is not a uint is ignored, and the default of 9 is used
                // instead.
                if (val is uint)
                {
                    // If the stored maximum is uint.MaxValue, adding 1 wraps to 0 in the default
                    // unchecked context, and the floor of 9 is then returned.
                    var max = (uint)val + 1;
                    if (max > newLocalIdent)
                    {
                        newLocalIdent = max;
                    }
                }
            }

            return newLocalIdent;
        }

        /// <summary>
        /// Seeks a tag table with a specific name.</summary>
        /// <param name="tagTableName">The name of the tag table to be found.</param>
        /// <param name="target">Controller target.</param>
        /// <returns>The tag table or null if not found.</returns>
        public ICoreObject FindTagTable(string tagTableName, ICoreObject target)
        {
            if (tagTableName == null)
            {
                throw new ArgumentNullException(nameof(tagTableName));
            }

            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            // The controller's own tags folder is searched before any unit's, and the first match
            // wins, so a table in the controller folder hides a unit table with the same name.
            // Names are compared ignoring case.
            var tagsFolder = GetPlcTagsFolder(target);
            var tagTable = FindChildTagTable(tagTableName, tagsFolder);
            if (tagTable != null)
            {
                return tagTable;
            }
            else
            {
                var splUnitManager = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(target);
                if (splUnitManager != null)
                {
                    var codeUnits = splUnitManager.GetUnits(true);
                    foreach (var codeUnit in codeUnits)
                    {
                        tagsFolder = GetPlcTagsFolder(codeUnit.CoreObject);
                        tagTable = FindChildTagTable(tagTableName, tagsFolder);
                        if (tagTable != null)
                        {
                            return tagTable;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets all tags of the controller target corresponding to the passed object. This is an optimized
        /// cached version that is intended to be used for better performance when queried lots of times.</summary>
        /// <param name="scope">A unit or that unit's controller target or an HMI unit.</param>
        /// <returns>Returns the object instance used for querying the cached tags.</returns>
        public ITagCache GetAllTags(ICoreObject scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException(nameof(scope));
            }

            // Names are used as dictionary keys, so two tags or user constants with the same name
            // in different tables make Add throw. System constants are left out.
            var cachedTags = new Dictionary<string, IBLTag>();
            foreach (var tagTable in GetAllTagTables(scope))
            {
                foreach (var tag in GetTags(tagTable, true, true, false))
                {
                    cachedTags.Add(tag.Name, tag);
                }
            }

            return new TagCache(cachedTags);
        }

        /// <summary>
        /// Compares two tags, see IBLTag for a list of compared properties
        /// </summary>
        /// <param name="culturesToCompare">Performs comparison of the Comment for all matching cultures.
        ///     If null then exact matching of comment cultures is required.
        /// </param>
        public bool Equals(IBLTag left, IBLTag right, IEnumerable<CultureInfo> culturesToCompare)
        {
            if ((left == null) && (right == null))
            {
                return true;
            }

            if ((left == null) || (right == null))
            {
                return false;
            }

            if (ReferenceEquals(left, right))
            {
                return true;
            }

            // Tag names are compared with case, but data type, table name, target and constant
            // value are compared ignoring case.
            if (string.Compare(left.Name, right.Name, StringComparison.InvariantCulture) != 0)
            {
                return false;
            }

            if (string.Compare(left.DataTypeName, right.DataTypeName, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }

            // Tables are compared by name, which is taken from the table object or from the tag
            // info when the tag is not linked to a table; two tags without any table name count as
            // equal here.
            if (string.Compare(GetTagTableName(left), GetTagTableName(right), StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }

            if (string.Compare(left.Target, right.Target, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }

            // Only the target of the left tag is checked, and this check is case-sensitive; the
            // target comparison above, however, ignores case, so a different spelling of the
            // constant target is compared by address.
            if (left.Target == "SimaticConstantTagData")
            {
                if (string.Compare(left.Value, right.Value, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    return false;
                }
            }
            else
            {
                if (!IsAddressEqual(left, right))
                {
                    return false;
                }

                if (left.LocalIdentifierIsValid != right.LocalIdentifierIsValid)
                {
                    return false;
                }

                if (left.LocalIdentifier != right.LocalIdentifier)
                {
                    return false;
                }

                if (left.HmiStructureTypeRelevant != right.HmiStructureTypeRelevant)
                {
                    return false;
                }

                if (left.HmiVisible != right.HmiVisible)
                {
                    return false;
                }

                if (left.HmiReadOnly != right.HmiReadOnly)
                {
                    return false;
                }

                if (left.IsRetained != right.IsRetained)
                {
                    return false;
                }
            }

            var tag1Comment = left.CommentObject;
            var tag2Comment = right.CommentObject;
            List<CultureInfo> cultureInfoList;
            // With explicit cultures only those cultures are compared. Without them, both comments
            // must have exactly the same set of cultures, regardless of order.
            if (culturesToCompare != null)
            {
                cultureInfoList = new List<CultureInfo>(culturesToCompare);
            }
            else
            {
                cultureInfoList = new List<CultureInfo>(tag2Comment.GetAllCultures());

                var baseCultureInfoList = new List<CultureInfo>(tag1Comment.GetAllCultures());
                if (baseCultureInfoList.Count != cultureInfoList.Count)
                {
                    return false;
                }

                foreach (var cultureInfo in cultureInfoList)
                {
                    if (!baseCultureInfoList.Contains(cultureInfo))
                    {
                        return false;
                    }
                }
            }

            foreach (var culture in cultureInfoList)
            {
                string comment1 = tag1Comment[culture];
                string comment2 = tag2Comment[culture];

                // A null comment and an empty comment count as equal for a culture; any other
                // difference, including case, fails the comparison.
                if (string.IsNullOrEmpty(comment1) && string.IsNullOrEmpty(comment2))
                {
                    continue;
                }

                if (comment1 != comment2)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the given tag table as the default tag table of the controller target.</summary>
        /// <param name="tagTableToBeSetAsDefaultTable">The tag table that will be set as the new default tag table.</param>
        /// <exception cref="ArgumentNullException">An argument is null.</exception>
        /// <exception cref="InvalidOperationException">A tag table in a group folder may not be set as a default tag table.</exception>
        public void SetDefaultTagTable(ICoreObject tagTableToBeSetAsDefaultTable)
        {
            // A null table, or a table without a parent, makes this method return without doing
            // anything instead of throwing.
            var parentFolder = tagTableToBeSetAsDefaultTable?.GetParent();
            var target = parentFolder;
            if (target == null)
            {
                return;
            }

            // Tables in group folders, marked by a subtype ending in ".Subfolder", cannot become
            // the default; only a table directly in the tags folder can.
            if (target.IsTypeOf(FolderData.FullName)
                && target.GetAttributeSet<ICoreAttributes>().Subtype.EndsWith(".Subfolder"))
            {
                throw new InvalidOperationException("A tag table in a group folder may not be set as a default tag table.");
            }

            // If the parent holds no default table there is nothing to swap from, so the call does
            // nothing rather than creating a default.
            var defaultTagTable = GetDefaultTagTable(target);
            if (defaultTagTable == null)
            {
                return;
            }

            // Setting the current default again must do nothing, because the swap below would
            // clear the default subtype and undeletable flag of the table it is meant to keep.
            if (defaultTagTable.Id == tagTableToBeSetAsDefaultTable.Id)
            {
                return; // the table is the "default" table already. Doing a swap would deprive the current table from its "default" flags.
            }

            TransferDefaultTagTableAttributes(defaultTagTable, tagTableToBeSetAsDefaultTable);
            RelinkSystemConstants(defaultTagTable, tagTableToBeSetAsDefaultTable);
        }

        /// <summary>
        /// Returns a fingerprint container for the given tag table.
        /// </summary>
        /// <param name="tagTable">The tag table to get the container of.</param>
        /// <returns>The container or null if not found</returns>
        public IFingerprintContainer GetFingerprintContainer(ICoreObject tagTable)
        {
            if (tagTable == null)
            {
                return null;
            }

            var dlcManager = tagTable.GetWorkingContext().DlcManager;
            DiscoveryResult discoveryResult;

            var filter = new DlcLoadFilter();
            filter.InterfaceIds = new[] { typeof(IFingerprintContainerDiscoveryServiceFactory).FullName };
            // Single throws unless exactly one discovery factory is registered.
            discoveryResult = ((IFingerprintContainerDiscoveryServiceFactory)dlcManager.Load(filter).Single()).GetInstance()
                .DiscoverContainer(tagTable);

            return discoveryResult.Container;
        }

        private static void TransferDefaultTagTableAttributes(ICoreObject currentDefaultTable, ICoreObject tagTableToBeSetAsDefaultTable)
        {
            // Transfer "IsUndeletable" and "Subtype" "Default" to the new tag table
            string tmpSubtype = Guid.NewGuid().ToString(); // this is needed because if we would assign "Default" to the new tag table then subtype is not unique.
            var defaultTablesSubtypeAttributes = currentDefaultTable.GetAttributeSet<ICoreAttributes>();
            var newDefaultTablesSubtypeAttributes = tagTableToBeSetAsDefaultTable.GetAttributeSet<ICoreAttributes>();
            // A distinct temporary subtype goes on each table before the real values are assigned,
            // because setting "Default" while the old table still holds it would give two tables
            // the same subtype; the old table is moved off "Default" first, then the new one takes
            // it.
            defaultTablesSubtypeAttributes.Subtype = tmpSubtype;
            newDefaultTablesSubtypeAttributes.Subtype = Guid.NewGuid().ToString();

            // The undeletable flag moves with the default role, so the old default table can be
            // deleted once it stops being default and the new one cannot.
            defaultTablesSubtypeAttributes.IsUndeletable = false;
            newDefaultTablesSubtypeAttributes.IsUndeletable = true;
            // Final state: the old table ends with an empty subtype and the new one with
            // "Default"; the temporary value set above never remains on either.
            defaultTablesSubtypeAttributes.Subtype = string.Empty;
            newDefaultTablesSubtypeAttributes.Subtype = "Default";
        }

        /// <summary>
        /// Moves every system-defined constant from the old default table to the new one, so system
        /// constants always live in whichever table is currently default.
        /// </summary>
        private static void RelinkSystemConstants(ICoreObject currentDefaultTable, ICoreObject tagTableToBeSetAsDefaultTable)
        {
            IEnumerable<ICoreObject> systemConstants;

            using (ICoreObjectCollection content = currentDefaultTable.GetLinkedObjects(TagTableData.Content.Id))
            {
                // ToArray materialises the matches before the collection is disposed at the end of
                // the using block; a lazy query here would enumerate a disposed collection when
                // the links are changed below.
                systemConstants = content.Cast<ICoreObject>().Where(IsSystemConstantPredicate).ToArray();
            }

            // Move the SIMDs over to the new tag table.
            currentDefaultTable.RemoveLinks(TagTableData.Content.Id, systemConstants.ToArray());
            // Links are removed from the old table before they are added to the new one, so no
            // constant is linked into both tables at the same time.
            tagTableToBeSetAsDefaultTable.AddLinks(TagTableData.Content.Id, systemConstants.ToArray());
        }

        /// <summary>
        /// A constant counts as system-defined only when its type is exactly the constant type and
        /// its structure root says so; a missing structure root attribute set counts as not
        /// system-defined.
        /// </summary>
        private static bool IsSystemConstantPredicate(ICoreObject coreObject)
        {
            return coreObject.GetObjectType().Id == SimaticConstantTagData.TypeId
                   && (coreObject.GetAttributeSet<IStructureRoot>()?.IsSystemDefined ?? false);
        }

        private string GetTagTableName(IBLTag tag)
        {
            var tagTableName = tag.TagTable?.GetName();
            if (tagTableName == null)
            {
                if (tag is SplTagInfo splTag)
                {
                    tagTableName = splTag.TagTableName;
                }
            }

            return tagTableName;
        }

        private bool IsAddressEqual(IBLTag left, IBLTag right)
        {
            IAddressDescriptor leftAddress = left.LogicalAddressDescriptor;
            IAddressDescriptor rightAddress = right.LogicalAddressDescriptor;

            if ((leftAddress == null) && (rightAddress == null))
            {
                return true;
            }

            if ((leftAddress == null) || (rightAddress == null))
            {
                return false;
            }

            // both are valid
            if (leftAddress.CategoriesAndValues.Count != rightAddress.CategoriesAndValues.Count)
            {
                return false;
            }

            foreach (object key in leftAddress.CategoriesAndValues.Keys)
            {
                var leftValue = leftAddress.CategoriesAndValues[key];
                if (rightAddress.CategoriesAndValues.Contains(key))
                {
                    var rightValue = rightAddress.CategoriesAndValues[key];
                    // Equals is called on the left value, so a null left value would throw here.
                    if (leftValue.Equals(rightValue))
                    {
                        continue;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects tag tables from the folder and all of its subfolders, depth first, skipping
        /// items being deleted; a null folder adds nothing.
        /// </summary>
        private void AddChildTagTables(ICoreObject folder, ICollection<ICoreObject> tagTables)
        {
            if (folder == null)
            {
                return;
            }

            const GetLinkedObjectsFlags linkedObjFlags = GetLinkedObjectsFlags.GetFromReference | GetLinkedObjectsFlags.GetFromModifiedTarget | GetLinkedObjectsFlags.GetFromTargettedTarget;
            using (ICoreObjectCollection folderContent = folder.GetLinkedObjects(CoreObject.Children, linkedObjFlags))
            {
                foreach (ICoreObject folderContentObj in folderContent)
                {
                    if ((folderContentObj == null) || folderContentObj.IsDeleting || folderContentObj.IsDeleted)
                    {
                        continue;
                    }

                    if (IsTagTable(folderContentObj))
                    {
                        tagTables.Add(folderContentObj);
                    }
                    else if (folderContentObj.IsTypeOf(FolderData.FullName))
                    {
                        AddChildTagTables(folderContentObj, tagTables);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first table whose name matches ignoring case, in
        /// folder enumeration order; a null folder or no match returns null.
        /// </summary>
        private ICoreObject FindChildTagTable(string tagTableName, ICoreObject folder)
        {
            if (folder == null)
            {
                return null;
            }

            const GetLinkedObjectsFlags linkedObjFlags = GetLinkedObjectsFlags.GetFromReference | GetLinkedObjectsFlags.GetFromModifiedTarget | GetLinkedObjectsFlags.GetFromTargettedTarget;
            using (ICoreObjectCollection folderContent = folder.GetLinkedObjects(CoreObject.Children, linkedObjFlags))
            {
                foreach (ICoreObject folderContentObj in folderContent)
                {
                    if ((folderContentObj == null) || folderContentObj.IsDeleting || folderContentObj.IsDeleted)
                    {
                        continue;
                    }

                    if (IsTagTable(folderContentObj))
                    {
                        if (!string.Equals(folderContentObj.GetName(), tagTableName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }

                        return folderContentObj;
                    }
                    else if (folderContentObj.IsTypeOf(FolderData.FullName))
                    {
                        var tagTableRecursive = FindChildTagTable(tagTableName, folderContentObj);
                        if (tagTableRecursive != null)
                        {
                            return tagTableRecursive;
                        }
                    }
                }
            }

            return null;
        }

        private ICoreObject CreateOnlineTagTable(string name, ICoreObject parent, bool isDefaultTagTable)
        {
            // Online tables are created directly with no name service involved, so an empty name
            // is rejected here instead of being replaced by a generated one.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name must not be empty for an onlinetag table", nameof(name));
            }

            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes.Add("Name", name);
            // A default online table gets the same markers the swap in SetDefaultTagTable relies
            // on: subtype "Default" and the undeletable flag.
            if (isDefaultTagTable)
            {
                attributes.Add("Subtype", "Default");
                attributes.Add("IsUndeletable", true);
            }

            var attributeSet = new Dictionary<string, Dictionary<string, object>>();
            attributeSet.Add(typeof(ICoreAttributes).FullName, attributes);

            ICreateParams createParams = new CreateParams();
            createParams.Initializer = attributeSet;

            var controllerTarget = parent.GetTarget();
            var splUnitManager = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(controllerTarget);
            if (splUnitManager != null)
            {
                var containingSplUnit = splUnitManager.GetContainingUnit(parent);
                // Unit-related creation parameters use the unit that contains the parent, or the
                // controller target when the parent is not inside any unit.
                UnitUtilities.AddProgramUnitRelatedParams(createParams, containingSplUnit?.CoreObject ?? controllerTarget, UnitElementAccess.CurrentUnit);
            }

            // still need to create the typeinfo even if the current folder exists, because I need to obtain it from someone.
            // The folder does not have a link to this information
            var folderType = parent.Context.Meta.GetObjectType(OnlineEAMTZTagTableData.TypeId);

            return parent.Context.CreateInstance(folderType, parent, createParams);
        }

        private bool IsOnlineScenario(ICoreObject target)
        {
            // Card reader slots count as online even when they are not online objects.
            return target.IsOnlineObject() || target.IsTypeOf(CardReaderSlotData.FullName);
        }

        #region ITagService Members

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="parent">The parent of the newly created tag.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <param name="relation">The relation to the parent object.</param>
        /// <param name="dynamic">Determines whether or not the type casting of the collection items is done dynamically.</param>
        /// <returns>A collection of tags corresponding to <paramref name="tagType"/>, sub-types of this type or tag presentations of these types.</returns>
        public System.Collections.IList FindRootTags(ICoreObject parent, IObjectTypeInfo tagType, string relation, bool dynamic)
        {
            return m_TagService.FindRootTags(parent, tagType, relation, dynamic);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// Creates a tag of the given type inside the specified parent object.
        /// The method sets default values for each of the created tag's attributes
        /// (using the functionality provided by <see cref="Siemens.Automation.ObjectFrame.INewData.CreateObjectTypeSpecificData"/>)
        /// </summary>
        /// <param name="parent">The parent of the newly created tag.</param>
        /// <param name="tagType">The type of the tag to be created.</param>
        /// <returns>IBLTag instance providing a unified access to the tag's properties.
        /// May be subclassed via <see cref="AddCreationHandler"/>.</returns>
        public IBLTag CreateRootTag(ICoreObject parent, IObjectTypeInfo tagType)
        {
            return m_TagService.CreateRootTag(parent, tagType);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// Creates a tag of the given type inside the specified parent object.
        /// The method uses <paramref name="initializer"/> to set values for the created tag's attributes.
        /// </summary>
        /// <param name="parent">The parent of the newly created tag.</param>
        /// <param name="tagType">The type of the tag to be created.</param>
        /// <param name="initializer">Dictionary used by CreateInstance(IObjectTypeInfo type, ICoreObject parent, IDictionary initializer)
        /// to set values for the created tag's attributes.</param>
        /// <returns>IBLTag instance providing a unified access to the tag's properties.
        /// May be subclassed via <see cref="AddCreationHandler"/>.</returns>
        public IBLTag CreateRootTag(ICoreObject parent, IObjectTypeInfo tagType, IDictionary<string, object> initializer)
        {
            return m_TagService.CreateRootTag(parent, tagType, initializer);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="parent">Controller target object.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <param name="name">Active name of object to be established in project tree.</param>
        /// <param name="makeUnique">Decide if unique name creation shall be active or not.</param>
        /// <returns>A new created instance of the requested tag(s).</returns>
        public ICoreObject CreateTagsTRef(ICoreObject parent, IObjectTypeInfo tagType, string name, bool makeUnique)
        {
            return m_TagService.CreateTagsTRef(parent, tagType, name, makeUnique);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="parent">The parent of tags to search.</param>
        /// <returns>A collection of all tags.</returns>
        public System.Collections.IList FindControllerTargetTags(ICoreObject parent)
        {
            return m_TagService.FindControllerTargetTags(parent);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="parent">The parent of tags to search.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <returns>A collection of all tags of the given type.</returns>
        public System.Collections.IList FindControllerTargetTags(ICoreObject parent, IObjectTypeInfo tagType)
        {
            return m_TagService.FindControllerTargetTags(parent, tagType);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="parent">The parent of tags to search.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <param name="dynamic">Determines whether or not the type casting of the collection items is done dynamically.</param>
        /// <returns>A collection of all tags corresponding to<paramref name="tagType"/>, sub-types of this type or tag presentations of these types.</returns>
        public System.Collections.IList FindControllerTargetTags(ICoreObject parent, IObjectTypeInfo tagType, bool dynamic)
        {
            return m_TagService.FindControllerTargetTags(parent, tagType, dynamic);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag to search.</param>
        /// <param name="parent">The parent of tags to search.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <param name="relation">The relation to the parent object.</param>
        /// <param name="dynamic">Determines whether or not the type casting of the collection items is done dynamically.</param>
        /// <param name="ignoreCase">Determines wheter or not the search is ignoring the case.</param>
        /// <returns>A collection of tags with <paramref name="tagName"/> and type <paramref name="tagType"/>, a sub-type of this type or <paramref name="tagType"/> is a tag presentation type.</returns>
        public System.Collections.IList FindRootTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, string relation, bool dynamic, bool ignoreCase)
        {
            return m_TagService.FindRootTagsByName(tagName, parent, tagType, relation, dynamic, ignoreCase);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag.</param>
        /// <param name="parent">The parent of the tag to search.</param>
        /// <param name="relation">The relation to the parent object.</param>
        /// <param name="ignoreCase">Determines wheter or not the search is ignoring the case.</param>
        /// <returns>The tag object with the given symbolic name and type or null if no object could be found.</returns>
        public IBLTag FindRootTagByName(string tagName, ICoreObject parent, string relation, bool ignoreCase)
        {
            return m_TagService.FindRootTagByName(tagName, parent, relation, ignoreCase);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag.</param>
        /// <param name="parent">The parent of the tag to search.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <param name="relation">The relation to the parent object.</param>
        /// <param name="ignoreCase">Determines wheter or not the search is ignoring the case.</param>
        /// <returns>The tag object with the given symbolic name and type or null if no object could be found.</returns>
        public IBLTag FindRootTagByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, string relation, bool ignoreCase)
        {
            return m_TagService.FindRootTagByName(tagName, parent, tagType, relation, ignoreCase);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag to search.</param>
        /// <param name="parent">The parent of tags to search.</param>
        /// <returns>A collection of tags with <paramref name="tagName"/>.</returns>
        public System.Collections.IList FindControllerTargetTagsByName(string tagName, ICoreObject parent)
        {
            return m_TagService.FindControllerTargetTagsByName(tagName, parent);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag to search.</param>
        /// <param name="parent">The parent of tags to search.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <returns>A collection of tags with <paramref name="tagName"/> and type <paramref name="tagType"/>, a sub-type of this type or <paramref name="tagType"/> is a tag presentation type.</returns>
        public System.Collections.IList FindControllerTargetTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType)
        {
            return m_TagService.FindControllerTargetTagsByName(tagName, parent, tagType);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag to search.</param>
        /// <param name="parent">The parent of tags to search.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <param name="dynamic">Determines whether or not the type casting of the collection items is done dynamically.</param>
        /// <param name="ignoreCase">Determines wheter or not the search is ignoring the case.</param>
        /// <returns>A collection of tags with <paramref name="tagName"/> and type <paramref name="tagType"/>, a sub-type of this type or <paramref name="tagType"/> is a tag presentation type.</returns>
        public System.Collections.IList FindControllerTargetTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, bool dynamic, bool ignoreCase)
        {
            return m_TagService.FindControllerTargetTagsByName(tagName, parent, tagType, dynamic, ignoreCase);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag to search.</param>
        /// <param name="parent">The parent of tags to search.</param>
        /// <returns>The tag object with the given symbolic name, contained by the controlller target object or null if no object could be found.</returns>
        public IBLTag FindControllerTargetTagByName(string tagName, ICoreObject parent)
        {
            return m_TagService.FindControllerTargetTagByName(tagName, parent);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="tagName">The symbolic name of the tag to search.</param>
        /// <param name="parent">The parent of tags to search.</param>
        /// <param name="tagType">The object type which the tag(s) should have.</param>
        /// <param name="ignoreCase">Determines wheter or not the search is ignoring the case.</param>
        /// <returns>The tag object with the given symbolic name, contained by the controlller target object and type or null if no object could be found.</returns>
        public IBLTag FindControllerTargetTagByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, bool ignoreCase)
        {
            return m_TagService.FindControllerTargetTagByName(tagName, parent, tagType, ignoreCase);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        /// <param name="controllerTarget">The controller target object containing the tags to search.</param>
        /// <param name="addressRange">The tags' common address range.</param>
        /// <param name="dynamic">Determines whether or not the type casting of the collection items is done dynamically.</param>
        /// <returns>A collection of all tags pointing to the given address range.</returns>
        public System.Collections.IList FindEamtzTagsByAddressRange(ICoreObject controllerTarget, SimaticAddressRange addressRange, bool dynamic)
        {
            return m_TagService.FindEamtzTagsByAddressRange(controllerTarget, addressRange, dynamic);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// Sets the reference to the <see cref="Siemens.Automation.DomainServices.IBLTag"/>. Creates a new one if the relation does not exist.
        /// <param name="refTag">The reference object.</param>
        /// <param name="provideControllerTag">An acion that provides the controller object.</param>
        /// </summary>
        public void SetReferenceTagsRef(ICoreObject refTag, Func<ICoreObject> provideControllerTag)
        {
            m_TagService.SetReferenceTagsRef(refTag, provideControllerTag);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// Gets the reference to the <see cref="Siemens.Automation.DomainServices.IBLTag"/>. Creates a new one if the relation does not exist.
        /// <param name="refTag">The reference object.</param>
        /// <returns>The tables reference.</returns>
        /// </summary>
        public IBLTag GetReferenceTagsRef(ICoreObject refTag)
        {
            return m_TagService.GetReferenceTagsRef(refTag);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// Checks, whether the given object is a tag presentation and returns the instance of the core tag, if found, otherwise null.
        /// </summary>
        /// <param name="refTag">The reference tag object.</param>
        /// <returns>The associated <see cref="Siemens.Automation.DomainServices.IBLTag"/></returns>
        public IBLTag GetRelatedCoreTag(ICoreObject refTag)
        {
            return m_TagService.GetRelatedCoreTag(refTag);
        }

        public IDomainGridObjectCollection CreateCollection(ICoreObjectCollection baseCollection)
        {
            return m_TagService.CreateCollection(baseCollection);
        }

        public IBrowsingFilter CreateTagSimpleFilter(string scope, string target, IObjectTypeInfo item, string attributeId, object attrValue, TagFilterSimpleOperator op, bool ignoreCase)
        {
            return m_TagService.CreateTagSimpleFilter(scope, target, item, attributeId, attrValue, op, ignoreCase);
        }

        /// <summary>
        /// Suspends collection events on all DomainGridObjectCollections.
        /// You might think that this is weird since it is so unspecific, but too many places call this without being sure if a grid collection even exists.
        /// Unfortunately the grid collections are not global singletons, so there is no way to find them without calling this.
        /// </summary>
        public void SuspendCollectionEvents()
        {
            m_TagService.SuspendCollectionEvents();
        }

        /// <summary>
        /// Resumes collection events on all DomainGridObjectCollections.
        /// I refer to the documentation of SuspendCollectionEvents for why this is done.
        /// </summary>
        public void ResumeCollectionEvents()
        {
            m_TagService.ResumeCollectionEvents();
        }

        /// <summary>
        /// Gets the retain memory size.</summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="addressRange">The address range.</param>
        /// <returns>The retain memory size in bytes.</returns>
        public int GetRetainMemorySize(ICoreObject controllerTarget, SimaticAddressRange addressRange)
        {
            return m_TagService.GetRetainMemorySize(controllerTarget, addressRange);
        }

        /// <summary>
        /// The retain memory size of the address range under its current name.
        /// </summary>
        public int GetRetainMemorySize(ICoreObject controllerTarget, WelratorAddressRange addressRange)
        {
            return m_TagService.GetRetainMemorySize(controllerTarget, addressRange);
        }

        /// <summary>
        /// Sets the retain memory size.</summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="addressRange">The address range.</param>
        /// <param name="value">The retain memory size in bytes.</param>
        public void SetRetainMemorySize(ICoreObject controllerTarget, SimaticAddressRange addressRange, int value)
        {
            m_TagService.SetRetainMemorySize(controllerTarget, addressRange, value);
        }

        /// <summary>
        /// Gets the modification date of changes used to determine load-relevance, e.g. EAMTZ and it's content (DataType, comment) is ignored for this
        /// for symbolic tags, i.e. this changes if e.g. symbolic names are changed or tags are added/removed
        /// </summary>
        public DateTime GetLoadRelevantModifiedTime(ICoreObject controllerTarget, SimaticAddressRange addressRange)
        {
            // Online targets have no load-relevant time, so MinValue is returned for them instead
            // of asking the underlying service.
            if (IsOnlineScenario(controllerTarget.GetTarget()))
            {
                return DateTime.MinValue;
            }

            return m_TagService.GetLoadRelevantModifiedTime(controllerTarget, addressRange);
        }

        /// <summary>
        /// Sets the modification date of changes used to determine load-relevance, e.g. EAMTZ and it's content (DataType, comment) is ignored for this
        /// for symbolic tags, i.e. this changes if e.g. symbolic names are changed or tags are added/removed
        /// </summary>
        public void SetLoadRelevantModifiedTime(ICoreObject controllerTarget, SimaticAddressRange addressRange, DateTime value)
        {
            m_TagService.SetLoadRelevantModifiedTime(controllerTarget, addressRange, value);
        }

        /// <summary>
        /// Gets the modification date of changes used to determine load-relevance, e.g. SimaticConstantTagData and it's content (DataType, comment) is ignored for this
        /// for symbolic tags, i.e. this changes if e.g. symbolic names are changed or tags are added/removed
        /// </summary>
        public DateTime GetLoadRelevantModifiedTimeForConstants(ICoreObject controllerTarget)
        {
            return m_TagService.GetLoadRelevantModifiedTimeForConstants(controllerTarget);
        }

        /// <summary>
        /// Sets the modification date of changes used to determine load-relevance, e.g. SimaticConstantTagData and it's content (DataType, comment) is ignored for this
        /// for symbolic tags, i.e. this changes if e.g. symbolic names are changed or tags are added/removed
        /// </summary>
        public void SetLoadRelevantModifiedTimeForConstants(ICoreObject controllerTarget, DateTime value)
        {
            m_TagService.SetLoadRelevantModifiedTimeForConstants(controllerTarget, value);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        public ICoreObjectCollection GetDefaultTagTables(ICoreObject parent, IObjectTypeInfo typeFilter, bool createIfNotFound)
        {
            return m_TagService.GetDefaultTagTables(parent, typeFilter, createIfNotFound);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        public bool IsDefaultTagTable(ICoreObject tagTable)
        {
            // Online tables are checked here by their subtype, compared exactly with "Default";
            // all other tables are checked by the underlying service.
            if (tagTable.IsTypeOf(OnlineBaseEAMTZTagTableData.FullName))
            {
                ICoreAttributes subTypeAttrSet = tagTable.GetAttributeSet<ICoreAttributes>();
                return string.Compare(subTypeAttrSet?.Subtype, "Default", StringComparison.InvariantCulture) == 0;
            }

            return m_TagService.IsDefaultTagTable(tagTable);
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        public bool IsMasterDefaultTagTable(ICoreObject tagTable)
        {
            if (!IsDefaultTagTable(tagTable))
            {
                return false;
            }

            // Without a code element for the table, every default table counts as the master
            // default.
            var splCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(tagTable);

            // If it's not a SIMATIC code element we lack information to determine the
            // property and thus assume this is a default tag table
            return splCodeElement == null || splCodeElement.Unit.IsDefaultUnit;
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// </summary>
        public bool IsReadOnly(ICoreObject tagTable)
        {
            if (tagTable == null)
            {
                throw new ArgumentNullException(nameof(tagTable));
            }

            if (!IsTagTable(tagTable))
            {
                throw new ArgumentException("Object is not a tag table.", nameof(tagTable));
            }

            // A table also counts as read-only while it is transient.
            if (tagTable.IsReadOnly)
            {
                return true;
            }

            if (tagTable.IsTransient)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Implementing the corresponding ITagService method.
        /// Copies the tag tables and user content from source folder to target folder.
        /// </summary>
        public void CopyTagTablesAndUserContent(ICoreObject tagSystemFolder, ICoreObject target)
        {
            m_TagService.CopyTagTablesAndUserContent(tagSystemFolder, target);
        }

        #endregion ITagService Members
    }
}
