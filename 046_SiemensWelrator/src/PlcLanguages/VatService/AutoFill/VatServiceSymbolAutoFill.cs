using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.BusinessObjects;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Relations;
using Siemens.Automation.ObjectFrame.Search;
using Siemens.Welrator.Hwcn.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.TagSystem.DOLInternal;
using Siemens.Welrator.Lang.TagSystem.DOLInternal.Search;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.NameMappings;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;

namespace Siemens.Welrator.PlcLanguages.VatService.AutoFill
{
    /// <summary>
    /// Functionality to provide the different types of symbol autofill of the variables tables
    /// </summary>
    public class VatServiceSymbolAutoFill
    {
        /// <summary>
        /// Every member view this class builds uses this view-element mask, so the lookups and
        /// searches all see the same child layout.
        /// </summary>
        const ViewElements s_VatViewElements = (ViewElements)9212;
        /// <summary>
        /// Index into s_LastItem for the target row being filled. GetNextItemV1 and
        /// GetPreviousItemV1 post-increment it, and GetCurrentItem wraps it to 0 once it passes the
        /// end.
        /// </summary>
        static int s_SelectedLine = 0;
        /// <summary>
        /// Child index where the next name search in a parent starts. SetCurrentPosition sets it
        /// for array elements, and 0 means search from the start (or, going backwards, from the
        /// end).
        /// </summary>
        static int s_CurrPos = 0;
        /// <summary>
        /// Child collections of every tag table found for the target. They are filled once per
        /// autofill run and reused until OnAutofillCompleted clears them.
        /// </summary>
        private static readonly List<ICoreObjectCollection> s_Coc = new List<ICoreObjectCollection>();
        /// <summary>
        /// One entry per target row: the member that row was last moved to. Later steps continue
        /// from that member instead of from the operand passed in.
        /// </summary>
        private static readonly List<IMemberContainer> s_LastItem = new List<IMemberContainer>();
        private static readonly SpecialIdentCharacter s_rx_SpecialIdentCharacter = new SpecialIdentCharacter();

        private static VatServiceAutoFill s_VatServiceAutoFill;
        /// <summary>
        /// One cursor per entry of s_Coc, with -1 meaning not yet seeded. After seeding, each call
        /// continues from the stored cursor, not from the operand's current position.
        /// </summary>
        private static List<int> s_CurrPosOfTag;

        /// <summary>
        /// All state in this class is static, so every instance shares it. Constructing a new
        /// instance replaces the service used by every caller.
        /// </summary>
        public VatServiceSymbolAutoFill(VatServiceAutoFill vatServiceAutoFill)
        {
            s_VatServiceAutoFill = vatServiceAutoFill;
        }

