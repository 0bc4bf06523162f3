/*
 * Binds a TextBox to the PhaseShift value of the cyclic interrupt event data that belongs to a
 * runtime group's Fob. The cycle time and phase shift operators exist only while that Fob can be
 * wrapped as a cyclic interrupt block. For any other Fob the control is disabled, and the type
 * becomes String. Each read of PropertyValue also sets a soft error when the phase shift is not
 * below the cycle time. Adding or removing a Fob rebuilds all operators, and for the S7_1500 PLC
 * scope a MicroToMilliAdapter converter is offered.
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
  internal class FobPhaseshiftAdapter : AbstractAdapter
  {
    private readonly IFRuntimegroup m_RuntimeGroup;
    private readonly IRuntimegroupLogic m_RuntimegroupLogic;
    /// <summary>
    /// Both operators stay null unless the Fob is a cyclic interrupt, so AdapterIsAvailable is
    /// false for other subtypes.
    /// </summary>
    private PropertyOperator        m_Cycletime;
    private PropertyOperator        m_Phaseshift;
    private FobOperator             m_FobOperator;

    public FobPhaseshiftAdapter(System.Windows.Forms.Control control, IFRuntimegroup runtimeGroup, ISafetyView safetyView)
      : base(safetyView)
    {
      Control        = control;
      m_RuntimeGroup = runtimeGroup;
      // This is only a starting type; ControlStateUpdate below sets the real one from Fob
      // availability and subtype.
      PropertyType   = typeof(int);
      m_RuntimegroupLogic = safetyView.RuntimegroupLogic;

      EventingInit();

      ControlStateUpdate();
    }

    private IFRuntimegroup FRuntimegroup { get { return m_RuntimeGroup; } }
    private IFOrganisationBlock Fob
    {
      get
      {
        IFOrganisationBlock fob = null;
        FailsafeCoreObjectFactory.TryCreate(FobCoreObject, out fob);
        return fob;
      }
    }
    
    private void EventingInit()
    {
      m_FobOperator = new FobOperator(m_RuntimeGroup, SafetyView);
      m_FobOperator.RemoveLinkOperator.CoreLinkChanged += OnRtgFobRemoved;
      m_FobOperator.AddLinkOperator.CoreLinkChanged    += OnRtgFobAdded;

      // FobSubtypeIsCyclicInterrupt needs the FobOperator created above. Both operators bind to
      // the event data object CidObject, not to the Fob core.
      if (FobSubtypeIsCyclicInterrupt)
      {
        String cycletime = typeof(ICyclicInterruptEventData).FullName + ".CyclicTime";
        m_Cycletime = new PropertyOperator(CidObject, cycletime);
        m_Cycletime.StartForwardingPropertyEvents();
        m_Cycletime.Changed += OnFobCycletimeChanged;

        String phaseshift = typeof(ICyclicInterruptEventData).FullName + ".PhaseShift";
        m_Phaseshift = new PropertyOperator(CidObject, phaseshift);
        m_Phaseshift.StartForwardingPropertyEvents();
        m_Phaseshift.Changed += OnFobPhaseshiftChanged;
      }
    }

    protected override void DisposingEvents()
    {
      if (m_Phaseshift != null)
      {
        m_Phaseshift.Changed -= OnFobPhaseshiftChanged;
        m_Phaseshift.Dispose();
        m_Phaseshift = null;
      }

      if (m_Cycletime != null)
      {
        m_Cycletime.Changed -= OnFobCycletimeChanged;
        m_Cycletime.Dispose();
        m_Cycletime = null;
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
      // Rebuilds the operators for the new Fob, recomputes control state, then raises a full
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

    private void OnFobPhaseshiftChanged(Object sender, PropertyAdapterUpdateEventArgs e)
    {
      // The soft check in the getter compares phase shift with cycle time, so a change to either
      // raises the visualization-changed state.
      OnPropertyChanged(this, VisualizationChangedUpdateState);
    }

    private void OnFobCycletimeChanged(Object sender, PropertyAdapterUpdateEventArgs e)
    {
      OnPropertyChanged(this, VisualizationChangedUpdateState);
    }

    public override String PropertyName { get { return "FobPhaseshift"; } }

    public override Object PropertyValue
    {
      get
      {
        if (!AdapterIsAvailable)                 { return m_NotAvailableMls.ToString(); }
        if (!FobIsAvailable())                   { return m_NotAvailableMls.ToString(); }
        if (PropertyType != typeof(int))         { return m_NotAvailableMls.ToString(); }

        // Runs on every read: with phase shift 120 and cycle time 100 a soft error is set, and
        // with 50 it is cleared.
        SoftIndicationUpdate();
        return (int)m_Phaseshift.GetValue();
      }
      set
      {
        // A missing operator or a non-int value is ignored, null throws, and an unchanged value
        // runs no command.
        if (!AdapterIsAvailable)                 { return; }
        if (value == null)                       { throw new ArgumentNullException("value"); }
        if (value.GetType() != typeof(int))      { return; }

        int phaseshift = (int)value;
        if (!IsSetRequired(phaseshift)) { return; }

        ICommand command = CommandChange(phaseshift);
        UpdateUI(command);
      }
    }

    public override TypeConverter TypeConverter
    {
      get
      {
        // A new converter is returned on each read when the CPU's PLC type is the S7_1500 scope;
        // otherwise null, and the value is shown unconverted.
        if (FCpu.TypeInformation.PlcType ==  Welrator.PlcLanguages.BlockLogic.PlcScope.S7_1500)
        {
          return new MicroToMilliAdapter();
        }
        return null;
      }
    }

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
      // The soft indication is cleared before any check; the next getter read sets it again if
      // needed.
      RemoveSoftIndication();

      if (!FobIsAvailable())
      { 
        ErrorInfoChange(errorInfo, m_FobNotAvailableMls.ToString(), ErrorState.HardErrorEditing, 0);
        return false;
      }
      // When the type is String, meaning no cyclic interrupt Fob, any input is accepted without
      // consulting the validator.
      if (PropertyType == typeof(string))
      {
        ErrorInfoChange(errorInfo, String.Empty, ErrorState.NoError, 0);
        return true;
      }

      int phaseshift = (int)inputValue;
      ValidatorFeedback feedback = null;
      // The value is rejected only when the check fails and feedback is non-null; in every other
      // case the error is cleared and true is returned.
      if (!m_RuntimegroupLogic.Validator().IsValidFobPhaseShift(m_RuntimeGroup, phaseshift, out feedback))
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
    /// The GUI value is unboxed as int and compared with the stored phase shift; equality means no
    /// command is needed.
    /// </summary>
    private Boolean IsSetRequired(Object guiObject)
    {
      int guy = (int)guiObject;
      int old = (int)m_Phaseshift.GetValue();
      if (old == guy) { return false; }
      return true;
    }

    private Boolean AdapterIsAvailable
    {
      get
      {
        if (m_Phaseshift == null)              { return false; }
        if (m_Phaseshift.Adapter == null)      { return false; }

        return true;
      }
    }

    /// <summary>
    /// Gives false without a Fob; otherwise it reports whether the Fob core can be wrapped as a
    /// cyclic interrupt block. It is evaluated afresh on each call.
    /// </summary>
    public Boolean FobSubtypeIsCyclicInterrupt
    {
      // Check if the Fob-Subtype is a Cyclic Interrupt
      get
      {
        IFCyclicInterruptOrganisationBlock cyclicFob; 
        if (!FobIsAvailable())      { return false; }
        
        return FailsafeCoreObjectFactory.TryCreate(FobCoreObject, out cyclicFob);
      }
    }

    private void PropertyTypeUpdate()
    {
      // A missing Fob and a non-cyclic Fob both give String, which makes the getter return the
      // not-available text.
      if (!FobIsAvailable())                  {  PropertyType = typeof(String);   return; }
      if (!FobSubtypeIsCyclicInterrupt)       {  PropertyType = typeof(String);   return; }
      PropertyType = typeof(int);
    }
    
    private void EnableUpdate()
    {
      // Both conditions are needed, so a non-cyclic Fob leaves the control disabled.
      Enable = FobIsAvailable() && FobSubtypeIsCyclicInterrupt;
    }

    private void ReadOnlyUpdate()
    {
      // ReadOnly depends only on Fob availability, so a non-cyclic Fob is disabled but not
      // read-only.
      if (!FobIsAvailable()) { ReadOnly = true; return; }
      ReadOnly = false;
    }

    private void InputModeUpdate()
    {
      // With no Fob the box accepts regular text, so it can show the not-available text.
      if (!FobIsAvailable())   {  SpecificControl.InputMode = InputMode.Regular; SpecificControl.NumericOnly = false; return; }

      // Switches to numeric-only input only when it is not already set.
      if (SpecificControl.InputMode != InputMode.NumericOnly)
      {
        SpecificControl.InputMode   = InputMode.NumericOnly;
        SpecificControl.NumericOnly = true;
      }
    }

    private void ControlStateUpdate()
    {
      EnableUpdate();
      ReadOnlyUpdate();
      InputModeUpdate();
      PropertyTypeUpdate();
    }

    /// <summary>
    /// Control is viewed as a TextBox here; InputModeUpdate uses it directly.
    /// </summary>
    private TextBox SpecificControl    { get { return Control as TextBox; } }

    public override void Revalidate()
    {
      // Recomputes state and raises a full update; unlike the other Fob adapters, no value is
      // pushed into the control.
      ControlStateUpdate();
      OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
    }

    private void SoftIndicationUpdate()
    {
      RemoveSoftIndication();

      // Both operators exist only for a cyclic interrupt Fob, so the check is skipped otherwise;
      // an equal value such as 100 against 100 already counts as a soft error.
      if (FobSubtypeIsCyclicInterrupt)
      {
        int phaseshift = (int)m_Phaseshift.GetValue();
        int cycletime  = (int)m_Cycletime.GetValue();
        if (phaseshift >= cycletime)        { SetSoftErrorIndication();  }
      }
    }
    
    private ICommand CommandChange(int phaseshift)
    {
      // The command carries the runtime group, CPU, Fob and new phase shift with
      // RequiresInputValidation false; Execute's result is returned.
      ICommand change = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeFobPhaseshift");
      change.Arguments.Add("FRuntimegroup", FRuntimegroup);
      change.Arguments.Add("FCpu", FCpu);
      change.Arguments.Add("ArgumentFob", Fob);
      change.Arguments.Add("ArgumentFobPhaseshift", phaseshift);
      change.Arguments.Add("RequiresInputValidation", false);

      change = SafetyView.CommandProcessor.Execute(change);

      return change;
    }
  }
}
