/*
 * Builds and maintains the property adapters through which a block-interface member is shown and
 * edited in the UI. CreateAdapter decides which adapters exist from the member's section, the
 * declaration's block type family and whether the declaration is a DB. Some adapters are added
 * through Add and also registered under extra string keys. DoRegisterEvents subscribes to the
 * member view's Changed event and the declaration's ErrorChanged event, and OnMemberChanged and
 * OnErrorChanged map each notification to the adapters whose property-changed events must fire.
 * Offsets and DB addresses come from the member's memory layout and are formatted as byte.bit, and
 * property writes run as commands on the declaration's core object.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets;
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding {
    using System;
    using System.CodeDom;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.CommonServices.Library.Interfaces;
    using Siemens.Automation.DomainServices.Interfaces;
    using Siemens.Automation.XRef;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.BlockInterface;
    using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.BlockInterface.Data.XmlInterface;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
    using Siemens.Welrator.Lang.Common.Interfaces;
    using Siemens.Welrator.Lang.Debug.Interfaces;
    using Siemens.Welrator.Lang.Infrastructure.Bootstrap;
    using Siemens.Welrator.Lang.IPI.Language;
    using Siemens.Welrator.Lang.MC7plus.Plus;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.OM;
    using Siemens.Welrator.Lang.NamedValueTypes.Inconsistency;
    using Siemens.Welrator.Lang.Platform.Interfaces;
    using Siemens.Welrator.Lang.PLInternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.PLInternal.Serialization;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Toolbox.ObjectModel;
    using Siemens.Welrator.Lang.Types.Internal;
    using Siemens.Welrator.Lang.Types.Interfaces;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.Public;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Utilities = Siemens.Welrator.Lang.BlockInterface.Utilities;
    
    
    /// <summary>
    /// This is the ui-interface-class you should use whenever member objects have to be displayed.
    /// It serves 2 main use cases:
    ///    - WPF-control:
    ///      Property changed notifications and access to a factory to built it's properties at runtime.
    ///    - Legacy:
    ///      Access to the data stored inside of member.
    /// </summary>
    internal class UiObjectMember : Siemens.Welrator.Lang.Toolbox.UiObjectAdapter<Siemens.Welrator.Lang.BlockInterface.MemberAccess.MemberContainer, Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty> {
        
        // Since member is a readonly object in UiInterface the value can't change.
        private readonly bool m_IsSection;
        
        /// <summary>
        /// Creates a property-accessor for member-objects.
        /// </summary>
        /// <param name="owner">the member whose properties you want to display/edit.</param>
        public UiObjectMember(Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member owner) : 
                base(owner) {
            // The section flag is read once here because CreateAdapter depends on it: a section
            // member receives only the Name adapter.
            m_IsSection = owner.IsSection;
        }
        #region Implementation of PropertyAdapterContainer
        
        /// <summary>
        /// Creates a property-accessor for member-objects.
        /// </summary>
        protected override void CreateAdapter() {
            // Name is the only adapter every member gets; sections stop right after it.
            this.Add(new NameProperty(this));
            if (m_IsSection) {
                return;
            }
            this.Add(new TypeProperty(this));
            this.Add(new CommentProperty(this, false));
            // Owner may not be a Member; a null result skips the Temp shortcut below and ends
            // adapter creation at the Output check further down.
            Member member = (this.Owner as Member);
            if (((member != null) 
                        && (member.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp))) {
                // Temp members get a value adapter registered under the Initial key and nothing
                // beyond Name, Type and Comment.
                this.PropertyAdapters.Add("PlcLanguages.BlockInterfaceService.Initial", this.AddValueProperty());
                return;
            }
            this.Add(new NameOfOverlayedMember(this));
            // No setter is passed, and GetOffset formats the value as byte.bit.
            this.Add<string>(MemberProperty.Offset, new System.Func<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, string>(UiObjectMember.GetOffset), null);
            IDeclaration declaration = this.Declaration;
            // These three adapters match the three attribute names that CreateUdaAdapter refuses
            // to build as generic attributes.
            if (declaration.Features.SupportsHiddenAssignment) {
                this.Add(new HiddenAssignment(this));
                this.Add(new ShowAssignmentIfParamsNotIdentical(this));
                this.Add(new PredefinedAssignment(this));
            }
            // UDI types end here, without value, remanence, accessibility or HMI adapters.
            if ((declaration.BlockTypeFamily == Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily.UdiType)) {
                return;
            }
            // A null owner or an Output member also ends here, so outputs get none of the adapters
            // below.
            if (((member == null) 
                        || (member.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output))) {
                return;
            }
            // The value adapter is always added. For a non-DB it is also the Initial entry; for a
            // DB the Initial key gets a DefaultValueProperty instead, and the StartValue adapter
            // copies the value adapter's prompt text.
            PropertyAdapterBase initial = this.AddValueProperty();
            if (!declaration.IsDB) {
                this.PropertyAdapters.Add("PlcLanguages.BlockInterfaceService.Initial", initial);
            }
            else {
                DefaultValueProperty defaultValueProperty = new DefaultValueProperty(this);
                this.PropertyAdapters.Add("PlcLanguages.BlockInterfaceService.Initial", defaultValueProperty);
                StartValueProperty startValue = new StartValueProperty(this);
                startValue.PromptText = initial.PromptText;
                this.PropertyAdapters.Add("PlcLanguages.BlockInterfaceService.StartValue", startValue);
                SnapShotValueProperty snapShot = new SnapShotValueProperty(this);
                this.PropertyAdapters.Add("PlcLanguages.BlockInterface.Snapshot", snapShot);
                // Monitor value is offered only outside a library element environment; the adapter
                // returned by Add is registered a second time under the MonitorValue key.
                if (!declaration.HasLibraryElementEnvironment) {
                    PropertyAdapterBase monitorValue = this.Add(new MonitorValueProperty(this));
                    this.PropertyAdapters.Add("PlcLanguages.BlockInterface.MonitorValue", monitorValue);
                }
                // The address adapter has no setter; its text comes from GetGlobalAddress.
                MemberPropertyAdapter<string> adapter = new MemberPropertyAdapter<string>(this, 0, new System.Func<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, string>(this.GetGlobalAddress), null);
                this.PropertyAdapters.Add("PlcLanguages.BlockInterfaceService.Address", adapter);
            }
            // Remanence adapters exist for every block type family except StdType.
            if ((declaration.BlockTypeFamily != Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily.StdType)) {
                this.AddRemanenceAdapter();
            }
            // Accessibility is converted to the block-interface enum when read and back to the
            // public enum when written.
            this.Add<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility>(MemberProperty.Accessibility, new System.Func<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility>((
                                m) 
                                => DOLExternal.AccessibilityConversion.ToBlockInterfaceAccessibility(m.Accessibility)), new System.Action<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility>((
                                m, v) => {
                        m.Accessibility = DOLExternal.AccessibilityConversion.ToPublicAccessibility(v);
                    }));
            // HMI accessibility and writability use dedicated adapter classes, while HMI
            // visibility is a plain flag mapped to Visible.
            this.Add(new HmiAccessibleProperty(this));
            this.Add(new HmiWritableProperty(this));
            this.Add<bool>(MemberProperty.Visible, new System.Func<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, bool>(((m) => m.IsHmiVisible)), new System.Action<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, bool>(((m, v) => {
                        m.IsHmiVisible = v;
                    })));
            // The setpoint adapter is added only when MemberView.CanHaveSetPoint allows it for
            // this declaration.
            if (MemberView.CanHaveSetPoint(declaration, true)) {
                this.Add(new SetpointPropertyAdapter(this));
            }
            // The Owner key exposes the member itself as IMember, with no setter.
            this.PropertyAdapters.Add("Siemens.Simatic.Lang.Owner", new MemberPropertyAdapter<Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember>(this, 0, new System.Func<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember>(((
                                        m) => m)), null));
            this.Add(new BelongsToClassProperty(this));
        }
        #endregion Implementation of PropertyAdapterContainer
        
        /// <summary>
        /// Builds an adapter for a user-defined attribute on demand. Only names containing the
        /// attribute prefix qualify, and the prefix is stripped to get the attribute name. Null is
        /// returned for names without the prefix, for unsupported attributes and when no
        /// IUserAttributeService is found.
        /// </summary>
        protected override PropertyAdapterBase CreateUdaAdapter(string name) {
            if (name.Contains("Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.")) {
                string attrName = name.Replace("Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.", "");
                // These three names are not served as generic attributes; CreateAdapter adds
                // dedicated adapters for them.
                if (((attrName == "S7_HiddenAssignment") 
                            || ((attrName == "S7_ShowAssignmentIfParamsNotIdentical") 
                            || (attrName == "S7_PredefinedAssignment")))) {
                    return null;
                }
                Member member = (this.Owner as Member);
                IUserAttributeService svc = member.GetService<IUserAttributeService>();
                if (((svc != null) 
                            && svc.IsAttributeSupported(attrName))) {
                    UdaType udaType = svc.GetAttributeType(attrName);
                    // BOOL attributes get a bool adapter; every other attribute type is handled as
                    // a string.
                    if ((udaType == UdaType.BOOL)) {
                        return this.Add(new UserAttributeBoolProperty(this, name));
                    }
                    return this.Add(new UserAttributeProperty(this, name));
                }
            }
            return null;
        }
        
        /// <summary>
        /// Adds a ValueProperty whose prompt text is the current default value display, and returns
        /// it so callers can register it under extra keys.
        /// </summary>
        private PropertyAdapterBase AddValueProperty() {
            PropertyAdapterBase adapter = this.Add(new ValueProperty(this) { PromptText = GetDefaultValue() });
            return adapter;
        }
        
        /// <summary>
        /// DBs get an extra RetainCheck adapter. One RetainProperty instance is registered under
        /// both the Remanence property name and the Retain key, so refreshing either name fires the
        /// same object.
        /// </summary>
        private void AddRemanenceAdapter() {
            if (Declaration.IsDB) {
                PropertyAdapters.Add(AdapterName.RetainCheck, new RetainedProperty(this));
            }
            var prop = new RetainProperty(this);
            PropertyAdapters.Add(MemberUtilities.AsPropertyName(MemberProperty.Remanence), prop);
            PropertyAdapters.Add(AdapterName.Retain, prop);
        }
        
        /// <summary>
        /// Wraps a getter/setter pair in a MemberPropertyAdapter bound to propertyName, adds it to
        /// the collection and returns it so it can be stored under further keys.
        /// </summary>
        public MemberPropertyAdapter<TData> Add<TData>(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty propertyName, System.Func<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, TData> getter, System.Action<Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member, TData> setter) {
            MemberPropertyAdapter<TData> adapter = new MemberPropertyAdapter<TData>(this, propertyName, getter, setter);
            this.Add(adapter);
            return adapter;
        }

        /// <summary>
        /// Prompt text for value adapters: the relative display of the member's start value. Arrays
        /// and owners that don't implement IMemberPrivate get an empty string.
        /// </summary>
        private string GetDefaultValue() {
            var memberInternal = Owner as IMemberPrivate;
            if (memberInternal != null && !memberInternal.TypeData.IsArray)
            {
                return ((Siemens.Welrator.Lang.PLInternal.BlockInterface.IMemberInternal)memberInternal).GetRelativeValueDisplay(ValueSource.StartValue);
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Formats the bit offset as byte.bit: 83 bits becomes 10.3, since 83 / 8 = 10 and 83 % 8 =
        /// 3. Null means the offset is not shown; "..." is returned when the line's standard offset
        /// is int.MinValue or no numeric offset can be computed.
        /// </summary>
        public static string GetOffset(IMemberPrivate m) {
            if (!m.CanShowOffset()) {
                return null;
            }
            IXmlPartLine line = m.GetLine();
            if ((line.StandardOffset == int.MinValue)) {
                return "...";
            }
            int offsetAsNumber = UiObjectMember.GetNumericOffset(m);
            if ((offsetAsNumber < 0)) {
                return "...";
            }
            return ((offsetAsNumber / 8) 
                        + ("." + (offsetAsNumber % 8)));
        }
        
        /// <summary>
        /// Chooses which layout offset applies to the member; -1 means the layout has no offsets.
        /// Without a member layout the classic absolute offset is calculated instead.
        /// </summary>
        private static int GetNumericOffset(IMemberPrivate m) {
            IMemoryLayout memoryLayout = m.MemoryLayout;
            if (!memoryLayout.HasOffsets) {
                return -1;
            }
            IMemberLayout offsets = memoryLayout.Member;
            if ((offsets == null)) {
                return GetClassicAbsoluteOffset(m);
            }
            // Top-level InOut members use the offset including the multi-instance reference,
            // unless the ID carries indices, in which case the relative offset is used.
            if (((m.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut) 
                        && (m.MemberID.Depth == 1))) {
                if (!m.MemberID.HasIndices) {
                    return offsets.AbsoluteOffsetIncludingMRef;
                }
                return offsets.Relative;
            }
            Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate td = m.TypeDataPrivate;
            // Reached only for members that didn't match the case above. Complex-typed first-level
            // FB InOut members fall back to the classic calculation, and every other member uses
            // the layout's absolute offset.
            if ((((m.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut) 
                        && TypeDataUtilities.IsComplexType(td)) 
                        && m.IsFirstLevelMemberFB)) {
                return GetClassicAbsoluteOffset(m);
            }
            return offsets.AbsoluteOffset;
        }
        
        private static int GetClassicAbsoluteOffset(IMemberPrivate m) {
            AbsoluteOffsetCalculator absoluteOffset = new AbsoluteOffsetCalculator();
            return absoluteOffset.GetClassicAbsoluteOffset(m, false, false).Offset;
        }
        
        /// <summary>
        /// Builds the absolute DB address of a member. The result is empty for non-DB declarations,
        /// symbolic-only DBs, layouts without offsets and negative relative offsets. Without a
        /// member layout, the multi-FB start of the classic area is used as the offset.
        /// </summary>
        public string GetGlobalAddress(Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member m) {
            if (((!Declaration.IsDB) || Declaration.SymbolicAccessOnly)) {
                return string.Empty;
            }
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout memoryLayout = m.MemoryLayout;
            if (!memoryLayout.HasOffsets) {
                return String.Empty;
            }
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout offsets = memoryLayout.Member;
            if ((offsets != null && offsets.Relative < 0)) {
                return String.Empty;
            }
            int offset = (offsets == null) 
                        ? memoryLayout.MultiFB.StartOfClassicArea 
                        : offsets.AbsoluteOffset;
            // Elementary 8-bit non-BIT, 16-bit and 32-bit types are addressed as DBB, DBW and DBD
            // without a bit part; every other case stays a DBX bit address. A 16-bit member at bit
            // offset 80 yields %DB<number>.DBW10, while a DBX member at 83 yields
            // %DB<number>.DBX10.3.
            bool isBitAccessPossible = true;
            string accessStr = "DBX";
            Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate td = m.TypeDataPrivate;
            if ((td.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Elementary)) {
                uint cb = td.BitSize;
                if ((cb == 16)) {
                    accessStr = "DBW";
                    isBitAccessPossible = false;
                }
                else {
                    if ((cb == 8)) {
                        if ((td.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BIT)) {
                            accessStr = "DBB";
                            isBitAccessPossible = false;
                        }
                    }
                    else {
                        if ((cb == 32)) {
                            accessStr = "DBD";
                            isBitAccessPossible = false;
                        }
                    }
                }
            }
            string addr = (("%DB" 
                        + (Declaration.BlockLogicObject.Number + ("." + accessStr))) 
                        + ((offset / 8) 
                        + (isBitAccessPossible ? ("." + (offset % 8)) : string.Empty)));
            return addr;
        }
        
        public override string GetPropertyName(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty name) {
            return Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberUtilities.AsPropertyName(name);
        }
        
        [ExcludeFromCodeCoverageAttribute()]
        public override string DebuggerInfo {
            // Shown as Member=<name> {<member id>}.
            get {
                return (("Member=" 
                                + (Owner.Name + " {")) 
                                + (Owner.MemberID.ToString() + "}"));
            }
        }
        
        public IDeclaration Declaration {
            get {
                return Owner.Declaration;
            }
        }
        
        /// <summary>
        /// Property writes run as commands on the declaration's core object and working context;
        /// when the declaration is no longer alive, nothing runs and null is returned.
        /// </summary>
        protected override ICommand ExecuteSetProperty(Siemens.Welrator.Lang.Toolbox.UiObjectAdapterBase.SetterExecutor command) {
            IDeclaration declaration = Declaration;
            if (!declaration.IsAlive) {
                return null;
            }
            return command.Execute(declaration.CoreObject, declaration.WorkingContext, null);
        }
        
        /// <summary>
        /// The undo text fills the UndoDescription_PropertyChanged resource with the display name,
        /// old value, new value and member name, in that order; null values become empty strings.
        /// </summary>
        internal override Siemens.Automation.Basics.MultiLanguageString GetUndoDescription(Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase pa, object newValue, object oldValue) {
            string memberName = Owner.Name;
            MultiLanguageString prepend = pa.DisplayName;
            MultiLanguageString result = Utilities.GetResString("UndoDescription_PropertyChanged", new object[] {
                        prepend,
                        oldValue ?? string.Empty,
                        newValue ?? string.Empty,
                        memberName});
            return result;
        }
        
        /// <summary>
        /// Subscribes or unsubscribes this adapter for member changes and declaration error
        /// changes, and does nothing either way when the member view is null or disposed.
        /// Registering also re-evaluates the changeable properties and refreshes the value
        /// adapter's prompt text.
        /// </summary>
        protected override void DoRegisterEvents(bool register) {
            Member member = (Member)Owner;
            IMemberViewPrivate memberView = member.MemberViewPrivate;
            if (((memberView == null) 
                        || memberView.IsDisposed)) {
                return;
            }
            if (register) {
                memberView.Changed += new System.EventHandler<Siemens.Welrator.PlcLanguages.Public.BlockInterface.ChangedEventArgs>(this.OnMemberChanged);
                memberView.Declaration.EventBrokerClient.ErrorChanged += new System.EventHandler<Siemens.Welrator.PlcLanguages.Public.BlockInterface.ErrorEventArgs>(this.OnErrorChanged);
                (this.Owner as IMemberPrivate)?.EvalChangeableProperties();
                var prop = GetAdapter(MemberProperty.Value);
                if (prop != null) {
                    prop.PromptText = GetDefaultValue();
                }
            }
            else {
                // Removal uses new delegate instances; C# matches delegates by target and method,
                // so these detach the handlers added above.
                memberView.Changed -= new System.EventHandler<Siemens.Welrator.PlcLanguages.Public.BlockInterface.ChangedEventArgs>(this.OnMemberChanged);
                memberView.Declaration.EventBrokerClient.ErrorChanged -= new System.EventHandler<Siemens.Welrator.PlcLanguages.Public.BlockInterface.ErrorEventArgs>(this.OnErrorChanged);
            }
        }
        
        /// <summary>
        /// Turns a Changed notification into property-changed events on the matching adapters. A
        /// disposed member unsubscribes itself on the first notification it receives.
        /// </summary>
        private void OnMemberChanged(object sender, Siemens.Welrator.PlcLanguages.Public.BlockInterface.ChangedEventArgs e) {
            Member member = (Member)Owner;
            if (member.IsDisposed) {
                DoRegisterEvents(false);
                return;
            }
            IMemberPrivate memberView = (member as IMemberPrivate);
            if ((memberView == null)) {
                return;
            }
            // When all properties of this member change, the changeable properties are
            // re-evaluated and, for non-sections, every adapter is refreshed before returning.
            if (e.AllPropertiesChanged(member.MemberID)) {
                memberView.EvalChangeableProperties();
                if (!memberView.IsSection) {
                    this.RefreshAllProperties();
                }
                return;
            }
            // A parent change only re-evaluates the changeable properties, then falls through to
            // the per-property handling below.
            if (e.HasParentChanged(member.MemberID)) {
                memberView.EvalChangeableProperties();
            }
            else if ((e.MemberID != member.MemberID)) {
                if (e.HasChanged(MemberProperty.Name)) {
                    if ((memberView.GetLine().OverlayMemberID == e.MemberID.LastId)) {
                        PropertyAdapterBase adapterByString = this.GetAdapterByString("PlcLanguages.BlockInterfaceService.NameSplit4AT");
                        if ((adapterByString != null)) {
                            adapterByString.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Name);
                        }
                        return;
                    }
                }
                // Otherwise processing continues only for a Name, Type or BlockFunction change on
                // the same ID path, or for a Value change while this member lies deeper than depth
                // 1 under an InterfaceRef parent; everything else returns.
                if ((!MemberUtilities.HasAny(e.ChangedProperty, (MemberProperty.Name 
                                | (MemberProperty.Type 
                                | MemberProperty.BlockFunction))) 
                            || !e.MemberID.EqualsIdPath(member.MemberID))) {
                    if ((!MemberUtilities.HasAny(e.ChangedProperty, MemberProperty.Value) 
                                || ((member.MemberID.Depth <= 1) 
                                || !member.ParentPrivate.TypeDataPrivate.IsType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.InterfaceRef)))) {
                        return;
                    }
                }
            }
            MemberProperty changedProperty = e.ChangedProperty;
            Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase adapter = this.GetAdapter(changedProperty);
            // When no adapter exists for the changed property, a change that isn't a single
            // property refreshes everything, except for sections.
            if ((adapter == null)) {
                if (((memberView.IsSection == false) 
                            && !MemberUtilities.IsSingle(e.ChangedProperty))) {
                    this.RefreshAllProperties();
                }
                return;
            }
            // For members referencing a named value type, a value change recomputes the prompt
            // text and assigns it only when it differs.
            if (((e.ChangedProperty == MemberProperty.Value) 
                        && member.TypeDataPrivate.ReferencesNamedValueType)) {
                string promptText = this.GetDefaultValue();
                if ((adapter.PromptText != promptText)) {
                    adapter.PromptText = promptText;
                }
            }
            adapter.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Any);
            // A type change refreshes the value prompt and the Remanence, Comment, MonitorValue,
            // Attributes, Visible and client-attribute adapters. It then adds Remanence and Value
            // to changedProperty so the checks below also refresh StartValue, Retain and
            // RetainCheck.
            if (MemberUtilities.Has(changedProperty, MemberProperty.Type)) {
                adapter = this.GetAdapter(MemberProperty.Value);
                if ((adapter != null)) {
                    adapter.PromptText = this.GetDefaultValue();
                    adapter.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Any);
                }
                this.RefreshAdapter(MemberProperty.Remanence);
                this.RefreshAdapter(MemberProperty.Comment);
                this.RefreshAdapter(MemberProperty.MonitorValue);
                this.RefreshAdapter(MemberProperty.Attributes);
                this.RefreshAdapter(MemberProperty.Visible);
                
                foreach (Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase p in this.PropertyAdapters.Values) {
                    if (p.PropertyNameString.StartsWith("PlcLanguages.BlockInterfaceService.ClientAttributes.", StringComparison.Ordinal)) {
                        p.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Any);
                    }
                }
                
                changedProperty |= (MemberProperty.Remanence | MemberProperty.Value);
            }
            if (MemberUtilities.Has(changedProperty, MemberProperty.Value)) {
                this.RefreshAdapter("PlcLanguages.BlockInterfaceService.StartValue");
            }
            if (MemberUtilities.Has(changedProperty, MemberProperty.Remanence)) {
                this.RefreshAdapter(AdapterName.Retain);
                this.RefreshAdapter(AdapterName.RetainCheck);
            }
            // The tooltip view is refreshed when the instance value or the execution pointer
            // changes.
            if (MemberUtilities.HasAny(changedProperty, (MemberProperty.InstanceValue | MemberProperty.ExecutionPointer))) {
                this.RefreshAdapter(MemberProperty.Toollipview);
            }
            this.FireAnyPropertyChanged();
        }
        
        private void RefreshAdapter(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty propertyName) {
            Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase adapter = this.GetAdapter(propertyName);
            if ((adapter != null)) {
                adapter.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Any);
            }
        }
        
        /// <summary>
        /// Only the StartValue adapter has its prompt text reset before firing; an unknown name is
        /// ignored.
        /// </summary>
        private void RefreshAdapter(string propertyName) {
            Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase adapter = this.GetAdapterByString(propertyName);
            if (((adapter != null) 
                        && string.Equals(propertyName, "PlcLanguages.BlockInterfaceService.StartValue", StringComparison.Ordinal))) {
                adapter.PromptText = GetDefaultValue();
            }
            if ((adapter != null)) {
                adapter.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Any);
            }
        }
        
        /// <summary>
        /// Value and start value prompt texts are reset before any adapter fires, so bound controls
        /// read fresh prompts. StartValue reuses the value prompt when a value adapter exists.
        /// </summary>
        private void RefreshAllProperties() {
            Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase valueAdapter = this.GetAdapter(MemberProperty.Value);
            if ((valueAdapter != null)) {
                valueAdapter.PromptText = this.GetDefaultValue();
                Owner.GetErrors(MemberProperty.Value, false);
            }
            Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase startValueAdapter = this.GetAdapterByString("PlcLanguages.BlockInterfaceService.StartValue");
            if ((startValueAdapter != null)) {
                startValueAdapter.PromptText = valueAdapter?.PromptText ?? this.GetDefaultValue();
            }
            foreach (PropertyAdapterBase p in PropertyAdapters.Values) {
                p.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Any);
            }
            this.FireAnyPropertyChanged();
        }
        
        /// <summary>
        /// Name and Type errors match on the ID path, while Value and BlockFunction errors need the
        /// exact member ID; all other properties are ignored. Events fire with reason Value, and
        /// Value errors also refresh StartValue.
        /// </summary>
        private void OnErrorChanged(object sender, Siemens.Welrator.PlcLanguages.Public.BlockInterface.ErrorEventArgs e) {
            switch (e.MemberProperty) {
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Name:
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Type:
                    if (!this.Owner.MemberID.EqualsIdPath(e.MemberId)) {
                        return;
                    }
                    break;
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Value:
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.BlockFunction:
                    if ((this.Owner.MemberID != e.MemberId)) {
                        return;
                    }
                    break;
                default:
                    return;
            }
            Siemens.Welrator.Lang.Toolbox.PropertyAdapterBase adapter = this.GetAdapter(e.MemberProperty);
            if ((adapter != null)) {
                adapter.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Value);
            }
            if (MemberUtilities.Has(e.MemberProperty, Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Value)) {
                adapter = this.GetAdapterByString("PlcLanguages.BlockInterfaceService.StartValue");
                if ((adapter != null)) {
                    adapter.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.Value);
                }
            }
        }
        
        /// <summary>
        /// Each request for ITypePropertyAdapter gets a new TypeProperty built with the true flag;
        /// other service types go to the base class.
        /// </summary>
        public override object GetService(Type serviceType) {
            if ((serviceType == typeof(Siemens.Welrator.Lang.PLInternal.BlockInterface.ITypePropertyAdapter))) {
                return new TypeProperty(this, true);
            }
            return base.GetService(serviceType);
        }
        
        /// <summary>
        /// Adapter keys. Initial, StartValue, Snapshot, MonitorValue and Address have the same text
        /// as the literals used in CreateAdapter; RetainCheck and Retain are used by
        /// AddRemanenceAdapter and OnMemberChanged.
        /// </summary>
        internal static class AdapterName {
            
            public const string Initial = "PlcLanguages.BlockInterfaceService.Initial";
            
            public const string StartValue = "PlcLanguages.BlockInterfaceService.StartValue";
            
            public const string RetainCheck = "PlcLanguages.BlockInterfaceService.RetainCheck";
            
            public const string Retain = "PlcLanguages.BlockInterfaceService.Retain";
            
            public const string Snapshot = "PlcLanguages.BlockInterface.Snapshot";
            
            public const string MonitorValue = "PlcLanguages.BlockInterface.MonitorValue";
            
            public const string MonitorValueOriginal = "PlcLanguages.BlockInterfaceService.MonitorValue";
            
            public const string Address = "PlcLanguages.BlockInterfaceService.Address";
        }
    }
}