        /// <summary>
        /// Increment simple and tag access symbolically.
        /// </summary>
        /// <param name="currSa">SimpleAccess subexpression from which the next variable is browsed.</param>
        /// <param name="targetLine">The result SimpleAccess IdentParser object will be bound to this editor Line object passed in</param>
        /// <param name="multiplicator"> Only a value different from 0. Can be bigger then number of available tags.</param>
        /// <exception cref="ArgumentNullException">currSa or targetLine is null or multiplicator equals 0.</exception>
        /// <returns>IIdent of the new symbolic word.</returns>
        public IIdent SimpleAccessSymbolicIncrementIntoTargetLine(ISimpleAccess currSa, IVarLine targetLine, uint multiplicator)
        {
            if (currSa == null)
                throw new ArgumentNullException("currSa");
            if (currSa.TagRef == null)
                throw new ArgumentNullException("currSa");
            if (multiplicator == 0)
                throw new ArgumentNullException("multiplicator");
            if (targetLine == null)
                throw new ArgumentNullException("targetLine");

            // Does nothing after the first call in a run, because the table list is cached in
            // s_Coc.
            GetAllTagTables(((VarTable)targetLine.Table).GetTarget());
            for (int i = 0; i < s_Coc.Count; i++)
            {
                var cocCollection = s_Coc[i];
                // The cursors are sized to the tables collected on the first call. They stay that
                // size until OnAutofillCompleted clears them.
                if (s_CurrPosOfTag == null)
                {
                    s_CurrPosOfTag = new List<int>();
                    for (int j = 0; j < s_Coc.Count; j++)
                    {
                        s_CurrPosOfTag.Add(-1);
                    }
                }

                // Only the table that holds the current tag moves. The loop stops after the first
                // table that contains it.
                var currPosOfTag = cocCollection.IndexOf(currSa.TagRef);
                if (currPosOfTag != -1)
                {
                    // The cursor starts at the operand's position only on the first step. Each
                    // later call moves one tag on from the stored cursor, whatever multiplicator
                    // is.
                    if (s_CurrPosOfTag[i] == -1)
                        s_CurrPosOfTag[i] = currPosOfTag;
                    // Wraps at the end of the table. For example, with Count 5 and the cursor at
                    // 4, the next position is 0.
                    s_CurrPosOfTag[i] = (s_CurrPosOfTag[i] + 1) % cocCollection.Count;
                    // Skips entries that are not plain tag data, and skips references. The loop
                    // relies on the table holding at least one such tag, because it has no other
                    // exit.
                    while (!cocCollection[s_CurrPosOfTag[i]].IsTypeOf(typeof(EAMTZTagData)) || cocCollection[s_CurrPosOfTag[i]].IsTRef)
                        s_CurrPosOfTag[i] = (s_CurrPosOfTag[i] + 1) % cocCollection.Count;

                    targetLine.Address.SetTag(cocCollection[s_CurrPosOfTag[i]]);
                    break;
                }
            }
            return targetLine.Address.Ident;
        }
        /// <summary>
        /// Decrement simple and tag access symbolically
        /// </summary>
        /// <param name="currSa">SimpleAccess from which the next variable is browsed.</param>
        /// <param name="targetLine">>Line where the new var will be written to</param>
        /// <param name="multiplicator">Only a value different from 0. Can be bigger than number of available tags</param>
        /// <returns>IIdent new tag symbolic</returns>
        public IIdent SimpleAccessSymbolicDecrementIntoTargetLine(ISimpleAccess currSa, IVarLine targetLine, uint multiplicator)
        {
            if (currSa == null)
                throw new ArgumentNullException("currSa");
            if (currSa.TagRef == null)
                throw new ArgumentNullException("currSa");
            if (multiplicator == 0)
                throw new ArgumentNullException("multiplicator");
            if (targetLine == null)
                throw new ArgumentNullException("targetLine");

            GetAllTagTables(((VarTable)targetLine.Table).GetTarget());
            for (int i = 0; i < s_Coc.Count; i++)
            {
                var cocCollection = s_Coc[i];
                if (s_CurrPosOfTag == null)
                {
                    s_CurrPosOfTag = new List<int>();
                    for (int j = 0; j < s_Coc.Count; j++)
                    {
                        s_CurrPosOfTag.Add(-1);
                    }
                }

                var currPosOfTag = cocCollection.IndexOf(currSa.TagRef);
                if (currPosOfTag != -1)
                {
                    if (s_CurrPosOfTag[i] == -1)
                        s_CurrPosOfTag[i] = currPosOfTag;
                    // Count is added before the modulo so that stepping back from 0 gives a valid
                    // index. For example, with Count 5: (5 + (0 - 1)) % 5 = 4.
                    s_CurrPosOfTag[i] = (cocCollection.Count + (s_CurrPosOfTag[i] - 1)) % cocCollection.Count;
                    while (!cocCollection[s_CurrPosOfTag[i]].IsTypeOf(typeof(EAMTZTagData)) || cocCollection[s_CurrPosOfTag[i]].IsTRef)
                        s_CurrPosOfTag[i] = (cocCollection.Count + (s_CurrPosOfTag[i] - 1)) % cocCollection.Count;
                    targetLine.Address.SetTag(cocCollection[s_CurrPosOfTag[i]]);
                    break;
                }
            }
            return targetLine.Address.Ident;
        }
        /// <summary>
        /// Increment global access symbolically
        /// </summary>
        /// <param name="currGa">GlobalAccess for which the next variable will be browsed</param>
        /// <param name="targetLine">Line where the new var will be written to</param>
        /// <param name="multiplicator">The multiplicator (only a value different from 0)</param>
        /// <returns>Ident of the new symbolic word.</returns>
        public IIdent GlobalAccessSymbolicIncrementIntoTargetLine(IGlobalAccess currGa, IVarLine targetLine, uint multiplicator)
        {
            if (currGa == null)
                throw new ArgumentNullException("currGa");
            if (targetLine == null)
                throw new ArgumentNullException("targetLine");
            if (multiplicator == 0)
                throw new ArgumentNullException("multiplicator");

            var accessBlocks = new AccessBlocks();
            var dataBlockCoreObjectFrom = accessBlocks.GetDataBlockCoreObjectFrom(currGa);

            if (dataBlockCoreObjectFrom == null)
                throw new ArgumentException("Symbolic Autofill: Cannot find depending data block.", "currGa");

            // With structured operands, the member comes straight from the operand and the step is
            // relative and wrapping (V2). Otherwise it uses the per-row state in s_LastItem and a
            // depth-first walk of the block (V1).
            var nextItem = VatService.UseStructuredOperands ? currGa.GetMember() : GetCurrentItem(currGa, multiplicator, dataBlockCoreObjectFrom);
            // Records the array index so that the V1 search starts at this element, not at an
            // earlier one with the same name.
            if (!VatService.UseStructuredOperands)
                SetCurrentPosition(nextItem);
            nextItem = VatService.UseStructuredOperands ? GetNextItemV2(multiplicator, nextItem) : GetNextItemV1(nextItem);

            // The old ident is removed before the new global access is created and set without
            // parsing.
            targetLine.Address.DeleteIdent();
            IGlobalAccess operand = ((Businesslogic.IVarTableInternal)targetLine.Table).IdentAccess.CreateGlobalAccess(dataBlockCoreObjectFrom, (IMember)nextItem, targetLine.Address.XRefLocation);
            targetLine.Address.SetIdentWithoutParsing(operand);

            return operand;
        }
        /// <summary>
        /// Decrement global access symbolically
        /// </summary>
        /// <param name="currGa">GlobalAccess from which the next variable is browsed.</param>
        /// <param name="targetLine">Line where the new var will be written to</param>
        /// <param name="multiplicator">Only a value different from 0.</param>
        /// <returns>Ident of the new symbolic word.</returns>
        public IIdent GlobalAccessSymbolicDecrementIntoTargetLine(IGlobalAccess currGa, IVarLine targetLine, uint multiplicator)
        {
            if (currGa == null)
                throw new ArgumentNullException("currGa");
            if (targetLine == null)
                throw new ArgumentNullException("targetLine");
            if (multiplicator == 0)
                throw new ArgumentNullException("multiplicator");

            var accessBlocks = new AccessBlocks();
            var dataBlockCoreObjectFrom = accessBlocks.GetDataBlockCoreObjectFrom(currGa);

            if (dataBlockCoreObjectFrom == null)
                throw new ArgumentException("Symbolic Autofill: Cannot find depending data block.", "currGa");

            var nextItem = VatService.UseStructuredOperands ? currGa.GetMember() : GetCurrentItem(currGa, multiplicator, dataBlockCoreObjectFrom);
            if (!VatService.UseStructuredOperands)
                SetCurrentPosition(nextItem);
            nextItem = VatService.UseStructuredOperands ? GetPreviousItemV2(multiplicator, nextItem) : GetPreviousItemV1(nextItem);

            targetLine.Address.DeleteIdent();
            IGlobalAccess operand = ((Businesslogic.IVarTableInternal)targetLine.Table).IdentAccess.CreateGlobalAccess(dataBlockCoreObjectFrom, (IMember)nextItem, targetLine.Address.XRefLocation);
            targetLine.Address.SetIdentWithoutParsing(operand);

            return operand;
        }

