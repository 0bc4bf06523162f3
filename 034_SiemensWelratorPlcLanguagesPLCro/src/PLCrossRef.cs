/*
 * Supplies the property adapters behind a cross-reference filter panel: a timer checkbox adapter
 * that locks or unlocks its sibling text box, a container that creates and caches the checkbox and
 * text box adapters for the input, output, memory, counter and timer entries, and a combo box
 * adapter with its own container for choosing a saved filter by name. The checkbox and text box
 * adapters find each other through the container's shared Hashtable and read and write values in
 * the FilterManager's Filter table. Choosing a filter in the combo box loads that filter's
 * settings, parses each address list into an AssignmentFilterObject, hands it to the
 * XRefAssignmentControl and refreshes its grids. The combo box adapter is built by reflecting over
 * its container's own AssignmentComboBox property, so that container needs its
 * XRefAssignmentControl before the adapter list is first built.
 */
#region Using Directive
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
#endregion

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Adapter for the timer checkbox. Its value lives in the shared filter table under
    /// TimerChecked, and changing it toggles ReadOnly on the TimerTextBox adapter held by the same
    /// container. GetService exposes only IPropertyValidateValue, implemented by this class, so the
    /// framework can reach ValidateValue, which toggles the text box as well but writes nothing to
    /// the filter.
    /// </summary>
    internal class TimerCheckBoxAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
    {
        /// <summary>
        /// event fires when property changed
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// read only property
        /// </summary>
        private bool m_ReadOnly;

        /// <summary>
        /// changed event
        /// </summary>
        internal EventHandler m_ValueChanged;


        /// <summary>
        /// property container external value
        /// </summary>
        private FilterPropertyContainer m_FilterPropertyContainer;

        /// <summary>
        /// the timer checkbox type
        /// </summary>
        private bool m_Checked = true;

        /// <summary>
        /// Property container
        /// </summary>
        internal FilterPropertyContainer FilterPropertyContainer
        {
            get
            {
                return m_FilterPropertyContainer;
            }
            set
            {
                m_FilterPropertyContainer = value;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="propertyContainer"></param>
        public TimerCheckBoxAdapter(FilterPropertyContainer propertyContainer)
        {
            // The container is required later: PropertyValue dereferences it and its
            // FilterManager, so a null container makes the first read of PropertyValue throw.
            this.FilterPropertyContainer = propertyContainer;
        }

        /// <summary>
        /// visible property
        /// </summary>
        public bool Browsable
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// type converter
        /// </summary>
        public System.ComponentModel.TypeConverter TypeConverter
        {
            get
            {
                // Returns the stock string converter on every read, while PropertyType reports
                // bool.
                return TypeDescriptor.GetConverter(typeof(string));
            }

            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }
            }
        }

        /// <summary>
        /// type editor
        /// </summary>
        public object TypeEditor
        {
            get
            {
                // Likewise the editor is the one registered for string, looked up fresh on each
                // read.
                return TypeDescriptor.GetEditor(typeof(string), typeof(UITypeEditor));
            }
        }

        /// <summary>
        /// readonly
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            set
            {
                m_ReadOnly = value;
            }
        }

        /// <summary>
        /// enabled
        /// </summary>
        public bool Enable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// property type
        /// </summary>
        public Type PropertyType
        {
            get
            {
                return typeof(bool);
            }
        }

        /// <summary>
        /// property name
        /// </summary>
        public string PropertyName
        {
            get
            {
                // This fixed name is also the key under which FilterPropertyContainer caches this
                // adapter, which is what the Contains check in ValidateValue looks for.
                return "TimerCheckBox";
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// property owner
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                // Reports the container, not this adapter, as the owner.
                return FilterPropertyContainer;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// datatype external value
        /// </summary>
        public Type ValueType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// property value
        /// </summary>
        public object PropertyValue
        {
            get
            {
                // Reads straight from the FilterManager's filter table, so the shown value follows
                // whatever filter was last loaded or written; the Hashtable yields null when the
                // key is missing.
                return FilterPropertyContainer.FilterManager.Filter["TimerChecked"];
            }
            set
            {
                // A null value is ignored entirely: no lock change, no filter write and no event.
                if (value != null)
                {
                    // Convert.ToBoolean accepts a bool or the strings true and false in any case;
                    // any other string throws FormatException before anything has changed.
                    m_Checked = Convert.ToBoolean(value);
                    if( m_Checked == true)
                    {
                        // Checked makes the timer text box editable. The TimerTextBox adapter must
                        // already be in the container's list, created through its indexer;
                        // otherwise the lookup returns null and setting ReadOnly throws.
                        TimerTextBoxAdapter txtbox = (TimerTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["TimerTextBox"];
                        txtbox.ReadOnly = false;
                    }
                    else
                    {
                        TimerTextBoxAdapter txtbox = (TimerTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["TimerTextBox"];
                        txtbox.ReadOnly = true;
                    }
                    // The filter is written only after the text box state is adjusted, and
                    // listeners are notified last. The original value object is stored, not the
                    // converted bool, so a string input stays a string in the table.
                    FilterPropertyContainer.FilterManager.Filter["TimerChecked"] = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// event handler
        /// </summary>
        public virtual void OnPropertyChanged()
        {
            // Raised only when someone has subscribed; the event args carry their default values.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
            }
        }

        /// <summary>
        /// get service
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            // Only validation is offered, served by this adapter itself; every other service
            // request gets null.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// set value without command
        /// </summary>
        /// <param name="value"></param>
        public void SetValueWithoutCommand(object value)
        {
        }

        /// <summary>
        /// validate value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Validation mirrors the setter's lock toggle but never writes the filter and never
            // rejects, always returning true. Each level of the container chain is checked for
            // null and the text box is fetched with as, so a missing container, list or text box
            // adapter leaves everything unchanged instead of throwing. Example: input "False"
            // makes the timer text box read-only, and a null input converts to false and does the
            // same.
            if (this.FilterPropertyContainer != null)
            {
                if (this.FilterPropertyContainer.PropertyAdapterList != null)
                {
                    if (this.FilterPropertyContainer.PropertyAdapterList.Contains("TimerCheckBox") == true)
                    {
                        TimerTextBoxAdapter txtbox = this.FilterPropertyContainer.PropertyAdapterList["TimerTextBox"] as TimerTextBoxAdapter;
                        if (Convert.ToBoolean(inputValue) == true)
                        {
                            if (txtbox != null)
                            {
                                txtbox.ReadOnly = false;
                            }
                        }
                        else
                        {
                            if (txtbox != null)
                            {
                                txtbox.ReadOnly = true;
                            }
                        }

                    }
                }
            }
            return true;
        }

    }
    /// <summary>
    /// Property container which holds the adapters of the filter settings
    /// </summary>
    public class FilterPropertyContainer : IPropertyContainer, IDlc
    {
        /// <summary>
        /// Filter Manager object
        /// </summary>
        private FilterManager m_FilterManager;

        /// <summary>
        /// the working context
        /// </summary>
        private IWorkingContext m_WorkingContext;


        /// <summary>
        /// Filter Manager object External value
        /// </summary>
        internal FilterManager FilterManager
        {
            get { return m_FilterManager; }
            set { m_FilterManager = value; }
        }

        /// <summary>
        /// Property Adapter list
        /// </summary>
        internal Hashtable PropertyAdapterList
        {
            // The same table is read by the adapters themselves to find their siblings by key, so
            // assigning a new table means the indexer builds fresh adapters on the next lookups.
            get { return m_PropertyAdapterList; }
            set { m_PropertyAdapterList = value; }
        }

        /// <summary>
        /// Property Adapter list
        /// </summary>
        private Hashtable m_PropertyAdapterList = new Hashtable();


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="filterManager"></param>
        public FilterPropertyContainer(FilterManager filterManager)
        {
            // The manager is passed to every text box adapter the indexer creates, while
            // TimerCheckBoxAdapter reads it back through this container; it is stored as given
            // without a null check.
            this.FilterManager = filterManager;
        }

        /// <summary>
        /// event handler
        /// </summary>
        #region IPropertyContainer Members
        public event EventHandler ObjectChanged;

        public virtual void OnPropertyChanged()
        {
            if (ObjectChanged != null)
            {
                // we do not want to do anything here.
            }
        }

        /// <summary>
        /// returns list of properties
        /// </summary>
        public IList<string> Properties
        {
            get { return null; }
        }

        /// <summary>
        /// a collection of the adapters this container holds indexed via the name
        /// </summary>
        /// <history>
        /// Existing modules can provide the PropertyAdapters either based on descriptor-
        /// or annotation-based reflection (Siemens.welrator.Lang.Controls) or using plain
        /// xml-files in the resources (Siemens.Welrator.Lang.CrossReference)
        ///
        /// For PLCrossRef I chose descriptor reflection and therefor handle from here only
        /// the property change updates.
        /// </history>
        public IPropertyAdapter this[string name]
        {
            get
            {
                // Adapters are created lazily and cached by key. The first lookup of a name stores
                // the new adapter and every later lookup returns that same instance, so state set
                // on it, such as ReadOnly, persists. Each case still constructs an adapter before
                // checking the cache, and only the first one is kept. Names not listed here return
                // null.
                switch (name)
                {
                    // The requested name and the storage key differ here: asking for
                    // OnlyAssignedAreas stores and returns the entry under AssignedCheckBox.
                    case "OnlyAssignedAreas":
                        AssignedCheckBoxAdapter m_assignedCheckBoxAdapter = new AssignedCheckBoxAdapter(this);
                        if (this.PropertyAdapterList.Contains("AssignedCheckBox") == false)
                        {
                            PropertyAdapterList.Add("AssignedCheckBox", m_assignedCheckBoxAdapter);
                            return m_assignedCheckBoxAdapter;
                        }
                        return PropertyAdapterList["AssignedCheckBox"] as IPropertyAdapter;
                    case "InputCheckBox":
                        InputCheckBoxAdapter m_inputCheckBoxAdapter = new InputCheckBoxAdapter(this);
                        if (this.PropertyAdapterList.Contains("InputCheckBox") == false)
                        {
                            PropertyAdapterList.Add("InputCheckBox", m_inputCheckBoxAdapter);
                            return m_inputCheckBoxAdapter;
                        }
                        return PropertyAdapterList["InputCheckBox"] as IPropertyAdapter;
                    case "InputTextBox":
                        // Text box adapters also receive the FilterManager directly, unlike the
                        // checkbox adapters.
                        InputTextBoxAdapter m_inputTextBoxAdapter = new InputTextBoxAdapter(this, FilterManager);
                        if (this.PropertyAdapterList.Contains("InputTextBox") == false)
                        {
                            PropertyAdapterList.Add("InputTextBox", m_inputTextBoxAdapter);
                            return m_inputTextBoxAdapter;
                        }
                        return PropertyAdapterList["InputTextBox"] as IPropertyAdapter;


                    case "OutputCheckBox":
                        OutputCheckBoxAdapter m_outputCheckBoxAdapter = new OutputCheckBoxAdapter(this);
                        if (this.PropertyAdapterList.Contains("OutputCheckBox") == false)
                        {
                            PropertyAdapterList.Add("OutputCheckBox", m_outputCheckBoxAdapter);
                            return m_outputCheckBoxAdapter;
                        }
                        return PropertyAdapterList["OutputCheckBox"] as IPropertyAdapter;
                    case "OutputTextBox":
                        OutputTextBoxAdapter m_outputTextBoxAdapter = new OutputTextBoxAdapter(this, FilterManager);
                        if (this.PropertyAdapterList.Contains("OutputTextBox") == false)
                        {
                            PropertyAdapterList.Add("OutputTextBox", m_outputTextBoxAdapter);
                            return m_outputTextBoxAdapter;
                        }
                        return PropertyAdapterList["OutputTextBox"] as IPropertyAdapter;


                    case "MemoryCheckBox":
                        MemoryCheckBoxAdapter m_memoryCheckBoxAdapter = new MemoryCheckBoxAdapter(this);
                        if (this.PropertyAdapterList.Contains("MemoryCheckBox") == false)
                        {
                            PropertyAdapterList.Add("MemoryCheckBox", m_memoryCheckBoxAdapter);
                            return m_memoryCheckBoxAdapter;
                        }
                        return PropertyAdapterList["MemoryCheckBox"] as IPropertyAdapter;

                    case "MemoryTextBox":
                        MemoryTextBoxAdapter m_memoryTextBoxAdapter = new MemoryTextBoxAdapter(this, FilterManager);
                        if (this.PropertyAdapterList.Contains("MemoryTextBox") == false)
                        {
                            PropertyAdapterList.Add("MemoryTextBox", m_memoryTextBoxAdapter);
                            return m_memoryTextBoxAdapter;
                        }
                        return PropertyAdapterList["MemoryTextBox"] as IPropertyAdapter;


                    case "CounterCheckBox":
                        CounterCheckBoxAdapter m_counterCheckBoxAdapter = new CounterCheckBoxAdapter(this);
                        if (this.PropertyAdapterList.Contains("CounterCheckBox") == false)
                        {
                            PropertyAdapterList.Add("CounterCheckBox", m_counterCheckBoxAdapter);
                            return m_counterCheckBoxAdapter;
                        }
                        return PropertyAdapterList["CounterCheckBox"] as IPropertyAdapter;
                    case "CounterTextBox":
                        CounterTextBoxAdapter m_counterTextBoxAdapter = new CounterTextBoxAdapter(this, FilterManager);
                        if (this.PropertyAdapterList.Contains("CounterTextBox") == false)
                        {
                            PropertyAdapterList.Add("CounterTextBox", m_counterTextBoxAdapter);
                            return m_counterTextBoxAdapter;
                        }
                        return PropertyAdapterList["CounterTextBox"] as IPropertyAdapter;



                    // Both timer entries should be requested before the timer checkbox value is
                    // set, because TimerCheckBoxAdapter reads the TimerTextBox entry from this
                    // table when its value changes.
                    case "TimerCheckBox":
                        TimerCheckBoxAdapter m_timerCheckBoxAdapter = new TimerCheckBoxAdapter(this);
                        if (this.PropertyAdapterList.Contains("TimerCheckBox") == false)
                        {
                            PropertyAdapterList.Add("TimerCheckBox", m_timerCheckBoxAdapter);
                            return m_timerCheckBoxAdapter;
                        }
                        return PropertyAdapterList["TimerCheckBox"] as IPropertyAdapter;
                    case "TimerTextBox":
                        TimerTextBoxAdapter m_timerTextBoxAdapter = new TimerTextBoxAdapter(this, FilterManager);
                        if (this.PropertyAdapterList.Contains("TimerTextBox") == false)
                        {
                            PropertyAdapterList.Add("TimerTextBox", m_timerTextBoxAdapter);
                            return m_timerTextBoxAdapter;
                        }
                        return PropertyAdapterList["TimerTextBox"] as IPropertyAdapter;
                }

                return null;
            }
        }

        /// <summary>
        /// get property name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public object GetPropertyValue(string name, Type type)
        {
            return null;
        }

        #endregion

        #region IDlc Members

        /// <summary>
        /// get workingcontext
        /// </summary>
        public IWorkingContext WorkingContext
        {
            // Null until Attach has run.
            get { return this.m_WorkingContext; }
        }
        /// <summary>
        /// Runs customised Postattach operations
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// attach workspace
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            // Stores the context without checking it and always reports success; Detach and
            // PreDetach leave the stored context in place.
            this.m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// clone dlc
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        /// <summary>
        /// pre detach
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// allow unload
        /// </summary>
        public PreDetachResults CanUnload
        {
            // Always allows unloading.
            get { return PreDetachResults.Yes; }
        }

        /// <summary>
        /// detach
        /// </summary>
        public void Detach()
        {
        }

        /// <summary>
        /// class name
        /// </summary>
        public string ClassName
        {
            // Uses the runtime type, so a subclass reports its own full name.
            get { return this.GetType().FullName; }
        }
        #endregion
    }

    /// <summary>
    /// Adapter for the filter selection combo box
    /// </summary>
    public class PropertyAdapterComboBox : PropertyDescriptor, IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// read only property
        /// </summary>
        private bool m_ReadOnly;

        /// <summary>
        /// owner
        /// </summary>
        private readonly object m_Owner;

        /// <summary>
        /// type converter
        /// </summary>
        private TypeConverter m_TypeConverter;

        /// <summary>
        /// property descriptor
        /// </summary>
        private readonly PropertyDescriptor m_PropertyDescriptor;

        /// <summary>
        /// event fires when property changed
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// changed event
        /// </summary>
        internal EventHandler m_ValueChanged;

        /// <summary>
        /// error info
        /// </summary>
        private readonly IErrorInfo m_ErrorInfo;

        /// <summary>
        /// secondlevelvalidation
        /// </summary>
        private readonly IPropertyValidateValue m_SecondLevelValidation;

        /// <summary>
        /// AssignmentControl class reference
        /// </summary>
        private XRefAssignmentControl m_AssignmentControl;
        /// <summary>
        /// Represents the current value of the filter
        /// </summary>
        private object m_Value = string.Empty;

        /// <summary>
        /// the event arguments passed with the property changed event
        /// </summary>
        private readonly PropertyAdapterUpdateEventArgs m_PropertyAdapterUpdateEventArgs = new PropertyAdapterUpdateEventArgs();


        /// <summary>
        /// Return the AssignmentControl Value
        /// </summary>
        internal XRefAssignmentControl AssignmentControl
        {
            get
            {
                return m_AssignmentControl;
            }
            set
            {
                m_AssignmentControl = value;
            }
        }

        /// <summary>
        /// main constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="descriptor"></param>
        /// <param name="reflect"></param>
        /// <param name="secondLevelValidation"></param>
        internal PropertyAdapterComboBox(XRefAssignmentControl assignmentControl, object owner, PropertyDescriptor descriptor, bool reflect, IPropertyValidateValue secondLevelValidation) : base(descriptor)
        {
            // The assignment control must not be null. Its FilterManager supplies the initial
            // value, the default UI filter name, so the combo box starts on that filter and
            // OnPropertyChanged treats it as the OK case.
            AssignmentControl = assignmentControl;
            m_Value = AssignmentControl.FilterManager.DefaultUiFilterName;

            // A combo box converter is installed first; with reflect set it is replaced by the
            // descriptor's own converter.
            m_TypeConverter = new TypeConverterComboBox(AssignmentControl);

            m_Owner = owner;

            // With reflect set, GetValue and SetValue go through the descriptor against the owner.
            // Without it, the adapter keeps its own value in m_Value.
            if (reflect)
            {
                m_PropertyDescriptor = descriptor;
                m_TypeConverter = descriptor.Converter;
            }
            else
            {
                m_PropertyDescriptor = null;
            }

            // One error object is created here and reused for every change event and by the
            // ErrorInfo setter, so listeners that keep a reference see later state changes.
            m_ErrorInfo = new RolloutInfo(" ", ErrorState.OK);

            // Returned from GetService as the validator; PropertyContainerComboBox passes itself
            // here.
            m_SecondLevelValidation = secondLevelValidation;
        }

        /// <summary>
        /// visible property
        /// </summary>
        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// enabled
        /// </summary>
        public bool Enable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// property name
        /// </summary>
        public string PropertyName
        {
            get
            {
                // Constant, and distinct from the descriptor Name inherited from the base class,
                // which is what PropertyContainerComboBox matches on.
                return "PropertyComboBox";
            }
        }

        /// <summary>
        /// property owner
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                // The adapter reports itself as its owner.
                return this;
            }
        }

        /// <summary>
        /// property type
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                // Overrides the descriptor type so the value is always handled as text.
                return typeof(String);
            }
        }

        /// <summary>
        /// value
        /// </summary>
        public object PropertyValue
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Every assignment, even of the same value, runs OnPropertyChanged, which loads
                // that filter and refreshes the grids whenever listeners are attached.
                m_Value = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// readonly
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            set
            {
                m_ReadOnly = value;
            }
        }

        /// <summary>
        /// set value without command
        /// </summary>
        /// <param name="value"></param>
        public void SetValueWithoutCommand(object value)
        {
        }

        /// <summary>
        /// type converter
        /// </summary>
        public TypeConverter TypeConverter
        {
            get
            {
                // Builds and stores a fresh combo box converter on each read, replacing whatever
                // the constructor or the setter put there.
                return m_TypeConverter = new TypeConverterComboBox(AssignmentControl);
            }
            set
            {
                m_TypeConverter = value;
            }
        }

        /// <summary>
        /// type editor
        /// </summary>
        public object TypeEditor
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// get service
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            // Validation is delegated to the object supplied at construction, which may be null.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return m_SecondLevelValidation;
            }
            return null;
        }

        /// <summary>
        /// reset value
        /// </summary>
        /// <returns></returns>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// component type
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                // Requires a non-null owner.
                return m_Owner.GetType();
            }
        }

        /// <summary>
        /// get value
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override object GetValue(object component)
        {
            // The component argument is ignored and the value always comes from the owner. When
            // PropertyContainerComboBox creates the adapter with reflect set, this reads the
            // container's AssignmentComboBox property, which holds this adapter once the
            // container's indexer has stored it.
            if (m_PropertyDescriptor != null)
            {
                return m_PropertyDescriptor.GetValue(m_Owner);
            }
            else
            {
                return m_Value;
            }
        }

        /// <summary>
        /// is readonly
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// reset value
        /// </summary>
        /// <param name="component"></param>
        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// set value
        /// </summary>
        /// <param name="component"></param>
        /// <param name="value"></param>
        public override void SetValue(object component, object value)
        {
            // Without a descriptor the call does nothing, and m_Value changes only through
            // PropertyValue.
            if (m_PropertyDescriptor != null)
            {
                m_PropertyDescriptor.SetValue(m_Owner, this);
            }
        }

        /// <summary>
        /// event handler
        /// </summary>
        public virtual void OnPropertyChanged()
        {
            // All work happens only while a listener is attached; without one a new value is
            // stored, but no filter is loaded and the grids are not refreshed.
            if (PropertyChanged != null)
            {
                //by default the values in the filter should unlock the cross reference pane. Only on erroneous filter selections it sould lock.
                if ((PropertyValue != null) && (PropertyValue.ToString() == AssignmentControl.FilterManager.DefaultUiFilterName))
                {
                    //NOTE: UpdateControlState is essential for locking / unlocking.
                    m_PropertyAdapterUpdateEventArgs.UpdateControlState = true;
                    // Only the exact default UI filter name, compared as text, reaches this OK
                    // branch.
                    m_PropertyAdapterUpdateEventArgs.PropertyChangedReason = (PropertyChangedReason)ushort.MaxValue;
                    m_ErrorInfo.ErrorState = ErrorState.OK;
                    m_PropertyAdapterUpdateEventArgs.ErrorInfo = m_ErrorInfo;
                }
                else if (PropertyValue == null)
                {
                    // A null selection falls back to the default filter. Assigning PropertyValue
                    // re-enters this method, which takes the first branch, loads the default
                    // filter, refreshes and raises the event; back here the outer call continues
                    // and loads, refreshes and raises once more.
                    m_PropertyAdapterUpdateEventArgs.UpdateControlState = false;
                    PropertyValue = AssignmentControl.FilterManager.DefaultUiFilterName;
                    m_PropertyAdapterUpdateEventArgs.ErrorInfo = m_ErrorInfo;
                }
                else
                {
                    // Every name other than the default, including an existing saved filter, sets
                    // the shared error object to Error; that filter is still loaded below.
                    m_PropertyAdapterUpdateEventArgs.UpdateControlState = true;
                    m_PropertyAdapterUpdateEventArgs.PropertyChangedReason = (PropertyChangedReason)ushort.MaxValue;
                    m_ErrorInfo.ErrorState = ErrorState.Error;
                    m_PropertyAdapterUpdateEventArgs.ErrorInfo = m_ErrorInfo;
                }

                // update filter settings
                if (PropertyValue != null)
                {
                    // Loads the named settings into FilterManager.Filter and then rebuilds the
                    // control's AssignmentFilterObject from that table.
                    AssignmentControl.FilterManager.LoadFilterSettings(PropertyValue.ToString());
                    Hashtable curFilter = AssignmentControl.FilterManager.Filter;
                    SetCurrentFilterValues(curFilter);
                }
                // Passes true for each of the four RefreshGrids arguments, after the new filter
                // object is in place.
                AssignmentControl.RefreshGrids(true, true, true, true);
                // The same args instance is raised every time, so its fields keep whatever an
                // earlier branch set; the null branch changes neither PropertyChangedReason nor
                // the error state.
                PropertyChanged(this, m_PropertyAdapterUpdateEventArgs);
            }
        }


        /// <summary>
        /// check if we need the serialization of a value
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool ShouldSerializeValue(object component)
        {
            // Nothing about this descriptor is serialized.
            return false;
        }

        /// <summary>
        /// set the current filter properties to the XRefAssignmentControl
        /// </summary>
        /// <param name="filter"></param>
        private void SetCurrentFilterValues(Hashtable filter)
        {
            // Builds a fresh AssignmentFilterObject from the loaded filter table and replaces the
            // control's object only at the end, so an exception midway leaves the previous one in
            // place. Each key is handled on its own, so the Hashtable's unordered enumeration does
            // not matter, and keys not listed here are ignored.
            AssignmentFilterObject assignmentFilterObject = new AssignmentFilterObject();
            Char[] charSemiColon = new Char[] { ';' };
            // Matches items made only of the digits 0 to 9, such as 12; a sign, spaces or an empty
            // item do not match.
            Regex regex = new Regex("^[0-9]+$");

            foreach (DictionaryEntry curEntry in filter)
            {
                string curFilterKey = curEntry.Key.ToString();

                // get input value
                if (curFilterKey == "InputValue")
                {
                    // Values are split on semicolons after FormatInputString. A plain number is
                    // keyed by its value, and a range a-b is keyed by its start while keeping its
                    // full text. Example: a formatted value of 3;10-20;*-5; gives 3 mapped to "3"
                    // and 10 mapped to "10-20", while *-5, 1-2-3 and the empty trailing item are
                    // skipped. Convert.ToInt32 throws for digit strings above Int32.MaxValue and
                    // for a non-numeric range start such as x-5, and a null table value throws on
                    // ToString.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    curFilterPropertyValue = AssignmentControl.FilterManager.FormatInputString(curFilterPropertyValue);
                    string[] valueArray = curFilterPropertyValue.Split(charSemiColon);
                    foreach (String valueItem in valueArray)
                    {
                        if (regex.IsMatch(valueItem))
                        {
                            assignmentFilterObject.Input.Add(Convert.ToInt32(valueItem), valueItem);
                        }
                        else
                        {
                            Char[] charMinus = { '-' };
                            String[] rangedValue = valueItem.Split(charMinus);
                            if ((rangedValue.Length == 2) && (rangedValue[0] != "*"))
                            {
                                assignmentFilterObject.Input.Add(Convert.ToInt32(rangedValue[0]), valueItem);
                            }
                        }
                    }
                }

                // get output value
                if (curFilterKey == "OutputValue")
                {
                    // Same parsing as the input list, filling Output.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    curFilterPropertyValue = AssignmentControl.FilterManager.FormatInputString(curFilterPropertyValue);
                    string[] valueArray = curFilterPropertyValue.Split(charSemiColon);
                    foreach (String valueItem in valueArray)
                    {
                        if (regex.IsMatch(valueItem))
                        {
                            assignmentFilterObject.Output.Add(Convert.ToInt32(valueItem), valueItem);
                        }
                        else
                        {
                            Char[] charMinus = { '-' };
                            String[] rangedValue = valueItem.Split(charMinus);
                            if ((rangedValue.Length == 2) && (rangedValue[0] != "*"))
                            {
                                assignmentFilterObject.Output.Add(Convert.ToInt32(rangedValue[0]), valueItem);
                            }
                        }
                    }
                }

                // get memory value
                if (curFilterKey == "MemoryValue")
                {
                    // Same parsing as the input list, filling Memory.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    curFilterPropertyValue = AssignmentControl.FilterManager.FormatInputString(curFilterPropertyValue);
                    string[] valueArray = curFilterPropertyValue.Split(charSemiColon);
                    foreach (String valueItem in valueArray)
                    {
                        if (regex.IsMatch(valueItem))
                        {
                            assignmentFilterObject.Memory.Add(Convert.ToInt32(valueItem), valueItem);
                        }
                        else
                        {
                            Char[] charMinus = { '-' };
                            String[] rangedValue = valueItem.Split(charMinus);
                            if ((rangedValue.Length == 2) && (rangedValue[0] != "*"))
                            {
                                assignmentFilterObject.Memory.Add(Convert.ToInt32(rangedValue[0]), valueItem);
                            }
                        }
                    }
                }

                // get counter value
                if (curFilterKey == "CounterValue")
                {
                    // Same parsing as the input list, filling Counter.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    curFilterPropertyValue = AssignmentControl.FilterManager.FormatInputString(curFilterPropertyValue);
                    string[] valueArray = curFilterPropertyValue.Split(charSemiColon);
                    foreach (String valueItem in valueArray)
                    {
                        if (regex.IsMatch(valueItem))
                        {
                            assignmentFilterObject.Counter.Add(Convert.ToInt32(valueItem), valueItem);
                        }
                        else
                        {
                            Char[] charMinus = { '-' };
                            String[] rangedValue = valueItem.Split(charMinus);
                            if ((rangedValue.Length == 2) && (rangedValue[0] != "*"))
                            {
                                assignmentFilterObject.Counter.Add(Convert.ToInt32(rangedValue[0]), valueItem);
                            }
                        }
                    }
                }

                // get timer value
                if (curFilterKey == "TimerValue")
                {
                    // Same parsing as the input list, filling Timer.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    curFilterPropertyValue = AssignmentControl.FilterManager.FormatInputString(curFilterPropertyValue);
                    string[] valueArray = curFilterPropertyValue.Split(charSemiColon);
                    foreach (String valueItem in valueArray)
                    {
                        if (regex.IsMatch(valueItem))
                        {
                            assignmentFilterObject.Timer.Add(Convert.ToInt32(valueItem), valueItem);
                        }
                        else
                        {
                            Char[] charMinus = { '-' };
                            String[] rangedValue = valueItem.Split(charMinus);
                            if ((rangedValue.Length == 2) && (rangedValue[0] != "*"))
                            {
                                assignmentFilterObject.Timer.Add(Convert.ToInt32(rangedValue[0]), valueItem);
                            }
                        }
                    }
                }

                // get InputChecked state
                if (curFilterKey == "InputChecked")
                {
                    // An empty string leaves the object's default; any other text must parse as a
                    // boolean or Convert throws FormatException.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    if (curFilterPropertyValue.Length > 0)
                    {
                        assignmentFilterObject.InputChecked = Convert.ToBoolean(curFilterPropertyValue);
                    }
                }

                // get OutputChecked state
                if (curFilterKey == "OutputChecked")
                {
                    // Same rule as InputChecked.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    if (curFilterPropertyValue.Length > 0)
                    {
                        assignmentFilterObject.OutputChecked = Convert.ToBoolean(curFilterPropertyValue);
                    }
                }
                // get MemoryChecked state

                if (curFilterKey == "MemoryChecked")
                {
                    // Same rule as InputChecked.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    if (curFilterPropertyValue.Length > 0)
                    {
                        assignmentFilterObject.MemoryChecked = Convert.ToBoolean(curFilterPropertyValue);
                    }
                }

                // get CounterChecked state
                if (curFilterKey == "CounterChecked")
                {
                    // Same rule as InputChecked.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    if (curFilterPropertyValue.Length > 0)
                    {
                        assignmentFilterObject.CounterChecked = Convert.ToBoolean(curFilterPropertyValue);
                    }
                }

                // get TimerChecked state
                if (curFilterKey == "TimerChecked")
                {
                    // Same rule as InputChecked.
                    string curFilterPropertyValue = curEntry.Value.ToString();
                    if (curFilterPropertyValue.Length > 0)
                    {
                        assignmentFilterObject.TimerChecked = Convert.ToBoolean(curFilterPropertyValue);
                    }
                }
            }

            // The control receives the new object only after every entry has been processed.
            AssignmentControl.AssignmentFilterObject = assignmentFilterObject;
        }
        /// <summary>
        /// error info
        /// </summary>
        public IErrorInfo ErrorInfo
        {
            get
            {
                return m_ErrorInfo;
            }
            set
            {
                // Copies the incoming description and state into the adapter's own error object
                // instead of replacing it, so references already handed out stay current. Null,
                // the same instance, or an object with a null description change nothing.
                if (value != null)
                {
                    if (value != m_ErrorInfo)
                    {
                        if (value.ErrorDescription != null)
                        {
                            m_ErrorInfo.ErrorDescription = value.ErrorDescription;
                            m_ErrorInfo.ErrorState = value.ErrorState;
                        }
                    }
                }
            }
        }

    }


    /// <summary>
    /// Property container which holds the property
    /// </summary>
    internal sealed class PropertyContainerComboBox : Component, IPropertyContainer, IPropertyValidateValue
    {
        /// <summary>
        /// Resource key for the default filter's display name, looked up in the resource set named
        /// below within this assembly.
        /// </summary>
        private const string s_DefaultFilterName = "DefaultFilterName";
        private const string s_FilterResource = "Siemens.Welrator.PlcLanguages.PLCrossRef.PLCrossRefFrame.FrameResource";


        /// <summary>
        /// Adapter list object
        /// </summary>
        private ArrayList m_AdapterList;

        /// <summary>
        /// the target for the event
        /// </summary>
        private EventHandler m_PropertyChanged;

        /// <summary>
        /// Property container external value
        /// </summary>
        private PropertyAdapterComboBox m_AdapterComboBox;

        /// <summary>
        /// Ref. to the PLCross-Ref Control, this is only used by the adapter to forward the events from the 3rd level control to the 4nd level control
        /// </summary>
        private XRefAssignmentControl m_AssignmentControl;

        /// <summary>
        /// Resource manager
        /// </summary>
        private System.Resources.ResourceManager m_ResourceManager;

        /// <summary>
        /// resource manager
        /// </summary>
        internal System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and kept for the container's lifetime.
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new System.Resources.ResourceManager(s_FilterResource, this.GetType().Assembly);
                    return m_ResourceManager;

                }
                else
                {
                    return m_ResourceManager;
                }
            }
        }

        /// <summary>
        /// Adapter list
        /// </summary>
        internal ArrayList AdapterList
        {
            get
            {
                // Built on first read; the indexer makes the same check on the field directly.
                if (m_AdapterList == null)
                {
                    m_AdapterList = CreatePropertyAdapterList();
                }
                return m_AdapterList;
            }
            set { m_AdapterList = value; }
        }

        /// <summary>
        /// get Adapter combobox
        /// </summary>
        public PropertyAdapterComboBox AssignmentComboBox
        {
            get
            {
                return m_AdapterComboBox;
            }
            set
            {
                if (value != null)
                {
                    // Accepts only an object whose runtime type is exactly
                    // PropertyAdapterComboBox, compared by full name, so subclasses and null are
                    // ignored and the previous adapter stays stored.
                    Type type = value.GetType();
                    if (type.FullName == @"Siemens.Welrator.PlcLanguages.PLCrossRef.PropertyAdapterComboBox")
                        m_AdapterComboBox = (PropertyAdapterComboBox)value;
                }
            }
        }

        /// <summary>
        /// PLCRoss-Ref Control access
        /// </summary>
        [Browsable(false)]
        public EventHandler PropertyChanged
        {
            get { return m_PropertyChanged; }
            set { m_PropertyChanged = value; }
        }

        /// <summary>
        /// Return the AssignmentControl Value
        /// </summary>
        internal XRefAssignmentControl AssignmentControl
        {
            get
            {
                return m_AssignmentControl;
            }
            set
            {
                m_AssignmentControl = value;
            }
        }

        /// <summary>
        /// Property Container Constructor
        /// </summary>
        public PropertyContainerComboBox(XRefAssignmentControl assignmentControl)
        {
            // A null control is not stored, but CreatePropertyAdapterList later passes
            // AssignmentControl to the PropertyAdapterComboBox constructor, which dereferences it,
            // so a control is needed before the adapter list is built.
            if (assignmentControl != null)
            {
                AssignmentControl = assignmentControl;
            }
        }

        /// <summary>
        /// Get Property Name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public object GetPropertyValue(string name, Type type)
        {
            // Both arguments are ignored: the localized default filter name is returned for any
            // property.
            return ResourceManager.GetString(s_DefaultFilterName);
        }
        #region IPropertyContainer Members

        /// <summary>
        /// Called when the object property has changed
        /// </summary>
        public event EventHandler ObjectChanged;

        /// <summary>
        /// Called when the object property has changed
        /// </summary>
        public void OnPropertyChanged()
        {
            if (ObjectChanged != null)
            {
                // we dont want to do anything yet here
            }
        }

        /// <summary>
        /// Returns list of properties
        /// </summary>
        public IList<string> Properties
        {
            get
            {
                // Lists the descriptor Name of each combo box adapter, which is
                // AssignmentComboBox, not its PropertyName.
                List<string> names = new List<string>();
                foreach (object adapter in AdapterList)
                {
                    PropertyAdapterComboBox current = adapter as PropertyAdapterComboBox;
                    if (current != null)
                    {
                        names.Add(current.Name);
                    }
                }
                return names;
            }
        }

        /// <summary>
        /// The adapter list
        /// </summary>
        /// <history>
        /// Existing modules can provide the PropertyAdapters either based on descriptor-
        /// or annotation-based reflection (Siemens.welrator.Lang.Controls) or using plain
        /// xml-files in the resources (Siemens.Welrator.Lang.CrossReference)
        ///
        /// For PLCrossRef I chose descriptor reflection and therefor handle from here only
        /// the property change updates.
        /// </history>
        public IPropertyAdapter this[string name]
        {
            get
            {
                // Only AssignmentComboBox is served. The matching adapter is also stored through
                // the AssignmentComboBox property, which makes the reflected descriptor's GetValue
                // return that adapter. If none matches, null is returned and the stored adapter is
                // left as it was, since the setter ignores null.
                if (name == "AssignmentComboBox")
                {
                    PropertyAdapterComboBox adapterComboBox = null;
                    if (m_AdapterList == null)
                    {
                        m_AdapterList = CreatePropertyAdapterList();
                    }
                    ArrayList list = m_AdapterList;
                    for (int i = 0; i < list.Count; i++)
                    {
                        PropertyAdapterComboBox current = list[i] as PropertyAdapterComboBox;
                        if ((current != null) && (current.Name.CompareTo(name) == 0))
                        {
                            adapterComboBox = current;
                            break;
                        }
                    }
                    AssignmentComboBox = adapterComboBox;
                    return adapterComboBox;
                }
                return null;
            }
        }

        /// <summary>
        /// Creates the PropertyAdapterList
        /// </summary>
        /// <returns></returns>
        private ArrayList CreatePropertyAdapterList()
        {
            ArrayList adapterList = new ArrayList();

            // Reflects over this container's own properties and wraps only AssignmentComboBox, so
            // at most one adapter is built. It validates through this container and reports its
            // changes to Adapter_PropertyChanged.
            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(this);
            foreach (PropertyDescriptor descriptor in descriptors)
            {
                if (descriptor.Name == "AssignmentComboBox")
                {
                    PropertyAdapterComboBox adapterComboBox = new PropertyAdapterComboBox(AssignmentControl, this, descriptor, true, this);
                    adapterComboBox.PropertyChanged += Adapter_PropertyChanged;
                    // PropertyName is a constant, so this replaces the descriptor's converter on
                    // every adapter built here.
                    if (adapterComboBox.PropertyName.CompareTo("PropertyComboBox") == 0)
                    {
                        adapterComboBox.TypeConverter = new TypeConverterComboBox(AssignmentControl);
                    }

                    adapterList.Add(adapterComboBox);
                }
            }

            return adapterList;
        }

        /// <summary>
        /// Forwards changes from adapter UI to the PLC-Ref Control level 3rd >> 4nd
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Adapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Forwards each adapter change to this container's OnPropertyChanged.
            OnPropertyChanged();
        }
        /// <summary>
        /// check for valid
        /// </summary>
        /// <param name="typeContext"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        public bool IsValid(ITypeDescriptorContext typeContext, IErrorInfo errorInfo)
        {
            // Accepts every context.
            return true;
        }

        /// <summary>
        /// validate value
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="typeContext"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Returns false and leaves errorInfo untouched when either the value or errorInfo is
            // null. Otherwise it always accepts, setting the state to OK only when the text equals
            // the localized default filter name from resources and to Error for any other name.
            // The comparison uses the resource string, while PropertyAdapterComboBox compares
            // against FilterManager.DefaultUiFilterName.
            bool retVal = false;

            if ((inputValue != null) && (errorInfo != null))
            {
                retVal = true;

                // this is kind of silly, but it is the only way to set the PlcLanguages messagecenter status
                if (inputValue.ToString() == ResourceManager.GetString(s_DefaultFilterName))
                {
                    errorInfo.ErrorState = ErrorState.OK;
                }
                else
                {
                    errorInfo.ErrorState = ErrorState.Error;
                }

            }
            return retVal;
        }

        #endregion IPropertyContainer Members
    }

}
