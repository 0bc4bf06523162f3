/*
 * Builds the trigger editing control for a configuration inspector and keeps its displayed trigger
 * type in step with two properties of a property container. TriggerController takes the container
 * from the service provider once, and each ControlInfoProvider call creates a new mediator with
 * its own control. The mediator binds the control's text boxes and bit pattern control to
 * container properties through a view adapter and listens for changes to "EventType" and
 * "TriggerMode". Each change recomputes the control's Type, and disposing the control detaches
 * those listeners and disposes the view adapter.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.UI.Controls;
  using Siemens.Automation.UI.Dpi;
  using Siemens.TechTrace.Editor.Common;
  using Siemens.TechTrace.Editor.Common._Helper;
  using Siemens.TechTrace.Device.Plc.S71500.Configuration;

  internal sealed class TriggerController
  {
    private readonly IPropertyContainer m_ControllerProperties;

    /// <summary>
    /// Initializes a new instance of the <see cref="TriggerController"/> class.
    /// </summary>
    /// <param name="controllerServices">Controller Services</param>
    public TriggerController(IServiceProvider controllerServices)
    {
      // Both the provider and the container it yields are checked, so a provider without an
      // IPropertyContainer fails here rather than later inside the mediator.
      ExceptionHelper.ThrowIfNull(controllerServices, nameof(controllerServices));
      this.m_ControllerProperties = BusinessLogicHelper.GetService<IPropertyContainer>(controllerServices);
      ExceptionHelper.ThrowIfNull(this.m_ControllerProperties, "controllerProperties");
    }

    /// <summary>
    /// Control info provider.
    /// </summary>
    /// <param name="control">The control.</param>
    public void ControlInfoProvider(Control control)
    {
      // The mediator is not stored; the control's Disposed handler and the property change
      // handlers hold references to it, so it stays reachable through them.
      TriggerControlMediator controlMediator = new TriggerControlMediator(this.m_ControllerProperties);
      DpiAwarenessHelper.AddControl(control, controlMediator.TriggerControl);
    }

    private sealed class TriggerControlMediator
    {
      private readonly IViewAdapter m_ViewAdapter;
      private readonly TriggerControl m_TriggerControl;

      private IPropertyAdapter m_EventTypePa;
      private IPropertyAdapter m_TriggerModePa;

      private readonly IPropertyHelper m_PropertyHelper;
      /// <summary>
      /// Filled by AttachPropertyChangedEvent with each adapter and its handler, so that
      /// DetachAllPropertyChangedEvents can later remove exactly those subscriptions.
      /// </summary>
      private readonly IDictionary<IPropertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs>> m_PropertyAdapters;

      /// <summary>
      /// Gets the trigger control.
      /// </summary>
      /// <value>The trigger control.</value>
      public TriggerControl TriggerControl
      {
        get { return this.m_TriggerControl; }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="TriggerController.TriggerControlMediator"/> class.
      /// </summary>
      /// <param name="controllerProperties">The controller properties.</param>
      public TriggerControlMediator(IPropertyContainer controllerProperties)
      {
        IPropertyContainer propertyContainer = controllerProperties;

        this.m_TriggerControl = new TriggerControl();
        this.m_ViewAdapter = ViewAdapter.Create();
        // The tags are set before CreateFacades runs, so they are already on the text boxes when
        // facades are created for the control; they are written in the same form as the property
        // keys used with the container below.
        this.m_TriggerControl.textBoxBottom.Tag = "EventMatchText1";
        this.m_TriggerControl.textBoxMiddle.Tag = "EventMatchText";
        this.m_TriggerControl.textBoxTop.Tag = "EventMatchText2";
        this.m_ViewAdapter.CreateFacades(this.m_TriggerControl, propertyContainer);

        // The pattern control is registered by hand with an explicit adapter for
        // "EventMatchPattern" instead of being left to CreateFacades.
        IPropertyAdapter patternPa = propertyContainer["EventMatchPattern"];
        this.m_ViewAdapter.Register(new BitPattern64ControlFacade(this.m_TriggerControl.pattern64Control) { Adapter = patternPa });

        this.m_PropertyHelper = PropertyHelper.Instance;
        this.m_PropertyAdapters = new PEDictionary<IPropertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs>>();

        // init property adapters
        this.m_PropertyHelper.AttachPropertyChangedEvent(this.m_PropertyAdapters, propertyContainer, "EventType", this.OnPropertyChanged, out this.m_EventTypePa);
        this.m_PropertyHelper.AttachPropertyChangedEvent(this.m_PropertyAdapters, propertyContainer, "TriggerMode", this.OnPropertyChanged, out this.m_TriggerModePa);

        // This must follow both AttachPropertyChangedEvent calls, because SetTriggerType reads
        // PropertyValue from both adapters and would fail on a null field.
        this.SetTriggerType();

        // Cleanup is tied to the control's lifetime, because the mediator has no Dispose of its
        // own.
        this.m_TriggerControl.Disposed += this.TriggerControlOnDisposed;
      }

      /// <summary>
      /// Disposes all the event registered.
      /// </summary>
      /// <param name="sender">Sender</param>
      /// <param name="eventArgs">Event args</param>
      private void TriggerControlOnDisposed(object sender, EventArgs eventArgs)
      {
        // Handlers are detached before the adapter fields are cleared, so no further
        // OnPropertyChanged call can reach SetTriggerType with null adapters.
        this.m_PropertyHelper.DetachAllPropertyChangedEvents(this.m_PropertyAdapters);
        this.m_EventTypePa = null;
        this.m_TriggerModePa = null;

        this.m_ViewAdapter.Dispose();
      }

      /// <summary>
      /// Called when [property changed].
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="propertyAdapterUpdateEventArgs">The property adapter update event args.</param>
      private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs propertyAdapterUpdateEventArgs)
      {
        // The event arguments are ignored, and the type is rebuilt from the current values of both
        // properties each time.
        this.SetTriggerType();
      }

      /// <summary>
      /// Sets the type of the trigger.
      /// </summary>
      private void SetTriggerType()
      {
        // The unboxing casts succeed only if the adapters hold TriggerMode and EventType values,
        // or their underlying type; any other boxed type throws here.
        SetTriggerType(this.m_TriggerControl, (TriggerMode)this.m_TriggerModePa.PropertyValue, (EventType)this.m_EventTypePa.PropertyValue);
      }

      /// <summary>
      /// Sets the type of the trigger.
      /// </summary>
      /// <param name="triggerControl">The trigger control</param>
      /// <param name="triggerMode">The trigger mode.</param>
      /// <param name="eventType">The event type.</param>
      private static void SetTriggerType(TriggerControl triggerControl, TriggerMode triggerMode, EventType eventType)
      {
        if (triggerControl == null)
        {
          return;
        }

        // Resetting to Empty first gives a fallback for unmatched input. For example, a trigger
        // mode other than Immediately or OnTag, or OnTag with an event type not listed below,
        // leaves the control at Empty.
        triggerControl.Type = TriggerControl.TriggerType.Empty;

        switch (triggerMode)
        {
          // In Immediately mode the event type is not consulted at all.
          case TriggerMode.Immediately:
            {
              triggerControl.Type = TriggerControl.TriggerType.Immediatelly;
            }

            break;
          case TriggerMode.OnTag:
            {
              // Each listed event type maps one-to-one onto the TriggerType member of the matching
              // name.
              switch (eventType)
              {
                case EventType.TagEqTrue:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.EqualsTrue;
                  }

                  break;
                case EventType.TagEqFalse:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.EqualsFalse;
                  }

                  break;
                case EventType.RisingEdge:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.RisingEdge;
                  }

                  break;
                case EventType.FallingEdge:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.FallingEdge;
                  }

                  break;
                case EventType.RisingSignal:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.RisingSignal;
                  }

                  break;
                case EventType.FallingSignal:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.FallingSignal;
                  }

                  break;
                case EventType.InRange:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.InRange;
                  }

                  break;
                case EventType.OutRange:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.OutRange;
                  }

                  break;
                case EventType.Value:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.Value;
                  }

                  break;
                case EventType.NeqValue:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.NeqValue;
                  }

                  break;
                case EventType.Pattern:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.Pattern;
                  }

                  break;
                case EventType.NeqPattern:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.NeqPattern;
                  }

                  break;
                case EventType.ValueChange:
                  {
                    triggerControl.Type = TriggerControl.TriggerType.ValueChange;
                  }
                  break;
              }
            }
            break;
        }
      }
    }
  }
}