        /// <summary>
        /// Increment tag access symbolically.
        /// </summary>
        /// <param name="currTagAccess">TagAccess subexpression from which the next variable of the tag is browsed.</param>
        /// <param name="targetLine">The result TagAccess Hover IdentLexer IStructuredTagAccess object will be bound to this editor Line object passed in</param>
        /// <param name="multiplicator">Only a value different from 0. Can be bigger then number of available members in the tag.</param>
        /// <exception cref="ArgumentNullException">The tag reference or targetLine is null or multiplicator equals 0.</exception>
        /// <returns>Ident of the new symbolic word.</returns>
        internal IIdent TagAccessSymbolicIncrementIntoTargetLine(ISimpleAccess currTagAccess, IVarLine targetLine, uint multiplicator)
        {
            if (currTagAccess.TagRef == null)
                throw new ArgumentNullException("currTagAccess");
            if (multiplicator == 0)
                throw new ArgumentNullException("multiplicator");
            if (targetLine == null)
                throw new ArgumentNullException("targetLine");

            var currentTagLogic = VatUtilities.GetTagBusinessLogicFromTagCoreObject(currTagAccess.TagRef);
            var tagName = currentTagLogic.Name;
            var simpleAccessModifier = currTagAccess.SimAccModifier;
            IStructuredTagAccess structuredTagAccess = currTagAccess as IStructuredTagAccess;
            IMember nextItem = null;

            // A plain tag on the first target row starts inside the tag, at its first member. That
            // member is seeded into s_LastItem so later rows continue from it.
            if (structuredTagAccess == null && multiplicator == 1)
            {
                //No structured access
                var memberDataView = MemberViewUtils.CreateMemberDataView(currentTagLogic.DataType.CoreObject, s_VatViewElements);
                if (memberDataView.Children != null && memberDataView.Children.Count > 0)
                {
                    nextItem = memberDataView.Children[0];
                    s_LastItem.Add(nextItem); //If there is at least one element in the tag, it will set it into the s_LastItem collection, from where autofill will browse.
                }
            }
            else
            {
                var currItem = (IMember) GetCurrentItem(currTagAccess, multiplicator, currentTagLogic.DataType.CoreObject);

                if (currItem != null)
                {
                    if (!VatService.UseStructuredOperands)
                        SetCurrentPosition(currItem);
                    // Passing true makes the walk return null at the end of the tag's structure,
                    // instead of wrapping to the first child.
                    nextItem = (IMember) GetNextItemV1(currItem, true);
                }
            }

            if (nextItem != null)
            {
                var tagInputString = CreateItemInputString(tagName, simpleAccessModifier, nextItem);
                targetLine.Address.SetTagString(tagInputString);
                return targetLine.Address.Ident;
            }

            // When the tag has no members, or its members are used up, the row moves on to the
            // next whole tag in the tag tables instead.
            return SimpleAccessSymbolicIncrementIntoTargetLine(currTagAccess, targetLine, multiplicator);
        }

