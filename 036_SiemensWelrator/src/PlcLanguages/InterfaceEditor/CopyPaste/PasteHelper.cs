/*
 * Pastes clipboard content as members into a block interface grid. The command-level entry points
 * take a formatter cache and a target grid object from the command. CanPaste checks the target's
 * read-only, overlay and plain-struct rules before asking whether the cache yields any members.
 * GetMemberDataFromFormatterCache turns clipboard objects into MemberData, taken from navigator or
 * compressed clipboard objects or, when none are present, from member structure data or from
 * browsable blocks and named value types. PasteDirectly picks the target collection and insertion
 * index. CreateMember then builds the members in bulk mode, regular members first and overlay
 * members afterwards, and ProcessMember applies the pasted properties and creates nested children.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface._MemberAccess;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.Utilities.Clipboard;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    /// <summary>
    /// Every member is static, so the class is used without an instance.
    /// </summary>
    public sealed class PasteHelper
    {
        /// <summary>
        /// Shared by every paste call; ProcessMember takes both of its property transfers from
        /// here.
        /// </summary>
        private static readonly IServices s_Services = new PasteHelperDiContainer();

        /// <summary>
        /// Command-level check: needs a non-null command, an IFormatterCache under the
        /// "FormatterCache" argument and a grid object as the first command object, then defers to
        /// the three-argument overload and drops its external flag.
        /// </summary>
        public static bool CanPaste(ICommand command)
        {
            if (command == null)
                return false;

            IFormatterCache formatterCache = command.Arguments["FormatterCache"] as IFormatterCache;

            if (formatterCache == null)
                return false;

            // CommandObjects[0] is read without a count check, so the command must carry at least
            // one object.
            IInterfaceGridObject domainGridObject = command.CommandObjects[0] as IInterfaceGridObject;

            if (domainGridObject == null)
                return false;

            bool external;
            return CanPaste(domainGridObject, formatterCache, out external);
        }

        /// <summary>
        /// Returns NotHandled for a null command or a first object that is not a grid object, but
        /// throws ArgumentException when the formatter cache argument is missing.
        /// </summary>
        public static CommandResult Paste(ICommand command)
        {
            if (command == null)
                return CommandTargetBase.NotHandled;

            IFormatterCache formatterCache = command.Arguments["FormatterCache"] as IFormatterCache;
            if (formatterCache == null)
                throw new ArgumentException("FormatterCache: missing => no data to paste available");

            IInterfaceGridObject domainGridObject = command.CommandObjects[0] as IInterfaceGridObject;
            if (domainGridObject != null)
            {
                IIECPLObject iecplObject = domainGridObject.GetIECPLObject();
                if (iecplObject != null)
                {
                    // Registers the block's core object with the command's multiuser automark
                    // before any member is created; the cast requires the IECPL object to also be
                    // an IBusinessLogicObject.
                    command.AddMultiuserAutomarkObject(((IBusinessLogicObject)iecplObject).CoreObject);
                }

                // The created MemberData list goes back to the caller through the
                // "MembersToInsert" argument only when something was pasted; an empty paste still
                // reports Handled.
                IList<MemberData> membersToInsert = PasteDirectly(domainGridObject, formatterCache);
                if (membersToInsert.Count > 0)
                    command.Arguments["MembersToInsert"] = membersToInsert;

                return CommandTargetBase.Handled;
            }

            return CommandTargetBase.NotHandled;
        }

        /// <summary>
        /// Rejects, in this order, a null target, a read-only parent, a read-only plain struct, an
        /// overlay member and a member whose view flags mark it read-only. Only then is the
        /// clipboard read, so external is set from the clipboard only when every earlier check has
        /// passed.
        /// </summary>
        public static bool CanPaste(IInterfaceGridObject dgo, IFormatterCache formatterCache, out bool external)
        {
            external = false;
            if (dgo == null)
                return false;

            if (dgo.Parent != null && dgo.Parent.IsReadOnly)
                return false;
			
            // An array of plain structs is accepted when its first element is writable; a missing
            // child collection or first child counts as read-only through the ?? true.
            if (dgo.IsStructured && dgo.IsStructureReadOnly && TypeDataUtilities.IsPlainStruct(dgo.Member.TypeData))
            {
                if (dgo.Member.TypeData.IsArray)
                {
                    IInterfaceGridObject children = dgo.Children?[0] as IInterfaceGridObject;
                    if (children?.IsStructureReadOnly ?? true) return false;
                }
                else
                {
                    return false;
                }
            }

            if (dgo.Member != null && dgo.Member.IsOverlayMember)
                return false;

            if(IsReadOnly(dgo))
                return false;

            // The whole clipboard content is converted just to test for emptiness, so this check
            // costs as much as building the member list.
            if (GetMemberDataFromFormatterCache(formatterCache, dgo, out external).Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pastes the members in the clipboard at the given grid object.
        /// </summary>
        public static bool Paste(IInterfaceGridObject dgo, IFormatterCache formatterCache)
        {
            if (formatterCache == null)
                throw new ArgumentNullException("formatterCache");

            // Returns true for any non-null target, even when the clipboard produced no members;
            // the created MemberData list is not passed back.
            if (dgo != null)
            {
                PasteDirectly(dgo, formatterCache);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a one-member MemberData for a copied block or type. An FB core object yields its
        /// quoted block name as the type. Anything else must expose INamedValueType and yields
        /// Namespace.Name, or only Name when the namespace is empty; for example, namespace "Lib"
        /// and name "T" give "Lib.T". Returns null for a core object that is not an FB and for a
        /// browsable without a named value type.
        /// </summary>
        public static MemberData GetMemberDataFromPNV(Siemens.Automation.Basics.Browsing.IBrowsable browsable, string commonObjectId = null)
        {
            ICoreObject fb = browsable as ICoreObject;
            MemberData memberData = null;
            if (fb != null)
            {
                IIECPLObject obj = fb.GetIECPLObject();
                if (obj != null && obj.Blocktype == BlockClass.fb)
                {
                    string qualifiedTypeName = TypeDataUtilities.QuoteBlockName(obj.Name);
                    memberData = PrepareMemberData(commonObjectId, qualifiedTypeName);
                }
            }
            else
            {
                INamedValueType nvt = browsable.GetService<INamedValueType>();
                if (nvt != null)
                {
                    string qualifiedTypeName = string.IsNullOrEmpty(nvt.Namespace) ? nvt.Name : nvt.Namespace + "." + nvt.Name;
                    memberData = PrepareMemberData(commonObjectId, qualifiedTypeName);
                }
                else
                {
                    return null;
                }
            }

            return memberData;
        }

        /// <summary>
        /// The MemberData is typed by name only; commonObjectId, when given, becomes its BlockID,
        /// and SetPoint is always true.
        /// </summary>
        private static MemberData PrepareMemberData(string commonObjectId, string typeName)
        {
            MemberData memberData = new MemberData(typeName);
            if (commonObjectId != null)
            {
                memberData.BlockID = commonObjectId;
            }
            memberData.SetPoint = true;
            return memberData;
        }

        /// <summary>
        /// Copies MemberData into the CreationParameters used by CreateMember and Insert. Text
        /// fields are mapped onto enums, and an unrecognised accessibility or remanence string
        /// leaves that property as the constructor set it. The proposed member ID and block ID are
        /// set only when non-empty; BlockID must then be a valid Guid string, or the Guid
        /// constructor throws FormatException.
        /// </summary>
        public static CreationParameters GenerateCreationParametersFromMemberData(MemberData memberData)
        {
            CreationParameters result = new CreationParameters(memberData.Name, memberData.Type, memberData.Value)
            {
                IsHMIReadOnly = memberData.IsHMIReadOnly,
                IsHMIRelevant = memberData.IsHMIRelevant,
                IsHMIVisible = memberData.IsHMIVisible,
                IsUserDeletable = memberData.IsUserDeletable,
                IsUserReadOnly = memberData.IsUserReadOnly,
                IsCommentUserReadOnly = memberData.IsCommentUserReadOnly,
                IsUserVisible = memberData.IsUserVisible,
                PlcLibElementSelector = memberData.LibraryCompilerSwitch
            };
            result.PasteData = new PasteData
            {
                AdditionalTypeInfo = memberData.AdditionalTypeInfo,
                Constants = memberData.Constants,
                ProposedLocalID = memberData.ProposedLocalId
            };
            if (memberData.ProposedMemberID != null && !memberData.ProposedMemberID.IsEmpty())
            {
                result.PasteData.ProposedMemberID = new MemberID(memberData.ProposedMemberID);
            }
            if (memberData.BlockID != null && !memberData.BlockID.IsEmpty())
            {
                result.PasteData.BlockId = new Guid(memberData.BlockID);
            }
            // Matching is case-sensitive: "Public" matches no case and leaves the accessibility
            // unchanged.
            switch (memberData.MemberAccessibility)
            {
                case "public":
                    result.MemberAccessibility = Accessibility.Public;
                    break;
                case "private":
                    result.MemberAccessibility = Accessibility.Private;
                    break;
                case "internal":
                    result.MemberAccessibility = Accessibility.Internal;
                    break;
                case "protected":
                    result.MemberAccessibility = Accessibility.Protected;
                    break;
            }
            // The as cast gives null when OverlayMember is not an IMember; for overlay members,
            // CreateMember and CreateChildren overwrite this value afterwards.
            result.OverlayMember = memberData.OverlayMember as IMember;
            // Exact casing is required as well, e.g. "Retain" maps to ParameterArea.Retain, while
            // "retain" leaves Remanence untouched.
            switch (memberData.Remanence)
            {
                case "Volatile":
                    result.Remanence = ParameterArea.Volatile;
                    break;
                case "Classic":
                    result.Remanence = ParameterArea.Classic;
                    break;
                case "Retain":
                    result.Remanence = ParameterArea.Retain;
                    break;
                case "ToAccess":
                    result.Remanence = ParameterArea.ToAccess;
                    break;
                case "undef":
                    result.Remanence = ParameterArea.Undefined;
                    break;
            }
            result.SetPoint = memberData.SetPoint;
            result.VerifyWithExtensions = memberData.VerifyWithExtensions;
            return result;
        }

        /// <summary>
        /// A member is read-only when its view elements contain either the
        /// WritableMemberSpecialIsReadOnly or the MemberSpecialIsReadOnly flag combination in full;
        /// a grid object without an IMember service counts as writable.
        /// </summary>
        private static bool IsReadOnly(IInterfaceGridObject domainGridObject)
        {
            bool isAttributeReadOnly = false;
            IMember member = domainGridObject == null ? null : domainGridObject.GetService<IMember>();
            if (member != null)
            {
                IMemberView view = member.MemberView;
                isAttributeReadOnly = (view.ViewElements & ETElements.WritableMemberSpecialIsReadOnly) == ETElements.WritableMemberSpecialIsReadOnly
                                       || (view.ViewElements & ETElements.MemberSpecialIsReadOnly) == ETElements.MemberSpecialIsReadOnly;

            }
            return isAttributeReadOnly;
        }

        /// <summary>
        /// Gets a list of MemberData out of a IFormatterCache. 
        /// </summary>
        /// <param name="external">True if the MemberData come from another block interface instance or were generated from foreign clipboard data.</param>
        private static IList<MemberData> GetMemberDataFromFormatterCache(IFormatterCache formatterCache, IInterfaceGridObject dgo, out bool external)
        {
            // Reads the clipboard in one of two modes. If any navigator clipboard objects are
            // present, only those are used, and external becomes true as soon as one member's
            // BlockID differs from this interface's instance id. Otherwise every clipboard object
            // is tried as a browsable item: external becomes true for a member built from member
            // structure data, but not for blocks or types converted by GetMemberDataFromPNV.
            external = false;
            IList<MemberData> result = new List<MemberData>();

            // Without an independent formatter nothing can be read, so the empty list is returned
            // and CanPaste refuses.
            IIndependentFormatter reader = formatterCache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
            if (reader == null)
            {
                return result;
            }

            // The target block interface's instance id, as text, is what each pasted member's
            // BlockID is compared against to detect members copied from elsewhere.
            string idInBlockInterface = BlockLogicExtension.GetIpiInstanceId(dgo.GetView().MemberRoot.BlockBL).ToString();

            ITargetClipboardObjectList clipboardObjects =
                reader.GetClipboardObjects(
                    desc => desc.Type == nameof(BlockInterfaceNavigatorClipboardObject));

            if (clipboardObjects != null && clipboardObjects.Count != 0)
            {
                foreach (ITargetClipboardObject t in clipboardObjects)
                {
                    IClipboardFormattable clipboardObject = t.RealObject as IClipboardFormattable;
                    if (clipboardObject != null
                        || clipboardObject is BlockInterfaceNavigatorClipboardObject
                        || clipboardObject is CompressedClipboardObject)
                    {
                        BlockInterfaceNavigatorClipboardObject navigatorObject = clipboardObject as BlockInterfaceNavigatorClipboardObject;
                        // MemberData is taken from whichever of the two clipboard object kinds the
                        // item is; members without MemberData are skipped.
                        MemberData memberData = navigatorObject != null ? navigatorObject.MemberData : (clipboardObject as CompressedClipboardObject).MemberData;
                        if (memberData != null)
                        {
                            if (memberData.BlockID != idInBlockInterface)
                            {
                                external = true;
                            }
                            result.Add(memberData);
                        }
                    }
                }
            }
            else //no BlockInterfaceNavigatorClipboardObjects
            {
                // Fallback mode: every clipboard object is requested, and only those whose real
                // object is browsable are used.
                clipboardObjects = reader.GetClipboardObjects((IClipboardObject clipboardObject) => true);
                foreach (ITargetClipboardObject t in clipboardObjects)
                {
                    if (t.RealObject is Siemens.Automation.Basics.Browsing.IBrowsable browsableItem)
                    {
                        // Member structure data takes precedence. When it unpacks, the item is
                        // converted through MemberCopyData, and the continue skips the
                        // GetMemberDataFromPNV path even when that conversion gives null.
                        IMemberStructureData msd = Siemens.Welrator.Lang.BlockInterface.MemberStructureData.Utilities.UnpackToMSD(browsableItem);
                        if (msd != null)
                        {
                            MemberData makeMe = GenerateMemberDataFromCopyData(new MemberCopyData(msd));
                            if (makeMe != null)
                            {
                                result.Add(makeMe);
                                external = true;
                            }
                            continue;
                        }
                        // Otherwise the item may be an FB or a named value type, pasted as a new
                        // member of that type.
                        MemberData fromPNV = GetMemberDataFromPNV(browsableItem);
                        if (fromPNV != null)
                        {
                            result.Add(fromPNV);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Recursively converts copy data into MemberData, adding one subline per child in child
        /// order. IsHMIReadOnly and IsHMIRelevant are both filled from IsHmiAccessible, and
        /// ProposedMemberID carries the source member id as text.
        /// </summary>
        private static MemberData GenerateMemberDataFromCopyData(IMemberCopyData copyDataProvider)
        {
            if (copyDataProvider == null)
            {
                return null;
            }

            MemberData result = new MemberData();
            result.Name = copyDataProvider.Name;
            result.Type = copyDataProvider.TypeName;
            result.Value = copyDataProvider.DisplayValue;
            result.IsHMIReadOnly = copyDataProvider.IsHmiAccessible;
            result.IsHMIRelevant = copyDataProvider.IsHmiAccessible;
            result.IsHMIVisible = copyDataProvider.IsHmiVisible;
            result.AdditionalTypeInfo = copyDataProvider.AdditionalTypeInfo;
            result.Constants = copyDataProvider.Constants;
            result.ProposedMemberID = copyDataProvider.MemberId.ToString();
            result.CommentDictionary = copyDataProvider.Comments;

            foreach (IMemberCopyData child in copyDataProvider.Children)
            {
                result.AddSubline(GenerateMemberDataFromCopyData(child));
            }

            return result;
        }

        /// <summary>
        /// Chooses where pasted members go. On an empty row, or on a member that is neither a
        /// section nor a plain struct, they are inserted into the parent at that row's index, e.g.
        /// the first at 2 and the next at 3 when the row is at index 2. On an array of plain
        /// structs they go after the array when it has no children, and otherwise to the end of its
        /// first element's children. In every other case, such as a section or a non-array plain
        /// struct, they are appended to the target's own children, with index -1.
        /// </summary>
        private static IList<MemberData> PasteDirectly(IInterfaceGridObject dgo, IFormatterCache formatterCache)
        {
            bool external;
            IList<MemberData> membersToInsert = GetMemberDataFromFormatterCache(formatterCache, dgo, out external);
            if (membersToInsert.Count == 0)
            {
                return membersToInsert;
            }

            int insertIndex = -1;
            bool hasPlainStruct = dgo.Member != null && TypeDataUtilities.IsPlainStruct(dgo.Member.TypeData);
            IInterfaceGridCollection collection = dgo.Children;
            if (dgo.IsEmptyRow || (dgo.Member != null && !dgo.Member.IsSection && !hasPlainStruct))
            {
                insertIndex = dgo.Parent.IndexOf(dgo);
                collection = dgo.Parent;
            }
            else if (dgo.Member != null && dgo.Member.TypeData.IsArray && hasPlainStruct)
            {
                if (dgo.Children == null)
                {
                    insertIndex = dgo.Parent.IndexOf(dgo) + 1;
                    collection = dgo.Parent;
                }
                else
                {
                    collection = ((IInterfaceGridObject)dgo.Children[0]).Children;
                }
            }

            if (!dgo.IsEmptyRow)
            {
                // For a target that is not the empty row, automatic empty-row insertion is
                // switched off on the view; pasting onto the empty row leaves the setting as it
                // is.
                dgo.GetView().AllowInsertEmptyRow = false;
            }

            CreateMember(collection, membersToInsert, insertIndex);
            return membersToInsert;
        }

        /// <summary>
        /// Creates all members inside one bulk-mode scope on the member root of the collection
        /// parent's view, or of the collection itself when it has no parent and is the grid view.
        /// Regular members are created in the first pass and recorded by Path. Overlay members are
        /// queued with their intended position and created in a second pass, once the members they
        /// overlay exist.
        /// </summary>
        private static void CreateMember(IInterfaceGridCollection targetCollection, IList<MemberData> membersToInsert, int insertIndex)
        {
            if (membersToInsert == null)
                return;

            IMemberRoot mr = targetCollection.Parent != null ? targetCollection.Parent.GetView().MemberRoot : ((IInterfaceGridView)targetCollection).MemberRoot;
            using (mr.UseBulkMode())
            {
                PEDictionary<string, IMember> modelList = new PEDictionary<string, IMember>();
                PEDictionary<int, MemberData> overlayList = new PEDictionary<int, MemberData>();

                for (int i = 0; i < membersToInsert.Count; i++)
                {
                    MemberData memberData = membersToInsert[i];
                    CreationParameters creationParameters = GenerateCreationParametersFromMemberData(memberData);
                    // Example with insertIndex 4 and items [A, overlay O, B]: A goes to 4, O is
                    // queued under key 5, and B's pos is 6 minus one queued overlay, so 5, which
                    // keeps the regular members contiguous.
                    int pos = insertIndex + i;
                    // With -1 each member is appended at the current end of the list, whose count
                    // is read again on every iteration as members are added.
                    if (insertIndex == -1)
                    {
                        pos = targetCollection.MemberList.Count;
                    }
                    if (!memberData.IsOverlayMember)
                    {
                        if (insertIndex != -1)
                            pos -= overlayList.Count;
                        var member = DoCreateMember(targetCollection, memberData, creationParameters, pos);
                        // A member without a Path gets its new MemberID as Path so that overlay
                        // members can find it through OverlayMemberPath; when two members share a
                        // path, the first one is kept.
                        if (memberData.Path == null)
                            memberData.Path = member.MemberID.ToString();
                        if (!modelList.ContainsKey(memberData.Path))
                        {
                            modelList.Add(memberData.Path, member);
                        }
                    }
                    else
                    {
                        overlayList.Add(pos, memberData);
                    }
                }
                foreach (var pair in overlayList)
                {
                    IMember overlayMember;
                    // If the overlaid member was not among those pasted, overlayMember stays null
                    // and the overlay is created at its queued position with no overlay target.
                    modelList.TryGetValue(pair.Value.OverlayMemberPath, out overlayMember);

                    int pos;
                    CreationParameters creationParameters = GenerateCreationParametersFromMemberData(pair.Value);
                    creationParameters.OverlayMember = overlayMember;
                    if (overlayMember == null)
                    {
                        pos = pair.Key;
                    }
                    else
                    {
                        // The position starts right after the overlaid member and moves past any
                        // overlays already following it, so the new overlay lands after them. A
                        // missing child list ends the whole method at this point.
                        pos = targetCollection.IndexOf(overlayMember.MemberID) + 1;
                        IMemberList children = overlayMember.Parent.Children;
                        if (children == null)
                            return;
                        int childrenCount = overlayMember.Parent.ChildrenCount;
                        while ((pos < childrenCount) && children[pos].IsOverlayMember)
                        {
                            pos++;
                        }
                    }
                    // A negative position also ends the method, so neither this overlay nor any
                    // later queued overlay is created.
                    if (pos < 0)
                    {
                        return;
                    }
                    DoCreateMember(targetCollection, pair.Value, creationParameters, pos);
                }
            }
        }

        /// <summary>
        /// Creates one member at pos in the grid collection, applies its pasted properties and
        /// children, then fills in the MemberData name for the undo description.
        /// </summary>
        private static IMember DoCreateMember(IInterfaceGridCollection targetCollection, MemberData memberData, Public.BlockInterface.CreationParameters creationParameters, int pos)
        {
            IMember newMember = targetCollection.CreateMember(creationParameters, pos);
            ProcessMember(memberData, newMember);
            AdoptMemberDataNameForUndoDescriptionIfItDoesNotHaveOne(memberData, newMember);
            return newMember;
        }

        /// <summary>
        /// Processes a member: Apply MemberData and injects children.
        /// </summary>
        private static void ProcessMember(MemberData memberData, IMember newMember)
        {
            // Properties are applied first; children are created only when the pasted data has
            // sublines and the new member has a child list. A non-array plain struct receives
            // children only if its static structure is writable. An array of plain structs gets
            // the children plus a recursive property transfer, and FB or FbDi members also get the
            // recursive transfer.
            s_Services.PropertyTransfer.HandleMember(newMember, memberData);

            ITypeData td = newMember.TypeData;
            if (memberData.Sublines != null && memberData.Sublines.Count > 0)
            {
                if (newMember.Children == null)
                    return;
                if (TypeDataUtilities.IsPlainStruct(td))
                {
                    if (!td.IsArray)
                    {
                        if (newMember.IsChangeable(MemberProperty.PlainStaticStructureWritable))
                        {
                            CreateChildren(newMember, memberData.Sublines);
                        }
                    }
                    else
                    {
                        // Only the first element is filled: the fields under Sublines[0] go into
                        // Children[0], and other sublines are not used here.
                        CreateChildren(newMember.Children[0], memberData.Sublines[0].Sublines);
                        s_Services.RecursivePropertyTransfer.HandleMember(newMember, memberData);
                    }
                }
                if (td.Kind == TypeDataKind.FB || td.Kind == TypeDataKind.FbDi)
                {
                    s_Services.RecursivePropertyTransfer.HandleMember(newMember, memberData);
                }
            }
        }

        /// <summary>
        /// Fills an empty MemberData name from the created member; a name that came with the pasted
        /// data is never overwritten.
        /// </summary>
        private static void AdoptMemberDataNameForUndoDescriptionIfItDoesNotHaveOne(MemberData memberData, IMember newMember)
        {
            if (string.IsNullOrEmpty(memberData.Name) && !string.IsNullOrEmpty(newMember.Name))
            {
                memberData.Name = newMember.Name;
            }
        }

        /// <summary>
        /// Uses the same two-pass scheme as CreateMember, but on a member's child list. Regular
        /// children are inserted at their index minus the overlays queued so far. Overlays follow,
        /// directly after the child they overlay, or at their queued index when that child was not
        /// pasted. This runs inside the bulk scope that CreateMember opened, and unlike
        /// CreateMember it does not step past existing overlays.
        /// </summary>
        private static void CreateChildren(IMember target, IList<MemberData> membersToInsert)
        {
            if (membersToInsert == null)
                return;
            PEDictionary<string, IMember> modelList = new PEDictionary<string, IMember>();
            PEDictionary<int, MemberData> overlayList = new PEDictionary<int, MemberData>();

            for (int i = 0; i < membersToInsert.Count; i++)
            {
                MemberData memberData = membersToInsert[i];
                CreationParameters creationParameters = GenerateCreationParametersFromMemberData(memberData);
                int currentIndex = i;
                if (!memberData.IsOverlayMember)
                {
                    // Example for [X, overlay Y, Z]: X goes to 0, Y is queued under 1, and Z gets
                    // 2 minus 1, so 1.
                    currentIndex -= overlayList.Count;

                    IMember child = DoCreateChildren(target, memberData, creationParameters, currentIndex);
                    if (memberData.Path == null)
                        memberData.Path = child.MemberID.ToString();
                    if (!modelList.ContainsKey(memberData.Path))
                    {
                        modelList.Add(memberData.Path, child);
                    }
                }
                else
                {
                    overlayList.Add(currentIndex, memberData);
                }
            }
            foreach (var pair in overlayList)
            {
                IMember overlayMember;
                int pos = -1;
                modelList.TryGetValue(pair.Value.OverlayMemberPath, out overlayMember);

                CreationParameters creationParameters = GenerateCreationParametersFromMemberData(pair.Value);
                creationParameters.OverlayMember = overlayMember;
                if (overlayMember == null)
                {
                    pos = pair.Key;
                }
                else if (target.Children != null)
                {
                    // pos stays -1 when the target has no child list; DoCreateChildren then
                    // returns null without inserting anything.
                    pos = target.Children.IndexOf(overlayMember.MemberID) + 1;
                }
                DoCreateChildren(target, pair.Value, creationParameters, pos);
            }
        }

        /// <summary>
        /// Inserts into the target's child list and processes the new child, which recurses into
        /// its own sublines; returns null when the target has no child list.
        /// </summary>
        private static IMember DoCreateChildren(IMember target, MemberData memberData, Siemens.Welrator.PlcLanguages.Public.BlockInterface.CreationParameters creationParameters, int index)
        {
            IMemberList parentList = target.Children;
            if (parentList == null)
            {
                return null;
            }
            IMember newMember = parentList.Insert(index, creationParameters);
            ProcessMember(memberData, newMember);
            return newMember;
        }

        #region DI Container
        /// <summary>
        /// Supplies the transfers ProcessMember uses: PropertyTransfer for every created member,
        /// and RecursivePropertyTransfer for FB, FbDi and plain-struct array members.
        /// </summary>
        internal interface IServices
        {
            IPropertyTransfer PropertyTransfer { get; }
            IPropertyTransfer RecursivePropertyTransfer { get; }
        }

        #endregion
    }
}
