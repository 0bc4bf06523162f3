/*
 * Describes one node of the workbench tree: its ids, level, texts, icons and an "enhanced" HMI
 * type string from which most of its properties are derived. Static helpers build that string by
 * appending a folder or icon suffix to a folder's SourceHmiType and, for every folder except
 * structural ones, a "(SubId)" tail. RemoveSubId, the SourceHmiType property and the folder and
 * icon predicates take such strings apart again. The level separates folder nodes (0 to 1000000)
 * from instance nodes (above 1000000), and together with the type string it decides Deletable,
 * Copyable and Cutable. Renamable is fixed when the item is built, and SimotionFlags folds all of
 * these into one flag word.
 */
using System;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    public class TreeItem
    {
        #region public constants

        // SimatticManager concept levels:
        //  the range of this levels is mapped from 0 to 1000000
        private const int FirstTreeNodeLevel = 0;
        /// <summary>
        /// Levels from FirstTreeNodeLevel through LastTreeNodeLevel, inclusive, count as folders
        /// (IsUtahFolder); any level above LastTreeNodeLevel counts as an instance
        /// (IsUtahInstance).
        /// </summary>
        private const int LastTreeNodeLevel = 1000000;
        /// <summary>
        /// 1000100 is above LastTreeNodeLevel, so an item at InstanceLevel is an instance, not a
        /// folder.
        /// </summary>
        public const int InstanceLevel = 1000100;  // between StructuralFolder and HMIscreen

        /// <summary>
        /// This level and SimotionProjectLevel are negative, so an item at either one is neither a
        /// folder nor an instance by level.
        /// </summary>
        public const int InsertIconLevel = -100;

        public const int SimotionProjectLevel = -1000;
        /// <summary>
        /// 0 equals FirstTreeNodeLevel, so an item at HmiProjectLevel counts as a folder by level.
        /// </summary>
        public const int HmiProjectLevel = 0;
        /// <summary>
        /// These folder suffixes follow the source type text, e.g. "A.B.Folder.System(3)". The
        /// folder predicates test them with EndsWith after the SubId tail is removed.
        /// </summary>
        public const string FolderSystem = ".Folder.System";
        public const string FolderStructural = ".Folder.Structural";
        public const string FolderTechnological = ".Folder.Technological";
        public const string FolderInstanceSystem = ".Folder.InstanceSystem";
        public const string InsertInstanceIcon = ".InsertInstanceIcon";
        public const string InsertFolderIcon = ".InsertFolderIcon";
        public const string InsertHmiScreensIcon = ".InsertHmiScreensIcon";
        /// <summary>
        /// GetEnhancedOpenEditorIconType appends this exact value and IsOpenEditorIcon tests for
        /// it, so the two stay matched only while both use this constant.
        /// </summary>
        public const string OpenEditorIcon = ".OpenEdiorIcon";

        /// <summary>
        /// This is a full type string, not a suffix; SourceHmiType returns it unchanged when the
        /// enhanced type ends with it.
        /// </summary>
        public const string InsertHmiProjectIcon = "SimotionProject.InsertHmiProjectIcon";
        public const string SimotionProject = "SimotionProject";
        public const string HmiProject = "HmiProject";

        /// <summary>
        /// The state flags of a node as the workbench tree takes them (lStateFlags of the item
        /// data). New items are written unmarked.
        /// </summary>
        public enum ItemNodeState
        {
            /// <summary>No state mark on the node.</summary>
            IsNotMarked = 0,
        }
        #endregion

        /// <summary>
        /// SimotionFlags starts from DefaultTreeItemFlags and ORs in the others; each item gets
        /// either the rename flag or the prevent-rename flag, never both.
        /// </summary>
        private const uint DefaultTreeItemFlags = 0x00100011;
        private const uint RenameTreeItemFlag = 0x00010000;
        private const uint PreventRenameTreeItemFlag = 0x00008000;
        private const uint CopyTreeItemFlag = 0x00000100;
        private const uint DeleteTreeItemFlag = 0x00000200;

        /// <summary>
        /// Example: a System folder with SourceHmiType "A.B" and SubId 3 gives
        /// "A.B.Folder.System(3)", and a Structural folder gives "A.B.Folder.Structural". A folder
        /// type not named here gets no suffix but still gets the "(SubId)" tail, and a null
        /// SourceHmiType gives "".
        /// </summary>
        public static string GetEnhancedFolderType(IHmiFolder folder)
        {
            if (folder.SourceHmiType == null)
            {
                return "";
            }
            string enhancedHmiType = folder.SourceHmiType.ToString();

            if (folder.FolderType == FolderTypes.System)
            {
                enhancedHmiType += TreeItem.FolderSystem;
            }
            else if (folder.FolderType == FolderTypes.Structural)
            {
                enhancedHmiType += TreeItem.FolderStructural;
            }
            else if (folder.FolderType == FolderTypes.InstancedSystem)
            {
                enhancedHmiType += TreeItem.FolderInstanceSystem;
            }
            else if (folder.FolderType == FolderTypes.Technological)
            {
                enhancedHmiType += TreeItem.FolderTechnological;
            }

            // Structural folders carry no SubId, while the other folder kinds of the same source
            // type are told apart by it.
            if (folder.FolderType != FolderTypes.Structural)
            {
                enhancedHmiType += "(" + folder.SubId.ToString() + ")";
            }

            return enhancedHmiType;
        }

        /// <summary>
        /// Returns "" unless the folder is a System folder. Example: "A.B.Folder.System(3)" becomes
        /// "A.B.Folder.Structural(3)" and then "A.B.Folder.Structural", the same string
        /// GetEnhancedFolderType builds for a Structural folder of that type.
        /// </summary>
        public static string GetEnhancedStructuralFolderType(IHmiFolder systemFolder)
        {
            if (systemFolder.SourceHmiType == null ||
                systemFolder.FolderType != FolderTypes.System)
            {
                return "";
            }
            string enhancedHmiType = TreeItem.GetEnhancedFolderType(systemFolder);
            enhancedHmiType = enhancedHmiType.Replace(TreeItem.FolderSystem, TreeItem.FolderStructural);

            enhancedHmiType = TreeItem.RemoveSubId(enhancedHmiType);

            return enhancedHmiType;
        }

        /// <summary>
        /// Cuts at the first '(', e.g. "A.B.Folder.System(3)" becomes "A.B.Folder.System". A string
        /// with no '(', or with '(' only at index 0, is returned unchanged; a '(' inside the source
        /// type itself would also cut there.
        /// </summary>
        public static string RemoveSubId(string enhancedHmiType)
        {
            string hQType = enhancedHmiType;
            int subItempos = hQType.IndexOf('(');
            if (subItempos > 0)
            {
                hQType = hQType.Substring(0, subItempos);
            }
            return hQType;
        }

        /// <summary>
        /// The icon helpers append their suffix straight to SourceHmiType.ToString() with no SubId
        /// tail, e.g. "A.B" becomes "A.B.InsertInstanceIcon"; the Is...Item predicates therefore
        /// test the raw string.
        /// </summary>
        public static string GetEnhancedInsertInstanceIconType(IHmiFolder folder)
        {
            string enhancedHmiType = folder.SourceHmiType.ToString();
            enhancedHmiType += TreeItem.InsertInstanceIcon;
            return enhancedHmiType;
        }

        public static string GetEnhancedInsertFolderIconType(IHmiFolder folder)
        {
            string enhancedHmiType = folder.SourceHmiType.ToString();
            enhancedHmiType += TreeItem.InsertFolderIcon;
            return enhancedHmiType;
        }

        public static string GetEnhancedInsertHmiScreensIconType(IHmiFolder folder)
        {
            string enhancedHmiType = folder.SourceHmiType.ToString();
            enhancedHmiType += TreeItem.InsertHmiScreensIcon;
            return enhancedHmiType;
        }

        /// <summary>
        /// SourceHmiType does not strip the open-editor suffix, and IsSimotionInsertIcon does not
        /// count it, so an open-editor item stays copyable.
        /// </summary>
        public static string GetEnhancedOpenEditorIconType(IHmiFolder folder)
        {
            string enhancedHmiType = folder.SourceHmiType.ToString();
            enhancedHmiType += TreeItem.OpenEditorIcon;
            return enhancedHmiType;
        }


        public static bool CheckTreeNodeLevel(int level)
        {
            return true;
        }

        private bool renameable = true;

        /// <summary>
        /// An empty internationlText falls back to text; a null argument is not equal to
        /// string.Empty and is stored as null.
        /// </summary>
        public TreeItem(
            Guid projectID,
            Guid objectGUID,
            Guid TypeGUID,
            int level,
            Guid parent,
            string text,
            string internationlText,
            string enhancedHmiType,
            Icon folderClosed,
            Icon folderOpen,
            IPropertyAccess access,
            FolderEditorTypes editorType)
        {
            this.projectID = projectID;
            this.objectID = objectGUID;
            this.typeID = TypeGUID;
            this.level = level;
            this.text = text;
            if (internationlText != string.Empty)
            {
                this.internationalText = internationlText;
            }
            else
            {
                this.internationalText = this.text;
            }
            this.hmiObjectId = Guid.Empty;
            this.enhancedHmiType = enhancedHmiType;
            this.parentID = parent;
            this.folderClosed = folderClosed;
            this.folderOpen = folderOpen;
            this.expanded = false;

            // check if the TreeItem is Renamable
            if (access != null)
            {
                // level and enhancedHmiType are assigned above, and this branch needs them because
                // IsUtahInstance, StructuralFolder and IsDeviceFolder are derived from them. When
                // an IPropertyAccess is given, renaming follows whether its "Name" property is
                // read-only.
                this.renameable = !access.IsReadonly("Name");
            }
            else if (this.IsUtahInstance ||
                    (this.IsUtahFolder && this.StructuralFolder || this.IsDeviceFolder))
            {
                renameable = true;
            }
            else
            {
                renameable = false;
            }

            // A device folder created while TreeHandler.IsInsertingHmiProject is set starts out
            // with ExpandedOnce true.
            if (IsDeviceFolder && TreeHandler.IsInsertingHmiProject)
            {
                this.expandedOnce = true;
            }

            this.editorType = editorType;
        }

        #region info-methods without public set (ever!)

        public Guid ProjectID
        {
            get { return projectID; }
        }

        public Guid ObjectID
        {
            get { return objectID; }
        }
        public Guid TypeID
        {
            get { return typeID; }
        }

        /// <summary>
        /// Unlike the other ids, ParentID and HmiObjectId can be changed after construction;
        /// CheckIsDescendant reads ParentID.
        /// </summary>
        public Guid ParentID
        {
            get { return parentID; }
            set { this.parentID = value; }
        }

        public Guid HmiObjectId
        {
            get { return hmiObjectId; }
            set { hmiObjectId = value; }
        }

        public int Level
        {
            get { return level; }
        }

        public string EnhancedHmiType
        {
            get { return enhancedHmiType; }
        }

        /// <summary>
        /// The default is the enhanced type without its SubId tail. A suffix is cut away only when
        /// the full string ends with it, so "A.B.Folder.Structural" gives "A.B", while
        /// "A.B.Folder.System(3)" ends with ")", matches none of the branches and gives
        /// "A.B.Folder.System". IsDeviceFolder depends on this result.
        /// </summary>
        public string SourceHmiType
        {
            get
            {
                string sourceHmiType = this.EnhancedHmiTypeWithoutSubId;
                if (enhancedHmiType.EndsWith(FolderSystem))
                {
                    // IndexOf finds the first occurrence, so if the suffix text also appeared
                    // earlier in the string, the cut would happen there.
                    int endPos = enhancedHmiType.IndexOf(FolderSystem, 0, enhancedHmiType.Length);
                    sourceHmiType = enhancedHmiType.Substring(0, endPos);
                }
                else if (enhancedHmiType.EndsWith(FolderStructural))
                {
                    int endPos = enhancedHmiType.IndexOf(FolderStructural, 0, enhancedHmiType.Length);
                    sourceHmiType = enhancedHmiType.Substring(0, endPos);
                }
                else if (enhancedHmiType.EndsWith(FolderTechnological))
                {
                    int endPos = enhancedHmiType.IndexOf(FolderTechnological, 0, enhancedHmiType.Length);
                    sourceHmiType = enhancedHmiType.Substring(0, endPos);
                }
                else if (enhancedHmiType.EndsWith(FolderInstanceSystem))
                {
                    int endPos = enhancedHmiType.IndexOf(FolderInstanceSystem, 0, enhancedHmiType.Length);
                    sourceHmiType = enhancedHmiType.Substring(0, endPos);
                }
                else if (enhancedHmiType.EndsWith(InsertInstanceIcon))
                {
                    int endPos = enhancedHmiType.IndexOf(InsertInstanceIcon, 0, enhancedHmiType.Length);
                    sourceHmiType = enhancedHmiType.Substring(0, endPos);
                }
                else if (enhancedHmiType.EndsWith(InsertFolderIcon))
                {
                    int endPos = enhancedHmiType.IndexOf(InsertFolderIcon, 0, enhancedHmiType.Length);
                    sourceHmiType = enhancedHmiType.Substring(0, endPos);
                }
                else if (enhancedHmiType.EndsWith(InsertHmiScreensIcon))
                {
                    int endPos = enhancedHmiType.IndexOf(InsertHmiScreensIcon, 0, enhancedHmiType.Length);
                    sourceHmiType = enhancedHmiType.Substring(0, endPos);
                }
                else if (enhancedHmiType.EndsWith(InsertHmiProjectIcon))
                {
                    return TreeItem.InsertHmiProjectIcon;
                }
                return sourceHmiType;
            }
        }

        /// <summary>
        /// Example: an item that can be renamed and copied but not deleted gives 0x00100011 |
        /// 0x00010000 | 0x00000100 = 0x00110111.
        /// </summary>
        public uint SimotionFlags
        {
            get
            {
                uint myFlags = DefaultTreeItemFlags;
                if (this.Renamable)
                {
                    myFlags |= RenameTreeItemFlag;
                }
                else
                {
                    myFlags |= PreventRenameTreeItemFlag;
                }
                if (this.Copyable)
                {
                    myFlags |= CopyTreeItemFlag;
                }
                if (this.Deletable)
                {
                    myFlags |= DeleteTreeItemFlag;
                }

                return myFlags;
            }
        }

        /// <summary>
        /// The folder predicates test after RemoveSubId, so a "(n)" tail does not hide the folder
        /// suffix.
        /// </summary>
        public bool SystemFolder
        {
            get
            {
                string anEnhancedHmiTypeWithoutSubId = this.EnhancedHmiTypeWithoutSubId;
                return anEnhancedHmiTypeWithoutSubId.EndsWith(FolderSystem);
            }
        }

        public bool StructuralFolder
        {
            get
            {
                string anEnhancedHmiTypeWithoutSubId = this.EnhancedHmiTypeWithoutSubId;
                return anEnhancedHmiTypeWithoutSubId.EndsWith(FolderStructural);
            }
        }

        public bool TechnologicalFolder
        {
            get
            {
                string anEnhancedHmiTypeWithoutSubId = this.EnhancedHmiTypeWithoutSubId;
                return anEnhancedHmiTypeWithoutSubId.EndsWith(FolderTechnological);
            }
        }

        public bool InstanceSystemFolder
        {
            get
            {
                string anEnhancedHmiTypeWithoutSubId = this.EnhancedHmiTypeWithoutSubId;
                return anEnhancedHmiTypeWithoutSubId.EndsWith(FolderInstanceSystem);
            }
        }

        private string EnhancedHmiTypeWithoutSubId
        {
            get
            {
                string anEnhancedHmiTypeWithoutSubId = RemoveSubId(this.enhancedHmiType);
                return anEnhancedHmiTypeWithoutSubId;
            }
        }

        public Icon FolderClosed
        {
            get { return folderClosed; }
        }

        public Icon FolderOpen
        {
            get { return folderOpen; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string InternationalText
        {
            get { return internationalText; }
            set { internationalText = value; }
        }

        /// <summary>
        /// Both bounds are inclusive, so levels 0 and 1000000 both count as folders.
        /// </summary>
        public bool IsUtahFolder
        {
            get
            {
                if (this.level >= FirstTreeNodeLevel &&
                    this.level <= LastTreeNodeLevel)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsInsertFolderItem
        {
            get
            {
                return this.enhancedHmiType.EndsWith(InsertFolderIcon);
            }
        }

        public bool IsInsertInstanceItem
        {
            get
            {
                return this.enhancedHmiType.EndsWith(InsertInstanceIcon);
            }
        }

        public bool IsInsertHmiScreensItem
        {
            get
            {
                return this.enhancedHmiType.EndsWith(InsertHmiScreensIcon);
            }
        }

        /// <summary>
        /// Only the three insert suffixes count here; open-editor items and InsertHmiProjectIcon do
        /// not.
        /// </summary>
        public bool IsSimotionInsertIcon
        {
            get
            {
                return enhancedHmiType.EndsWith(InsertInstanceIcon) ||
                    enhancedHmiType.EndsWith(InsertFolderIcon) ||
                    enhancedHmiType.EndsWith(InsertHmiScreensIcon);
            }
        }

        public bool IsOpenEditorIcon
        {
            get
            {
                return this.enhancedHmiType.EndsWith(OpenEditorIcon);
            }
        }

        /// <summary>
        /// Strictly greater than LastTreeNodeLevel, so the folder range and the instance range
        /// never overlap.
        /// </summary>
        public bool IsUtahInstance
        {
            get
            {
                if (level > LastTreeNodeLevel)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Instance-system folders carry a SubId, so SourceHmiType keeps their suffix, which gives
        /// the string compared here.
        /// </summary>
        public bool IsDeviceFolder
        {
            get
            {
                return (SourceHmiType == "Siemens.Welrator.Hmi.Utah.Device.HmiDevice.Folder.InstanceSystem");
            }
        }

        /// <summary>
        /// Decided by TypeID alone, compared with TreeHandler.CLSID_TYPE_HmiPROJECT.
        /// </summary>
        public bool IsProjectFolder
        {
            get
            {
                return (TypeID == TreeHandler.CLSID_TYPE_HmiPROJECT);
            }
        }

        /// <summary>
        /// Project folders, device folders and instances can always be deleted. Among folders by
        /// level, only structural ones can be deleted, and every other item cannot.
        /// </summary>
        public bool Deletable
        {
            get
            {
                if (IsProjectFolder ||
                    IsDeviceFolder ||
                    IsUtahInstance)
                {
                    return true;
                }
                if (IsUtahFolder)
                {
                    if (StructuralFolder)
                    {
                        return true;
                    } // changes in System and Technological Folders not transparent in Simotion Project
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Fixed in the constructor; there is no setter.
        /// </summary>
        public bool Renamable
        {
            get
            {
                return renameable;
            }
        }

        /// <summary>
        /// Copyable is false only for the three insert icons that IsSimotionInsertIcon recognises.
        /// </summary>
        public bool Copyable
        {
            get
            {
                if (this.IsSimotionInsertIcon)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// An item can be cut only when it can be both copied and deleted.
        /// </summary>
        public bool Cutable
        {
            get
            {
                if (this.Copyable && this.Deletable)
                {
                    return true;
                }
                return false;
            }
        }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; }
        }

        public bool ExpandedOnce
        {
            get { return expandedOnce; }
            set { expandedOnce = value; }
        }

        /// <summary>
        /// The constructor does not set this, so it is null until it is assigned.
        /// </summary>
        public string[] ChildhmiTypes
        {
            get { return childHmiTypes; }
            set { childHmiTypes = value; }
        }

        public FolderEditorTypes EditorType
        {
            get { return editorType; }
        }

        #endregion // readonly acces

        #region changes (set by this class)

        /// <summary>
        /// Checks only the direct parent: it returns true when ParentID equals any entry, scanning
        /// from the end of the array. An empty array gives false, and the array is not modified.
        /// </summary>
        public bool CheckIsDescendant(ref Guid[] someGuids)
        {
            for (int i = someGuids.Length - 1; i >= 0; --i)
            {
                if (this.ParentID == someGuids[i])
                {
                    return true;
                }
            }
            return false;
        }

        #endregion // changes access

        #region member variables (changeable as properties)

        private Guid projectID;
        private Guid objectID;
        private Guid typeID;
        private Guid parentID;
        private Guid hmiObjectId;
        private string text;
        private string internationalText;
        private string enhancedHmiType;
        private int level;
        private Icon folderClosed;
        private Icon folderOpen;
        private FolderEditorTypes editorType;

        private bool expanded;
        private bool expandedOnce;

        private string[] childHmiTypes;

        #endregion // member variables (changeable as properties)
    }
}