        /// <summary>
        /// Decrement tag access symbolically
        /// </summary>
        /// <param name="currTagAccess">TagAccess from which the previous variable will be browsed.</param>
        /// <param name="targetLine">Line where the new variable will be written to</param>
        /// <param name="multiplicator">Only a value different from 0.  Can be bigger then number of available members in the tag.</param>
        /// <returns>Ident of the new symbolic word.</returns>
        internal IIdent TagAccessSymbolicDecrementIntoTargetLine(IStructuredTagAccess currTagAccess, IVarLine targetLine, uint multiplicator)
        {
            if (currTagAccess.TagRef == null)
                throw new ArgumentNullException("currTagAccess");
            if (multiplicator == 0)
                throw new ArgumentNullException("multiplicator");
            if (targetLine == null)
                throw new ArgumentNullException("targetLine");

            var currentTagLogic = VatUtilities.GetTagBusinessLogicFromTagCoreObject(currTagAccess.TagRef);
            var tagName = currentTagLogic.Name;
            var simpleAccessModifier = currTagAccess.SimAccModifier;

            var simpleAccess = GetCurrentItem(currTagAccess, multiplicator, currTagAccess.GetDataType());
            IMember nextItem = null;

            if (simpleAccess != null)
            {
                if (!VatService.UseStructuredOperands)
                    SetCurrentPosition(simpleAccess);
                // Passing true makes the walk return null before the start of the tag, so the
                // fallback below can step to the previous tag.
                nextItem = (IMember)GetPreviousItemV1(simpleAccess, true);
            }

            if (nextItem != null)
            {
                var tagInputString = CreateItemInputString(tagName, simpleAccessModifier, nextItem);
                targetLine.Address.SetTagString(tagInputString);
                return targetLine.Address.Ident;
            }

            return SimpleAccessSymbolicDecrementIntoTargetLine(currTagAccess, targetLine, multiplicator);
        }

