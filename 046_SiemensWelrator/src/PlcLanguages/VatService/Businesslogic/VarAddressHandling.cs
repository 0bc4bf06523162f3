/*
 * Turns edits of a watch-table line's address or tag column into an ident on the owning
 * VarAddress, and reports the address, symbol and access modifier the line shows. The abstract
 * base only holds the link to the VarAddress. The default strategy drops the old content and
 * builds a new ident through the table's IdentAccess. It passes that ident to
 * SetOperandIdentInternal, wraps the change in the HandleValueOnAddressChange uncheck/check pair,
 * and ends with EnsureLastEmptyRow. The derived force strategy also discards child lines and var
 * line references before each change, and re-creates qualifying input/output simple accesses as
 * periphery accesses by adding ":p". A static helper expands a structured global operand into
 * child lines, recursively, when its member tree holds at most 100 items.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    using System;
    using System.Linq;
    using System.Globalization;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainModel.QueryObjects;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.VatService.Helpers;
    using Siemens.Welrator.IdentifierManager.Internal;
    using Siemens.Welrator.PlcLanguages.BlockInterface.AutomationInterface;
    using Siemens.Welrator.PlcLanguages.VatService.InternalInterfaces;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.VatService.Businesslogic;
    using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
    using Siemens.Automation.DomainServices;

    #region VarAddressHandlingBaseStrategy

    /// <summary>
    /// Base class for the three different behaviors the address handling of a VarAddress can have
    /// </summary>
    internal abstract class VarAddressHandlingBaseStrategy : IVarAddressHandling
    {
        #region IVarAddressHandling

        public abstract string Address { get; }

        public abstract string Symbol { get; }

        public abstract string OldSymbol { get; }

        public abstract SimpleAccessModifier SimpleAccessModifier { get; }

        public abstract void SetAddressString(string str);

        public abstract void SetTagString(string str);

        public abstract void SetIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);

        public abstract void SetIdentWithoutParsing(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);

        public abstract void SetTag(Siemens.Automation.ObjectFrame.ICoreObject tag);

        public abstract void SetTag(Siemens.Automation.DomainServices.IBLTag tag);

        /// <summary>
        /// Returns either the given ident or a replacement for it; str is passed by ref so an
        /// override can rewrite it to the string it used to build the replacement.
        /// </summary>
        public abstract Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent RecreateAsPeripheryAccessIfNeeded(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, ref string str);

        #endregion

        #region member
        
        /// <summary>
        /// Gets the VarAddress this strategy uses to operate on
        /// </summary>
        internal VarAddress VarAddress
        {
            get
            {
                return this.m_VarAddress;
            }
        }

        /// <summary>
        /// Gets whether the table of the line is executing the display of force values
        /// </summary>
        internal bool TableIsExecutingShowForceValues
        {
            get
            {
                // Returns false whenever the address, its line or the line's table is missing, so
                // it can be queried on a detached address; only a table that is a
                // VarTableForceExtension can make it true.
                if (!(VarAddress == null || VarAddress.Line == null || VarAddress.Line.Table == null))
                {
                    if (VarAddress.Line.Table is VarTableForceExtension)
                        return (VarAddress.Line.Table as VarTableForceExtension).IsExecutingShowForceValues;
                }

                return false;
            }
        } 

        /// <summary>
        /// The address is stored without a check; of the members here only
        /// TableIsExecutingShowForceValues copes with a null link, and the derived strategies
        /// dereference it directly.
        /// </summary>
        internal VarAddressHandlingBaseStrategy(VarAddress address)
        {
            this.m_VarAddress = address;
        }

        #endregion


        #region Fields

        /// <summary>
        /// Link to parent VarAddress
        /// </summary>
        private VarAddress m_VarAddress;

        #endregion
    }

    #endregion

    #region VarAddressHandlingDefaultStrategy

    /// <summary>
    /// Address handling for an ordinary table line; each setter clears the line, sets the new ident
    /// through VarAddress.SetOperandIdentInternal and keeps the trailing empty row.
    /// </summary>
    internal class VarAddressHandlingDefaultStrategy : VarAddressHandlingBaseStrategy
    {
        #region construction and finalization

        internal VarAddressHandlingDefaultStrategy(VarAddress address)
            : base(address)
        {
        }

        #endregion

        #region VarAddressHandlingBaseStrategy

        public override string Address
        {
            get
            {
                string displayString;

                // Without OldData the column is derived from the current operand; with OldData the
                // stored old display data decides alone.
                if (this.VarAddress.Line.OldData == null)
                {
                    // A valid symbolic-only access, an invalid structured tag access and an
                    // operand carrying an access modifier all leave the address column empty.
                    if (this.VarAddress.IsSymbolicAccessOnly && this.VarAddress.IsValid == true)
                    {
                        displayString = string.Empty;
                    }
                    else if (this.VarAddress.Operand != null &&
                        this.VarAddress.Operand is IStructuredTagAccess &&
                        this.VarAddress.Operand.IsValid() == false)
                    {
                        displayString = string.Empty;
                    }
                    else if (this.VarAddress.Operand != null && this.VarAddress.Operand.AccessModifier != AccessModifier.None)
                    {
                        displayString = string.Empty;
                    }
                    else
                    {
                        // The operand's absolute display string wins when it is non-empty and the
                        // validator accepts it; otherwise the line's stored display address string
                        // is used.
                        if (this.VarAddress.Operand != null &&
                            string.IsNullOrEmpty(this.VarAddress.Operand.AbsDispString) == false &&
                            VatValidator.IsInvalidAbsDisplayString(this.VarAddress.Table.IdentAccess.InputStringUtilities,
                            this.VarAddress.Operand.AbsDispString) == false)
                        {
                            displayString = this.VarAddress.Operand.AbsDispString;
                        }
                        else
                        {
                            displayString = this.VarAddress.Line.DisplayAddressString;
                        }

                        // If both sources gave nothing and a tag object is attached, the tag's
                        // logical address is shown; when the tag has no ITagAddress attribute set
                        // the empty string stays.
                        if (string.IsNullOrEmpty(displayString) &&
                                this.VarAddress.Tag != null &&
                                this.VarAddress.Operand != null &&
                                VatValidator.IsInvalidAbsDisplayString(this.VarAddress.Line.Table.IdentAccess.InputStringUtilities,
                                this.VarAddress.Operand.AbsDispString) == false)
                        {
                            ITagAddress tagAddress = this.VarAddress.Tag.GetAttributeSet(typeof(ITagAddress)) as ITagAddress;
                            if (tagAddress != null)
                            {
                                displayString = tagAddress.LogicalAddress;
                            }
                        }
                    }
                }
                else
                {
                    // With debug data present the operand of that debug address is shown rather
                    // than the stored display string.
                    if (this.VarAddress.Line.OldData.DebugDataAddress != null)
                    {
                        //It is a Tia V10 engineering system type object. Statement list operand must be shown.
                        displayString = this.VarAddress.Line.OldData.DebugDataAddress.Operand.AbsDispString;
                    }
                    else
                    {
                        displayString = this.VarAddress.Line.OldData.DisplayAddressString;
                    }
                }

                return displayString;
            }
        }

        public override string Symbol
        {
            get
            {
                // The symbol column always reads the line's DisplayTagString, so Symbol and that
                // string are the same value in this strategy.
                return this.VarAddress.Line.DisplayTagString;
            }
        }

        public override string OldSymbol
        {
            get
            {
                // Without old data there is no previous symbol and an empty string is returned,
                // never null.
                if (this.VarAddress.Line.OldData != null)
                {
                    return this.VarAddress.Line.OldData.DisplayTagString;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override SimpleAccessModifier SimpleAccessModifier
        {
            get
            {
                ISimaticStorage operand;
                // A debug data operand takes precedence when it is an ISimaticStorage; otherwise
                // the line's own operand, which may be null, goes to GetSimpleAccessModifier.
                if (this.VarAddress.DebugDataAddress != null && this.VarAddress.DebugDataAddress.Operand is ISimaticStorage)
                {
                    operand = (ISimaticStorage)this.VarAddress.DebugDataAddress.Operand;
                }
                else
                {
                    operand = this.VarAddress.Operand;
                }
                return VatUtilities.GetSimpleAccessModifier(operand);
            }
        }

        public override void SetAddressString(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            // Both sides are lowered with the invariant culture, so entering "m0.0" while the line
            // shows "M0.0" changes nothing; the input is also compared with the current symbol, so
            // typing the shown symbol into the address column is a no-op too.
            string newAddressLower = str.ToLower(CultureInfo.InvariantCulture);
            string oldAddressLower = this.VarAddress.Line.DisplayAddressString.ToLower(CultureInfo.InvariantCulture);
            string oldTagLower = (Symbol == null) ? string.Empty : Symbol.ToLower(CultureInfo.InvariantCulture);

            // An empty string is never treated as unchanged, so it always runs the full path and
            // clears the line.
            if (!string.IsNullOrEmpty(newAddressLower) && (newAddressLower.Equals(oldAddressLower) || newAddressLower.Equals(oldTagLower)))
            {
                // The new address is equal to the old address.
                return;
            }

            // The handler is created and values unchecked while the old operand is still set; the
            // matching CheckValuesAfterChange runs only after the new ident is in place.
            HandleValueOnAddressChange valueHandler = new HandleValueOnAddressChange(this.VarAddress.Line);
            valueHandler.UnCheckValuesBeforeChange(true);

            this.VarAddress.ClearContent();

            // The raw, not the lowered, input is parsed and registered at the address's
            // cross-reference location; whatever CreateIdent returns is passed on unchanged.
            IIdent ident = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, this.VarAddress.XRefLocation);

            // The input becomes the address string and the tag string is left empty.
            this.VarAddress.SetOperandIdentInternal(ident, str, string.Empty);

            valueHandler.CheckValuesAfterChange();

            // Keeps an empty row at the end of the table after the edit.
            this.VarAddress.Line.EnsureLastEmptyRow();
        }

        /// <summary>
        /// Same sequence as SetAddressString for the symbol column; the unchanged check compares
        /// against DisplayTagString, which here is also what Symbol returns.
        /// </summary>
        public override void SetTagString(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            string newTagLower = str.ToLower(CultureInfo.InvariantCulture);
            string oldAddressLower = this.VarAddress.Line.DisplayTagString.ToLower(CultureInfo.InvariantCulture);
            string oldTagLower = (Symbol == null) ? string.Empty : Symbol.ToLower(CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(newTagLower) && (newTagLower.Equals(oldAddressLower) || newTagLower.Equals(oldTagLower)))
            {
                // The new tag is equal to the old tag.
                return;
            }

            HandleValueOnAddressChange valueHandler = new HandleValueOnAddressChange(this.VarAddress.Line);
            valueHandler.UnCheckValuesBeforeChange(true);

            this.VarAddress.ClearContent();

            IIdent ident = null;

            // An empty tag is not parsed; the line is cleared and a null ident is set instead.
            if (!string.IsNullOrEmpty(newTagLower))
            {
                ident = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, this.VarAddress.XRefLocation);
            }

            // The input becomes the tag string and the address string is left empty.
            this.VarAddress.SetOperandIdentInternal(ident, string.Empty, str);

            valueHandler.CheckValuesAfterChange();

            this.VarAddress.Line.EnsureLastEmptyRow();
        }

        /// <summary>
        /// An ident from this table's own ident manager context is set directly; an ident from any
        /// other context is turned back into text and parsed again by this table through
        /// SetAddressString, so the line ends up with an ident of its own table.
        /// </summary>
        public override void SetIdent(IIdent ident)
        {
            if (ident == null)
            {
                this.SetIdentWithoutParsing(null);
            }
            else if (ident.IdentManager.ExternalContext.ContextObject == this.VarAddress.Line.Table.CoreObject)
            {
                this.SetIdentWithoutParsing(ident);
            }
            else
            {
                string str;
                // Simple accesses go through their absolute string, global accesses through the
                // symbol text the table's IdentAccess produces for them.
                if (ident is ISimpleAccess)
                {
                    // Simple accesses should be displayed as address due to specifications.
                    str = (ident as ISimpleAccess).AbsDispString;
                }
                else if (ident is IGlobalAccess)
                {
                    // Show the symbol (in tia) or the logical address (in step7)
                    str = this.VarAddress.Line.Table.IdentAccess.GetSymbolStringForIdent(ident);
                }
                else
                {
                    // Any other ident kind falls back to its own Display text.
                    str = ident.Display();
                }

                this.SetAddressString(str);
            }
        }

        public override void SetIdentWithoutParsing(IIdent ident)
        {
            // Equal RefId means the same ident; a null ident always gets past this check, so
            // passing null always resets the operand.
            if (ident != null && this.VarAddress.Line.RefId == ident.RefId)
            {
                // The new ident is equal to the old ident.
                return;
            }

            HandleValueOnAddressChange valueHandler = new HandleValueOnAddressChange(this.VarAddress.Line);
            valueHandler.UnCheckValuesBeforeChange(true);

            // Content is cleared only for a non-zero RefId; with RefId 0 the new ident is set
            // without ClearContent.
            if (this.VarAddress.Line.RefId != 0)
            {
                // No forwarding of xref info.
                this.VarAddress.ClearContent();
            }

            // The ident is reused rather than parsed, so the address's cross-reference location is
            // added to it; the Contains check keeps it from being listed twice.
            if (ident != null && this.VarAddress.XRefLocation != null)
            {
                if (!ident.Locations.Contains(this.VarAddress.XRefLocation.Value))
                {
                    ident.AddLocation(this.VarAddress.XRefLocation.Value);
                }
            }

            this.VarAddress.SetOperandIdentInternal(ident, string.Empty, string.Empty);

            valueHandler.CheckValuesAfterChange();

            this.VarAddress.Line.EnsureLastEmptyRow();
        }

        /// <summary>
        /// Accepts only EAMTZTagData objects and throws ArgumentException for others. The tag
        /// becomes text: its name in double quotes (name Motor gives "\"Motor\"") or, without a
        /// name, its logical address; with neither, an empty string reaches SetAddressString, which
        /// then clears the line.
        /// </summary>
        public override void SetTag(Automation.ObjectFrame.ICoreObject tag)
        {
            if (tag == null)
            {
                // Deletes the address and set the new value.
                this.SetIdentWithoutParsing(null);
            }
            else if (tag.IsTypeOf(typeof(EAMTZTagData)) == true)
            {
                // Delegated to SetAddressString.
                ICoreAttributes masterData = (ICoreAttributes)tag.GetAttributeSet(typeof(ICoreAttributes));

                string address = string.Empty;

                if (!string.IsNullOrEmpty(masterData.Name))
                {
                    address = "\"" + masterData.Name + "\"";
                }
                else
                {
                    ITagAddress addressInfo = (ITagAddress)tag.GetAttributeSet(typeof(ITagAddress));

                    if (!string.IsNullOrEmpty(addressInfo.LogicalAddress))
                    {
                        address = addressInfo.LogicalAddress;
                    }
                }

                // Delegated to SetAddressString.
                this.SetAddressString(address);
            }
            else
            {
                throw new ArgumentException("Setting an object of type " +
                    tag.GetType().FullName + " as tag is not supported.", "tag");
            }
        }

        /// <summary>
        /// Same conversion as the core object overload, without a type check: quoted name first,
        /// then logical address, else an empty string.
        /// </summary>
        public override void SetTag(IBLTag tag)
        {
            if (tag == null)
            {
                // Deletes the address and set the new value.
                this.SetIdentWithoutParsing(null);
            }
            else
            {
                string address = string.Empty;

                if (!string.IsNullOrEmpty(tag.Name))
                {
                    address = "\"" + tag.Name + "\"";
                }
                else if (!string.IsNullOrEmpty(tag.LogicalAddress))
                {
                    address = tag.LogicalAddress;
                }

                // Delegated to SetAddressString.
                this.SetAddressString(address);
            }
        }

        /// <summary>
        /// The ident and str are both returned untouched.
        /// </summary>
        public override IIdent RecreateAsPeripheryAccessIfNeeded(IIdent ident, ref string str)
        {
            // An ordinary VarTable has no periphery access handling.
            return ident;
        }

        #endregion
    }

    #endregion

    #region VarAddressHandlingExpandStructOperands

    /// <summary>
    /// Replaces a line's child lines with one child line per member of a structured global operand,
    /// descending into nested members.
    /// </summary>
    internal static class VarAddressHandlingExpandStructOperands
    {
        /// <summary>
        /// Limit on the number of members, counted over all nesting levels, that may be expanded; a
        /// larger structure is not expanded at all.
        /// </summary>
        private const int s_Count = 100;

        public static void ExpandStructOperand(VarAddress varAddress, string newString)
        {
            // Each early return leaves the line's existing children as they are: feature switched
            // off, no address, or an operand that is not a global access.
            if (VatService.UseStructuredOperands == false)
            {
                return;
            }

            if (varAddress == null)
            {
                return;
            }

            if (varAddress.Operand is IGlobalAccess == false)
            {
                return;
            }

            // Only structured types are expanded, and DT and UserTypeBase are excluded explicitly.
            if (!OperandTypeUtilites.IsStructuredDataType(varAddress.Operand.Type.TypeClass)
                || varAddress.Operand.Type.TypeClass == TypeClass.DT
                || varAddress.Operand.Type.TypeClass == TypeClass.UserTypeBase)
            {
                return;
            }

            // A non-empty newString that equals the displayed tag or the current symbol, ignoring
            // case, means the line already shows this operand, so it is not expanded again; a null
            // or empty newString always proceeds.
            if (string.IsNullOrEmpty(newString) == false)
            {
                string oldStringLower = varAddress.Symbol ?? string.Empty;

                if (string.IsNullOrEmpty(newString) == false)
                {
                    if (newString.Equals(varAddress.Line.DisplayTagString, StringComparison.InvariantCultureIgnoreCase)
                        || newString.Equals(oldStringLower, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return;
                    }
                }
            }

            IGlobalAccess baseAccess = (IGlobalAccess)varAddress.Operand;

            AccessBlocks accessBlocks = new AccessBlocks();
            // A null data block stops the expansion without touching the line.
            ICoreObject dataBlockCoreObject = accessBlocks.GetDataBlockCoreObjectFrom(baseAccess);

            if (dataBlockCoreObject == null)
            {
                // While accessing a block wich is locked by another user we have this result.
                return;
            }

            IMemberContainer member = baseAccess.GetMember();

            // The whole member tree is counted before any line is created, so an oversized
            // structure changes nothing.
            if (CheckNumberOfItems(member) == false)
            {
                return;
            }

            Expand(member, dataBlockCoreObject, varAddress.Line);
        }

        /// <summary>
        /// True when the total count is at most 100; a struct of 10 members with 9 children each
        /// counts 10 + 90 = 100 and is expanded, one more member anywhere is not.
        /// </summary>
        internal static bool CheckNumberOfItems(IMemberContainer member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            return (CountItems(member) <= s_Count);
        }

        /// <summary>
        /// Counts every descendant of the container but not the container itself; a null child
        /// collection counts as 0.
        /// </summary>
        private static int CountItems(IMemberContainer member)
        {
            int count = 0;

            if (member.Children == null)
            {
                return 0;
            }

            foreach (IMember childMember in member.Children)
            {
                count++;

                if (childMember.Children != null && childMember.Children.Count > 0)
                {
                    count += CountItems(childMember);
                }
            }

            return count;
        }

        /// <summary>
        /// Deletes and disposes any existing child collection and creates a fresh one, empties the
        /// parent's modify and force user values, then appends one line per member in member order,
        /// recursing for members that have their own children.
        /// </summary>
        private static void Expand(IMemberContainer member, ICoreObject dataBlockCoreObject, VarLine parent)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            if (dataBlockCoreObject == null)
            {
                throw new ArgumentNullException("dataBlockCoreObject");
            }

            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            IVarLineCollectionStorage varLineCollectionStorage = null;

            if (parent.VarLineCollection == null)
            {
                // A null storage is passed to the new collection.
                parent.VarLineCollection = new VarLineCollection(parent, varLineCollectionStorage);
            }
            else
            {
                // Clear and add new.
                parent.VarLineCollection.DeleteAll();
                // The old collection is disposed before the reference is replaced, so its lines
                // are released and not just dropped.
                parent.VarLineCollection.Dispose();
                parent.VarLineCollection = null;
                parent.VarLineCollection = new VarLineCollection(parent, varLineCollectionStorage);
            }

            /** According expanded variables VatLineValues must be cleared. */
            if (parent.ModifyValue != null)
            {
                parent.ModifyValue.UserValue = string.Empty;
            }

            if (parent.ForceValue != null)
            {
                parent.ForceValue.UserValue = string.Empty;
            }

            // A member without a children collection leaves the parent with a new, empty child
            // collection and cleared values.
            if (member.Children == null)
            {
                return;
            }

            foreach (IMember childMember in member.Children)
            {
                // Inserting at Count appends, so child lines keep the order of the members.
                VarLine line = (VarLine)parent.VarLineCollection.InsertNewVarLineAt(parent.VarLineCollection.Count);

                // Create the ident and set it.
                IGlobalAccess access = line.Table.IdentAccess.CreateGlobalAccess(
                    dataBlockCoreObject, childMember, line.Address.XRefLocation);

                // The child gets the access object directly through its own line's strategy, with
                // no string round trip.
                line.Address.AddressHandlingStrategy.SetIdentWithoutParsing(access);

                // Like CountItems, this skips a null child collection; the method
                // calls itself for every nested level, and CheckNumberOfItems limits how much is
                // expanded.
                if (childMember.Children != null && childMember.Children.Count > 0)
                {
                    // Childs are added in this case.
                    Expand(childMember, dataBlockCoreObject, line);
                }
            }
        }
    }
    #endregion VarAddressHandlingExpandStructOperands

    #region VarAddressHandlingS1200ForceStrategy

    /// <summary>
    /// Force handling built on the default strategy: before an operand change the line's child
    /// lines are deleted and disposed and its var line references removed, the old ident is dropped
    /// with DeleteIdent instead of ClearContent, and simple accesses pass through
    /// RecreateAsPeripheryAccessIfNeeded. SetIdent and both SetTag overloads are inherited and call
    /// the overridden virtual setters, so they get this behaviour as well.
    /// </summary>
    internal class VarAddressHandlingS71200ForceStrategy : VarAddressHandlingDefaultStrategy
    {
        #region construction and finalization

        internal VarAddressHandlingS71200ForceStrategy(VarAddress address)
            : base(address)
        {
        }

        #endregion construction and finalization

        #region VarAddressHandlingBaseStrategy

        public override void SetAddressString(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            string newAddressLower = str.ToLower(CultureInfo.InvariantCulture);
            string oldAddressLower = this.VarAddress.Line.DisplayAddressString.ToLower(CultureInfo.InvariantCulture);
            string oldTagLower = (Symbol == null) ? string.Empty : Symbol.ToLower(CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(newAddressLower) && (newAddressLower.Equals(oldAddressLower) || newAddressLower.Equals(oldTagLower)))
            {
                // The new address is equal to the old address.
                return;
            }

            // Child lines from an expanded struct operand would otherwise stay under a line whose
            // operand has changed.
            if (this.VarAddress.Line.VarLineCollection != null)
            {
                this.VarAddress.Line.VarLineCollection.DeleteAll();
                this.VarAddress.Line.VarLineCollection.Dispose();
                this.VarAddress.Line.VarLineCollection = null;
            }

            this.VarAddress.Line.RemoveVarLineReferences();

            HandleValueOnAddressChange valueHandler = new HandleValueOnAddressChange(this.VarAddress.Line);
            valueHandler.UnCheckValuesBeforeChange(true);

            // The old ident is deleted here, after the values are unchecked and before the new one
            // is created.
            this.VarAddress.DeleteIdent();

            IIdent ident = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, this.VarAddress.XRefLocation);
            // Only simple accesses can become periphery accesses; str is passed by ref, so if the
            // ident displays as "I0.0" the stored address string becomes "i0.0:p".
            if (ident != null && ident is ISimpleAccess)
            {
                ident = RecreateAsPeripheryAccessIfNeeded(ident, ref str);
            }

            // str may now be the rewritten periphery string, not the text the user entered.
            this.VarAddress.SetOperandIdentInternal(ident, str, string.Empty);

            valueHandler.CheckValuesAfterChange();

            this.VarAddress.Line.EnsureLastEmptyRow();
        }

        /// <summary>
        /// Mirrors SetAddressString for the tag column; unlike the default strategy an empty tag
        /// string is also passed to CreateIdent, and a tag resolving to a simple access is
        /// converted to periphery too, with the rewritten string stored as tag string.
        /// </summary>
        public override void SetTagString(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            string newTagLower = str.ToLower(CultureInfo.InvariantCulture);
            string oldAddressLower = this.VarAddress.Line.DisplayTagString.ToLower(CultureInfo.InvariantCulture);
            string oldTagLower = (Symbol == null) ? string.Empty : Symbol.ToLower(CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(newTagLower) && (newTagLower.Equals(oldAddressLower) || newTagLower.Equals(oldTagLower)))
            {
                // The new tag is equal to the old tag.
                return;
            }

            if (this.VarAddress.Line.VarLineCollection != null)
            {
                this.VarAddress.Line.VarLineCollection.DeleteAll();
                this.VarAddress.Line.VarLineCollection.Dispose();
                this.VarAddress.Line.VarLineCollection = null;
            }

            this.VarAddress.Line.RemoveVarLineReferences();

            HandleValueOnAddressChange valueHandler = new HandleValueOnAddressChange(this.VarAddress.Line);
            valueHandler.UnCheckValuesBeforeChange(true);

            this.VarAddress.DeleteIdent();

            IIdent ident = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, this.VarAddress.XRefLocation);
            if (ident != null && ident is ISimpleAccess)
            {
                ident = RecreateAsPeripheryAccessIfNeeded(ident, ref str);
            }

            this.VarAddress.SetOperandIdentInternal(ident, string.Empty, str);

            valueHandler.CheckValuesAfterChange();

            this.VarAddress.Line.EnsureLastEmptyRow();
        }

        public override void SetIdentWithoutParsing(IIdent ident)
        {
            // Reference comparison with the current operand; passing null while the operand is
            // already null also returns here.
            if (this.VarAddress.Operand == ident)
            {
                return;
            }

            if (this.VarAddress.Line.VarLineCollection != null)
            {
                this.VarAddress.Line.VarLineCollection.DeleteAll();
                this.VarAddress.Line.VarLineCollection.Dispose();
                this.VarAddress.Line.VarLineCollection = null;
            }

            this.VarAddress.Line.RemoveVarLineReferences();

            HandleValueOnAddressChange valueHandler = new HandleValueOnAddressChange(this.VarAddress.Line);
            valueHandler.UnCheckValuesBeforeChange(true);

            this.VarAddress.DeleteIdent();

            // The location is added first, then the periphery conversion runs; both happen only
            // when the address has a cross-reference location.
            if (ident != null && this.VarAddress.XRefLocation != null)
            {
                if (!ident.Locations.Contains(this.VarAddress.XRefLocation.Value))
                {
                    ident.AddLocation(this.VarAddress.XRefLocation.Value);
                }

                // Recreate the ident 
                if (ident is ISimpleAccess)
                {
                    // A throwaway string satisfies the ref parameter; the periphery text is not
                    // kept because empty address and tag strings are passed on below.
                    string dummyString = string.Empty;
                    ident = RecreateAsPeripheryAccessIfNeeded(ident, ref dummyString);
                }
            }

            this.VarAddress.SetOperandIdentInternal(ident, string.Empty, string.Empty);

            valueHandler.CheckValuesAfterChange();

            this.VarAddress.Line.EnsureLastEmptyRow();
        }

        /// <summary>
        /// S7-1200 only supports periphery access for inputs and outputs, therefore
        /// this periphery handling only exists in the VarAddressHandlingS71200ForceStrategy.
        /// </summary>
        /// <param name="ident">The old ident, which must be a simple access.</param>
        /// <param name="str">Address string, used to build the periphery access string.</param>
        /// <returns>Recreated ident as a periphery access, or the old ident, if no periphery access is needed.</returns>
        public override IIdent RecreateAsPeripheryAccessIfNeeded(IIdent ident, ref string str)
        {
            // Both arguments are required, and the ident must be a simple access, otherwise an
            // argument exception is thrown.
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            if (!(ident is ISimpleAccess))
            {
                throw new ArgumentException("The Argument 'ident' must be a simple access to force periphery access.");
            }

            ISimpleAccess simpleAccess = (ISimpleAccess)ident;

            // Without periphery support the ident is returned as it came and str is left
            // untouched.
            if (PeripheryAccessSupported(simpleAccess))
            {
                // The address string is only used for generation of the periphery access string.
                if (string.IsNullOrEmpty(((IIdent)simpleAccess).Display()) == false)
                {
                    str = ((IIdent)simpleAccess).Display().ToLower(CultureInfo.InvariantCulture);
                }
                else if (string.IsNullOrEmpty(simpleAccess.AbsDispString) == false)
                {
                    str = simpleAccess.AbsDispString.ToLower(CultureInfo.InvariantCulture);
                }
                else
                {
                    str = str.ToLower(CultureInfo.InvariantCulture);
                }

                // The ":p" suffix is what makes CreateIdent produce the periphery form of the
                // address.
                str = str + ":p";

                // Delete the old reference
                CrossRefLocation? location = this.VarAddress.XRefLocation;
                // The old ident's reference at this location is deleted before the new ident is
                // created at the same location, so the location is not referenced by both.
                if (location != null)
                {
                    this.VarAddress.Line.Table.IdentAccess.DeleteReference(ident.RefId, location);
                }

                // Create the new periphery access ident
                ident = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, location);
            }

            return ident;
        }
        #endregion VarAddressHandlingBaseStrategy

        /// <summary>
        /// Allows periphery access only for a valid input or output simple access of a type the
        /// table supports, with a bit size of 1, 8, 16, 32 or 64 and no simple access modifier.
        /// </summary>
        internal static bool PeripheryAccessSupported(ISimpleAccess simpleAccess)
        {
            if (simpleAccess == null)
            {
                throw new ArgumentNullException("simpleAccess");
            }

            // Note: It is only allowed to access inputs or outputs.
            if (simpleAccess.Range != OperandRange.Input && simpleAccess.Range != OperandRange.Output)
            {
                // This is common for all S7-1200 CPUs.
                return false;
            }

            if (simpleAccess.IsValid() == false)
            {
                return false;
            }

            // The data type must be supported by the VAT.
            if (VatValidator.IsOperandTypeSupported(simpleAccess.Type.TypeClass) == false)
            {
                return false;
            }

            // Bit sizes other than the listed ones, such as 24, are rejected.
            switch (simpleAccess.BitSize)
            {
                case 1:
                case 8:
                case 16:
                case 32:
                case 64:
                    // ok
                    break;
                default:
                    return false;
            }

            // An access already carrying a simple access modifier is not converted.
            if (simpleAccess.SimAccModifier != SimpleAccessModifier.None)
            {
                // No simple access modifier must be set.
                return false;
            }

            return true;
        }
    }

    #endregion VarAddressHandlingS1200ForceStrategy
}
