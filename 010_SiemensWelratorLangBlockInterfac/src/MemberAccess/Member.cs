/*
 * Represents one member of a block interface on top of its stored declaration line (IXmlPartLine).
 * Most getters call GetLine(), which finds the line again from the declaration whenever
 * CheckVersion() fails, and then combine the line's flags with the declaration and the parent
 * chain. Setters call GetLine(property) so the changeability check runs first, make the change
 * inside a declaration transaction, and then raise change events through the declaration's
 * EventBroker. ChangeableProperties is computed on first read and cached in
 * m_ChangeableProperties, with MemberProperty.All marking "not yet computed"; InvalidateChildren
 * and EvalChangeableProperties reset it. GetService hands out adapters, and EnumerateArrayElements
 * yields ArrayElement children for arrays and string characters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.UserAttributes;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.Model.Block;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    /// <summary>
    /// Abstract base for block interface members, built on MemberContainer; the debugger shows the
    /// DebuggerDisplay() text and uses MemberDebugView as its proxy. Derived types choose a
    /// constructor and may pass a fixed set of changeable properties.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(MemberDebugView))]
    internal abstract class Member : MemberContainer, IMemberPrivate, IMemberInternal
    {
        #region fields

        /// <summary>
        /// Cached declaration line. It becomes null once the declaration is no longer alive, and
        /// GetLine(MemberProperty) looks it up again whenever the version check fails or it is
        /// null.
        /// </summary>
        private IXmlPartLine m_Line;
        /// <summary>
        /// Cached changeability mask. MemberProperty.All means "not evaluated yet", so the
        /// ChangeableProperties getter replaces it with GetChangeableProperties() on the next read;
        /// a computed result equal to All is simply recomputed on each read.
        /// </summary>
        private MemberProperty m_ChangeableProperties;
        /// <summary>
        /// Property container for the UI, created on the first GetPropertyContainer() call and then
        /// reused for the life of this instance.
        /// </summary>
        private UiObjectMember m_UiObjectWrapper;
        /// <summary>
        /// Project-texts property container, created by GetProjectTextsPropertyContainer() on first
        /// use and then reused.
        /// </summary>
        private IPropertyContainer m_ProjectTextsWrapper;

        /// <summary>
        /// Back reference to the owning member list. Hidden from the debugger so that browsing a
        /// member does not expand the list it belongs to.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IMemberList MemberListBackRef { get; set; }

        #endregion fields

        #region c'tors

        /// <summary>
        /// Derives the member id from the parent and the line through GetPath, which can reuse the
        /// line's own MemberID instead of building a new one.
        /// </summary>
        protected Member(IMemberContainerPrivate parent, IXmlPartLine line)
            : this(parent, line, GetPath(parent, line))
        {
        }

        /// <summary>
        /// Builds the member id by appending the given local id to the parent's MemberID.
        /// </summary>
        protected Member(IMemberContainerPrivate parent, IXmlPartLine line, uint id)
            : this(parent, line, MemberID.Build(parent.MemberID, id))
        {
        }

        /// <summary>
        /// Starts the changeability cache at MemberProperty.All, so the first read of
        /// ChangeableProperties computes the real mask.
        /// </summary>
        protected Member(IMemberContainerPrivate parent, IXmlPartLine line, MemberID id)
            : base(parent, id)
        {
            m_Line = line;
            m_ChangeableProperties = MemberProperty.All;
        }

        /// <summary>
        /// Takes a caller-supplied changeability mask. Unless it equals MemberProperty.All it is
        /// returned as it is, until InvalidateChildren or EvalChangeableProperties resets the field
        /// to All.
        /// </summary>
        protected Member(IMemberContainerPrivate parent, IXmlPartLine line, MemberID id, MemberProperty changeableProperties)
            : base(parent, id)
        {
            m_Line = line;
            m_ChangeableProperties = changeableProperties;
        }

        /// <summary>
        /// Picks the member id for a new member. The line's stored MemberID is reused only for
        /// root-context or section-level lines under a parent without indices; every other case,
        /// such as a member below an array element whose parent id carries indices, builds parent
        /// id plus line.Id.
        /// </summary>
        static private MemberID GetPath(IMemberContainerPrivate parent, IXmlPartLine line)
        {
            // A line without a context always takes the building path at the end.
            MemberContext ctxt = line.Context;
            if (ctxt != null && (ctxt.IsRootContext || ctxt.InsideTypeKind == TypeDataKind.Section))
            {
                // A parent with indices (an array element, for example) must contribute its
                // indexed path, so the line's stored id cannot stand in for it.
                if (!(parent.MemberID.HasIndices)) // If parent doesn't have indices do not build MemberId from line.MemberId but use line.MemberId directly, to improve performance
                    return line.MemberID;
            }
            // Fallback path: combine the parent's full id, indices included, with the line's own
            // id.
            return MemberID.Build(parent.MemberID, line.Id);
        }

        #endregion c'tors

        #region line functionality

        /// <summary>
        /// Public accessor that never returns null. When no line can be found it returns
        /// XmlPartLine.Invalid, so getters can dereference the result without a check; only the
        /// private overload below can hand back null.
        /// </summary>
        public IXmlPartLine GetLine()
        {
            return GetLine(MemberProperty.None) ?? XmlPartLine.Invalid;
        }
        /// <summary>
        /// Re-resolves the cached line when the version check fails or the cache is empty, and
        /// resets cached children. A property other than None also runs CheckReadOnly, which throws
        /// when that property may not be changed. Setters pass their property here so the check
        /// happens before any edit, and they return quietly when the result is null.
        /// </summary>
        private IXmlPartLine GetLine(MemberProperty property)
        {
            // Re-resolution is needed either because the stored version no longer matches or
            // because an earlier lookup left the cache empty.
            if (!CheckVersion() || m_Line == null)
            {
                // invalidate the line, comment and typedata member's hidden versions if necessary
                if (m_Line != null && (m_Line.Id != MemberID.LastId && m_Line.Id != 0)) // When Line = Base interesting id value is 0
                    ChangeMemberID(m_Line);

                // if the member is in the history store no longer in the storage
                // decl becomes zombie
                if (!this.Declaration.IsAlive)
                {
                    // A dead declaration keeps the member as a zombie: the line stays null and
                    // later setters return without doing anything.
                    m_Line = null;
                }
                // check if line is still the same (a bit faster than looking up from the root part)
                else if (m_Line != null && MemberID.Depth == 1 && m_Line.Id != 0)
                {
                    // First-level members with a non-zero id take the faster lookup by id in the
                    // root part. A missing RootPart leaves the line null through the
                    // null-conditional call.
                    m_Line = (XmlPartLine)Declaration.RootPart?.FindMemberById(m_Line.Id);
                }
                else
                {
                    // into all other cases we use the slower path and try to find the line from the root part by path
                    m_Line = (XmlPartLine)Declaration.LookupPath(this.GetMemberIdRaw());
                }

                // reset all cached members
                InvalidateChildren();
            }

            // check if a particular member property can be changed for this member.
            if (property != MemberProperty.None)
            {
                // Throws when the requested property is not changeable, so the caller's edit never
                // starts.
                CheckReadOnly(property);
            }

            // May be null here after a failed lookup or for a dead declaration; the public
            // GetLine() maps that to XmlPartLine.Invalid.
            return m_Line;
        }

        /// <summary>
        /// Extends the base invalidation. It can also drop or refresh the cached line, and it
        /// always resets the changeability cache so the mask is recomputed on the next read.
        /// </summary>
        protected override void InvalidateChildren(bool invalidateLine = false, bool resetRealChildren = true)
        {
            if (invalidateLine && m_Line != null)
            {
                // Only first-level members whose line id is below 49 are looked up again at once
                // by id in the root part. Every other line is set to null, which makes the next
                // GetLine() look it up again. Example: a first-level line with id 5 is re-fetched,
                // while a nested member's line is cleared.
                m_Line = m_Line.Id < 49 && MemberID.Depth == 1 ? (XmlPartLine)Declaration.RootPart.FindMemberById(m_Line.Id) : null;
            }

            // Properties such as the HMI flags depend on the line and on the parents, so any
            // invalidation must force a new evaluation.
            m_ChangeableProperties = MemberProperty.All;

            // Lets the container base reset its cached child members as well.
            base.InvalidateChildren(invalidateLine, resetRealChildren);
        }

        /// <summary>
        /// Parameterless form used by GetLine after a re-resolution. It keeps the line and resets
        /// the real children as the defaults of the overload specify.
        /// </summary>
        public void InvalidateChildren()
        {
            InvalidateChildren(invalidateLine: false);
        }

        /// <summary>
        /// Explicit interface entry that forwards to the internal overload with its optional old
        /// and new values.
        /// </summary>
        void IMemberPrivate.RaiseChangedEvent(MemberProperty property, object newValue, object oldValue)
        {
            RaiseChangedEvent(property, newValue, oldValue);
        }

        /// <summary>
        /// Builds the event arguments and sends them through the declaration's event broker. For
        /// name, type, accessibility, HMI and setpoint changes the arguments carry the declaration
        /// plus MemberID.OnlyIdPath() instead of this instance; all other properties pass the
        /// member object itself.
        /// </summary>
        internal void RaiseChangedEvent(MemberProperty property, object newValue = null, object oldValue = null)
        {
            ChangedEventArgs args;
            switch (property)
            {
                case MemberProperty.Name:
                case MemberProperty.Type:
                case MemberProperty.Accessibility:
                case MemberProperty.HmiVisible:
                case MemberProperty.HmiAccessible:
                case MemberProperty.SetPoint:
                case MemberProperty.HmiReadonly:
                    // Arguments addressed by declaration and id path, with old value before new
                    // value.
                    args = new ChangedEventArgsEx(this.Declaration, this.MemberID.OnlyIdPath(), property, EventCause.Member, oldValue, newValue);
                    break;
                default:
                    // Arguments addressed by the member instance itself.
                    args = new ChangedEventArgsEx(this, property, EventCause.Member, oldValue, newValue);
                    break;
            }
            Declaration.EventBroker.RaiseChangedEvent(args);
        }

        /// <summary>
        /// Decides whether an offset can be shown for this member. Symbolic-only declarations,
        /// constants, disposed members and invalid types never show one. Each block family then
        /// adds its own rules, and families that do not return early fall through to the
        /// parameter-access test at the end.
        /// </summary>
        bool IMemberPrivate.CanShowOffset()
        {
            IDeclaration decl = Declaration;
            // These conditions rule out an offset before the type data is read at all.
            if (decl.SymbolicAccessOnly || Section == Section.Const || IsDisposed)
                return false;
            ITypeDataPrivate td = TypeDataPrivate;
            // Type data that is not valid has no layout, so no offset is shown.
            if (!td.IsValid)
                return false;
            switch (decl.BlockTypeFamily)
            {
                case BlockTypeFamily.PLC:
                    // PLC-family blocks show offsets only for classic PLCs.
                    return decl.IsClassicPLC;
                case BlockTypeFamily.DataBlock:
                    // Members inside a symbolic-access block never show an offset in data blocks.
                    if (((IMemberPrivate)this).Context.InsideSymbolicAccessBlock)
                        return false;
                    // Non-multi-instance members always qualify. A multi-instance qualifies only
                    // when it is not a symbolic-access block and its parameter access is NetInOut.
                    return !td.IsMultiInstance || (!td.IsSymbolicAccessBlock && ParameterAccess == ParameterAccess.NetInOut);
                case BlockTypeFamily.ClassicDataBlock:
                case BlockTypeFamily.HmiGlobalDataBlock:
                    // Classic and HMI global data blocks always show offsets.
                    return true;
                case BlockTypeFamily.FunctionBlock:
                    // For non-classic function blocks every ancestor that is a Member is checked:
                    // any one inside a symbolic-access block, or any multi-instance in the InOut
                    // section, hides the offset.
                    if (!decl.IsClassicPLC)
                    {
                        Member acc = this;
                        do
                        {
                            if (acc.Context.InsideSymbolicAccessBlock)
                                return false;
                            if (acc.TypeDataPrivate.IsMultiInstance && acc.Section == Section.InOut)
                                return false;
                            // The walk ends at the first parent that is not a Member, which is the
                            // section or view level.
                            acc = acc.ParentPrivate as Member;
                        } while (acc != null);
                        // A multi-instance member that passed the ancestor walk decides here and
                        // skips the final parameter-access test.
                        if (td.IsMultiInstance)
                        {
                            return !td.IsSymbolicAccessBlock && ParameterAccess == ParameterAccess.NetInOut;
                        }
                    }
                    break;
                case BlockTypeFamily.DeviceDataBlock:
                    // For device data blocks on plus PLCs the walk climbs to the first-level
                    // ancestor; when that ancestor is a multi-instance, no offset is shown.
                    if (decl.IsPlusPLC)
                    {
                        Member acc = this;
                        while (acc.MemberID.Depth > 1)
                        {
                            // This is a hard cast, so every parent above depth 1 must be a Member.
                            acc = (Member)acc.ParentPrivate;
                        }
                        if (acc.TypeDataPrivate.IsMultiInstance)
                        {
                            return false;
                        }
                    }
                    break;
            }
            // Fallback for every family that did not return earlier: only None, Static, InOut,
            // NetInOut and NetOut parameter accesses show offsets, so In, Out and any other access
            // hide them.
            ParameterAccess parameterAccess = ParameterAccess;
            return parameterAccess == ParameterAccess.None || parameterAccess == ParameterAccess.Static || parameterAccess == ParameterAccess.InOut || parameterAccess == ParameterAccess.NetInOut || parameterAccess == ParameterAccess.NetOut;
        }

        /// <summary>
        /// Hands the type check for this member to the storage manager's TypeValidator. The flag
        /// tells it whether the check runs while a type is being set.
        /// </summary>
        public void CheckType(bool settingType)
        {
            TypeValidator checkType = Declaration.StorageManager.TypeValidator;
            checkType.CheckType(this, settingType);
        }
        #endregion

        #region public interface impl

        #region IMember impl

        #region name

        /// <summary>
        /// The name shown for the member. For lines marked as external memory, when the view shows
        /// neither extended external-memory naming nor copy-paste naming, the block's entity name
        /// can replace the line name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override string Name
        {
            [DebuggerStepThrough]
            get
            {
                IXmlPartLine line = GetLine();

                // Views that request ExtendedExtMemNaming or CopyPasteNaming always get the stored
                // line name.
                if (line.Has(MemberFlags.ExternalMemory) && !MemberViewPrivate.CanShow(ViewElements.ExtendedExtMemNaming | ViewElements.CopyPasteNaming))
                {
                    IDeclaration decl = Declaration;
                    string declName = decl.EntityName;

                    // For HMI global data blocks the entity name is used only when the view shows
                    // HmiUdtNaming; otherwise the stored line name is returned.
                    if (decl.BlockTypeFamily == BlockTypeFamily.HmiGlobalDataBlock)
                    {
                        if (MemberViewPrivate.CanShow(ViewElements.HmiUdtNaming))
                        {
                            return declName;
                        }
                    }
                    else if (line.ContainingPart.FindMemberByName(declName) == null)
                    {
                        return declName;
                    }
                }
                
                return line.Name;
            }
            set
            {
                // Passing MemberProperty.Name runs the changeability check before the rename.
                IXmlPartLine line = GetLine(MemberProperty.Name);
                if (line == null)
                    return;
                // The old name is kept for the change event and for undoing the temporary
                // return-value rename.
                String oldName = line.Name;

                // SetName reports whether a change took place, and only then do events fire. The
                // Name event is bracketed by two RenameRetValMember calls: the first reports a
                // rename of the Ret_Val line when the new name equals the block name, the second
                // when the old name did.
                if (line.SetName(value, this))
                {
                    // temporarily rename return val member if it has the same name like the block
                    RenameRetValMember(value, renameTo: true);

                    RaiseChangedEvent(MemberProperty.Name, value, oldName);

                    RenameRetValMember(oldName, renameTo: false);
                }
            }
        }

        /// <param name="renameTo">
        /// <c>true</c> if we want to rename from name to "Ret_Val" (this is the case while the setting the new name)
        /// <c>false</c> if we want to rename from "Ret_Val" to name (this is the case while raising the "after-change-event" )
        /// </param>
        internal void RenameRetValMember(string name, bool renameTo)
        {
            // Raises a synthetic rename event for the Ret_Val line of a function in a device data
            // block whose block name equals the given name, compared case-insensitively. Only
            // first-level members take part. With renameTo true the event goes from the entity
            // name to "Ret_Val"; with false it goes from "Ret_Val" to the entity name.
            if (MemberID.Depth != 1)
                return;

            IDeclaration decl = Declaration;
            // All three conditions must hold: device data block family, a case-insensitive match
            // of the block's entity name, and a block class of Function.
            if (decl.BlockTypeFamily == BlockTypeFamily.DeviceDataBlock && decl.EntityName.Equals(name, StringComparison.InvariantCultureIgnoreCase) && decl.BlockType == Types.DOLExternal.TypeSystem.BlockClass.Function)
            {
                name = "Ret_Val";
                var oldName = decl.EntityName;
                // The swap decides the direction of the event, since name is passed as old value
                // and oldName as new value below.
                if (renameTo)
                    Lang.Toolbox.Misc.Swap(ref name, ref oldName);

                // The event is addressed to the return-value line's own MemberID, not to this
                // member.
                var line = Utilities.GetRetValLine(decl);
                var retValMemberId = line.MemberID;

                var args = new ChangedEventArgsEx(decl, retValMemberId, MemberProperty.Name, EventCause.Member, name, oldName);
                decl.EventBroker.RaiseChangedEvent(args);
            }
        }
        #endregion name

        /// <summary>
        /// The type name comes from the base getter. The setter runs the Type changeability check
        /// and then lets the line apply the new type name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override string TypeName
        {
            [DebuggerStepThrough]
            get
            {
                return base.TypeName;
            }
            set
            {
                IXmlPartLine line = GetLine(MemberProperty.Type);
                if (line != null)
                {
                    line.SetTypeName(value, this);
                }
            }
        }

        /// <summary>
        /// Display text of the type, built by the view's display-string provider, which also
        /// receives whether the declaration is an instance DB and whether it is know-how protected.
        /// </summary>
        public string TypeDisplay
        {
            get
            {
                IDeclaration decl = Declaration;
                ITypeDataDisplayStringProvider provider = MemberViewPrivate.TypeDataDisplayStringProvider;
                return provider.GetDisplay(decl, this, decl.IsInstanceDB, decl.IsKnowHowProtected);
            }
        }

        #region TypeData

        /// <summary>
        /// Type data of the line, adjusted to where the member is used. At most one adjustment
        /// applies: byte-sized BOOL may become a bit BOOL, odd string arrays may become classic
        /// string arrays, and references to external or named-value types are cloned for this
        /// declaration.
        /// </summary>
        public override ITypeDataPrivate TypeDataPrivate
        {
            get
            {
                IXmlPartLine line = GetLine();
                var td = line.TypeData;
                // The boolean flag true lets the first-level rule for device data blocks in
                // UpdateBoolTypeSize apply.
                if (td.IsByteBool())
                    td = UpdateBoolTypeSize(td, line, true);
                else if (td.IsOddStringArray)
                {
                    IDeclaration decl = Declaration;
                    // A classic string array is used for PLC-family blocks, for Retain members,
                    // and for Temp members of declarations that are not symbolic-access-only.
                    if (decl.BlockTypeFamily == BlockTypeFamily.PLC || Remanence == ParameterArea.Retain
                        || (!decl.SymbolicAccessOnly && Section == Section.Temp))
                    {
                        td = TypeDataFactory.Instance.CreateClassicStringArray(td);
                    }
                }
                else if (CheckIfTypeDataHasExternalOrNamedValueTypeReference(td))
                {
                    // Cloning is skipped while system-library creation is active, as the helper at
                    // the end of the class shows.
                    td = td.CloneForTarget(this.Declaration); // maybe clone TD for target in order to bypass NamedValueType kind referencing
                }
                return td;
            }
        }

        /// <summary>
        /// Decides whether a byte-sized BOOL must be turned into a bit-slot BOOL. Later branches
        /// overwrite the library-type result only where they assign bitSlot, so a fixed Retain
        /// remanence forces a bit slot even for a library type whose declaration supports byte
        /// BOOLs. Non-byte-BOOL types and lines without a context come back unchanged.
        /// </summary>
        internal ITypeDataPrivate UpdateBoolTypeSize(ITypeDataPrivate td, IXmlPartLine line, bool bitSlotInFCs)
        {
            MemberContext context = line?.Context;
            if (td.IsByteBool() && context != null)
            {
                bool bitSlot = false;
                // Library types outside system-library creation take a bit slot when the
                // declaration lacks byte-BOOL support, is in the PLC family, or is a non-symbolic
                // classic data block.
                if (context.InsideType.IsLibraryType && !BlockInterfaceContext.IsCreateSysLibActive)
                {
                    IDeclaration parent = Declaration;
                    bitSlot = !parent.Features.SupportsByteBool || parent.BlockTypeFamily == BlockTypeFamily.PLC || (!parent.SymbolicAccessOnly && parent.BlockTypeFamily == BlockTypeFamily.ClassicDataBlock);
                }
                if ((byte)(context.FixedRemanence) == 0xFF) // special value reserved for dynamic invocations of remanence-related methods
                {
                    // The remanence is derived from the first-level line. Retain forces a bit
                    // slot, NonRetain gives one only for non-symbolic declarations, and any other
                    // result leaves the earlier decision as it was.
                    var derivedRemanence = GetFlmRemanence(GetFirstLevelLineFB());
                    if (derivedRemanence == ParameterArea.Retain)
                    {
                        bitSlot = true;
                    }
                    else if (derivedRemanence == ParameterArea.NonRetain)
                    {
                        bitSlot = !(Declaration.SymbolicAccessOnly);
                    }
                }
                else if (context.FixedRemanence == ParameterArea.Retain)
                {
                    // A fixed Retain context always uses a bit slot.
                    bitSlot = true;
                }
                else if (bitSlotInFCs)
                {
                    // Needs all of: depth 1, not an array, not in Temp, and a device data block.
                    // Example: a plain BOOL directly in the Static section of such a block becomes
                    // a bit BOOL.
                    if (MemberID.Depth == 1 && !td.IsArray && line.Section != Section.Temp && Declaration.BlockTypeFamily == BlockTypeFamily.DeviceDataBlock)
                    {
                        // first level ByteBool member: change its type to BitBool
                        bitSlot = true;
                    }
                }
                if (bitSlot)
                {
                    // The factory derives the bit-slot BOOL from the original type data.
                    td = TypeDataFactory.Instance.CreateBoolType(td);
                }
            }
            return td;
        }
        #endregion
        #region softwaretype
        /// <summary>
        /// Software type of the operand. Non-reference types convert directly. References are
        /// rebuilt as an SPL reference type around the converted referenced type, and a named-value
        /// type is first replaced by its base type.
        /// </summary>
        public override Types.DOLExternal.TypeSystem.ISplSwType SplType
        {
            get
            {
                ITypeDataPrivate splTypeData = this.TypeDataPrivate;
                if (!splTypeData.IsReference)
                {
                    return splTypeData.OperandSoftwareType();
                }

                // Named-value type can't be directly converted to an SPL type, so use the base type of the named-value type, since SPL does not support NVTs anyway
                if (splTypeData.ReferencesNamedValueType)
                    splTypeData = (ITypeDataPrivate)splTypeData.TryGetNamedValueTypeBaseTypeData();

                // The converter and the type system both come from the declaration's working
                // context, so the resulting types belong to that context.
                IWorkingContext ctx = this.Declaration.WorkingContext;
                ISplTypeConverter splTypeConverter = SplTypes.CreateTypeConverter(ctx);
                ISplType splTypeOfReferencedObject = splTypeConverter.TryConvert(
                    splTypeData.GetReferencedType().OperandSoftwareType(), this);

                ISplTypeSystem splTypeSystem = SplTypes.GetTypeSystem(ctx);
                return (ISplSwType)splTypeSystem.GetTypeFactory().CreateReferenceType(splTypeOfReferencedObject);
            }
        }

        #endregion        
        #region context IMemberPrivate

        /// <summary>
        /// Member context of the current line, found again through GetLine() on every read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public MemberContext Context
        {
            get { return GetLine().Context; }
        }

        #endregion context

        #endregion IMember impl

        #region UiObject

        /// <summary>
        /// Explicit interface forward to the cached UI property container.
        /// </summary>
        IPropertyContainer IMemberBase.GetPropertyContainer()
        {
            return GetPropertyContainer();
        }
        #endregion UiObject

        #region parent
        /// <summary>
        /// Public parent exposed as the private parent container, which may be a section, a member
        /// or the view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IMemberContainer IMember.Parent
        {
            get { return this.ParentPrivate; }
        }
        #endregion parent

        #region MemoryLayout
        /// <summary>
        /// Memory layout of the member. NoOffsetsMemoryLayout.Instance is returned when the
        /// declaration has no offsets or offset storage, the member is disposed or constant, or any
        /// ancestor references an external block without offsets.
        /// </summary>
        public virtual IMemoryLayout MemoryLayout
        {
            get
            {
                IDeclaration decl = this.Declaration;
                if (!decl.HasOffsets || !decl.HasOffsetStorage || IsDisposed || Section == Section.Const
                    || IsInsideReferencedBlockWithoutOffsets())
                {
                    return NoOffsetsMemoryLayout.Instance;
                }
                // Only when every guard above passes is a real layout built by the factory.
                return GetMemoryLayout();
            }
        }

        /// <summary>
        /// Walks all ancestors up to the root. It returns true as soon as one of them is a
        /// reference to an external declaration that exists and has no offsets; a null external
        /// declaration does not count.
        /// </summary>
        private bool IsInsideReferencedBlockWithoutOffsets()
        {
            for (IMemberContainerPrivate parent = ParentPrivate; parent != null; parent = parent.ParentPrivate)
            {
                ITypeDataPrivate td = parent.TypeDataPrivate; 
                if (td.IsReference && td.IsExternalType) // Support of NVTs not neccassary here, since NVT type data can't be references, so only IsExternalType must be evaluated here
                {
                    IDeclaration external = td.GetExternalDeclaration();
                    if (external != null && !external.HasOffsets)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a layout through the factory without the guards of MemoryLayout, so callers of
        /// this method must know that offsets exist.
        /// </summary>
        public IMemoryLayout GetMemoryLayout()
        {
            return MemoryLayoutFactory.Instance.Create(this);
        }
        #endregion MemoryLayout

        #region Remanence (symbol with "R" or "NR") - no constants!

        /// <summary>
        /// Retentivity of the member. PLC-family blocks and device data blocks outside a parameter
        /// instance are always NonRetain. Otherwise the first-level line decides: a parameter with
        /// valid type data is NonRetain, and everything else is resolved by GetFlmRemanence.
        /// </summary>
        public ParameterArea Remanence
        {
            get
            {
                IDeclaration declaration = Declaration;
                if (declaration.BlockTypeFamily == BlockTypeFamily.PLC)
                    return ParameterArea.NonRetain;
                else if (declaration.BlockTypeFamily == BlockTypeFamily.DeviceDataBlock && !Utilities.IsInsideParameterInstance(this))
                {
                    return ParameterArea.NonRetain;
                }
                else
                {
                    // The first-level line is the line itself, the context's remanence owner, or
                    // the FirstLevelMember's line, in that order.
                    IXmlPartLine fmember = GetFirstLevelLineFB();
                    if (fmember.ParameterAccess != ParameterAccess.None && fmember.TypeData.IsValid)
                        return ParameterArea.NonRetain;

                    return GetFlmRemanence(fmember);
                }
            }
            set
            {
                // The setter only acts when the value differs, the current value is not NonRetain,
                // and the PLC is not classic; in every other case the call has no effect. It edits
                // the line through SetRemanence and then raises the event with the old value.
                ParameterArea remanence = this.Remanence;
                if (value != remanence  
                && remanence!=ParameterArea.NonRetain 
                && !Declaration.IsClassicPLC) // Classic PLC doesn't support remanence
                {
                    // The Remanence changeability check runs here and throws when the property is
                    // locked.
                    IXmlPartLine changedLine = GetLine(MemberProperty.Remanence);
                    if (changedLine == null)
                        return;

                    SetRemanence(changedLine, value);
                    RaiseChangedEvent(MemberProperty.Remanence, value, remanence);
                }
            }
        }

        /// <summary>
        /// Resolves remanence from a first-level line. A missing context gives NonRetain and a
        /// fixed context value wins. A shadow context inside a DB part uses the line's Remanence. A
        /// data-block context uses the first-level member's Remanence, overlays are Retain, and
        /// everything else uses the stored value.
        /// </summary>
        internal ParameterArea GetFlmRemanence(IXmlPartLine flm)
        {
            MemberContext ctxt = flm.Context;
            if (ctxt == null) 
                return ParameterArea.NonRetain;

            ParameterArea fixedRentention = ctxt.FixedRemanence;
            // Only this reserved value makes the method evaluate the line; any other fixed value
            // is returned as it is.
            if (fixedRentention != (ParameterArea)0xFF)// special value reserved for dynamic invocations of remanence-related methods 
            {
                return fixedRentention;
            }
            else if (ctxt is MemberContextShadow && flm.ContainingPart is XmlDBPart)
            {
                return flm.Remanence;
            }
            else
            {
                if (ctxt.InsideTypeKind == TypeDataKind.DataBlock)
                {
                    // take the first level member's remanence
                    return this.FirstLevelMember.Remanence;
                }
                else if (Utilities.IsOverlay(flm))
                {
                    // Overlay lines always report Retain, whatever their stored value.
                    return ParameterArea.Retain;
                }
                return flm.StoredRemanence;
            }
        }

        /// <summary>Set the remanence property value on the first level member that belongs to given member </summary>
        static private void SetRemanence(IXmlPartLine changedLine, ParameterArea newRemanence)
        {
            IDeclaration declaration = changedLine.Declaration;
            if (declaration.HasGlobalRemanence)
            {
                // Throws InvalidOperationException with the line's name and id for nested lines.
                if (!changedLine.IsFirstLevelMember)
                    throw new InvalidOperationException("Must be a first-level member: " + changedLine.Name + " (" + changedLine.MemberID + ")");

                Utilities.SetDbRetainFlag(declaration, newRemanence == ParameterArea.Table );
            }
            else
            {
                // The transaction is scoped to the line's section.
                using (declaration.Transaction(MemberProperty.Remanence, changedLine.Section))
                {
                    changedLine.SetRemanence(newRemanence);
                }
            }
        }
        #endregion

        #region IsOverlayMember

        /// <summary>
        /// Whether the line overlays an earlier member, judged by Utilities.IsOverlay. The setter
        /// requires overlay support in the declaration and a predecessor line. It writes the new
        /// overlay target to this line and to every overlay line that directly follows it, then
        /// re-checks the type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public virtual bool IsOverlayMember
        {
            get
            {
                return Utilities.IsOverlay(this.GetLine());
            }
            set
            {
                // Overlay changes are checked against Type changeability, because they alter the
                // storage type.
                var line = GetLine(MemberProperty.Type);
                if (line == null)
                    return;
                // Setting the current state again does nothing, not even raising an event.
                if (Utilities.IsOverlay(line) == value)
                    return;

                // Check pre-conditions
                IDeclaration decl = Declaration;
                if (!Utilities.AreOverlayMembersAllowed(decl))
                    throw new NotSupportedException($"Cannot set IsOverlayMember for {this} inside {decl}");

                // The type name before the change is used as both old and new value of the Type
                // event raised afterwards.
                string backupStr = line.TypeName;
                using (decl.Transaction(MemberProperty.Type, Section))
                {
                    // Zero means "no overlay"; it is kept when the member is made non-overlaying.
                    uint overlayMemberId = 0; // reset overlaying member -> delete

                    if (value)
                    {
                        // make member overlay the existing member: we do not allow to overlay the very first member
                        var prev = (XmlPartLine)line.Previous;
                        // The very first line of a level cannot overlay anything, so
                        // NotSupportedException is thrown.
                        if (prev == null)
                            throw new NotSupportedException("Cannot set IsOverlayMember for the first member " + line.Name);

                        // Overlay chains collapse to the first non-overlay line. Example: lines A,
                        // B overlaying A, and C; making C an overlay gives C the target A.Id,
                        // taken from B.OverlayMemberID.
                        overlayMemberId = Utilities.IsOverlay(prev) ? prev.OverlayMemberID : prev.Id;
                    }

                    // if member will become overlay, update the predecessor and all same-level overlays if any
                    line.OverlayMemberID = overlayMemberId;
                    // Following overlay lines get the same target. Clearing the overlay of B in
                    // "A, B→A, C→A" therefore also sets C's target to zero.
                    line = (XmlPartLine)line.Next;
                    while (line != null && Utilities.IsOverlay(line))
                    {
                        line.OverlayMemberID = overlayMemberId;
                        line = (XmlPartLine)line.Next;
                    }

                    // Check post-conditions
                    RunDetailedChecksOfOverlay(decl);
                }
                // Changing the overlay state affects value, setpoint and remanence changeability,
                // so the cache is reset.
                EvalChangeableProperties();
                RaiseChangedEvent(MemberProperty.Type, backupStr, backupStr);
            }
        }

        /// <summary>
        /// Validates the type after an overlay change. In a data view the same member is looked up
        /// in a new structural view, so CheckType runs on the structural representation.
        /// </summary>
        private void RunDetailedChecksOfOverlay(IDeclaration decl)
        {
            Member structView = this;
            if (MemberViewPrivate is IMemberDataView)
            {
                IMemberStructuralView sview = decl.CreateStructuralView(ViewElements.StructuralDefault);
                structView = (Member)sview.Find(MemberID);
            }

            structView.CheckType(false);
        }

        /// <summary>
        /// Member this one overlays. Zero means none; otherwise the last id of this member's id is
        /// replaced by the overlay target and the result is looked up in the same view.
        /// </summary>
        public virtual IMember OverlayOfMember
        {
            get
            {
                var overlayId = GetLine().OverlayMemberID;
                if (overlayId == 0)
                    return null;

                var structView = this.MemberID.ReplaceLastID(overlayId);

                return MemberViewPrivate.FindPrivate(structView);
            }
        }

        /// <summary>
        /// True when a predecessor exists, the line is not constant, and either the predecessor is
        /// itself an overlay or the line allows overlaying the predecessor's id.
        /// </summary>
        public bool CanOverlayOtherMember()
        {
            var thisLine = this.GetLine();           
            
            var prevMemberLine = thisLine.Previous;
            if (prevMemberLine == null)
                return false;

            if (thisLine.Section == Section.Const)
                return false;

            var memberId = prevMemberLine.Id;

            return Utilities.IsOverlay(prevMemberLine) || thisLine.IsOverlayAllowed(memberId);
        }

        /// <summary>
        /// Local id stored on the current line.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public virtual uint LocalId
        {
            get { return GetLine().LocalId; }
        }

        /// <summary>
        /// Path of local ids from the topmost non-section ancestor down to this member, each tagged
        /// with a flag in the upper bits. Structural views throw BlockInterfaceException. Views
        /// that cannot show local ids are replaced by a new data view with LocalId switched on, and
        /// the member is looked up there.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public uint[] LidPath
        {
            get
            {
                var view = MemberViewPrivate;

                if (view is IMemberStructuralView)
                {
                    throw new BlockInterfaceException($"{this}: cannot access LidPath from structural view {view}");
                }

                var md = (IMember)this;
                if (!view.CanShow(ViewElements.LocalId))
                {
                    // Trap 'This operation is not support with this member view'.
                    view = view.CreateDataViewPrivate(ViewElements.None);
                    view.SwitchViewElements(ViewElements.LocalId, true);
                    md = (IMember)view.FindPrivate(md.MemberID);
                }

                // The member itself gets 0x40000000 or 0x50000000 for array elements; ancestors
                // below get 0x20000000 or 0x30000000. Example: member b with LocalId 7 inside
                // struct a with LocalId 2 gives [0x20000002, 0x40000007].
                uint isIndexFlag = MemberID.IsArrayElement ? 0x50000000u : 0x40000000u;
                var res = new List<uint>(8) { isIndexFlag | md.LocalId };

                // The walk ends at the first parent that is not an IMember; section parents are
                // skipped and add no entry.
                for (md = md.Parent as IMember; md != null; md = md.Parent as IMember)
                {
                    if (!md.IsSection)
                    {
                        isIndexFlag = md.MemberID.IsArrayElement ? 0x30000000u : 0x20000000u;
                        res.Add(isIndexFlag | md.LocalId);
                    }
                }
                // Entries were collected from the member upwards, so the list is reversed to start
                // at the top.
                res.Reverse();
                return res.ToArray();
            }
        }

        /// <summary>
        /// Builds an access path for this member through AccessPath.FromMember.
        /// </summary>
        public AccessPath AccessPath
        {
            get
            {
                return AccessPath.FromMember(this);
            }
        }

        #endregion

        #region IsReferenceFreeAccess

        /// <summary>
        /// Whether this member can be accessed without going through a reference, computed again on
        /// every read.
        /// </summary>
        public bool IsReferenceFreeAccess
        {
            get
            {
                return GetIsReferenceFreeAccess();
            }
        }

        /// <summary>
        /// Multi-instances in Static or as base decide first. Function blocks then reject any In,
        /// InOut or Static access on the path upward, and device data blocks reject any access
        /// other than None or NetInOut on nested FB members. Every other case returns true.
        /// </summary>
        private bool GetIsReferenceFreeAccess()
        {
            var line = GetLine();
            if (line == null)
                return false;

            ITypeDataPrivate thisTd = TypeDataPrivate;

            if (thisTd.IsMultiInstance)
            {
                // Non-FBT multi-instances in Static or at the base position are reference-free.
                // FBT-typed ones ask the next non-section parent, and with no such parent they
                // count as reference-free.
                if (Section == Section.Static || IsBase)
                {
                    if (!thisTd.IsFBT())
                        return true;

                    // Structurel/VirtualMember are typed with FBT: ask their parent to decide
                    Member prnt = ParentPrivate as Member;
                    if (prnt != null && prnt.IsSection)
                        prnt = prnt.ParentPrivate as Member;
                    return prnt == null || prnt.IsReferenceFreeAccess;
                }
            }

            var decl = this.Declaration;
            if (decl.BlockTypeFamily == BlockTypeFamily.FunctionBlock)
            {
                bool isInstanceDB = decl.IsInstanceDB;

                // First-level FB members are reference-free outside instance DBs, and inside an
                // instance DB only when they have no parameter access.
                if (MemberID.Depth == 1)
                {
                    return !isInstanceDB || ParameterAccess == ParameterAccess.None;
                }

                // Each line's own parameter access is checked while climbing and skipping
                // sections. Outside instance DBs the walk stops on reaching a first-level member
                // without checking it. Example: in x.y.z only the lines of z and y are checked.
                var mem = this;
                do
                {
                    var parAcc = mem.GetLine().ParameterAccess;
                    if (parAcc == ParameterAccess.In || parAcc == ParameterAccess.InOut || parAcc == ParameterAccess.Static)
                        return false;
                    mem = mem.ParentPrivate as Member;
                    if (mem == null)
                        break;
                    if (mem.IsSection)
                        mem = mem.ParentPrivate as Member; // skip section
                    if (!isInstanceDB && mem != null && mem.MemberID.Depth == 1)
                        break; // not inside instance db -> stop at first-level members
                }
                while (mem != null);
            }
            else if (decl.BlockTypeFamily == BlockTypeFamily.DeviceDataBlock)
            {
                // must have no 'ReferenceFreeAccess' parameter in the whole nested structure
                var parent = this;
                // Only ancestors above depth 1 that lie inside an external function block are
                // checked.
                while (parent.MemberID.Depth > 1)
                {
                    if (parent.InsideExternal == TypeDataKind.FunctionBlock)
                    {
                        switch (parent.GetLine().ParameterAccess)
                        {
                            case ParameterAccess.None:
                            case ParameterAccess.NetInOut:
                                break;
                            default:
                                return false;
                        }
                    }
                    parent = parent.ParentPrivate as Member;
                }
            }
            return true;
        }

        #endregion

        #region IMemberInternal implementation

        /// <summary>
        /// Writes the raw HMI flags directly on the line; a null argument leaves that flag
        /// untouched. The cache is reset inside the transaction, and events fire for each property
        /// whose effective state may have changed.
        /// </summary>
        void IMemberInternal.SetRawHmiFlags(bool? accessible, bool? visible, bool? readOnly)
        {
            // The Name changeability check guards this call, and it also refreshes m_Line, which
            // the calls below write to.
            IXmlPartLine line = GetLine(MemberProperty.Name);
            using (Declaration.Transaction(MemberProperty.HmiAccessible, line.Section, line))
            {
                bool accessibleChanged = accessible.HasValue && ((ILineContainer)m_Line).SetFlag(MemberFlags.AmeAccessible, accessible.Value);
                bool visibleChanged = visible.HasValue && ((ILineContainer)m_Line).SetFlag(MemberFlags.AmeVisible, visible.Value);
                bool readonlyChanged = readOnly.HasValue && ((ILineContainer)m_Line).SetFlag(MemberFlags.HmiRoVariant, readOnly.Value);

                EvalChangeableProperties(); // clear cached memberproperties like "isHmiAccessible"         

                // The old value for HmiAccessible is taken as the inverse of the new one, because
                // a changed flag must have held the other value.
                if (accessibleChanged)
                    RaiseChangedEvent(MemberProperty.HmiAccessible, accessible.Value, !accessible.Value);
                // Visibility and read-only events also fire when only accessibility changed,
                // because both depend on it.
                if (accessibleChanged || visibleChanged)
                    RaiseChangedEvent(MemberProperty.HmiVisible);
                if (accessibleChanged || readonlyChanged)
                    RaiseChangedEvent(MemberProperty.HmiReadonly);
            }
        }

        /// <summary>
        /// Reads the three raw flags from the line, without the parent, parameter or load-memory
        /// rules of the IsHmi properties.
        /// </summary>
        void IMemberInternal.GetRawHmiFlags(out bool accessible, out bool visible, out bool readOnly)
        {
            IXmlPartLine line = GetLine();
            accessible = line.Has(MemberFlags.AmeAccessible);
            visible = line.Has(MemberFlags.AmeVisible);
            readOnly = line.Has(MemberFlags.HmiRoVariant);
        }
        #endregion

        #region Values (among others 'DisplayValue' and 'DefaultValue')
        /// <summary>
        /// Value formatted by the relative display-string strategy. By default it searches
        /// snapshot, actual and documentary sources.
        /// </summary>
        public string GetRelativeValueDisplay(ValueSource source = ValueSource.Snapshot | ValueSource.Actual | ValueSource.Documentary)
        {
            IConstantDisplayStringProvider provider = Declaration.GetConstantDisplayStringProvider(DisplayStringStrategies.Relative);
            return provider.GetDisplay(Declaration, GetValueContent(source));
        }

        /// <summary>
        /// Display value taken from the snapshot source only. The setter runs the Value
        /// changeability check and makes the change inside a required transaction.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                return GetValue(ValueSource.Snapshot);
            }
            set
            {
                IXmlPartLine line = GetLine(MemberProperty.Value);
                if (line == null)
                    return;
                IDeclaration decl = Declaration;
                using (BlockInterfaceContext.RequireTransaction()) // Should be in a transaction
                {
                    decl.ValueAccess.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Default value from the actual and documentary sources, without snapshot data.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return GetValue(ValueSource.Actual | ValueSource.Documentary);
            }
        }

        /// <summary>
        /// Display text of the value content, or null when there is none.
        /// </summary>
        public string GetValue(ValueSource source = ValueSource.Snapshot | ValueSource.Actual | ValueSource.Documentary)
        {
            var valueContent = GetValueContent(source);
            return valueContent?.DisplayText;
        }

        /// <summary>
        /// Value object for the given sources. Disposed members give null. Types that cannot hold a
        /// value and support no bulk values give null, except an alarm number for alarm or library
        /// multi-instance types and a Temp member whose parent is a string.
        /// </summary>
        public Value GetValueContent(ValueSource source = ValueSource.Snapshot | ValueSource.Actual | ValueSource.Documentary)
        {
            if (IsDisposed)
                return null;

            ITypeDataPrivate td = TypeDataPrivate;
            bool canHaveValue = CanHaveValue(td);

            if (!canHaveValue)
            {
                if (!td.SupportsBulkValues())
                {
                    // UDTs, OBs and DBs can have a value only in special circumstances
                    if ((source & ValueSource.Actual) != 0)
                        if (td.IsAlarm() || td.IsMultiInstance && td.IsLibraryType)
                        {
                            // Alarms parameter might be bound to an alarm instruction --> the parameter's value becomes the associated alarm identifier.
                            IAlarmSynchronizer synchronizer = Declaration.StorageManager.GetAlarmSynchronizer();
                            uint alarmId = synchronizer.GetAlarmNumber(this);
                            // A valid alarm number becomes a literal of eight hex digits; for
                            // example 26 gives "16#0000001A". Any other result falls through to
                            // the Temp/string check below.
                            if (alarmId != unchecked((uint)-1))
                                return new LiteralValue("16#" + alarmId.ToString("X8"), 0);
                        }

                    // Only Temp members under a string-typed parent reach the value access when
                    // they would otherwise be excluded.
                    if (Section != Section.Temp || !ParentPrivate.TypeDataPrivate.IsType(TypeClass.String))
                        return null;
                }
            }

            // Value access receives canHaveValue so it can treat non-value members differently.
            var value = this.Declaration.ValueAccess.GetValue(this, source, canHaveValue);
            return value;
        }

        /// <summary>
        /// Sets the value inside a required transaction. The flag controls whether an unsupported
        /// type throws; the return value reports the result of the value access.
        /// </summary>
        public bool SetValue(object value, bool throwIfTypeIsNotSupported = true)
        {
            using (BlockInterfaceContext.RequireTransaction())
            {
                return this.Declaration.ValueAccess.SetValue(this, value, throwIfTypeIsNotSupported);
            }
        }

        /// <summary>
        /// Explicit interface forward that evaluates with the member's own type data.
        /// </summary>
        bool IMember.CanHaveValue()
        {
            return this.CanHaveValue();
        }

        /// <summary>
        /// Whether the member can carry a value. The type must be elementary or a string and must
        /// not be an array, any-pointer, null pointer or alarm. Then the first-level member must
        /// not be non-const, non-temp in a device DB, complex InOut, an overlay, or inside an InOut
        /// multi-instance, and the member must not lie inside an FBT in the Input section.
        /// </summary>
        private bool CanHaveValue(ITypeDataPrivate td = null)
        {
            if (td == null)
                td = TypeDataPrivate;

            // Array types, non-elementary non-string types and pointer or alarm types cannot hold
            // a value.
            if (td.IsArray || (!td.IsElementary() && !td.IsType(TypeClass.String) || (td.IsType(TypeClass.AnyPointer) || td.IsType(TypeClass.NullPointer) || td.IsAlarm())))
                return false;

            var firstLevelMember = this.FirstLevelMember;
            if (firstLevelMember == null)
            {
                // Without a first-level member only the type rules above apply.
                return true;
            }

            var section = firstLevelMember.Section;
            // In device data blocks only Const and Temp members can hold values.
            if (section != Section.Const && section != Section.Temp && Declaration.BlockTypeFamily == BlockTypeFamily.DeviceDataBlock)
            {
                return false;
            }
            // Complex InOut parameters are passed by reference and carry no value of their own.
            if (section == Section.InOut && firstLevelMember.TypeDataPrivate.IsComplexType())
            {
                return false;
            }
            if (firstLevelMember.IsOverlayMember)
            {
                return false;
            }
            if (IsInsideInOutMultiInstance(firstLevelMember))
            {
                return false;
            }

            // Elements of an FBT in the Input section are treated as read-only input, so they get
            // no value.
            bool mayConsiderAsReadOnlyInput = IsInsideFBTinInput();
            if (mayConsiderAsReadOnlyInput)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the top-level ancestor, found in the member's view by the first id of its
        /// MemberID, is a complex-typed InOut member. Example: id [3,5] looks up [3]. Null members
        /// and depth-1 members give false.
        /// </summary>
        private static bool IsInsideInOutMultiInstance(IMember member)
        {
            if (member == null)
            {
                return false;
            }

            if (member.MemberID.Depth == 1)
            {
                return false;
            }

            member = member.MemberView.Find(new MemberID(new uint[] { member.MemberID[0] }));
            return member != null && member.Section == Section.InOut && member.TypeData.IsComplexType();
        }

        /// <summary>
        /// Climbs the InsideExternalMember chain for as long as it yields Members. It returns true
        /// at the first FBT-typed ancestor in the Input section.
        /// </summary>
        private bool IsInsideFBTinInput()
        {
            for (Member parent = InsideExternalMember as Member; parent != null; parent = parent.InsideExternalMember as Member)
            {
                if (parent.TypeDataPrivate.IsFBT() && parent.Section == Section.Input)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Snapshot value text fetched from the storage manager's snapshot provider.
        /// </summary>
        public string SnapshotValue
        {
            get
            {
                IDeclaration decl = this.Declaration;
                ISnapshotDataProvider prov = decl.StorageManager.GetSnapshotValueProvider();
                var res = prov.GetValue(this);
                return res;
            }
        }
        #endregion

        #region comments

        /// <summary>
        /// Comment in the global editing culture. Non-changeable comments of disposed members,
        /// members without context or members in instance DBs show the default comment. Otherwise
        /// the document comment is used, then the comment manager's document comment, and finally
        /// the default comment when both are empty.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Comment
        {
            get
            {
                // reserved member (FB1) has empty comment, but you want to show default comment (instead of empty comment)
                if (!IsChangeable(MemberProperty.Comment))
                {
                    if (IsDisposed || this.Context == null || this.Declaration.IsInstanceDB)
                    {
                        return this.DefaultComment;
                    }
                }

                CoreTextAttribute comment = GetComments(CommentSource.Document);
                // A missing attribute or an empty text in the editing culture falls through to the
                // next source.
                string value = comment == null ? null : comment[this.Declaration.CommentManager.GlobalEditingCulture];
                if (!string.IsNullOrEmpty(value))
                    return value;

                #region for performance reason RunTime Document Protection is handled in last Phase
                value = this.Declaration.CommentManager.GetDocumentComment(this);
                if (!string.IsNullOrEmpty(value))
                    return value;
                #endregion

                return this.DefaultComment;
            }
            set
            {
                this.SetComment(value);
            }
        }

        /// <summary>
        /// Sets the comment for a culture, defaulting to the global editing culture. Null and empty
        /// count as equal, so setting "" on a member without a comment returns before the
        /// changeability check. After the change, a Comment event fires for the member and one for
        /// each array element.
        /// </summary>
        public void SetComment(string value, CultureInfo ci = null, bool calculateMemberIdforAoSMember = true)
        {
            CultureInfo localCi = ci ?? this.Declaration.CommentManager.GlobalEditingCulture;
            CoreTextAttribute currentComment = this.Declaration.CommentManager.GetComment(this, null, calculateMemberIdforAoSMember);
            // Null attributes and null texts are both compared as empty strings.
            string current = currentComment == null ? string.Empty : currentComment[localCi] ?? string.Empty;
            if (current.Equals(value ?? string.Empty))
                return;

            IXmlPartLine line = GetLine(MemberProperty.Comment);
            if (line == null)
                return;

            IDeclaration decl = Declaration;
            using (decl.Transaction(MemberProperty.Comment, Section))
            {
                // The culture passed on is the original argument, which may be null, while the
                // comparison above used the resolved culture.
                decl.CommentManager.SetComment(this, value, ci, calculateMemberIdforAoSMember);
            }
            RaiseChangedEvent(MemberProperty.Comment, value, current);
            RaiseChangeEventForArrayElements();
        }

        /// <summary>
        /// Replaces the whole multilingual comment. It does not compare with the current value, and
        /// the event reports the same object as old and new value.
        /// </summary>
        public void SetComment(CoreTextAttribute value)
        {
            IXmlPartLine line = GetLine(MemberProperty.Comment);
            if (line == null)
                return;

            using (var decl = Declaration.Transaction(MemberProperty.Comment, Section))
            {
                Declaration.CommentManager.SetComment(this, value);
            }
            RaiseChangedEvent(MemberProperty.Comment, value, value);
        }

        /// <summary>
        /// Comment attribute from the given source. With createIfNotExists the Comment property
        /// must be changeable, and the Inherited source throws InvalidOperationException because it
        /// cannot be edited.
        /// </summary>
        public CoreTextAttribute GetComments(CommentSource source = CommentSource.Document, bool createIfNotExists = false)
        {
            if (IsDisposed)
                return null;

            if (createIfNotExists)
            {
                // throw exception if property is not changeable
                CheckReadOnly(MemberProperty.Comment);
                // property is not changeable for CommentSource.Inherit
                if (source == CommentSource.Inherited)
                    throw new InvalidOperationException("Changing the property 'Comment' of member '" + this + "' is not supported for CommentSource=Inherited (inside " + Declaration + ")");
            }

            return this.Declaration.CommentManager.GetComments(this, source, null, createIfNotExists);
        }

        /// <summary>
        /// Default comment from the comment manager in the global editing culture; null for
        /// disposed members or when no default exists.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string DefaultComment
        {
            get
            {
                if (IsDisposed)
                    return null;

                var cmtPart = Declaration.CommentManager;
                var defComment = cmtPart.GetDefaultComment(this);
                return defComment == null ? null : defComment[cmtPart.GlobalEditingCulture];
            }
        }

        /// <summary>
        /// Array members raise a Comment event for every non-section child, with null old and new
        /// values, so views of the elements refresh too.
        /// </summary>
        private void RaiseChangeEventForArrayElements()
        {
            if (TypeDataPrivate.IsArray && Children != null)
            {
                foreach (IMember arrayElement in Children)
                {
                    if (!arrayElement.IsSection)
                    {
                        var args = new ChangedEventArgsEx(arrayElement, MemberProperty.Comment, EventCause.Member, null, null);
                        Declaration.EventBroker.RaiseChangedEvent(args);
                    }
                }
            }
        }
        #endregion comments

        #region accessibility

        /// <summary>
        /// Effective accessibility: the most restrictive of the line's own value and those of all
        /// non-section ancestors. The setter compares against the line's own value and raises an
        /// event only when SetAccessibility reports a change.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Accessibility Accessibility
        {
            get
            {
                // first check line's accessibility
                return CheckParentAccessibility(GetLine().Accessibility);
            }
            set
            {
                IXmlPartLine line = GetLine(MemberProperty.Accessibility); // allow to set accessibility for constant structures!
                if (line == null)
                    return;
                Accessibility old = line.Accessibility;
                if (line.SetAccessibility(value))
                    RaiseChangedEvent(MemberProperty.Accessibility, value, old);
            }
        }

        /// <summary>
        /// The numerically larger value wins, and the walk stops early once the value is no longer
        /// below Accessibility.Invisible. Example: a Visible child under a parent with a larger
        /// value takes the parent's value.
        /// </summary>
        private Accessibility CheckParentAccessibility(Accessibility accessibility)
        {
            for (Member parent = ParentPrivate as Member; parent != null && accessibility < Accessibility.Invisible; parent = parent.ParentPrivate as Member)
            {
                if (!parent.IsSection)
                {
                    var parAccessibility = parent.GetLine().Accessibility;
                    if (parAccessibility > accessibility)
                        accessibility = parAccessibility;
                }
            }
            return accessibility;
        }
        #endregion accessibility

        #region HMI propeties

        /// <summary>
        /// Effective HMI accessibility: the line flag must be set, first-level parameters must be
        /// passed by value, the block must not be load-memory-only, and every parent must be
        /// accessible. The setter writes the flag and raises events only when the effective value
        /// changes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsHmiAccessible
        {
            get
            {
                IXmlPartLine line = GetLine();
                if (!line.IsHmiAccessible)
                    return false;

                if (!IsPassedByValueForHmi(line))
                    return false;

                if (Declaration.OnlyStoreInLoadMemory())
                    return false;

                // check visibility also of all parent members (e.g. STRUCT)
                // their accessibility can override non-accessibility of child member
                var parent = this.ParentPrivate as IMember;
                return parent == null || parent.IsHmiAccessible;
            }
            set
            {
                IXmlPartLine line = GetLine(MemberProperty.HmiAccessible); // do NOT allow to set HMI properties for constants
                if (line == null)
                    return;
                // Old and new values are the effective values, so a parent or parameter rule can
                // hide the flag change. Example: setting true under an inaccessible parent writes
                // the flag, but no event fires and the cache is not reset.
                bool oldAccessible = this.IsHmiAccessible;
                if (oldAccessible == value) return;

                using (Declaration.Transaction(MemberProperty.HmiAccessible, Section))
                {
                    line.SetFlag(value, MemberFlags.AmeAccessible);
                }
                bool newAccessible = this.IsHmiAccessible;
                if (newAccessible!=oldAccessible)
                {
                    EvalChangeableProperties(); // clear cached memberproperties like "isHmiVisible" and "isHmiReadonly"  
                    RaiseChangedEvent(MemberProperty.HmiAccessible, newAccessible, oldAccessible);
                    // Visibility and read-only depend on accessibility, so their events fire
                    // without values.
                    RaiseChangedEvent(MemberProperty.HmiVisible);
                    RaiseChangedEvent(MemberProperty.HmiReadonly);
                }
            }
        }

        /// <summary>
        /// Effective HMI visibility, built from the same rules as accessibility but with the
        /// visible flag, and every parent must be visible. The setter raises an event only when the
        /// effective value changes.
        /// </summary>
        public bool IsHmiVisible
        {
            get
            {
                IXmlPartLine line = GetLine();
                if (!line.IsHmiVisible)
                    return false;

                if (!IsPassedByValueForHmi(line))
                    return false;

                if (Declaration.OnlyStoreInLoadMemory())
                    return false;

                // check visibility also of all parent members (e.g. STRUCT)
                // their visibility can override non-visibility of child member
                var parent = this.ParentPrivate as IMember;
                return parent == null || parent.IsHmiVisible;
            }
            set
            {
                IXmlPartLine line = GetLine(MemberProperty.HmiVisible); // do NOT allow to set HMI properties for constants
                if (line == null)
                    return;
                bool oldVisible = this.IsHmiVisible;
                if (oldVisible == value)
                    return;

                using (Declaration.Transaction(MemberProperty.HmiVisible, Section))
                {
                    line.SetFlag(value, MemberFlags.AmeVisible);
                }
                bool newVisible = this.IsHmiVisible;
                if (newVisible!=oldVisible)
                {
                        RaiseChangedEvent(MemberProperty.HmiVisible, newVisible, oldVisible);
                }
            }
        }

        /// <summary>
        /// Effective HMI read-only state. Inaccessible members are always read-only, and a set flag
        /// makes the member read-only. Load-memory-only blocks give false, and otherwise a
        /// read-only parent makes the child read-only.
        /// </summary>
        public bool IsHmiReadonly
        {
            get
            {
                if (!IsHmiAccessible)
                    return true;

                IXmlPartLine line = GetLine();
                if (line.IsHmiReadOnly)
                    return true;

                if (Declaration.OnlyStoreInLoadMemory())
                    return false;

                var parent = this.ParentPrivate as IMember;

                return parent != null && parent.IsHmiReadonly;
            }
            set
            {
                IXmlPartLine line = GetLine(MemberProperty.HmiReadonly);
                if (line == null)
                    return;

                // Compared on the effective value, so setting false on a member that stays
                // read-only through a parent writes the flag but raises no event.
                bool oldReadOnly = this.IsHmiReadonly;
                if (oldReadOnly == value)
                    return;

                using (Declaration.Transaction(MemberProperty.HmiReadonly, Section))
                {
                    line.SetFlag(value, MemberFlags.HmiRoVariant);
                }
                bool newReadOnly = this.IsHmiReadonly;
                if (newReadOnly!=oldReadOnly)
                {
                    RaiseChangedEvent(MemberProperty.HmiReadonly, newReadOnly, oldReadOnly);
                }
            }
        }

        /// <summary>
        /// First-level and FB first-level lines qualify only with parameter access None or
        /// NetInOut; deeper members always qualify here, since their first-level ancestors are
        /// checked through the parent chain.
        /// </summary>
        private bool IsPassedByValueForHmi(IXmlPartLine line)
        {
            if (MemberID.Depth == 1 || line.IsFirstLevelMemberFB)
            {
                ParameterAccess parAccess = line.ParameterAccess;
                return parAccess == ParameterAccess.None || parAccess == ParameterAccess.NetInOut;
            }
            return true;
        }
        #endregion HMI propeties

        #region SetPoint

        /// <summary>
        /// Whether the member is a setpoint, evaluated through its parent chain. The setter inverts
        /// the stored flag for external types except DTL, adjusts the setpoint counter of the root
        /// part, and raises the event.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SetPoint
        {
            get
            {
                return RetrieveSetPoint(this, true);
            }
            set
            {
                IXmlPartLine line = GetLine(MemberProperty.SetPoint);
                // Returns early when the flag already has the value, unless the type is external,
                // where the stored flag is inverted and so cannot be compared directly.
                if (line == null || (line.Has(MemberFlags.SetPoint) == value && !line.TypeData.IsExternalType))
                    return;
                IDeclaration decl = Declaration;

                bool changed;
                using (decl.Transaction(MemberProperty.SetPoint, Section))
                {
                    // For external types other than DTL the stored flag is inverted: setting true
                    // clears MemberFlags.SetPoint.
                    if (line.TypeData.IsExternalTypeExceptOfDtl())
                        changed = line.SetFlag(!value, MemberFlags.SetPoint);
                    else
                        changed = line.SetFlag(value, MemberFlags.SetPoint);
                }

                int delta = value ? 1 : -1;
                if (changed)
                {
                    XmlPartRoot root = line.ChildrenPart as XmlPartRoot;
                    bool validSetpoint = !line.TypeData.IsExternalTypeExceptOfDtl() || root.HasSetPoint;
                    // The counter is never decremented below zero. For external types other than
                    // DTL it is updated only when the child root part has a setpoint.
                    if ((decl.RootPart.SetPointCount != 0 || delta != -1) && validSetpoint)
                    {
                        decl.RootPart.SetPointCount += delta;
                    }

                    RaiseChangedEvent(MemberProperty.SetPoint, value, !value);
                }
            }
        }

        /// <summary>
        /// Recursive setpoint test. The section must be Static, Comp or Unknown. Sections and plain
        /// structs are false for the initial member but pass through for ancestors, and string
        /// characters count as setpoints. The walk continues up to depth 1. Example: a BOOL flagged
        /// as setpoint in first-level struct S in Static is true, because S passes through.
        /// </summary>
        private bool RetrieveSetPoint(IMember member, bool isInitialMember)
        {
            // #1: Block interface section must support setpoints
            if (member.Section != Section.Static && member.Section != Section.Comp && member.Section != Section.Unknown)
                return false;

            // #2: Setpoint might by specified manually!
            var line = Utilities.GetLine(member);

            // The parent may be a section or the view, in which case the depth test below ends the
            // recursion.
            var parent = member.Parent as IMember;

            bool hasSetpoint = line.IsSetPoint;
            // Structs and sections never hold a setpoint themselves, but they must not block a
            // setpoint of a child that is checked through them.
            if ((member).IsSection || member.TypeData.IsPlainStruct())
            {
                // #3.1: Sections and STRUCTs do never have setpoint --> default "false"
                hasSetpoint = !isInitialMember;
            }
            else if (parent != null && member.MemberID.Depth != 1)
            {
                ITypeData td = parent.TypeData;

                // #3.2: elements of strings
                if (td.IsType(TypeClass.String))
                {
                    hasSetpoint = true;
                }
            }
            if (!hasSetpoint)
                return false;

            // Reaching a first-level member or the top ends the recursion with success.
            if (parent == null || member.MemberID.Depth == 1)
            {
                return true;
            }

            return RetrieveSetPoint(parent, false);
        }
        #endregion setpoints

        #region hmi accessible

        /// <summary>
        /// User-deletable flag of the line. The setter writes it through SetFlag, which has no
        /// changeability check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUserDeletable
        {
            get
            {
                return GetLine().IsUserDeletable;
            }
            set
            {
                SetFlag(MemberFlags.UserDeletable, value, DeclarationChanges.HmiFlags);
            }
        }

        /// <summary>
        /// User-visible flag of the line, written through SetFlag without a changeability check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUserVisible
        {
            get
            {
                return GetLine().IsUserVisible;
            }
            set
            {
                SetFlag(MemberFlags.UserVisible, value, DeclarationChanges.HmiFlags);
            }
        }

        /// <summary>
        /// True when the line or any ancestor that is an IMember is user read-only; the setter
        /// writes only this line's flag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public virtual bool IsUserReadOnly
        {
            get
            {
                IXmlPartLine line = this.GetLine();
                if (line.IsUserReadOnly)
                    return true;

                IMember parent = this.ParentPrivate as IMember;
                if (parent!=null && parent.IsUserReadOnly) 
                    return true;

                return false;
            }
            set
            {
                SetFlag(MemberFlags.UserReadOnlyVariant, value, DeclarationChanges.HmiFlags);
            }
        }

        /// <summary>
        /// Comment read-only state, with the same parent rule as IsUserReadOnly and written through
        /// SetFlag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public virtual bool IsCommentUserReadOnly
        {
            get
            {
                IXmlPartLine line = this.GetLine();
                if (line.IsCommentUserReadOnly)
                    return true;

                IMember parent = this.ParentPrivate as IMember;
                if (parent != null && parent.IsCommentUserReadOnly)
                    return true;

                return false;
            }
            set
            {
                SetFlag(MemberFlags.UserCmntVariant, value, DeclarationChanges.HmiFlags);
            }
        }

        /// <summary>
        /// Writes a flag inside a declaration transaction. Only a real change updates the
        /// timestamps for the given change kind, always with Section.Comp.
        /// </summary>
        private void SetFlag(MemberFlags flags, bool value, DeclarationChanges changes = DeclarationChanges.HmiFlags)
        {
            IXmlPartLine line = GetLine(); // no "Changeability"-flags defined for these properties
            IDeclaration decl = this.Declaration;
            using (decl.Transaction())
            {
                if (line.SetFlag(value, flags))
                {
                    ((IDeclarationBuilder)decl).UpdateTimeStamps(changes, section: Section.Comp);
                }
            }
        }
        #endregion hmi accessible

        #region default value / equals default

        /// <summary>
        /// True when the last id of this member's id is 49, the same id limit InvalidateChildren
        /// uses.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsBase
        {
            get
            {
                return MemberID.LastId == 49;
            }
        }

        #endregion default value 

        #region other properties

        /// <summary>
        /// Section of the line. Unknown falls back to the declaration's section, and if that is
        /// also Unknown, to the section of the first-level line.
        /// </summary>
        public virtual Section Section
        {
            get
            {
                Section section = GetLine().Section;
                if (section == Section.Unknown)
                {
                    section = Declaration.Section;
                    if (section == Section.Unknown)
                    {
                        IXmlPartLine fmline = GetFirstLevelLineFB();
                        section = fmline.Section;
                    }
                }
                return section;
            }
        }

        /// <summary>
        /// Container that owns the external type this member lies in. Section level returns the
        /// view; UDT and FB kinds return the member above the first-level member, or the one above
        /// the section. Other kinds return the nearest ancestor whose type kind matches, or null.
        /// </summary>
        public IMemberContainer InsideExternalMember
        {
            get
            {
                TypeDataKind insideExternal = InsideExternal;
                switch (insideExternal)
                {
                    case TypeDataKind.Section:
                        return MemberViewPrivate;
                    case TypeDataKind.Udt: // fall through
                    case TypeDataKind.FunctionBlock:
                        var decl = this.FirstLevelMember;
                        var parent = decl.ParentPrivate as IMember;
                        // When the first-level member has no member parent, its private parent
                        // container is returned directly.
                        if (parent == null)
                            return decl.ParentPrivate;
                        if (!parent.IsSection)
                            return parent;
                        else
                            return parent.Parent;
                    default:
                        Member member = this.ParentPrivate as Member;
                        while (member != null && member.TypeDataPrivate.Kind != insideExternal)
                            member = member.ParentPrivate as Member;
                        return member;
                }
            }
        }

        /// <summary>Tells if a member is inside a section, a structure (UDT/Multi) or at the far top of a data block</summary>
        public TypeDataKind InsideExternal
        {
            get
            {

                if (this.MemberID.Depth == 1)
                    return TypeDataKind.Section;

                IXmlStructuralPartBase part = this.GetLine().ContainingPart;
                var ctxt = part == null ? null : part.MemberContext;
                if (ctxt == null)
                {
                    // Without a context, section members ask their parent and all others get None.
                    return this.IsSection ? ((IMember)this.ParentPrivate).InsideExternal : TypeDataKind.None;
                }
                TypeDataKind insideExternal = ctxt.InsideTypeKind;
                if (insideExternal == TypeDataKind.MulitInstance)
                    insideExternal = TypeDataKind.Section;
                else if (part.StorageRootPart == this.Declaration.RootPart)
                    return TypeDataKind.Section;
                else if (insideExternal == TypeDataKind.DataBlock)
                {
                    // need to do a recursive call. Can't use Parent.TypeData as clone TDs are in a constant storage
                    insideExternal = ((IMember)this.ParentPrivate).InsideExternal;
                    if (insideExternal == TypeDataKind.Section)
                        insideExternal = TypeDataKind.DataBlock;
                }
                return insideExternal;
            }
        }

        /// <summary>
        /// Climbs parents until a line that is a first-level FB member, or stops at the topmost
        /// member when none is found. Array element wrappers are then skipped, so an element of a
        /// first-level array yields the array itself.
        /// </summary>
        public IMemberPrivate FirstLevelMember
        {
            get
            {
                var member = (Member)this;
                while (!((IMemberPrivate)member).IsFirstLevelMemberFB)
                {
                    var parent = member.ParentPrivate as Member;
                    if (parent == null)
                        return member;
                    member = parent;
                }
                if (member is ArrayElement)
                {
                    while (member is ArrayElement)
                        member = (Member)member.ParentPrivate;
                }
                return member;
            }
        }

        /// <summary>
        /// Interface form of the FirstLevelMember property above.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IMember IMember.FirstLevelMember
        {
            get { return this.FirstLevelMember; }
        }

        /// <summary>
        /// Read from the current line on every access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IMemberPrivate.IsFirstLevelMemberFB
        {
            get { return this.GetLine().IsFirstLevelMemberFB; }
        }

        /// <summary>
        /// Read from the current line on every access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IMemberPrivate.IsFirstLevelMember
        {
            get { return this.GetLine().IsFirstLevelMember; }
        }
        
        /// <summary>
        /// Line that carries the first-level data (remanence, parameter access, section). It is the
        /// line itself when that is a first-level FB member, then the context's remanence owner,
        /// then the FirstLevelMember's line.
        /// </summary>
        private IXmlPartLine GetFirstLevelLineFB()
        {
            var line = GetLine();
            if (line.IsFirstLevelMemberFB) // this is also true for type members!
                return line;

            var context = line.Context;
            var remanenceOwner = context?.RemanenceOwner;
            if (remanenceOwner != null)
                return (IXmlPartLine)remanenceOwner; // use context's remanence owner if available

            return this.FirstLevelMember.GetLine();
        }

        /// <summary>
        /// Nested members inherit the parameter access of their first-level line.
        /// </summary>
        public ParameterAccess ParameterAccess
        {
            get
            {
                return GetFirstLevelLineFB().ParameterAccess;
            }
        }

        /// <summary>
        /// Represents the memory area an element resides i.e. Input, Output, InOut and Temporary (see GetInterfaceSlotType)
        /// </summary>
        public Location Location
        {
            // Slot type computed by CalcUtils from the first-level line.
            get
            {
                IXmlPartLine line = GetFirstLevelLineFB();
                return CalcUtils.GetSlotType(line);
            }
        }
        #endregion other properties

        #region UiObject

        public override IPropertyContainer GetPropertyContainer()
        {
            // Each factory caches its own container in its own field.
            return m_UiObjectWrapper ??
                   (m_UiObjectWrapper = new UiObjectMember(this));
        }

        /// <summary>
        /// Container for project texts, created on first use and reused.
        /// </summary>
        public IPropertyContainer GetProjectTextsPropertyContainer()
        {
            return m_ProjectTextsWrapper ??
                   (m_ProjectTextsWrapper = new ProjectTextsPropertyContainer(this));
        }

        #endregion UiObject

        #region IServiceProvider

        /// <summary>
        /// Answers service requests with this member or with adapters built around it. Most
        /// adapters are new objects on every call; only the property container is cached. Unknown
        /// services get null.
        /// </summary>
        public override object GetService(Type service)
        {
            if (service == typeof(IPropertyContainer))
                return GetPropertyContainer();

            if (service == typeof(IStructureItem))
            {
                // Sections have no structure item; the request ends here with null.
                if (IsSection)
                    return null;

                IMemberStructureData data = MemberStructureDataFactory.Instance.Wrap((IMember)this, MsdViewElements.StructureItem);
                return UnifiedStructureItemBase.CreateStructureItem(data);
            }

            // Sections fall through the IBrowsable check and end with null.
            if (service == typeof(IBrowsable) && !IsSection)
            {
                IMemberStructureData data = MemberStructureDataFactory.Instance.Wrap((IMember)this, MsdViewElements.Browsable);
                return UnifiedBrowsable.CreateBrowsableMember(data);
            }

            if (service == typeof(IMember) || service == typeof(IMemberContainer) || service == typeof(IMemberBase))
                return this;

            if (service == typeof(IParameterAttributesInternal))
                return new ParameterAttributesProvider(this);

            if (service == typeof(IBulkValue<byte>) || service == typeof(IBulkValue<ushort>) || service == typeof(IBulkValue<uint>))
                return BulkValueAccessFactory.Create(this);

            if (service == typeof(IMemberCopyData))
                return new MemberCopyData(MemberStructureDataFactory.Instance.Wrap((IMember)this, MsdViewElements.CopyData));

            // Values whose id path matches this member's id, taken from the value access with the
            // flag set to true.
            if (service == typeof(IDictionary<string, Value>))
                return Declaration.ValueAccess.GetValuesByMatchingIdPath(MemberID, true);

            if (service == typeof(IWorkingContext))
                return Declaration.WorkingContext;

            if (service == typeof(IUserAttributeService))
                return new MemberAttributeService(Declaration, this);

            if (service == typeof(ITextsBrowsableProvider))
                return new TextsBrowsableProvider(Declaration, this);

            return null;
        }

        #endregion IServiceProvider

        #region other methods

        /// <summary>
        /// Line container, which is the current line or XmlPartLine.Invalid.
        /// </summary>
        public override ILineContainer GetLineContainer()
        {
            return GetLine();
        }

        /// <summary>
        /// Errors for the requested properties. Only offline-scoped, non-disposed members with a
        /// non-empty error store are checked. Name and type errors come from the store, value and
        /// comment errors from the declaration, and null means none were collected.
        /// </summary>
        public override ICompileMessageCollection GetErrors(MemberProperty property, bool performValidation = false)
        {
            IDeclaration decl = Declaration;
            if (IsDisposed || !decl.IsScopeOffline)
                return null;

            if (!decl.HasErrorStore || decl.ErrorStore.Count == 0)
                return null;

            IErrorStore store = decl.ErrorStore;
            ErrorCollection errors = new ErrorCollection();
            if (property.Has(MemberProperty.Name))
                errors.Add(store.GetError(MemberID, MemberProperty.Name));
            if (property.Has(MemberProperty.Type))
                errors.Add(store.GetError(MemberID, MemberProperty.Type));
            if (property.Has(MemberProperty.Value))
                errors.Add(decl.GetError(MemberID, MemberProperty.Value));
            if (property.Has(MemberProperty.Comment))
                errors.Add(decl.GetError(MemberID, MemberProperty.Comment));

            if (errors.Count != 0)
                return errors;
            return null;
        }

        /// <summary>
        /// Under the editor filter, hides children of In parameters in instance DBs and of Static
        /// and InOut parameters. This applies in instance DB views and inside external function
        /// blocks; other members keep their children.
        /// </summary>
        internal override bool HideChildrenWithEditorFilter()
        {
            IMemberViewPrivate view = MemberViewPrivate;
            if (!view.CanShow(ViewElements.EditorFilter))
                return false;

            if (view.IsInstanceDB || InsideExternal == TypeDataKind.FunctionBlock)
            {
                switch (ParameterAccess)
                {
                    case ParameterAccess.In:
                        return view.IsInstanceDB;
                    case ParameterAccess.Static:
                    case ParameterAccess.InOut:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletion is carried out by the parent container.
        /// </summary>
        public virtual void Delete()
        {
            ParentPrivate.DeleteMember(this);
        }

        /// <summary>
        /// Deletable when the parent allows Delete, the member is not locked by extension memory,
        /// and it is not a device-DB member named like the block.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsDeletable
        {
            get
            {
                return ParentPrivate.IsChangeable(MemberProperty.Delete) && !IsLocked() && !IsNameConflict();
            }
        }

        /// <summary>
        /// Case-insensitive match of the member name with the block's entity name, only for device
        /// data blocks.
        /// </summary>
        private bool IsNameConflict()
        {
            if (this.Name.Equals(this.Declaration.EntityName, StringComparison.InvariantCultureIgnoreCase) && this.Declaration.BlockTypeFamily == BlockTypeFamily.DeviceDataBlock)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a navigation command to this member's column. The working context must be
        /// non-null and a view context, otherwise ArgumentNullException or ArgumentException is
        /// thrown.
        /// </summary>
        public ICommand CreateGotoLocationCommand(IWorkingContext uiWorkingContext, MemberProperty column)
        {
            if (uiWorkingContext == null)
                throw new ArgumentNullException(nameof(uiWorkingContext));
            if (!uiWorkingContext.IsViewContext)
                throw new ArgumentException("must be a ViewContext", nameof(uiWorkingContext));

            return Siemens.Welrator.Lang.BlockInterface.Common.CreateGotoCommand.ToMember(uiWorkingContext, this.Declaration.CoreObject, this.MemberID, column);
        }

        /// <summary>
        /// Builds the goto command and runs it at once through the context's ICommandProcessor,
        /// returning the processor's result.
        /// </summary>
        ICommand IMember.GotoMember(IWorkingContext uiWorkingContext, MemberProperty column)
        {
            if (uiWorkingContext == null)
                throw new ArgumentNullException(nameof(uiWorkingContext));

            var cmd = CreateGotoLocationCommand(uiWorkingContext, column);
            var processor = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(uiWorkingContext);
            return processor.Execute(cmd);
        }

        /// <summary>Each instance of Siemens.Simatic.PlcLanguages.Public.BlockInterface.IMember implements Siemens.Automation.CommonServices.ILocatable. 
        /// The returned object contains the identifier, which can be used to navigate to the position represented by the interface instance.</summary>
        ILocationNavigator IMember.CreateLocationNavigator(MemberProperty column)
        {
            // Unlike GotoMember this needs no working context; it only creates the locator from
            // the core object and the member id.
            return CreateLocationNavigator.ToMember(this.Declaration.CoreObject, this.MemberID, column);
        }
        #endregion other methods

        #endregion public interface impl

        #region Editing

        #region ChangeableProperties

        /// <summary>
        /// Changeable properties, computed on demand. Disposed members get None, which also
        /// replaces the cached value, so they are never recomputed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override MemberProperty ChangeableProperties
        {
            get
            {
                if (IsDisposed)
                    m_ChangeableProperties = MemberProperty.None;

                // on demand evaluate
                if (m_ChangeableProperties == MemberProperty.All)
                    m_ChangeableProperties = GetChangeableProperties();

                return m_ChangeableProperties;
            }
        }
        /// <summary>
        /// Computes the mask in stages, starting from the view's global mask. Locked members lose
        /// most properties and constants are limited. Members inside external structures follow
        /// generic rules and return early. Section-level members are then narrowed by type,
        /// remanence, HMI and setpoint rules, and indexed members by array-of-struct rules.
        /// </summary>
        private MemberProperty GetChangeableProperties()
        {
            var res = MemberViewPrivate.GlobalChangeableProperties; // use "global" member properties of current view
            if (res == MemberProperty.None)
                return res;

            #region 1) check custom rules of member
            if (IsLocked())
            {
                // Extension-memory locks remove naming, typing, remanence, HMI and delete rights;
                // constants also lose their value.
                res = res & ~(MemberProperty.Name | MemberProperty.Type | MemberProperty.Remanence | MemberProperty.Accessibility
                              | MemberProperty.HmiVisible | MemberProperty.HmiAccessible | MemberProperty.Delete | MemberProperty.HmiReadonly);
                if (this.Section == Section.Const)
                    res = res & ~(MemberProperty.Value);
                if (res == MemberProperty.None) // return immediately if not changeable
                    return res;
            }
            #endregion

            #region 1.1 constants
            var section = this.Section;
            if (section == Section.Const)
            {
                // Device-DB constants always get a changeable value, even when the view's global
                // mask lacks it.
                if (Declaration.BlockTypeFamily == BlockTypeFamily.DeviceDataBlock)
                    res |= MemberProperty.Value;

                // Constants keep at most name, type, value and comment.
                res &= MemberProperty.Name | MemberProperty.Type | MemberProperty.Value | MemberProperty.Comment;

                // A constant with invalid type data cannot take a value.
                if ((res & MemberProperty.Value) == MemberProperty.Value && !this.TypeDataPrivate.IsValid)
                    res &= ~MemberProperty.Value;

                // Section-level constants are finished here; constants inside structures continue
                // with the generic rules.
                if (this.InsideExternal == TypeDataKind.Section)
                {
                    return res;
                }
            }
            #endregion

            ITypeDataPrivate tdThis = this.TypeDataPrivate;
            // Members inside UDTs, FBs or DBs get only the generic rules below and return without
            // the remanence, HMI and setpoint stages.
            if (this.InsideExternal != TypeDataKind.Section)
            {
                IMemberContainerPrivate parent = this.ParentPrivate;

                #region 1.2) generic rules for members
                ITypeDataPrivate tdParentMember = parent.TypeDataPrivate;
                if (tdParentMember.IsType(TypeClass.String))
                {
                    // Below a string parent, members of string type get value and comment,
                    // anything else gets nothing.
                    res = tdThis.IsType(TypeClass.String) ? MemberProperty.Value|MemberProperty.Comment : MemberProperty.None;
                }
                else
                {
                    MemberProperty valueProperty = CanChangeValue(tdThis);
                    // Only value-related rights and the named-array display flag survive for
                    // nested members.
                    res &= valueProperty | MemberProperty.ShowArrayWithNamedElements;

                    if (valueProperty.Has(MemberProperty.ArrayBulkValue))
                    {
                        // Bulk values are added back even if the global mask lacked them.
                        res |= MemberProperty.ArrayBulkValue; // allow bulk value change for arrays
                    }
                }

                if (res.Has(MemberProperty.Value))
                {
                    switch (section)
                    {
                        case Section.InOut:
                            // InOut members keep a value only when they are not complex and
                            // CanHaveValue agrees.
                            if (tdThis.IsComplexType() || !CanHaveValue(tdThis))
                            {
                                res &= ~MemberProperty.Value;
                            }
                            break;
                        case Section.Temp:
                            // Temp members inside structures never take a value.
                            res &= ~MemberProperty.Value;
                            break;
                    }

                    if (res.Has(MemberProperty.Value))
                    {
                        // Characters of a non-array string parent get no value.
                        if (tdParentMember.IsAnyString && !tdParentMember.IsArray)
                        {
                            res &= ~MemberProperty.Value; // no value for string characters
                        }
                        else if (IsInsideFBTinInput())
                        {
                            res &= ~MemberProperty.Value; // no value elements of FBT at IN sections
                        }
                        else if (IsInsideInOutMultiInstance(FirstLevelMember))
                        {
                            res &= ~MemberProperty.Value; // no value for in-out multi-instance members
                        }
                        else if (this.FirstLevelMember.IsOverlayMember)
                        {
                            res &= ~MemberProperty.Value; // no value for overlaid members
                        }
                        else if (!MemberID.HasIndices && Utilities.InsideArrayOfStructuredType(this))
                        {
                            res &= ~MemberProperty.Value; // no value for ARRAY OF STRUCT (except elements)
                        }
                    }
                }
                #endregion
                return res;
            }

            // Section-level arrays lose delete (except section-kind arrays in structural views)
            // and value. InOut arrays never get bulk values. The HMI global DB array named "THIS"
            // gains the HMI properties.
            if (tdThis.IsArray)
            {
                if (tdThis.Kind != TypeDataKind.Section || !(this.MemberViewPrivate is IMemberStructuralView))
                    res &= ~MemberProperty.Delete;

                if (res.Has(MemberProperty.Value) && section != Section.InOut && tdThis.SupportsBulkValues())
                {
                    res |= MemberProperty.ArrayBulkValue; // allow bulk value change for arrays
                }
                if (Declaration.BlockTypeFamily == BlockTypeFamily.HmiGlobalDataBlock && GetLine().Name == "THIS")
                {
                    res |= MemberProperty.HmiVisible | MemberProperty.HmiAccessible | MemberProperty.HmiReadonly;
                }

                res &= ~MemberProperty.Value; // no value for arrays
            }
            else if (tdThis.Kind == TypeDataKind.Section)
            {
                // Section-kind type data never carries a value.
                res &= ~MemberProperty.Value;
            }
            else if (tdThis.IsExternalTypeExceptOfDtl())
            {
                // Base members of external types are fixed. During system-library creation only
                // HmiVisible and HmiAccessible remain, otherwise nothing.
                if (IsBase)
                {
                    if (BlockInterfaceContext.IsCreateSysLibActive)
                        return MemberProperty.HmiVisible|MemberProperty.HmiAccessible;

                    return MemberProperty.None;
                }

                // External members cannot be deleted or valued here; multi-instances also lose
                // remanence.
                if (tdThis.IsMultiInstance)
                    res &= ~(MemberProperty.Delete | MemberProperty.Value | MemberProperty.Remanence);
                else
                    res &= ~(MemberProperty.Delete | MemberProperty.Value);
            }
            else
            {
                // Void return members lose delete and name. If the block allows dynamic member
                // access, nothing is changeable.
                if (section == Section.Return && tdThis.IsType(TypeClass.Void))
                {
                    var ilb = this.Declaration.BlockLogicObject as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
                    if (ilb != null && ilb.GetBlockAttribute(BlockAttribute.AllowDynamicMemberAccess))
                        return MemberProperty.None;

                    return res & ~MemberProperty.Delete & ~MemberProperty.Name;
                }

                res &= ~MemberProperty.Delete;
                // Temp members lose HMI access, visibility, value and remanence; other members
                // lose the value when CanHaveValue says no.
                if (section == Section.Temp)
                    res &= ~(MemberProperty.HmiAccessible | MemberProperty.HmiVisible | MemberProperty.Value | MemberProperty.Remanence);
                else if (res.Has(MemberProperty.Value) && !CanHaveValue(tdThis))
                {
                    res &= ~MemberProperty.Value;
                }
            }

            // eval remanence
            if (res.Has(MemberProperty.Remanence) && !CanChangeRemanence())
            {
                res &= ~MemberProperty.Remanence; // no remanence
            }

            // eval HMI properties
            if (res.HasAny(MemberProperty.HmiAccessible | MemberProperty.HmiVisible | MemberProperty.HmiReadonly))
            {
                // Load-memory-only blocks get no HMI properties.
                if (Declaration.OnlyStoreInLoadMemory()) // AMEs should not accessible for load-memory only blocks
                {
                        res &= ~(MemberProperty.HmiAccessible | MemberProperty.HmiVisible | MemberProperty.HmiReadonly);
                }
                else
                {
                    var parent = this.ParentPrivate as IMember;
                    if (parent != null)
                    {
                        // A parent that is not HMI-accessible, or a member that is not Visible,
                        // removes all three HMI properties.
                        if (!parent.IsHmiAccessible || this.Accessibility != Accessibility.Visible)
                        {
                            res &= ~(MemberProperty.HmiAccessible | MemberProperty.HmiVisible | MemberProperty.HmiReadonly);
                        }
                        else
                        {
                            if (!parent.IsHmiVisible)
                                res &= ~MemberProperty.HmiVisible;
                            if (parent.IsHmiReadonly)
                                res &= ~MemberProperty.HmiReadonly;
                        }
                    }
                    if (res.HasAny(MemberProperty.HmiAccessible | MemberProperty.HmiVisible | MemberProperty.HmiReadonly))
                    {
                        // Parameters other than None and NetInOut are not passed by value, so HMI
                        // properties are removed.
                        if (
                             ParameterAccess != ParameterAccess.None
                          && ParameterAccess != ParameterAccess.NetInOut)
                        {
                            res &= ~(MemberProperty.HmiAccessible | MemberProperty.HmiVisible | MemberProperty.HmiReadonly);
                        }

                    }
                    // Without the member's own accessible flag, visibility and read-only cannot be
                    // edited.
                    if (!GetLine().IsHmiAccessible)
                    {
                        res &= ~(MemberProperty.HmiVisible | MemberProperty.HmiReadonly);
                    }

                }
            }            

            // eval setpoints
            if (res.Has(MemberProperty.SetPoint))
            {
                // Only elementary or string members in Static or Comp that are not array elements
                // and not overlaid keep setpoint.
                switch (section)
                {
                    case Section.Static:
                    case Section.Comp:
                        if ((!tdThis.IsElementary() && !tdThis.IsType(TypeClass.String)) || MemberID.IsArrayElement)
                            res &= ~MemberProperty.SetPoint;
                        else if (IsOverlayMember || this.FirstLevelMember.IsOverlayMember)
                            res &= ~MemberProperty.SetPoint;
                        break;
                    default:
                        res &= ~MemberProperty.SetPoint;
                        break;
                }
                
                if (section == Section.Static || section == Section.Comp)
                {
                    // External types in Static or Comp get setpoint back, but only if the mask
                    // still had it before this block.
                    if (tdThis.IsExternalType)
                        res |= MemberProperty.SetPoint;
                }
            }

            // No more changes allowed
            if (res == MemberProperty.None) 
                return res;

            // eval array of struct member changeable properties (child of an array element)
            if (!MemberID.HasIndices)
            {
                // Members inside an array of struct without indices lose the value; only indexed
                // elements get one.
                if (res.Has(MemberProperty.Value) && Utilities.InsideArrayOfStruct(this))
                {
                    res &= ~MemberProperty.Value;
                }
                if (res.Has(MemberProperty.Name))
                {
                    // First-level external-memory members keep their name fixed.
                    if (MemberID.Depth == 1 && GetLine().Has(MemberFlags.ExternalMemory))
                    {
                        // name of first level external type members must not be changed (as multiple instances are perhaps referencing this member
                        res &= ~MemberProperty.Name;
                    }
                }

                return res;
            }

            // MemberID must have indices (e.g. Struct1[1,14].fooBool)
            ITypeDataPrivate tdParent = this.ParentPrivate.TypeDataPrivate;
            // Direct children of arrays keep only value and comment, unless their type data is
            // section-kind.
            if (tdParent.IsArray)
            {
                if (tdThis.Kind != TypeDataKind.Section)
                {
                    return res & (MemberProperty.Value | MemberProperty.Comment);
                }
            }
            else if (tdParent.IsAnyString)
            {
                // a char of a string does not have properties
                return MemberProperty.None;
            }

            // Indexed members inside struct arrays are limited according to whether they lie in
            // the first element.
            res = CheckArrayOfStructModifable(res, tdThis);            
            return res;
        }

        /// <summary>
        /// Limits rights for members inside arrays of structs. Walking up parents and consuming
        /// indices from the last one, a member in a non-first element keeps only value and comment
        /// rights. A plain struct directly in a first element with delete right keeps delete and
        /// comment. A missing parent or a bad index path gives None.
        /// </summary>
        protected MemberProperty CheckArrayOfStructModifable(MemberProperty res, ITypeDataPrivate td = null) 
        {
            // check if all lower-level dimensions of this member are set to 0 (in this case, this is the "first" array element)
            var thisTD = td ?? TypeDataPrivate;
            var thisIndices = MemberID.IndicesNoClone;
            var nextParent = ParentPrivate;
            // The index counter goes down only at plain structs without their own index or at
            // array parents; other parents are passed without consuming an index.
            for (int i = thisIndices.Length - 1; 0 <= i; nextParent = nextParent.ParentPrivate)
            {
                if (nextParent == null)
                    return MemberProperty.None;

                var tdParent = nextParent.TypeDataPrivate;
                // Invalid type data or the section type ends the walk with the mask as it stands.
                if (!tdParent.IsValid || tdParent == TypeDataFactory.Instance.SectionType)
                {
                    // NOTE: second condition is an optimization to avoid GetLine()-call for sections
                    return res;
                }
                else
                {
                    int[] thisIndex = thisIndices[i];
                    if (thisIndex == null || thisIndex.Length == 0)
                    {
                        // STRUCT has no indices...
                        if (tdParent.IsPlainStruct())
                        {
                            i--;
                            continue;
                        }
                    }
                    if (tdParent.IsArray)
                    {
                        // ... and ARRAY OF STRUCT have indices, because they are part of the ComplexPath
                        int[] parentIndex = thisIndices[i--];
                        // The index count must match the array's dimension count, otherwise the
                        // complex path is illegal.
                        if (parentIndex == null || tdParent.ArrayDimensions.Length != parentIndex.Length)
                        {
                            return MemberProperty.None; // illegal complex path
                        }
                        // Example: a member inside element [2] of an array [1..3] is not in the
                        // first element, so res is limited to CanChangeValue of its type.
                        if (!TypeDataUtilities.IsFirstArrayElement(tdParent.ArrayDimensions, parentIndex))
                        {
                            // cannot change value of array element members if NOT inside FIRST array element
                            res &= CanChangeValue(thisTD);
                            break;
                        }
                        else
                        {
                            if (thisTD.IsPlainStruct() && ParentPrivate.TypeDataPrivate.IsArray && res.Has(MemberProperty.Delete))
                            {
                                MemberProperty changeableProperties = MemberProperty.Delete;
                                if (res.Has(MemberProperty.Comment))
                                {
                                    changeableProperties |= MemberProperty.Comment;
                                }
                                res = changeableProperties;
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary> Calculate the changeability of "value" and "comment" from the type. </summary>
        private static MemberProperty CanChangeValue(ITypeData td)
        {
            // Arrays supporting bulk values add ArrayBulkValue, elementary types other than the
            // pointers add Value, strings add Value, and all other types keep comment only.
            MemberProperty res = MemberProperty.Comment;
            if (td.IsArray)
            {
                if (td.SupportsBulkValues())
                {
                    res |= MemberProperty.ArrayBulkValue;
                }
            }
            else if (td.IsElementary())
            {
                TypeClass kind = td.OperandType;
                if (kind == TypeClass.AnyPointer || kind == TypeClass.NullPointer)
                    return res;       
                res |= MemberProperty.Value;
            }
            else if (td.IsAnyString || td.OperandType == TypeClass.String)
            {
                res |= MemberProperty.Value;
            }
            return res;
        }

        /// <summary>
        /// Remanence is changeable only on first-level FB lines. A stored Constant uses the
        /// effective Remanence instead. Retain needs a non-overlay in a symbolic, instance-DB or
        /// non-FB block; Table and Constant need a non-instance DB or a classic DB; NonRetain needs
        /// a Static parameter in a classic-PLC instance DB.
        /// </summary>
        private bool CanChangeRemanence()
        {
            var line = GetLine();
            // only first-level members of FBs can have the remanence!
            if (!line.IsFirstLevelMemberFB)
            {
                return false;
            }

            ParameterArea remanence = line.StoredRemanence;
            if (remanence == ParameterArea.Constant)
                remanence = this.Remanence;

            IDeclaration decl = Declaration;
            switch (remanence)
            {
                case ParameterArea.Retain:
                {
                    return !IsOverlayMember && (decl.SymbolicAccessOnly || decl.IsInstanceDB || decl.BlockTypeFamily != BlockTypeFamily.FunctionBlock);
                }
                case ParameterArea.Table:
                case ParameterArea.Constant:
                {
                    return !decl.IsInstanceDB || decl.BlockTypeFamily == BlockTypeFamily.ClassicDataBlock;
                }
                case ParameterArea.NonRetain:
                {
                    return decl.IsInstanceDB && decl.IsClassicPLC && line.ParameterAccess == ParameterAccess.Static;
                }
                default:
                {
                    // Any other remanence value throws InvalidOperationException naming the value
                    // and the member.
                    throw new InvalidOperationException("Unsupported remanence " + remanence + " at " + this);
                }
            }
        }

        #endregion ChangeableProperties

        #region lock and secure

        /// <summary>
        /// Locked only when the declaration supports extension memory and it is active, the line is
        /// not Temp, the first-level member is not an overlay, and the line lacks
        /// HmiExtMemoryAvailable.
        /// </summary>
        public bool IsLocked()
        {
            IDeclaration decl = Declaration;
            if (!decl.Features.SupportsExtensionMemory() || !Utilities.IsExtensionMemoryActive(decl))
                return false;

            var line = GetLine();

            if (line.Section == Section.Temp)
                return false;   

            if (this.FirstLevelMember.IsOverlayMember)
                return false;

            bool res = !line.Has(MemberFlags.HmiExtMemoryAvailable);
            return res;
        }

        /// <summary>
        /// Resets the cache marker; the next ChangeableProperties read recomputes the mask.
        /// </summary>
        public void EvalChangeableProperties()
        {
            m_ChangeableProperties = MemberProperty.All;
        }
        #endregion

        #endregion Editing

        #region IEnumerable imlp
        /// <summary>
        /// Enumerates array elements.
        /// </summary>
        /// <param name="container">contains either a member or an array element</param>
        /// <param name="td">optional typedata member parameter, otherwise member's typedata will be used</param>
        /// <value>array member containing indexing info to element member.</value>
        protected override IEnumerator<IMember> EnumerateArrayElements(ILineContainer container, ITypeDataPrivate td, bool filterMembers)
        {
            // The test type falls back to the container's type data, while the enumeration below
            // falls back to this member's TypeDataPrivate.
            ITypeDataPrivate tdthis = td ?? container.TypeData;
            // With filtering, string characters are enumerated only when the view requests
            // AlwaysCreateDataBlockArrayCharMembers.
            bool isCharOfString = tdthis.IsAnyString && (!filterMembers || MemberViewPrivate.CanShow(ViewElements.AlwaysCreateDataBlockArrayCharMembers));
            // Null means no array elements, so the base class uses its normal enumeration.
            if (!isCharOfString && !tdthis.IsArray)
                return null; // trivial early exit

            return EnumerateArrayElements(container, td ?? TypeDataPrivate, isCharOfString, filterMembers);
        }

        /// <summary>
        /// Iterator that creates elements lazily as the caller enumerates. It yields one element
        /// per array index, or one per character position for strings.
        /// </summary>
        private IEnumerator<IMember> EnumerateArrayElements(ILineContainer container, ITypeDataPrivate td, bool isCharOfString, bool filterMembers)
        {
            var line = (XmlPartLine)container;

            ITypeDataPrivate elementType = td.ElementTypePrivate;
            // Named-value types and external structures without dimensions need one more
            // ElementTypePrivate step.
            if (td.RefTo == RefToKind.NamedValueType || (td.RefTo == RefToKind.ExternalStructure && td.ArrayDimensions == null))
            {
                elementType = elementType.ElementTypePrivate; // resolve vertex's link to the external type (name of external type and instance do equal)               
            }

            int cnt;
            if (isCharOfString)
            {
                // string without length
                var view = MemberViewPrivate;
                var version = view.GetViewVersion();
                if (td.IsArray)
                {
                    // array of string
                    foreach (var ind in TypeDataUtilities.GenerateIndices(td.ArrayDimensions))
                        yield return new ArrayElement(this, line, elementType, ind, elementType.MaxStringLength, MemberProperty.All);
                }
                else if (line.TypeData.IsArray)
                {
                    // string in array: elements defined by index
                    IMemberContainerPrivate parent = ParentPrivate.ParentPrivate;
                    // Characters of a string inside an array are addressed by appending positions
                    // 1 to MaxStringLength to the last index. Example: maximum length 3 yields
                    // positions 1, 2 and 3.
                    var indices = MemberID.LastIndex;
                    for (int i = 1; i <= td.MaxStringLength; i++)
                    {
                        var indArr = MemberIdUtilities.Append(indices, i);
                        var mid = new MemberID(parent.MemberID, line.Id, indArr); 
                        yield return new ArrayElement(this, line, elementType, mid, -1, MemberProperty.None);
                    }
                }
                else
                {
                    // simple string - elements defined by length
                    for (int i = 1; i <= td.MaxStringLength; i++)
                        yield return new ArrayElement(this, line, elementType, new int[] { i }, -1, MemberProperty.None);
                }
            }
            else
            {
                // arrays
                MemberProperty changeableProperties = MemberProperty.All;
                // The member count becomes the child count of each element; plain structs with no
                // members get -1 instead of 0.
                cnt = CalculateMemberCount(filterMembers);
                if (cnt == 0 && td.IsPlainStruct())
                    cnt = -1;
                int elementIndex = 0;
                ushort? version = null;
                foreach (int[] ind in TypeDataUtilities.GenerateIndices(td.ArrayDimensions))
                {
                    ArrayElement elem;
                    // Changeability is evaluated for the first element, and also for the second
                    // when the elements are plain structs; all later elements reuse the last
                    // computed mask.
                    if (elementIndex == 0 || (elementIndex == 1 && elementType.IsPlainStruct()))
                    {
                        // evaluate complex changeable property only for first element i.e. all others must be identical
                        elem = new ArrayElement(this, line, elementType, ind, cnt, MemberProperty.All);
                        changeableProperties = elem.ChangeableProperties;
                        if (!version.HasValue) version= MemberViewPrivate.GetViewVersion();                       
                    }
                    else
                        elem = new ArrayElement(this, line, elementType, ind, cnt, changeableProperties);
                    yield return elem;
                    elementIndex++;
                }
            }
        }
        #endregion IEnumerable impl

        #region DebuggerDisplay

        /// <summary>
        /// Debugger text with the member string, the type data and the child count.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822: MarkMembersAsStatic",
            Justification = "Is used by the CLR/VS debugger!")]
        [ExcludeFromCodeCoverage]
        [SuppressMessage("Code Analysis", "CA1822")]
        public string DebuggerDisplay()
        {
            StringBuilder sb = new StringBuilder("member=");
            sb.Append(ToString());
            sb.Append("  type=");
            sb.Append(TypeDataPrivate);
            sb.Append("  children=");
            sb.Append(ChildrenCount);
            return sb.ToString();
        }

        #endregion DebuggerDisplay

        #region helper funcs
        /// <summary>
        /// References to named-value types or external types need a clone, except during
        /// system-library creation.
        /// </summary>
        private static bool CheckIfTypeDataHasExternalOrNamedValueTypeReference(ITypeDataPrivate td)
        {
            return (td.ReferencesNamedValueType || td.IsExternalType) && !BlockInterfaceContext.IsCreateSysLibActive;
        }
        #endregion helper funcs


        #region MemberDebugView
        /// <summary>
        /// Debugger proxy showing type data, children, layout, changeability and section; the
        /// nested structs group navigation and attribute values.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected sealed class MemberDebugView
        {
            [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields",
                Justification = "Is used by the VS/CLR debugger!")]
            private readonly Member m_Member;

            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
                Justification = "Is used by the VS/CLR debugger!")]
            public MemberDebugView(Member member)
            {
                m_Member = member;
            }

            public ITypeDataPrivate __TypeData
            {
                get { return m_Member.TypeDataPrivate; }
            }

            public IList<IMember> _Children
            {
                get { return m_Member.ToList(); }
            }

            public IMemoryLayout _MemoryLayout
            {
                get { return m_Member.MemoryLayout; }
            }

            public MemberProperty ChangeableProperties
            {
                get { return m_Member.ChangeableProperties; }
            }

            public Section Section
            {
                get { return m_Member.Section; }
            }

            /// <summary>
            /// Groups navigation properties of the member for the debugger view.
            /// </summary>
            [DebuggerDisplay("Parent={Parent}")]
            internal struct MemberNavigation
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly Member m_Member;

                public MemberNavigation(Member member)
                {
                    m_Member = member;
                }

                public IXmlPartLine _InternalLine
                {
                    get { return m_Member.GetLine(); }
                }

                public IMember Base
                {
                    get { return m_Member.Base; }
                }

                public IMemberView MemberView
                {
                    get { return m_Member.MemberViewPrivate; }
                }

                public bool IsBase
                {
                    get { return m_Member.IsBase; }
                }

                public IMemberContainer InsideExternalMember
                {
                    get { return m_Member.InsideExternalMember; }
                }

                public TypeDataKind InsideExternal
                {
                    get { return m_Member.InsideExternal; }
                }

                public IMember FirstLevelMember
                {
                    get { return m_Member.FirstLevelMember; }
                }

                public string LidPath
                {
                    // For members in a structural view LidPath throws BlockInterfaceException, so
                    // this entry shows that exception.
                    get { return m_Member.LidPath.Join("-"); }
                }

                public IMemberContainer Parent
                {
                    get { return m_Member.ParentPrivate; }
                }

                public AccessPath AccessPath
                {
                    get { return m_Member.AccessPath; }
                }
            }

            public ParameterArea Remanence
            {
                get { return m_Member.Remanence; }
                set { m_Member.Remanence = value; } // required for VS QuickWatch dialog
            }

            public string DisplayValue
            {
                get { return m_Member.DisplayValue; }
                // Goes through the public setter, so it needs the same transaction and Value
                // changeability.
                set { m_Member.DisplayValue = value; }
            }

            public MemberNavigation _NavigateTo
            {
                get { return new MemberNavigation(m_Member); }
            }
            
            public ParameterAccess ParameterAccess
            {
                get { return m_Member.ParameterAccess; }
            }

            /// <summary>
            /// Represents the memory area an element resides i.e. Input, Output, InOut and Temporary (see GetInterfaceSlotType)
            /// </summary>
            public Location Location
            {
                get { return m_Member.Location; }
            }

            /// <summary>See <see cref="MemberAttributesInfo"/>.</summary>
            public MemberAttributesInfo Attributes
            {
                get { return new MemberAttributesInfo(m_Member); }
            }

            /// <summary>
            /// Groups attribute values of the member for the debugger view.
            /// </summary>
            internal struct MemberAttributesInfo
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly Member m_Member;

                public MemberAttributesInfo(Member member)
                {
                    m_Member = member;
                }

                public string DefaultValue
                {
                    get { return m_Member.DefaultValue; }
                }

                public Accessibility Accessibility
                {
                    get { return m_Member.Accessibility; }
                }

                public bool IsOverlayMember
                {
                    get { return m_Member.IsOverlayMember; }
                }

                public IMember OverlayOfMember
                {
                    get { return m_Member.OverlayOfMember; }
                }

                public string SnapshotValue
                {
                    get { return m_Member.SnapshotValue; }
                }

                public string Comment
                {
                    get { return m_Member.Comment; }
                }

                public string DefaultComment
                {
                    get { return m_Member.DefaultComment; }
                }

                public bool IsHmiAccessible
                {
                    get { return m_Member.IsHmiAccessible; }
                }

                public bool IsHmiVisible
                {
                    get { return m_Member.IsHmiVisible; }
                }

                public bool SetPoint
                {
                    get { return m_Member.SetPoint; }
                }

                public bool IsUserDeletable
                {
                    get { return m_Member.IsUserDeletable; }
                }

                public bool IsUserVisible
                {
                    get { return m_Member.IsUserVisible; }
                }

                public bool IsUserReadOnly
                {
                    get { return m_Member.IsUserReadOnly; }
                }

                public override string ToString()
                {
                    // Shows the raw member flags of the current line.
                    return "flags=" + m_Member.GetLine().MemberFlags;
                }
            }
        }
        #endregion MemberDebugView
    }
}