        /// <summary>
        /// Builds text such as "Tag".a."b c"[2]: the tag name is always quoted, and a member name
        /// only when it contains special identifier characters. The text is then parsed into the
        /// row.
        /// </summary>
        private static string CreateItemInputString(string tagName, SimpleAccessModifier simpleAccessModifier, IMember nextItem)
        {
            StringBuilder sbTagString = new StringBuilder();
            sbTagString.Append("\"");
            sbTagString.Append(tagName);
            sbTagString.Append("\"");

            foreach (AccessPathPart accessPath in nextItem.AccessPath)
            {
                sbTagString.Append(".");
                string name = accessPath.Name;

                bool noQuotationMarkRequired = !s_rx_SpecialIdentCharacter.IsMatch(name);
                if (noQuotationMarkRequired == false)
                {
                    name = "\"" + name + "\"";
                }
                sbTagString.Append(name);
                if (accessPath.ArrayIndices != null && accessPath.ArrayIndices.Length > 0)
                {
                    MemberIdUtilities.AppendArray(sbTagString, accessPath.ArrayIndices);
                }
            }

            // ":P" is appended only for an elementary, non-array member when the source access
            // carried the P modifier.
            if (simpleAccessModifier == SimpleAccessModifier.P && nextItem.TypeData.IsElementary() == true)
            {
                if (nextItem.TypeData.IsArray == false) //IE4 supports it, but most parts still don't => even in all supported cases it is currently handled as not optimized!
                {
                    sbTagString.Append(":P");
                }
            }
            return sbTagString.ToString();
        }

        /// <summary>
        /// Resets all shared static state, so the next run rebuilds the tag tables and starts again
        /// from row 0.
        /// </summary>
        internal void OnAutofillCompleted()
        {
            s_Coc.Clear();
            s_CurrPosOfTag = null;
            s_LastItem.Clear();
            s_SelectedLine = 0;
            s_CurrPos = 0;
        }

        /// <summary>
        /// Get all tag tables from current block
        /// </summary>
        private static void GetAllTagTables(ICoreObject target)
        {
            // The cached tables are kept for the whole run, so a different target within the same
            // run still sees the first target's tables.
            if (s_Coc.Count != 0)
                return;
            if (target == null)
                throw new ArgumentNullException("target");
            var tagTableType = s_VatServiceAutoFill.VatService.Context.Meta.GetObjectType(typeof(EAMTZTagTableData).FullName);
            ICoreObject tagTablesFolder;
            List<ICoreObjectCollection> allCocTagTables = new List<ICoreObjectCollection>();
            var swUnitService = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitManager>(target);
            if (swUnitService != null)
            {
                // Tag tables of each software unit come first, followed by those of the target
                // itself. Cursor indices in s_CurrPosOfTag follow this order.
                var blockUnits = swUnitService.GetUnits(false);
                foreach (var swUnit in blockUnits)
                {
                    tagTablesFolder = s_VatServiceAutoFill.VatService.FolderService.GetAppropriateFolder(swUnit.CoreObject, tagTableType, false);
                    allCocTagTables.Add(tagTablesFolder.GetLinkedObjects(FolderData.AggregatedElements));
                }
            }
            tagTablesFolder = s_VatServiceAutoFill.VatService.FolderService.GetAppropriateFolder(target, tagTableType, false);
            allCocTagTables.Add(tagTablesFolder.GetLinkedObjects(FolderData.AggregatedElements));
            foreach (var cocFromFolder in allCocTagTables)
            {
                for (int i = 0; cocFromFolder.Count > i; i++)
                {
                    // Only tag table objects contribute a collection. Other folder entries are
                    // ignored.
                    if (cocFromFolder[i].IsTypeOf(EAMTZTagTableData.FullName))
                    {
                        s_Coc.Add(cocFromFolder[i].GetLinkedObjects(FolderData.Children));
                    }
                }
            }
        }

        /// <summary>
        /// Check if the current variable is a array/struct element. If yes set member viewID into VarAddress.
        /// </summary>
        /// <param name="currItem">The member from which the Viewelement will be read</param>
        private static void SetCurrentPosition(IMemberContainer currItem)
        {
            if (currItem == null)
                throw new ArgumentNullException("currItem");
            // Reset first so that non-array members start the next search at child 0.
            s_CurrPos = 0;
            if (currItem.MemberID.IsArrayElement)
            {
                if (currItem.MemberID.Indices != null && currItem.Parent != null)
                {
                    var memberView = currItem.Parent.MemberView;
                    // if String as Array we need offset to get the Index Value right
                    if (currItem.TypeData.IsType(TypeClass.t_Char) || currItem.TypeData.IsType(TypeClass.t_WChar))
                    {
                        if (currItem.Parent.TypeData.IsAnyString)
                            memberView.SwitchViewElements(ViewElements.Offsets, true);
                    }
                    // The view is switched off again straight after the index lookup, because
                    // later callers expect it off.
                    s_CurrPos = currItem.Parent.Children.IndexOf(currItem.MemberID);
                    memberView.MemberView.SwitchViewElements(ViewElements.Offsets, false);
                }
            }
        }

