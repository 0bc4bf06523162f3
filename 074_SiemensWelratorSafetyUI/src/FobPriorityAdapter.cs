/*
 * Connects a numeric up-down control to the Priority attribute of the event data that belongs to a
 * runtime group's Fob. The priority operator exists only when the FobOperator supplies an event
 * data object. Without one the Fob counts as program cycle, the control is disabled, and the
 * getter reports 1. Adding or removing a Fob disposes and rebuilds the operators, recomputes
 * control state and raises a full update. Writes run a priority change command after ValidateValue
 * has checked the value with the runtime group validator.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Model.Blocks;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.UI
{
  internal class FobPriorityAdapter : AbstractAdapter
  {
    /// <summary>
    /// This is the runtime group whose Fob is followed; it is fixed while the operators are
    /// rebuilt.
    /// </summary>
    private readonly IFRuntimegroup m_RtgInfo;
    private readonly IRuntimegroupLogic m_RuntimegroupLogic;
    private PropertyOperator        m_Priority;
    private FobOperator             m_FobOperator;

    public FobPriorityAdapter(System.Windows.Forms.Control control, IFRuntimegroup rtgInfo, ISafetyView safetyView)
      : base(safetyView)
    {
      Control     = control;
      m_RtgInfo   = rtgInfo;
      m_RuntimegroupLogic = safetyView.RuntimegroupLogic;

      // Must come before ControlStateUpdate, because availability checks read m_FobOperator.
      EventingInit();

      ControlStateUpdate();
    }

    private IFRuntimegroup FRuntimegroup        { get { return m_RtgInfo; } }

    private IFOrganisationBlock Fob
    {
      get
      {
        IFOrganisationBlock fob;
        // Wraps the Fob core object as an IFOrganisationBlock for the command; TryCreate's result
        // flag is ignored.
        FailsafeCoreObjectFactory.TryCreate(FobCoreObject, out fob);
        return fob;
      }
    }
    
    private void EventingInit()
    {
      m_FobOperator = new FobOperator(m_RtgInfo, SafetyView);
      m_FobOperator.RemoveLinkOperator.CoreLinkChanged += OnRtgFobRemoved;
      m_FobOperator.AddLinkOperator.CoreLinkChanged    += OnRtgFobAdded;

      // The priority operator is only created when an event data object exists, so for a program
      // cycle Fob it stays null.
      if (!FobSubtypeIsProgramCycle)
      {
        String priority = typeof(IOrganizationBlockEventDataAttributes).FullName + ".Priority";
        m_Priority = new PropertyOperator(CidObject, priority);
        m_Priority.StartForwardingPropertyEvents();
        m_Priority.Changed += OnFobPriorityChanged;
      }
    }

    /// <summary>
    /// Each handler is detached before disposal and each field is set to null, so repeated calls
    /// are harmless.
    /// </summary>
    protected override void DisposingEvents()
    {
      if (m_Priority != null)
      {
        m_Priority.Changed -= OnFobPriorityChanged;
        m_Priority.Dispose();
        m_Priority = null;
      }

      if (m_FobOperator != null)
      {
        m_FobOperator.RemoveLinkOperator.CoreLinkChanged -= OnRtgFobRemoved;
        m_FobOperator.AddLinkOperator.CoreLinkChanged    -= OnRtgFobAdded;
        m_FobOperator.Dispose();
        m_FobOperator = null;
      }
    }

    private void EventingUpdate()
    {
      DisposingEvents();
      EventingInit();
    }

    private void OnRtgFobRemoved(Object sender, EventArgs e)
    {
      // Rebuilds operators against the new Fob, recomputes control state, then raises a full
      // update.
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

    private void OnFobPriorityChanged(Object sender, PropertyAdapterUpdateEventArgs e)
    {
      // A priority change is passed on unchanged, without recomputing control state.
      OnPropertyChanged(sender, e);
    }

    public override String PropertyName { get { return "FobPriority"; } }

    public override Object PropertyValue
    {
      get
      {
        // For a program cycle Fob there is no operator, so an available Fob reads as priority 1;
        // without a Fob the not-available text is returned.
        Boolean fobAvailable = FobIsAvailable();
        if (!AdapterIsAvailable)                     
        { 
          if (fobAvailable) { return 1; }
          return m_NotAvailableMls.ToString(); 
        }
        if (!fobAvailable)                           
        { 
          return m_NotAvailableMls.ToString(); 
        }
        if (PropertyType != typeof(int))             { return m_NotAvailableMls.ToString(); }

        return (int)m_Priority.GetValue();
      }
      set
      {
        // A missing operator or a non-int value is ignored, null throws, and an unchanged priority
        // runs no command.
        if (!AdapterIsAvailable)                 { return; }
        if (value == null)                       { throw new ArgumentNullException("value"); }
        if (value.GetType() != typeof(int))      { return; }

        int priority = (int)value;
        if (!IsSetRequired(priority)) { return; }

        ICommand command = CommandChange(priority); 
        UpdateUI(command);
      }
    }

    /// <summary>
    /// This override makes PropertyType read as int whatever PropertyTypeUpdate assigns.
    /// </summary>
    public override Type PropertyType { get { return typeof(int); } }

    public override Object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))         {  return this; }
      if (serviceType == typeof(IPropertyValidateValue))   {  return this; }
      if (serviceType == typeof(IDisposable))              {  return this; }
      return null;
    }

    public override bool ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, 
      CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // Null throws; a missing Fob or a non-int value gives a hard editing error.
      if (inputValue == null) { throw new ArgumentNullException("inputValue"); }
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

      int priority = (int)inputValue;
      ValidatorFeedback feedback;
      // The value is rejected only when the validator fails and supplies feedback; otherwise the
      // error is cleared and true is returned.
      if (!m_RuntimegroupLogic.Validator().IsValidFobPriority(m_RtgInfo, priority, out feedback))
      {
        if (feedback != null)
        {
          ErrorInfoChange(errorInfo, feedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback)), ErrorState.HardErrorEditing, 0);
          return false;
        }
      }

      ErrorInfoChange(errorInfo, String.Empty, ErrorState.NoError, 0);
  
      return true;
    }

    private bool FobIsAvailable()
    {
      return m_FobOperator.FobIsAvailable();
    }

    private ICoreObject FobCoreObject { get { return m_FobOperator.FobCore; } }
    private ICoreObject CidObject     { get { return m_FobOperator.CidCore; } }
    
    /// <summary>
    /// Compares the entered priority with the stored one; equal values mean no command is needed.
    /// </summary>
    private Boolean IsSetRequired(Object guiObject)
    {
      int guy = (int)guiObject;
      int old = (int)m_Priority.GetValue();
      if (old == guy) { return false; }
      return true;
    }

    private Boolean AdapterIsAvailable
    {
      get
      {
        if (m_Priority == null)            { return false; }
        if (m_Priority.Adapter == null)    { return false; }

        return true;
      }
    }

    /// <summary>
    /// The Fob counts as program cycle exactly when the FobOperator has no event data object.
    /// </summary>
    private Boolean FobSubtypeIsProgramCycle
    {
      get
      {
        return CidObject == null;
      }
    }

    private void PropertyTypeUpdate()
    {
      if (!FobIsAvailable()) { PropertyType = typeof(String); return; }
      if (FobSubtypeIsProgramCycle) { PropertyType = typeof(String); return; }
      PropertyType = typeof(int);
    }
    
    private void EnableUpdate()
    {
      // Both conditions are needed, so a program cycle Fob disables the control.
      Enable = FobIsAvailable() && !FobSubtypeIsProgramCycle;
    }

    private void ReadOnlyUpdate()
    {
      if (!FobIsAvailable()) { ReadOnly = true; return; }
      ReadOnly = false;
    }

    private void InputModeUpdate()
    {
      // Text input is switched on when there is no Fob, matching the text value returned by the
      // getter.
      if (!FobIsAvailable()) { ((NumericUpDown)Control).TextInput = true; return; }
      ((NumericUpDown)Control).TextInput = false;
    }

    private void ControlStateUpdate()
    {
      EnableUpdate();
      ReadOnlyUpdate();
      InputModeUpdate();
      PropertyTypeUpdate();
    }

    public override void Revalidate()
    {
      ControlStateUpdate();

      int value = 0;
      // The not-available text fails to parse; a program cycle Fob reads as 1 and sets Value to 1,
      // while 0 or less is not written.
      if (int.TryParse(PropertyValue.ToString(), out value)) 
      { 
        if (value > 0)      { ((NumericUpDown)Control).Value = value; }
      }

      OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
    }

    private ICommand CommandChange(int priority)
    {
      // The command carries the runtime group, CPU, Fob and new priority with
      // RequiresInputValidation false; Execute's result replaces the created command.
      ICommand change = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeFobPriority");
      change.Arguments.Add("FRuntimegroup", FRuntimegroup);
      change.Arguments.Add("FCpu", FCpu);
      change.Arguments.Add("ArgumentFob", Fob);
      change.Arguments.Add("ArgumentFobPriority", priority);
      change.Arguments.Add("RequiresInputValidation", false);

      change = SafetyView.CommandProcessor.Execute(change);

      return change;
    }
  }
}
