/*
 * Connects a numeric up-down control to the Number property of the Fob linked to one runtime
 * group. Reads go through a PropertyOperator, and writes run a change command through the view's
 * command processor. A FobOperator follows the group's Fob link; when a Fob is added or removed,
 * every operator is disposed and rebuilt against the new core object, the control state is
 * recomputed and a full update is raised. Subtype changes also recompute control state, while
 * absolute-name changes are only passed on. ValidateValue checks input with the runtime group
 * validator before it can be written.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.UI
{
  internal class FobNumberAdapter : AbstractAdapter
  {
    /// <summary>
    /// The runtime group stays fixed for the adapter's lifetime, while the operators below are
    /// rebuilt whenever its Fob link changes.
    /// </summary>
    private readonly IFRuntimegroup m_RuntimeGroup;
    /// <summary>
    /// Set to null by DisposingEvents; AdapterIsAvailable checks it before the getter or setter
    /// touches the number.
    /// </summary>
    private PropertyOperator        m_Number;
    private PropertyOperator        m_AbsoluteName;
    private PropertyOperator        m_Subtype;
    private FobOperator             m_FobOperator;
    private readonly Siemens.Welrator.Safety.Interface.IRuntimegroupLogic m_RuntimegroupLogic;

    internal FobNumberAdapter(System.Windows.Forms.Control control, IFRuntimegroup runtimeGroup, ISafetyView safetyView)
      : base(safetyView)
    {
      Control             = control;
      m_RuntimeGroup      = runtimeGroup;
      m_RuntimegroupLogic = safetyView.RuntimegroupLogic;

      // EventingInit must come first, because every step of ControlStateUpdate asks m_FobOperator
      // about availability, and that field is only assigned there.
      EventingInit();

      ControlStateUpdate();
    }

    private void EventingInit()
    {
      // Created before the property operators, because FobCoreObject reads the Fob core from it;
      // they bind to whichever Fob it resolves at this moment.
      m_FobOperator = new FobOperator(m_RuntimeGroup, SafetyView);
      m_FobOperator.RemoveLinkOperator.CoreLinkChanged += OnRtgFobRemoved;
      m_FobOperator.AddLinkOperator.CoreLinkChanged    += OnRtgFobAdded;

      // The property path is the interface's full name plus ".Number". Unlike the other two
      // operators, no forwarding is started and no Changed handler is attached here.
      String blockNumber = typeof(IGeneralBlockSourceData).FullName + ".Number";
      m_Number = new PropertyOperator(FobCoreObject, blockNumber);

      // Absolute name
      m_AbsoluteName = new PropertyOperator(FobCoreObject, "PlcLanguages.BlockLogic.Block.AbsoluteName");
      m_AbsoluteName.StartForwardingPropertyEvents();
      m_AbsoluteName.Changed += OnFobAbsoluteNameChanged;

      // Subtype
      String subtype = typeof(ICoreAttributes).FullName + ".Subtype";
      m_Subtype = new PropertyOperator(FobCoreObject, subtype);
      m_Subtype.StartForwardingPropertyEvents();
      m_Subtype.Changed += OnFobSubtypeChanged;
    }

    /// <summary>
    /// Each operator is detached from its handler before disposal and then set to null, so a second
    /// call does nothing and AdapterIsAvailable reports false until EventingInit runs again.
    /// </summary>
    protected override void DisposingEvents()
    {
      if (m_Subtype != null)
      {
        m_Subtype.Changed -= OnFobSubtypeChanged;
        m_Subtype.Dispose();
        m_Subtype = null;
      }

      if (m_AbsoluteName != null)
      {
        m_AbsoluteName.Changed -= OnFobAbsoluteNameChanged;
        m_AbsoluteName.Dispose();
        m_AbsoluteName = null;
      }

      if (m_Number != null)
      {
        m_Number.Dispose();
        m_Number = null;
      }

      if (m_FobOperator != null)
      {
        m_FobOperator.RemoveLinkOperator.CoreLinkChanged -= OnRtgFobRemoved;
        m_FobOperator.AddLinkOperator.CoreLinkChanged    -= OnRtgFobAdded;
        m_FobOperator.Dispose();
        m_FobOperator = null;
      }
    }

    /// <summary>
    /// The old operators are bound to the previous Fob's core object, so they are replaced rather
    /// than reused.
    /// </summary>
    private void EventingUpdate()
    {
      DisposingEvents();
      EventingInit();
    }

    /// <summary>
    /// Rebuilds operators, recomputes control state from the new availability, then raises a full
    /// update so the binding reads PropertyValue again.
    /// </summary>
    private void OnRtgFobRemoved(Object sender, EventArgs e)
    {
      EventingUpdate();
      ControlStateUpdate();
      OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
    }

    private void OnRtgFobAdded(Object sender, EventArgs e)
    {
      EventingUpdate();
      ControlStateUpdate();
      OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
    }

    /// <summary>
    /// Only the name text changes, so the event is passed on unchanged and control state is not
    /// recomputed.
    /// </summary>
    private void OnFobAbsoluteNameChanged(Object sender, PropertyAdapterUpdateEventArgs e)
    {
      OnPropertyChanged(sender, e);
    }

    /// <summary>
    /// A subtype change can affect availability, so control state is recomputed before the full
    /// update.
    /// </summary>
    private void OnFobSubtypeChanged(Object sender, PropertyAdapterUpdateEventArgs e)
    {
      ControlStateUpdate();
      OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
    }

    private IFRuntimegroup FRuntimegroup  { get { return m_RuntimeGroup; } }
    /// <summary>
    /// Wraps the Fob core object as an IFOrganisationBlock for the command arguments; TryCreate's
    /// success flag is ignored.
    /// </summary>
    private IFOrganisationBlock Fob
    {
      get
      {
        IFOrganisationBlock fob = null;
        FailsafeCoreObjectFactory.TryCreate(FobCoreObject, out fob);
        return fob;
      }
    }
    
    public override String PropertyName            { get { return "FobNumber"; } }

    public override Object PropertyValue
    {
      get
      {
        // Text is returned when the operator is gone, when there is no Fob, or when
        // PropertyTypeUpdate has switched the type to String; only otherwise is the stored number
        // read as an int.
        if (!AdapterIsAvailable)                 { return m_NotAvailableMls.ToString(); }
        if (!FobIsAvailable())                   { return m_NotAvailableMls.ToString(); }
        if (PropertyType != typeof(int))         { return m_NotAvailableMls.ToString(); }

        return (int)m_Number.GetValue();
      }
      set
      {
        // A missing operator or a value that is not a boxed int is ignored silently, while null
        // throws.
        if (!AdapterIsAvailable)                 { return; }
        if (value == null)                       { throw new ArgumentNullException("value"); }
        if (value.GetType() != typeof(int))      { return; }

        int priority = (int)value;
        // If the stored number is 30 and 30 is entered, IsSetRequired returns false and no command
        // runs.
        if (!IsSetRequired(priority)) { return; }

        ICommand command = CommandChange(priority);
        // The executed command's result is handed to the base class for the UI update.
        UpdateUI(command);
      }
    }

    public override Object GetService(Type serviceType)
    {
      // The adapter answers for the three interfaces itself; any other type gives null.
      if (serviceType == typeof(IPropertyAdapter))         {  return this; }
      if (serviceType == typeof(IPropertyValidateValue))   {  return this; }
      if (serviceType == typeof(IDisposable))              {  return this; }
      return null;
    }

    public override bool ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, 
      CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      if (inputValue == null) { throw new ArgumentNullException("inputValue"); }
      // Checks run in this order: null throws, then a missing Fob, then a non-int value, and each
      // of the last two sets a hard editing error and returns false.
      if (!FobIsAvailable())
      {
        ErrorInfoChange(errorInfo, m_FobNotAvailableMls.ToString(), ErrorState.HardErrorEditing, 0);
        return false;
      }
      if (inputValue.GetType() != typeof(int))
      {
        ErrorInfoChange(errorInfo, m_NotAvailableMls.ToString(), ErrorState.HardErrorEditing, 0);
        return false;
      }
      
      int fobBlocknumber = (int)inputValue;
      ValidatorFeedback feedback;
      // The validator judges the number against m_RuntimeGroup; on failure its feedback is turned
      // into a user message shown as a hard error.
      if (!m_RuntimegroupLogic.Validator().IsValidFobNumber(m_RuntimeGroup, fobBlocknumber, out feedback))
      {
        SetHardErrorIndication(errorInfo, feedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback)));
        return false;
      }

      // On success the error is cleared, pushed to the ErrorProvider for Control, and any soft
      // indication is removed.
      ErrorInfoChange(errorInfo, String.Empty, ErrorState.NoError, 0);
      ErrorProvider.SetErrorInfo(Control, errorInfo);
      RemoveSoftIndication();

      return true;
    }

    private bool FobIsAvailable()
    {
      return m_FobOperator.FobIsAvailable();
    }

    private ICoreObject FobCoreObject { get { return m_FobOperator.FobCore; } }
    
    private Boolean IsSetRequired(Object guiValue)
    {
      // Both values are unboxed as int; a difference means the command must run.
      int old = (int)m_Number.GetValue();
      int guy = (int)guiValue;
      if (old == guy) { return false; }
      return true;
    }

    private Boolean AdapterIsAvailable
    {
      get
      {
        if (m_Number == null)              { return false; }
        if (m_Number.Adapter == null)      { return false; }

        return true;
      }
    }

    private void PropertyTypeUpdate()
    {
      // With no Fob the type becomes String, which makes the PropertyValue getter return the
      // not-available text.
      if (!FobIsAvailable()) { PropertyType = typeof(String); return; }
      PropertyType = typeof(int);
    }
    
    private void EnableUpdate()
    {
      Enable = FobIsAvailable();
    }

    private void ReadOnlyUpdate()
    {
      if (!FobIsAvailable()) { ReadOnly = true; return; }
      ReadOnly = false;
    }

    private void InputModeUpdate()
    {
      // Text input is switched on exactly when the getter returns text instead of a number.
      if (!FobIsAvailable()) { ((NumericUpDown)Control).TextInput = true; return; }
      ((NumericUpDown)Control).TextInput = false;
    }

    private void ControlStateUpdate()
    {
      // Each step reads FobIsAvailable on its own, so all four agree after one call.
      EnableUpdate();
      ReadOnlyUpdate();
      InputModeUpdate();
      PropertyTypeUpdate();
    }

    public override void Revalidate()
    {
      ControlStateUpdate();

      int value = 0;
      // The not-available text fails to parse and leaves the control untouched; a number of 1 sets
      // Value to 1, while 0 or less is not written.
      if (int.TryParse(PropertyValue.ToString(), out value)) 
      { 
        if (value > 0)      { ((NumericUpDown)Control).Value = value; }
      }

      OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
    }
    
    private ICommand CommandChange(int fobBlocknumber)
    {
      // The command carries the runtime group, CPU, Fob and new number; RequiresInputValidation is
      // false because this adapter validates in ValidateValue. Execute's return value replaces the
      // created command.
      ICommand change = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeFobNumber");
      change.Arguments.Add("FRuntimegroup", FRuntimegroup);
      change.Arguments.Add("FCpu", FCpu);
      change.Arguments.Add("ArgumentFob", Fob);
      change.Arguments.Add("ArgumentFobNumber", fobBlocknumber);
      change.Arguments.Add("RequiresInputValidation", false);

      change = SafetyView.CommandProcessor.Execute(change);

      return change;
    }
  }
}