        /// <summary>
        /// Get the current item from a GlobalAccess and set it into the s_LastItem[currLine] var.
        /// </summary>
        /// <param name="currGa">The currGa.</param>
        /// <param name="multiplicator">Only a value different from 0.</param>
        /// <param name="dataBlockCoreObject">The core object of the block</param>
        /// <returns>Last element or if the operation was successfull the current element that was bound to a certain editorLine object.</returns>
        private static IMemberContainer GetCurrentItem(ISimaticStorage currGa, uint multiplicator, ICoreObject dataBlockCoreObject)
        {
            if (currGa == null)
                throw new ArgumentNullException("currGa");
            if (multiplicator == 0)
                throw new ArgumentNullException("multiplicator");
            var memberDataView = MemberViewUtils.CreateMemberDataView(dataBlockCoreObject, s_VatViewElements);
            IMemberContainer currItem;
            // The first target row (multiplicator 1), or an empty history, resolves the member
            // from the operand and appends it as a new row entry. Later rows reuse the entry for
            // s_SelectedLine.
            if (s_LastItem.Count == 0 || multiplicator == 1)
            {
                var member = currGa.GetMember();
                // A null member here means the access is not yet symbolic, so the block's first
                // child is used as the start.
                if (member == null)
                {
                    // This code culd be reached if the initial setting of the member is done while the block is still open in the editor!
                    // However this seems to be valid, but not symbolic was set.
                    currItem = memberDataView.Children[0];
                }
                else
                {
                    // if String as Array we need offset to get the Index Value right
                    if (member.TypeData.IsType(TypeClass.t_Char) || member.TypeData.IsType(TypeClass.t_WChar))
                    {
                        if (member.Parent.TypeData.IsAnyString)
                            memberDataView.SwitchViewElements(ViewElements.Offsets, true);
                    }
                    currItem = memberDataView.Find(member.MemberID);
                    memberDataView.MemberView.SwitchViewElements(ViewElements.Offsets, false);
                }
                s_LastItem.Add(currItem);
            }
            else
            {
                if (s_SelectedLine >= s_LastItem.Count)
                    s_SelectedLine = 0;
                currItem = s_LastItem[s_SelectedLine];
            }
            return currItem;
        }

        /// <summary>
        /// Moves multiplicator siblings forward within the same parent and wraps around. For
        /// example, with 4 children, index 2 and multiplicator 3: 5 % 4 = 1.
        /// </summary>
        private static IMemberContainer GetNextItemV2(uint multiplicator, IMemberContainer currItem)
        {
            if (currItem == null)
                throw new ArgumentNullException("currItem");
            // Only for structured operand => -> Can be kicked out if the autofill method is no longer than needed.
            var container = currItem.Parent;
            var memberView = container.MemberView;

            // if String as Array we need offset to get the Index Value right
            if (currItem.TypeData.IsType(TypeClass.t_Char) || currItem.TypeData.IsType(TypeClass.t_WChar))
            {
                if (container.TypeData.IsAnyString)
                    memberView.SwitchViewElements(ViewElements.Offsets, true);
            }

            try
            {
                // Siblings are matched by name. If no name matches, currItem is returned
                // unchanged.
                for (int i = 0; i < container.Children.Count; i++)
                {
                    if (container.Children[i].Name == currItem.Name)
                    {
                        i = i + (int)multiplicator;
                        if (i >= container.Children.Count)
                        {
                            i = i % container.Children.Count;
                            currItem = container.Children[i];
                        }
                        else
                        {
                            currItem = container.Children[i];
                        }
                        break;
                    }
                }
            }
            finally
            {
                memberView.MemberView.SwitchViewElements(ViewElements.Offsets, false);
            }
            return currItem;
        }

