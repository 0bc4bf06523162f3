/*
 * Builds one row of a dependency or call-path grid: from the wrapped core object, its
 * cross-reference location data, dirty flags and the shared filter it works out the texts,
 * tooltips and numeric icon states that the grid asks for by column id. Name, Address and the
 * duplicate flag are computed on first read and then cached, so XRefBlockType, IsFirstLevel,
 * GeneratedFromBlock, Parent and the location data must be in place before the grid first reads
 * them. The duplicate check runs on the cached Address, and both lean on the factory's target
 * program. GetChildren hands this row, its core object and the same filter to a new collection
 * that builds the next level of rows.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Siemens.Automation;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.BaseBuildingBlocks;
using Siemens.Automation.BaseBuildingBlocks.ObjectFrame.Extensions;
using Siemens.Automation.BaseBuildingBlocks.UI;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Implementation;
using Siemens.Automation.DomainServices.Model;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Utilities.Appearance;
using Siemens.Welrator.PlcLanguages.Languages.ProgramFlow;
using Siemens.Welrator.PlcLanguages.Languages.XRefBlock;
using Siemens.Welrator.PlcLanguages.Navigation.Services;
using Siemens.Welrator.PlcLanguages.PlcController.DatetimeConsistency.Meta;
using Siemens.Welrator.PlcLanguages.PlcController.InterfaceTimestamp.Meta;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.Network;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.Interfaces.DOL;
using Siemens.Welrator.Lang.Infrastructure.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.Meta;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ViewDefinition;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.PLCPrgMgmt;
using Siemens.Welrator.Lang.Toolbox.DotNet.Exceptions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Block;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    using XRefDependencyBlockType = PSConstants.XRefDependencyBlockType;

    /// <summary>
    /// Element of the dependency tree
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    internal sealed class DependencyTreeItem : PSGridObjectBase
    {
        #region private fields

        /// <summary>
        /// Operation id of a plain call. GetBlockName compares it with the location's operation id
        /// to choose the call-path name, and GetTooltip compares it with this row's OperationId for
        /// the recursive-call tooltip.
        /// </summary>
        private const int OperationIdCall = 64;

        /// <summary>
        /// Operation id that makes Details append " CC" and selects the CC tooltips in GetTooltip.
        /// </summary>
        private const int OperationIdChangeController = 65;

        /// <summary>
        /// Operation id that makes Details append " UC" and selects the UC tooltips in GetTooltip.
        /// </summary>
        private const int OperationIdUseController = 66;

        private PSConstants.XRefDependencyBlockType m_XRefBlockType;

        private DependencyStructureFilter m_DependencyFilter;

        private DependencyFactory m_DependencyFactory;

        /// <summary>
        /// -1 means no network id has been assigned yet; this class only stores the value for
        /// callers.
        /// </summary>
        private int m_NetId = -1;

        private int m_Uid = -1;

        /// <summary>
        /// Raw block this item was generated from. The property hides it once it is deleting or
        /// deleted, and the naming and address logic treat that the same as having no source block.
        /// </summary>
        private ICoreObject m_GeneratedFromBlock;

        private bool m_IsFirstLevel;

        private DependencyTreeItem m_Child;

        private int m_PathDeep;

        /// <summary>
        /// Becomes true only when CheckDuplicateState gets past its early exits. While it is false,
        /// every read of Duplicate runs the check again.
        /// </summary>
        private bool m_IsDuplicateStateCached;

        /// <summary>
        /// Cached duplicate result. It keeps its default of false whenever the check returns early.
        /// </summary>
        private bool m_IsDuplicate;

        /// <summary>
        /// An empty value means not computed yet. An empty name is therefore rebuilt on every read
        /// of Name.
        /// </summary>
        private string m_Name = string.Empty;

        /// <summary>
        /// Filled lazily by Address. An empty address, such as one for a UDT or a deleted object,
        /// is worked out again on every read.
        /// </summary>
        private string m_Address = string.Empty;

        #endregion

        #region internal properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance is first level.
        /// </summary>
        /// <value>
        /// <c>true</c>:  first level <br/>
        /// <c>false</c>: otherwise.
        /// </value>
        internal bool IsFirstLevel
        {
            get
            {
                return m_IsFirstLevel;
            }

            set
            {
                m_IsFirstLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the level of recursion
        /// </summary>
        internal int PathDeep
        {
            get
            {
                return m_PathDeep;
            }

            set
            {
                m_PathDeep = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is duplicated.
        /// </summary>
        /// <value>
        /// <c>true</c>: the element exists multiple times <br/>
        /// <c>false</c>: otherwise.
        /// </value>
        internal override bool Duplicate
        {
            get
            {
                // Lazily runs the duplicate check. If the factory or target program is missing, or
                // the type is SFB/SFC, the check stays uncached and the result is false.
                if (!m_IsDuplicateStateCached)
                {
                    this.CheckDuplicateState();
                }

                return this.m_IsDuplicate;
            }
        }

        /// <summary>
        /// Gets or sets the NetId used to show the source in the PLCrossRef tree col
        /// (after the element name).
        /// </summary>
        /// <value>The Net Id.</value>
        internal int NetId
        {
            get
            {
                return this.m_NetId;
            }

            set
            {
                this.m_NetId = value;
            }
        }

        /// <summary>
        /// Gets or sets the UID of the caller.
        /// If the caller is a LAD then the UID is the value which identifies the
        /// contact or coil in the LAD.
        /// </summary>
        /// <value>The Net Id.</value>
        internal int Uid
        {
            get
            {
                return this.m_Uid;
            }

            set
            {
                this.m_Uid = value;
            }
        }

        /// <summary>
        /// Gets or sets the Details col.
        /// </summary>
        /// <returns>Address and line of source</returns>
        internal override string Details
        {
            get
            {
                // First-level rows never recompute Details; they return whatever text was last
                // stored through the setter.
                if (!this.IsFirstLevel)
                {
                    //TR 194121
                    if (this.m_ChangingDetails)
                    {
                        this.m_ChangingDetails = false;
                        return this.m_Details;
                    }

                    // DB-from-UDT rows and rows without location info keep their stored text.
                    if (this.XRefLocationInfo != null && this.XRefBlockType != XRefDependencyBlockType.DBFromUDT)
                    {
                        // The text is reset from the location before any suffix is added, so
                        // repeated reads don't pile up suffixes; a location text L read twice with
                        // the change-controller id still gives "L CC".
                        m_Details = this.XRefLocationInfo.Location;

                        // The controller suffix is added only while the object is not deleted and
                        // the protection/lock check returns false.
                        if (CoreIecplObject.IsDeleted == false && !CheckProtectionAndLocked(CoreIecplObject))
                        {
                            switch (XRefLocationInfo.OperationId)
                            {
                                case OperationIdChangeController:
                                    m_Details += " CC";
                                    break;

                                case OperationIdUseController:
                                    m_Details += " UC";
                                    break;
                            }
                        }
                    }
                }

                return m_Details;
            }

            set
            {
                m_Details = value;
            }
        }

        /// <summary>
        /// Gets or sets the child element of this instance.
        /// </summary>
        /// <value>
        /// The child element.
        /// </value>
        internal DependencyTreeItem Child
        {
            get
            {
                return m_Child;
            }

            set
            {
                m_Child = value;
            }
        }

        /// <summary>
        /// Gets or sets the dependency factory.
        /// </summary>
        /// <value>The dependency factory.</value>
        internal DependencyFactory DependencyFactory
        {
            get
            {
                return this.m_DependencyFactory;
            }

            set
            {
                this.m_DependencyFactory = value;
            }
        }

        /// <summary>
        /// Gets the address (PAADD e.g. FC8) of this instance.
        /// </summary>
        /// <value>The PAADD.</value>
        internal override string Address
        {
            get
            {
                // Computed on first use and cached in m_Address. CheckDuplicateState reads this
                // property, so it takes part in the duplicate check as well.
                if (string.IsNullOrEmpty(m_Address))
                {
                    m_Address = this.GetAddress();
                }

                return m_Address;
            }
        }

        /// <summary>
        /// Gets or sets the type of the block (e.g. UDT, OB, DB ...)
        /// </summary>
        /// <value>
        /// The type of the XRef dependency block.
        /// </value>
        internal PSConstants.XRefDependencyBlockType XRefBlockType
        {
            get
            {
                return this.m_XRefBlockType;
            }

            set
            {
                this.m_XRefBlockType = value;
            }
        }

        /// <summary>
        /// Get this.m_Block. 
        /// Check if this.m_Block is deleted or deleting before return it.
        /// </summary>
        /// <returns>this.m_Block</returns>
        internal ICoreObject GeneratedFromBlock
        {
            get
            {
                // Yields null for a source block that is deleting or deleted, so callers never get
                // a stale block.
                return (this.m_GeneratedFromBlock != null && !this.m_GeneratedFromBlock.IsDeleting && !this.m_GeneratedFromBlock.IsDeleted) ?
                    this.m_GeneratedFromBlock : null;
            }

            set
            {
                m_GeneratedFromBlock = value;
            }
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets the name (of block, ident or interface type).
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                // Built from the wrapped core object the first time it is read. A value assigned
                // through the setter is kept as it is and never decorated.
                if (string.IsNullOrEmpty(m_Name))
                {

                    this.m_Name = this.GetBlockName(this.CoreIecplObject as ICoreObject);
                }

                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        #endregion

        #region internal properties

        /// <summary>
        /// Gets or sets the dependency filter.
        /// </summary>
        /// <value>The dependency filter.</value>
        internal DependencyStructureFilter DependencyFilter
        {
            get
            {
                return this.m_DependencyFilter;
            }

            set
            {
                this.m_DependencyFilter = value;
            }
        }

        /// <summary>
        /// Gets the dependency source object.
        /// </summary>
        /// <value>The dependency source object.</value>
        internal override ICoreObject DependencySource
        {
            get
            {
                return this.CoreIecplObject;
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Rejects a null factory, working context or filter with ArgumentNullException, then
        /// stores the filter and factory. Block type, level, parent links and the source block are
        /// set by the caller after construction.
        /// </summary>
        internal DependencyTreeItem(
          DependencyFactory dependencyFactory,
          IWorkingContext workingContext,
          DependencyStructureFilter filter)
          : base(dependencyFactory, workingContext)
        {
            if (dependencyFactory == null)
            {
                throw new ArgumentNullException("dependencyFactory");
            }

            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            this.DependencyFilter = filter;
            this.DependencyFactory = dependencyFactory;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Gets the tooltip for the given attributeID.
        /// Currently only the column 'DependencyStructureTree', 'Address' is supported.
        /// (TR#225986: In the dependency tree, compile the block, which is not referenced can have
        /// a link issue).
        /// Also in the case of the FirstLevelBlocks an empty tooltip is returned.
        /// Example: 'FB20 (do not compile, because it is not called by a code block)'
        /// </summary>
        /// <param name="attributeId">The attribute identifier.</param>
        /// <returns>
        /// The attribute tooltip
        /// </returns>
        public override string GetTooltip(string attributeId)
        {
            // Tree-column tooltips are checked in a fixed order and the first match wins:
            // interface timestamp conflict, date/time conflict, needs compile, missing object
            // (TRef), duplicate, and finally not called or not used.
            if (attributeId == "DependencyStructureTree")
            {
                // DirtyFlag is a bit set; each check masks one DirtyFlags bit, so one row can
                // carry several conflicts and only the first one in order is reported.
                if (((long)DirtyFlag & (long)DirtyFlags.InterfaceTimestampConflict) > 0)
                {
                    return this.Address + " " + DependencyFactory.ResourceManager.GetString("ToolTip.InterfaceChange");
                }

                if (((long)DirtyFlag & (long)DirtyFlags.DateTimeConsistency) > 0)
                {
                    return this.Address + " " + DependencyFactory.ResourceManager.GetString("ToolTip.TimestampConflict");
                }

                // Compile tooltips carry no address prefix, unlike the other tree-column tooltips;
                // UDTs get their own compile text.
                if (TobeCompiled && CoreIecplObject != null)
                {
                    if (CoreIecplObject.IsTypeOf(UserTypeData.FullName))
                    {
                        return DependencyFactory.ResourceManager.GetString("ToolTip.CompileUDT");
                    }

                    return DependencyFactory.ResourceManager.GetString("ToolTip.Compile");
                }

                if (CoreIecplObject != null && CoreIecplObject.IsTRef) // TRef
                {
                    return this.Address + " " + DependencyFactory.ResourceManager.GetString("ToolTip.NotExist"); // FB1 (do not compile, because it does not exist.)
                }

                if (this.Duplicate)
                {
                    return this.Address + " " + DependencyFactory.ResourceManager.GetString("ToolTip.Duplicates");
                }

                // The "not called/not used" hint applies only to unused root-level rows
                // (HierarchyLevel 0), and never to UDTs or to blocks whose source data reports a
                // global DB type.
                if (this.BlockUsed == false && this.HierarchyLevel == 0 &&
                    !CoreIecplObject.IsTypeOf(UserTypeData.FullName)
                    && CoreIecplObject.GetAttributeSet<IGeneralBlockSourceData>(false).BlockType != BlockType.GLOBALDB)
                {
                    // Data blocks get the "DB not used" text; every other block gets the "not
                    // called" text.
                    if (CoreIecplObject.IsTypeOf(DataBlockData.FullName))
                    {
                        return this.Address + " " + DependencyFactory.ResourceManager.GetString("ToolTip.DBNotUsed");
                    }

                    return this.Address + " " + DependencyFactory.ResourceManager.GetString("ToolTip.NotCalled");
                }

                return string.Empty;
            }

            // In the Address column only duplicates get a tooltip, which is the item name; any
            // other row falls through to the empty string at the end.
            if (attributeId == "Address")
            {
                if (this.Duplicate)
                {
                    return Name;
                }
            }

            if (attributeId == "IconColumn")
            {
                // A plain call gets a tooltip only when it is recursive. UC and CC calls always
                // get one, in a recursive or normal form, and so do interface and global-DB rows.
                if (OperationId == OperationIdCall && this.RecFlag)
                {
                    return this.DependencyFactory.ResourceManager.GetString("ToolTip.RecCall");
                }
                else if (this.OperationId == OperationIdUseController)
                {
                    if (this.RecFlag)
                    {
                        return this.DependencyFactory.ResourceManager.GetString("ToolTip.RecUCCall");
                    }

                    return this.DependencyFactory.ResourceManager.GetString("ToolTip.UCCall");
                }
                else if (this.OperationId == OperationIdChangeController)
                {
                    if (this.RecFlag)
                    {
                        return this.DependencyFactory.ResourceManager.GetString("ToolTip.RecCCCall");
                    }

                    return this.DependencyFactory.ResourceManager.GetString("ToolTip.CCCall");
                }
                else if (this.XRefBlockType == XRefDependencyBlockType.Interface ||
                         this.XRefBlockType == XRefDependencyBlockType.GlobalDB)
                {
                    if (this.RecFlag)
                    {
                        return this.DependencyFactory.ResourceManager.GetString("ToolTip.RecInterface");
                    }

                    return this.DependencyFactory.ResourceManager.GetString("ToolTip.InterfaceCall");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the attribute state from Catalogmanager.
        /// </summary>
        /// <param name="attributeId">The attribute identifier.</param>
        /// <returns>The attribute state depending of the given attribute ID.</returns>
        public override long GetAttributeState(string attributeId)
        {
            // Returns 0 (no state) for a null id, or when the factory, frame information or target
            // program is missing, deleting or deleted.
            if (attributeId == null || !this.CheckDependencyFactory())
            {
                return 0;
            }

            if (attributeId == "IconColumn")
            {
                // For a recursive row the operation id, cast to the icon enum, picks the recursive
                // icon variant. An id that matches no case returns nothing here and falls through
                // to the later checks, which end in 1 for first-level rows and 0 otherwise.
                if (this.RecFlag)
                {
                    switch ((PSConstants.DependencyIconId)this.OperationId)
                    {
                        case PSConstants.DependencyIconId.CALL:
                            return Convert.ToInt64(PSConstants.DependencyIconId.CallRec);
                        case PSConstants.DependencyIconId.UC:
                            return Convert.ToInt64(PSConstants.DependencyIconId.UcRec);
                        case PSConstants.DependencyIconId.CC:
                            return Convert.ToInt64(PSConstants.DependencyIconId.CcRec);
                        case PSConstants.DependencyIconId.Undef:
                            return Convert.ToInt64(PSConstants.DependencyIconId.InterfaceRec);
                    }
                }
                else if (this.OperationId == Convert.ToInt64(PSConstants.DependencyIconId.UC))
                {
                    return Convert.ToInt64(PSConstants.DependencyIconId.UC);
                }
                else if (this.OperationId == Convert.ToInt64(PSConstants.DependencyIconId.CC))
                {
                    return Convert.ToInt64(PSConstants.DependencyIconId.CC);
                }
                else if (this.XRefBlockType == XRefDependencyBlockType.Interface)
                {
                    return Convert.ToInt64(PSConstants.DependencyIconId.Interface);
                }
                else if (this.XRefBlockType == XRefDependencyBlockType.DBFromUDT && this.IsFirstLevel == false)
                {
                    return Convert.ToInt64(PSConstants.DependencyIconId.Interface);
                }
                else if (this.XRefBlockType == XRefDependencyBlockType.GlobalDB
                    && this.Parent != null && ((DependencyTreeItem)this.Parent).XRefBlockType == XRefDependencyBlockType.UDT)
                {
                    return Convert.ToInt64(PSConstants.DependencyIconId.Interface);
                }
            }

            // Tree-column state is computed only for a present, non-deleted object. A deleted
            // object drops to the checks further down.
            if (attributeId == "DependencyStructureTree"
                && this.CoreIecplObject != null
                && !this.CoreIecplObject.IsDeleted)
            {
                // The consistency check runs only when the filter asks for it and the compile
                // state was not already set by an event. Because of the OR, it can only switch
                // TobeCompiled on and never clears it.
                if (this.DependencyFilter != null && this.DependencyFilter.CheckConsistency && !this.CompileStateChangedByEvent)
                {
                    TobeCompiled |= this.CheckConsistency(this.CoreIecplObject, this.XRefBlockType);

                    // check interface timestamp of instance block only in the case, if the check of the last compile process 
                    // is not NOK (in that case exists no problem of interface timestamp), 
                    // resp. the timestamps of interface and insatcne/udt DB are not equal

                    if (!TobeCompiled)
                    {
                        // The interface timestamp is checked only for instance DBs and UDT-derived
                        // DBs, and only when nothing else has already flagged a compile.
                        if (XRefBlockType == PSConstants.XRefDependencyBlockType.InstanceDB || XRefBlockType == PSConstants.XRefDependencyBlockType.DBFromUDT)
                        {
                            TobeCompiled |= CheckInterfaceTimestampOfDbFromFbOrUdt(this.CoreIecplObject);
                        }
                    }
                }

                // First-level rows, excluding DBs derived from a UDT, use the FirstLevel icon
                // family; every other row takes the else branch below.
                if (this.IsFirstLevel == true && this.XRefBlockType != PSConstants.XRefDependencyBlockType.DBFromUDT)
                {
                    if (this.TobeCompiled && this.DependencyFilter != null && this.DependencyFilter.CheckConsistency)
                    {
                        // In the first-level compile case an interface conflict takes precedence
                        // over the date/time, multi-instance recursion and instance-DB-changed
                        // bits.
                        if (((long)this.DirtyFlag & (long)DirtyFlags.InterfaceTimestampConflict) == (long)DirtyFlags.InterfaceTimestampConflict)
                        {
                            return Convert.ToInt64(PSConstants.DependencyIconId.FirstLevelInterfaceConflictAndCompile);
                        }
                        else if (((long)this.DirtyFlag & (long)DirtyFlags.DateTimeConsistency) > 0
                            || ((long)this.DirtyFlag & (long)DirtyFlags.RecursiveCallsInMultiInstance) > 0
                            || ((long)this.DirtyFlag & (long)DirtyFlags.InstanceDBChanged) > 0)
                        {
                            return Convert.ToInt64(PSConstants.DependencyIconId.FirstLevelTimestampConflict);
                        }
                        else
                        {
                            // A first-level compile with no conflict bits picks its icon by block
                            // kind: one icon for any DB kind, one for UDTs, and one for every
                            // other block.
                            if (this.XRefBlockType == XRefDependencyBlockType.InstanceDB ||
                            this.XRefBlockType == XRefDependencyBlockType.GlobalDB ||
                            this.XRefBlockType == XRefDependencyBlockType.DB ||
                            this.XRefBlockType == XRefDependencyBlockType.DBFromUDT)
                            {
                                return Convert.ToInt64(PSConstants.DependencyIconId.CompileFirstLevelDB);
                            }
                            else if (this.XRefBlockType == XRefDependencyBlockType.UDT)
                            {
                                return Convert.ToInt64(PSConstants.DependencyIconId.CompileUDTNotReferencedByOB);
                            }

                            return Convert.ToInt64(PSConstants.DependencyIconId.CompileFirstLevelBlock);
                        }
                    }
                    else if (((long)this.DirtyFlag & (long)DirtyFlags.InterfaceTimestampConflict) > 0
                        || ((long)this.DirtyFlag & (long)DirtyFlags.DateTimeConsistency) > 0
                        || ((long)this.DirtyFlag & (long)DirtyFlags.RecursiveCallsInMultiInstance) > 0
                        || ((long)this.DirtyFlag & (long)DirtyFlags.InstanceDBChanged) > 0)
                    {
                        if (((long)this.DirtyFlag & (long)DirtyFlags.InterfaceTimestampConflict) > 0)
                        {
                            return Convert.ToInt64(PSConstants.DependencyIconId.FirstLevelInterfaceConflict);
                        }
                    }
                    else
                    {
                        // A clean first-level row shows whether the block is referenced from an
                        // OB-rooted call or not.
                        if (this.BlockUsed)
                        {
                            return Convert.ToInt64(PSConstants.DependencyIconId.FirstLevelOB);
                        }
                        else
                        {
                            return Convert.ToInt64(PSConstants.DependencyIconId.BlockNotReferencedByOB);
                        }
                    }
                }
                else
                {
                    // Deeper rows: needing a compile takes precedence. With an interface conflict,
                    // UDTs get their own combined icon and every other block gets the generic one.
                    if (this.TobeCompiled)
                    {
                        if (((long)this.DirtyFlag & (long)DirtyFlags.InterfaceTimestampConflict) > 0)
                        {
                            if (CoreIecplObject.IsTypeOf(UserTypeData.FullName))
                            {
                                return Convert.ToInt64(PSConstants.DependencyIconId.CompileUDTAndInterfaceConflict);
                            }

                            return Convert.ToInt64(PSConstants.DependencyIconId.ConflictAndCompile);
                        }

                        // With no interface conflict, the compile icon is chosen by object type:
                        // data block, then UDT, then any other block.
                        if (CoreIecplObject.IsTypeOf(DataBlockData.FullName))
                        {
                            return Convert.ToInt64(PSConstants.DependencyIconId.CompileDB);
                        }

                        if (CoreIecplObject.IsTypeOf(UserTypeData.FullName))
                        {
                            return Convert.ToInt64(PSConstants.DependencyIconId.CompileUDT);
                        }

                        return Convert.ToInt64(PSConstants.DependencyIconId.CompileBlock);
                    }
                    else if (((long)this.DirtyFlag & (long)DirtyFlags.DateTimeConsistency) > 0
                         || ((long)this.DirtyFlag & (long)DirtyFlags.RecursiveCallsInMultiInstance) > 0
                         || ((long)this.DirtyFlag & (long)DirtyFlags.InstanceDBChanged) > 0
                         )
                    {
                        return Convert.ToInt64(PSConstants.DependencyIconId.TimestampConflict);
                    }
                    else if (((long)this.DirtyFlag & (long)DirtyFlags.InterfaceTimestampConflict) > 0)
                    {
                        return Convert.ToInt64(PSConstants.DependencyIconId.InterfaceConflict);
                    }
                    // Special behavior of TIA
                    // DB is not compiled in case of interface change in UDT.
                    else if (this.XRefBlockType == XRefDependencyBlockType.DBFromUDT)
                    {
                        // A UDT-derived DB may be out of date without carrying a dirty flag, so
                        // when the filter asks for it consistency is recomputed here with the
                        // one-argument check and then the interface timestamp. Unlike the earlier
                        // check, this one does not set TobeCompiled.
                        bool consistency = false;
                        if (this.DependencyFilter != null && this.DependencyFilter.CheckConsistency)
                        {
                            consistency = this.CheckConsistency(this.CoreIecplObject);

                            // check interface timestamp only in the case, if the check of the last compile process 
                            // is not NOK (in that case exists no problem of interface timestamp), 
                            // resp. the timestamps of interface and insatcne/udt DB are not equal
                            if (!consistency)
                            {
                                consistency = CheckInterfaceTimestampOfDbFromFbOrUdt(this.CoreIecplObject);
                            }
                        }

                        if (consistency
                            || ((long)this.DirtyFlag & (long)DirtyFlags.DateTimeConsistency) > 0
                            || ((long)this.DirtyFlag & (long)DirtyFlags.RecursiveCallsInMultiInstance) > 0
                            || ((long)this.DirtyFlag & (long)DirtyFlags.InstanceDBChanged) > 0
                            || ((long)this.DirtyFlag & (long)DirtyFlags.UDTChanged) > 0
                            || ((long)this.DirtyFlag & (long)DirtyFlags.InterfaceTimestampConflict) > 0
                             )
                        {
                            // These returns use CallIconId values rather than DependencyIconId; a
                            // root-level row (HierarchyLevel 0) gets the "not referenced by OB"
                            // variant.
                            if (this.HierarchyLevel == 0)
                            {
                                return Convert.ToInt64(PSConstants.CallIconId.CompileDBNotReferencedByOB);
                            }

                            return Convert.ToInt64(PSConstants.CallIconId.CompileDB);
                        }
                        else if (this.IsFirstLevel && !this.BlockUsed)
                        {
                            return Convert.ToInt64(PSConstants.CallIconId.BlockNotReferencedByOB);
                        }
                        else
                        {
                            return Convert.ToInt64(PSConstants.CallIconId.Block);
                        }
                    }
                    else
                    {
                        // Default icon for a deeper row with no compile need and no conflict.
                        return Convert.ToInt64(PSConstants.DependencyIconId.Block);
                    }
                }
            }

            if (attributeId == "Address")
            {
                // Duplicates get a marker in the Address column, except interface rows.
                if (this.Duplicate && XRefBlockType != XRefDependencyBlockType.Interface)
                {
                    return Convert.ToInt64(PSConstants.DependencyIconId.Duplicate);
                }
            }

            // Any attribute not handled above, Details included, yields 1 for first-level rows.
            // The Details states below therefore apply only to deeper rows.
            if (this.IsFirstLevel)
            {
                return 1;
            }

            // For a deeper row with calls combined, more than one location returns state 2; for
            // example, three combined call sites give 2, not 3.
            if (attributeId == "Details"
                && this.HierarchyLevel > 0
                && this.DependencyFilter != null
                && this.DependencyFilter.CombineMultipleCalls
                && this.XRefLocations.Count > 1)
            {
                return 2;
            }

            // A single hidden location turns off go-to navigation for the Details cell.
            if (attributeId == "Details"
                && this.XRefLocations.Count == 1 && this.XRefLocations[0].XRefHidden)
            {
                return Convert.ToInt64(PSConstants.DependencyIconId.DisableGoTo);
            }

            return 0;
        }

        /// <summary>
        /// Gets the attribute.
        /// </summary>
        /// <param name="attributeId">The attribute identifier.</param>
        /// <returns>The attribute.</returns>
        public override object GetAttribute(string attributeId)
        {
            // Returns null when the id is null or the factory check fails; every other id asks the
            // factory for an icon.
            if (attributeId == null || !this.CheckDependencyFactory())
            {
                return null;
            }

            switch (attributeId)
            {
                case "CompileDB":
                    // An unused root-level row swaps in the "not referenced by OB" icon name. For
                    // CompileDB this needs TobeCompiled too, while CompileBlock swaps regardless
                    // of it.
                    if (!BlockUsed && HierarchyLevel == 0 && this.TobeCompiled)
                    {
                        return DependencyFactory.GetIcon("CompileDBNotReferencedByOB", this.CoreIecplObject);
                    }
                    break;
                case "CompileBlock":
                    if (!BlockUsed && HierarchyLevel == 0)
                    {
                        return DependencyFactory.GetIcon("CompileBlockNotReferencedByOB", this.CoreIecplObject);
                    }
                    break;
            }

            return DependencyFactory.GetIcon(attributeId, this.CoreIecplObject);
        }

        /// <summary>
        /// Gets the string attribute.
        /// </summary>
        /// <param name="attributeId">The attribute identifier (serves as column setting id).</param>
        /// <returns>
        /// The string attribute.
        /// </returns>
        public override string GetStringAttribute(string attributeId)
        {
            if (attributeId == null || !this.CheckDependencyFactory())
            {
                return null;
            }

            switch (attributeId)
            {
                case "DependencyStructureTree":
                    {
                        return this.Name;
                    }

                case "Address":
                    {
                        return this.Address;
                    }

                // Call count: DB idents show "1" when calls are not combined. Otherwise the break
                // leads to the location count below, for example 3 locations give "3" and none
                // give an empty string.
                case "CallTimes":
                    {
                        if (this.Ident != null && this.Ident is IDepDBBlock && this.DependencyFilter != null && !this.DependencyFilter.CombineMultipleCalls)
                        {
                            return "1";
                        }

                        break;
                    }

                case "Details":
                    {
                        return this.Details;
                    }

                default:
                    {
                        return null;
                    }
            }

            // Reached only through the CallTimes break; the invariant culture keeps the digits the
            // same in every locale.
            if (this.XRefLocations.Count > 0)
            {
                return this.XRefLocations.Count.ToString(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the children of this instance according to the given policy.
        /// </summary>
        /// <param name="policy">The policy.</param>
        /// <param name="collContext">The collection context.</param>
        /// <returns>
        /// IDomainGridObjectCollection.
        /// </returns>
        public override IDomainGridObjectCollection GetChildren(
                                                       string policy,
                                                       IDomainGridObjectCollectionContext collContext)
        {
            // Without a core object there are no children and null is returned. The policy
            // argument only chooses the collection type; the policy handed on is always
            // "DependencyChildren".
            if (this.CoreIecplObject != null)
            {
                this.Policy = "DependencyChildren";
                DependencyCollection coll;
                if (policy == "CallPath")
                {
                    // A "CallPath" policy builds a call-path collection; any other policy builds
                    // the plain dependency collection. Both receive this row as parent and share
                    // its filter.
                    coll = new CallPathCollection(this.DependencyFactory, this, this.CoreIecplObject, this.Policy,
                        this.WorkingContext, collContext, this.DependencyFilter);
                }
                else
                {
                    coll = new DependencyCollection(this.DependencyFactory, this, this.CoreIecplObject, this.Policy,
                        this.WorkingContext, collContext, this.DependencyFilter);
                }

                return coll;
            }

            return null;
        }
        #endregion

        #region private methods

        /// <summary>
        ///     Name format depends on type of block and whether it is the first level block or not
        /// 
        ///     FirstLevel BAUSTEIN     |  Block
        ///     FirstLevel INSTANCE     |  Block[InstanceDB db_untersetzung1243 referenced by FB X]
        ///     FirstLevel INTERFACE    |  Block[#INTERFACE]
        ///     FirstLevel UDT          |  Block
        ///     Direct call INSTANCE    |  Block[InstanceDB db_untersetzung1243 referenced by FB X]
        ///     Direct call INTERFACE   |  Block[#INTERFACE]  
        ///     Direct call UDT         |  the block referenced by the symbol of symbol-file  
        ///     Call from multiinstance |  Block [#File1.amot_1.huga1243] /FC100  
        ///     DB generated from UDT   |  Block[db_untersetzung3243 (according to udt "my_udt75634235")]
        ///     DB generated from FB    |  Block[InstanceDB db_untersetzung1243]
        ///     DB generated from multinstance-UDT in LAD/FBD |  depends on LAD/FBD-implementation
        ///     DB generated from multinstance-FB in LAD/FBD |  depends on LAD/FBD-implementation
        /// </summary>
        /// <param name="iecplObject">IIECPLObject object</param>
        /// <returns>Name</returns>
        private string GetBlockName(ICoreObject iecplObject)
        {
            // Returns an empty name for a null object. Decoration is worked out from this row's
            // own CoreIecplObject, location and block type.
            if (iecplObject == null)
            {
                return string.Empty;
            }

            // Later steps append suffixes to this base name, and several of them can apply to the
            // same row.
            string name = iecplObject.GetName();

            // CALL PATH

            if ((DependencyFilter.CallPath) && XRefLocationInfo != null && XRefLocationInfo.OperationId == OperationIdCall && !string.IsNullOrEmpty(XRefLocationInfo.Name))
            {
                string calledBlockName;
                if (XRefBlockType == XRefDependencyBlockType.Interface)
                {
                    calledBlockName = XRefLocationInfo.Name.StartsWith("#") ? XRefLocationInfo.Name : "#" + XRefLocationInfo.Name;
                }
                else
                {
                    calledBlockName = XRefLocationInfo.Name;
                }
                return string.Format("{0} ({1})", name, calledBlockName);
            }

            // Multinstance calls
            if (XRefBlockType == XRefDependencyBlockType.Interface || this.XRefBlockType == XRefDependencyBlockType.InstanceDB ||
                this.XRefBlockType == XRefDependencyBlockType.UDT || this.XRefBlockType == XRefDependencyBlockType.DBFromUDT)
            {
                // First-level instance and UDT-derived DBs get the source-block hint. First-level
                // interface/UDT rows with a parent and an ident get the InstanceDBId text filled
                // with the parent's display name, or, if the parent is an interface row, with the
                // parent object's raw name.
                if (this.IsFirstLevel)
                {
                    if (this.XRefBlockType == XRefDependencyBlockType.InstanceDB || this.XRefBlockType == XRefDependencyBlockType.DBFromUDT)
                    {
                        name = CreateInstanceDBName(name);
                    }
                    else
                    {
                        if (this.Parent != null && this.Ident != null)
                        {
                            string formatString = DependencyFactory.ResourceManager.GetString("InstanceDBId");
                            if (((DependencyTreeItem)this.Parent).XRefBlockType != XRefDependencyBlockType.Interface)
                            {
                                name += " " + string.Format(formatString, this.Parent.Name);
                            }
                            else if (this.Parent.CoreIecplObject != null)
                            {
                                name += " " + string.Format(formatString, this.Parent.CoreIecplObject.GetName());
                            }
                        }
                    }
                }
                else if (this.XRefBlockType == XRefDependencyBlockType.Interface)
                {
                    //In Case of Calls from  Multiinstances
                    if (this.IsMfbUdtIdent && this.XRefLocationInfo != null && (!this.DependencyFilter.CombineMultipleCalls || this.XRefLocations.Count == 1))
                    {
                        ////FB3(UDT_2_I, UDT_1_I, -)/LAD/FBD
                        name += this.XRefLocationInfo.XRefHidden ? ", ?" : ", #" + this.XRefLocationInfo.Name;
                    }
                }
                else if (this.XRefBlockType == XRefDependencyBlockType.InstanceDB || this.XRefBlockType == XRefDependencyBlockType.DBFromUDT)
                {
                    name = CreateInstanceDBName(name);
                }
            }

            // DB

            if (CoreIecplObject.IsTypeOf(DataBlockData.FullName))
            {
                if (this.XRefBlockType == XRefDependencyBlockType.GlobalDB)
                {
                    // A global DB linked to a system or user data type gets "(derived from …)". A
                    // linked master of any other type adds nothing, and a DB with no master link
                    // gets the global-DB label.
                    ICoreObject generatedFrom = this.CoreIecplObject.GetLinkedObject(DataBlockData.GeneratedFromMaster);
                    if (generatedFrom != null)
                    {
                        string generatedFromName = string.Empty;

                        if (generatedFrom.IsTypeOf(SystemDatatypeData.FullName)
                            || generatedFrom.IsTypeOf(UserTypeData.FullName))
                        {
                            generatedFromName = generatedFrom.GetName();
                        }

                        if (!String.IsNullOrEmpty(generatedFromName))
                        {
                            MultiLanguageString derivedFrom = new MultiLanguageString("DBDerivedFromResX", "Siemens.Welrator.Lang.BlockLogic.dll", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService", generatedFromName);
                            name = name + " (" + derivedFrom + ")";
                        }

                    }
                    else
                    {
                        // global DB (no UDT)
                        string globalDBName = this.DependencyFactory.ResourceManager.GetString("GlobalDBId");
                        name = name + " " + globalDBName;
                    }

                }

                // Array DBs get their label appended after any global-DB suffix.
                if (XRefBlockType == XRefDependencyBlockType.ArrayDB)
                {
                    string arrayDbName = this.DependencyFactory.ResourceManager.GetString("ArrayDBId");
                    name = string.Format("{0} {1}", name, arrayDbName);
                }
            }

            // when block is used in UDT and generated from instance DB
            if (Parent != null && Parent.CoreIecplObject != null && Parent.CoreIecplObject.IsTypeOf(UserTypeData.FullName))
            {
                // Under a UDT parent, an interface row that exists, is not a TRef and has a live
                // source block gets a "derived from" suffix naming its generated-from master.
                if (!this.CoreIecplObject.IsTRef && this.GeneratedFromBlock != null && XRefBlockType == XRefDependencyBlockType.Interface)
                {
                    ICoreObject basedOn = this.CoreIecplObject.GetLinkedObject(DataBlockData.GeneratedFromMaster);
                    if (basedOn != null)
                    {
                        string basedOnName = basedOn.GetName();

                        MultiLanguageString derivedFrom = new MultiLanguageString("DBDerivedFromResX", "Siemens.Welrator.Lang.BlockLogic.dll", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService", basedOnName);
                        name = name + " (" + derivedFrom + ")";
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Appends the name of block including name of generated from block.
        /// </summary>
        /// <param name="name">The name of block.</param>
        private string CreateInstanceDBName(string name)
        {
            // The InstanceDBId resource is used as a format string with one placeholder for the
            // source block's name.
            string formatString = this.DependencyFactory.ResourceManager.GetString("InstanceDBId");

            // With a live source block, a UDT-derived DB gets the multilingual "derived from" text
            // and any other DB gets the instance hint. Without one, the hint is filled with "?".
            if (this.GeneratedFromBlock != null)
            {
                string generatedFromName = this.GeneratedFromBlock.GetName();
                string instanceDbNameHint = string.Format(formatString, generatedFromName);
                if (this.XRefBlockType == XRefDependencyBlockType.DBFromUDT)
                {
                    MultiLanguageString instanceDbDerivedFrom = new MultiLanguageString("DBDerivedFromResX", "Siemens.Welrator.Lang.BlockLogic.dll", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService", generatedFromName);
                    name = name + " (" + instanceDbDerivedFrom + ")";
                }
                else
                {
                    name = name + " " + instanceDbNameHint;
                }
            }
            else
            {
                name = name + " " + string.Format(formatString, "?");
            }

            return name;
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <returns>The address.</returns>
        private string GetAddress()
        {
            // A null, TRef or deleted object, or one with no business-logic block, yields an empty
            // address. Address then retries on every read.
            string address = string.Empty;

            if (this.CoreIecplObject == null || this.CoreIecplObject.IsTRef || this.CoreIecplObject.IsDeleted)
            {
                return address;
            }

            IIECPLObject iecplObj
                = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(this.CoreIecplObject) as IIECPLObject;

            if (iecplObj == null)
            {
                return address;
            }

            // Rows with a parent get the block type followed by its number, for example FB and 8
            // give "FB8". Multi-instance/UDT ident rows qualify only as a UDT-derived DB with a
            // source block, or as an interface row in call-path mode.
            if (this.Parent != null && this.Parent.CoreIecplObject != null)
            {
                // Special case for UDT-Ident
                if (this.IsMfbUdtIdent)
                {
                    if ((this.GeneratedFromBlock != null && this.XRefBlockType == XRefDependencyBlockType.DBFromUDT)
                        || (this.DependencyFilter.CallPath && this.XRefBlockType == XRefDependencyBlockType.Interface))
                    {
                        address = string.Format("{0}{1}", iecplObj.Blocktype, iecplObj.Number);
                    }
                }
                else
                {
                    address = string.Format("{0}{1}", iecplObj.Blocktype, iecplObj.Number);
                }
            }

            // This is no nested ident ->FirstLevel (a user data type has no number, so it gets no address)
            if (this.Ident == null && this.IsFirstLevel && iecplObj.Blocktype != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT)
            {
                address = string.Format("{0}{1}", iecplObj.Blocktype, iecplObj.Number);
            }

            return address;
        }

        /// <summary>
        /// Checks the duplicate state of this object and cache it.
        /// </summary>
        private void CheckDuplicateState()
        {
            // These early exits leave the cache flag unset, so Duplicate stays false and the check
            // runs again on the next read.
            if (this.DependencyFactory == null
                || this.DependencyFactory.FrameInformation.TargetProgram == null
                || this.XRefBlockType == XRefDependencyBlockType.SFB
                || this.XRefBlockType == XRefDependencyBlockType.SFC)
            {
                return;
            }

            this.m_IsDuplicateStateCached = true;

            // Only the factory's target program is searched; the array form matches the lookup
            // helper's parameter.
            ICoreObject[] targets = new[] { this.DependencyFactory.FrameInformation.TargetProgram };

            if (targets[0] == null || targets[0].IsTRef)
            {
                this.m_IsDuplicate = false;
                return;
            }
            else
            {
                // For instance DBs an address with one comma is split and each part is checked,
                // and the row counts as a duplicate if either part is. Any other address is
                // checked whole.
                if (XRefBlockType == XRefDependencyBlockType.InstanceDB)
                {
                    string[] addresses = Address.Split(',');

                    if (addresses.Length == 2)
                    {
                        // InstanceDB with UDT and newer FB
                        // check both adresses
                        m_IsDuplicate = CheckForBlocksWithSameAddress(targets, addresses[0]);
                        m_IsDuplicate |= CheckForBlocksWithSameAddress(targets, addresses[1]);
                    }
                    else
                    {
                        // InstanceDB with UDT
                        m_IsDuplicate = CheckForBlocksWithSameAddress(targets, Address);
                    }
                    return;
                }
                else
                {
                    this.m_IsDuplicate = CheckForBlocksWithSameAddress(targets, Address);
                }
            }
        }

        /// <summary>
        /// An empty address never counts as a duplicate. Otherwise the row is a duplicate when the
        /// lookup in the first target finds more than one block with that address.
        /// </summary>
        private bool CheckForBlocksWithSameAddress(ICoreObject[] targets, string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            ICoreObject[] blocks = BlockLookupUtil.FindBlockByAddress(this.GetBlockService(), targets[0], address);

            return (blocks != null && blocks.Length > 1);
        }

        /// <summary>
        /// Check whether the this.DependencyFactory is not null. <br/>
        /// If this.DependencyFactory is not null, then it will check whether
        /// this.DependencyFactory.FrameInformation.TargetProgram is not null.<br/>
        /// If this.DependencyFactory.FrameInformation.TargetProgram is not null,
        /// then it will check whether this.DependencyFactory.FrameInformation.TargetProgram is deleting,
        /// and then check whether this.DependencyFactory.FrameInformation.TargetProgram is deleted. <br/>
        /// </summary>
        /// <returns> <c>true</c> if all of the check are satisified.</returns>
        private bool CheckDependencyFactory()
        {
            // Guards every attribute getter: all of factory, frame information and target program
            // must exist, and the program must be neither deleting nor deleted.
            if (this.DependencyFactory == null || this.DependencyFactory.FrameInformation == null || this.DependencyFactory.FrameInformation.TargetProgram == null)
            {
                return false;
            }

            if (this.DependencyFactory.FrameInformation.TargetProgram.IsDeleting || this.DependencyFactory.FrameInformation.TargetProgram.IsDeleted)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Check the Consistency in order to compile the block.
        /// </summary>
        /// <param name="block">The block to be checked.</param>
        /// <param name="xRefDependencyBlockType">The type of block.</param>
        /// <returns>True : block need to be compiled. <br/>
        /// False : block do not need to be compiled.
        /// </returns>
        /// <remarks>For a local instance DB, which is not used in the Root block of cross reference, the interface check should be
        /// performed, to find out, if a block, which is using this instance DB, has less interface version.</remarks>
        private bool CheckConsistency(ICoreObject block, PSConstants.XRefDependencyBlockType xRefDependencyBlockType)
        {
            // True means "needs compile". If the one-argument consistency check already says so,
            // that wins. Otherwise the interface is verified for root rows and for interface rows
            // under a parent; any other row with a parent returns false.
            if (!CheckConsistency(block))
            {
                IIECPLObject compileBlock = IecplUtilities.GetIECPLObject(block);
                if (this.Parent != null)
                {
                    if (xRefDependencyBlockType.Equals(XRefDependencyBlockType.Interface))
                    {
                        return CheckInterface4Compile(compileBlock);
                    }
                }
                else
                {
                    return CheckInterface4Compile(compileBlock);
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check the consistency of the block.
        /// </summary>
        /// <param name="compileBlock">The block to be checked.</param>
        /// <returns>True : block need to be compiled. <br/>
        /// False : block do not need to be compiled.
        /// </returns>
        private static bool CheckInterface4Compile(IIECPLObject compileBlock)
        {
            // The cast throws InvalidCastException if the block interface is not the internal
            // implementation; a failed verification means a compile is needed.
            IBLBlockInterfaceInternal blockInterface = (IBLBlockInterfaceInternal)compileBlock.BlockInterface;
            return !blockInterface.VerifyInterface(true, false, true);
        }
        #endregion

    }
}