        /// <summary>
        /// Set s_LastItem var in case of incrementing.
        /// </summary>
        /// <param name="currItem">The current item.</param>
        /// <param name="finishWhenEndOfBlockReached">If true [finish when end of block reached] then null is returned if nothing can be found.</param>
        /// <returns>The next element that was bound to a certain editorLine object.</returns>
        /// <exception cref="System.ArgumentNullException">currItem is null.</exception>
        private static IMemberContainer GetNextItemV1(IMemberContainer currItem, bool finishWhenEndOfBlockReached = false)
        {
            if (currItem == null)
                throw new ArgumentNullException("currItem");
            List<IMemberContainer> arrayOfLastItems = s_LastItem;
            int position = s_SelectedLine;
            //No children
            if (currItem.Children == null || currItem.Children.Count <= 0 || currItem.Children[0] == null)
                arrayOfLastItems[position] = GetNextParent(currItem, finishWhenEndOfBlockReached);
            else
                arrayOfLastItems[position] = currItem.Children[0];
            // The bitwise & evaluates both sides. A null is returned only when the caller asked to
            // stop at the end of the block.
            if (s_LastItem[s_SelectedLine] == null & finishWhenEndOfBlockReached)
                return null;
            // Sections and base members are not addressable, so the walk steps past them
            // recursively. The row index only advances on the member actually returned.
            if (s_LastItem[s_SelectedLine] is IMember)
                if (((IMember)s_LastItem[s_SelectedLine]).IsSection || ((IMember)s_LastItem[s_SelectedLine]).IsBase)
                    return (GetNextItemV1(s_LastItem[s_SelectedLine], finishWhenEndOfBlockReached));

            // Post-increment: the result belongs to the current row, and the next call fills the
            // following row.
            return s_LastItem[s_SelectedLine++];
        }

        /// <summary>
        /// Get the next parent if no more children were found. If we reached the end of the parents then return null or the first child depending on the boolean finishWhenEndOfBlockReached.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="finishWhenEndOfBlockReached">if set to <c>true</c> [finish when end of block reached].</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">item is null.</exception>
        private static IMemberContainer GetNextParent(IMemberContainer item, bool finishWhenEndOfBlockReached)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // Check if this should finish
            var parent = item.Parent;
            // If we reached the end of the parents then return null or the first child depending on the boolean finishWhenEndOfBlockReached.
            if (parent == null)
                return finishWhenEndOfBlockReached ? null : item.Children[0];

            var memberView = parent.MemberView;

            // if String as Array we need offset to get the Index Value right
            if (item.TypeData.IsType(TypeClass.t_Char) || item.TypeData.IsType(TypeClass.t_WChar))
            {
                if (parent.TypeData.IsAnyString)
                {
                    memberView.SwitchViewElements(ViewElements.Offsets, true);
                    // This is needed for the setting of the current position s_currPos after the offset is shown. This here is a workaround! Because s_LastItem is not save for this "or" position.
                    if (s_CurrPos == 0)
                        s_CurrPos = 1;
                }
            }

            try
            {
                // The search begins at s_CurrPos, so the element found is the one after the
                // recorded array index, not the first element of the same name.
                for (int j = s_CurrPos; j < parent.Children.Count; j++)
                {
                    if (parent.Children[j].Name == item.Name)
                    {
                        if (parent.Children.Count > (j + 1))
                        {
                            return parent.Children[j + 1];
                        }
                        // Workaround for Strings, etc..
                        s_CurrPos = 0;
                        return GetNextParent(parent, finishWhenEndOfBlockReached);
                    }
                }
            }
            finally
            {
                memberView.MemberView.SwitchViewElements(ViewElements.Offsets, false);
            }
            // Workaround for Strings/Struct, etc..
            return GetNextParent(parent, finishWhenEndOfBlockReached);
        }

        /// <summary>
        /// Get the previous item.
        /// </summary>
        /// <param name="multiplicator">The multiplicator.</param>
        /// <param name="currItem">The currItem.</param>
        /// <returns>The previous element that was bound to a certain editorLine object.</returns>
        /// <exception cref="System.ArgumentNullException">currItem is null</exception>
        private static IMemberContainer GetPreviousItemV2(uint multiplicator, IMemberContainer currItem)
        {
            if (currItem == null)
                throw new ArgumentNullException("currItem");
            // Only for structured operand => -> Can be kicked out if the autofill method is no longer than needed.
            var container = currItem.Parent;
            var memberView = container.MemberView;

            // if String as Array we need offset to get the Index Value right
            if (currItem.TypeData.IsType(TypeClass.t_Char) || currItem.TypeData.IsType(TypeClass.t_WChar))
            {
                if (container.TypeData.IsAnyString)
                    memberView.SwitchViewElements(ViewElements.Offsets, true);
            }

            try
            {
                for (int i = 0; i < container.Children.Count; i++)
                {
                    if (container.Children[i].Name == currItem.Name)
                    {
                        i = i - (int)multiplicator;
                        if (i < 0)
                        {
                            // Brings a negative index back into range. For example, with 4
                            // children, index 1 and multiplicator 3: i = -2 becomes 4 - 2 = 2.
                            // When the result equals Count, as with i = -4, it becomes 0.
                            i = container.Children.Count - ((i * -1) % container.Children.Count);
                            if (i == container.Children.Count)
                                i = 0;
                            currItem = container.Children[i];
                        }
                        else
                        {
                            currItem = container.Children[i];
                        }
                        break;
                    }
                }
            }
            finally
            {
                memberView.SwitchViewElements(ViewElements.Offsets, false);
            }

            return currItem;
        }

        /// <summary>
        /// Get the previous item
        /// </summary>
        /// <param name="currItem">The current item.</param>
        /// <param name="finishWhenEndOfBlockReached">if set to <c>true</c> [finish when end of block reached].</param>
        /// <returns>
        /// The next decremented element that was bound to a certain editorLine object.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">currItem is null</exception>
        private static IMemberContainer GetPreviousItemV1(IMemberContainer currItem, bool finishWhenEndOfBlockReached = false)
        {
            if (currItem == null)
                throw new ArgumentNullException("currItem");
            var parent = currItem.Parent;
            // Stopping at the root is allowed only when finishWhenEndOfBlockReached is set. The
            // next line needs a parent.
            if (parent == null & finishWhenEndOfBlockReached)
                return null;
            var memberView = parent.MemberView;
            int offsetDown = 0;

            // if String as Array we need offset to get the Index Value right
            if (currItem.TypeData.IsType(TypeClass.t_Char) || currItem.TypeData.IsType(TypeClass.t_WChar))
            {
                if (parent.TypeData.IsAnyString)
                {
                    memberView.SwitchViewElements(ViewElements.Offsets, true);
                    // For char elements of a string, the backward search stops above index 0,
                    // which the offsets view adds in front of the elements.
                    offsetDown = 1;
                }
            }
            try
            {
                int i = s_CurrPos;

                // Case 1 (Only "A" was written) iterate over all elements, start at the end.
                if (s_CurrPos == 0)
                {
                    i = parent.Children.Count - 1;
                }
                for (int j = i; j >= offsetDown; j--)
                {
                    if (parent.Children[j].Name == currItem.Name)
                    {
                        // If 0 it returns the parent and not the Array[0].
                        if (j == 0)
                        {
                            if (parent.Parent != null)
                            {
                                s_LastItem[s_SelectedLine] = parent;
                            }
                            else
                            {
                                if (parent.Parent == null & finishWhenEndOfBlockReached)
                                    return null;
                                s_LastItem[s_SelectedLine] = GetLastChild(parent.Children[i]);
                            }
                        }
                        else if (parent.Children[j - 1] == null)
                        {
                            s_LastItem[s_SelectedLine] = parent;
                        }
                        else if (parent.Children[j - 1].Children == null || parent.Children[j - 1].Children.Count == 0)
                        {
                            s_LastItem[s_SelectedLine] = (IMemberContainer)parent.Children[j - 1];
                        }
                        else
                        {
                            s_LastItem[s_SelectedLine] = GetLastChild(parent.Children[j - 1]);
                        }

                        // Special case if the result is an array of structs set the correct result again.
                        if (s_LastItem[s_SelectedLine] is IMember)
                            if (((IMember)s_LastItem[s_SelectedLine]).IsSection || ((IMember)s_LastItem[s_SelectedLine]).IsBase)
                            {
                                // The recursion must search its parent from the end, so the
                                // recorded position is cleared first.
                                s_CurrPos = 0; //Workaround because, after this, s_CurrPos is not correctly set for the next parent in GetPreviousItemV1.
                                return (GetPreviousItemV1(s_LastItem[s_SelectedLine], finishWhenEndOfBlockReached));
                            }
                        return s_LastItem[s_SelectedLine++];
                    }
                }
            }
            finally
            {
                memberView.SwitchViewElements(ViewElements.Offsets, false);
            }
            return null;
        }

        /// <summary>
        /// Follows the last child at each level down to a leaf, or to the last level whose last
        /// child is not null.
        /// </summary>
        private static IMemberContainer GetLastChild(IMemberContainer lastItem)
        {
            if (lastItem == null)
                throw new ArgumentNullException("lastItem");
            while (lastItem.Children != null && lastItem.Children.Count != 0 && lastItem.Children[lastItem.Children.Count - 1] != null)
            {
                lastItem = lastItem.Children[lastItem.Children.Count - 1];
            }
            return lastItem;
        }
    }
}
