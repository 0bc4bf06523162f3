namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  using System;
  using System.Collections.Specialized;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.CommonServices.ClipboardService;
  using Siemens.Automation.UI.Controls.Grid;
  using Siemens.TechTrace.Editor.Common;
  using Siemens.TechTrace.Editor.Interfaces;
  using Siemens.TechTrace.Editor.Interfaces.Strategy;
  using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
  using Siemens.TechTrace.Device.Plc.S71500.Configuration;

  /// <summary>
  /// Grid rows that mirror the configuration's signal list, skipping calculated signals; unless
  /// read-only, one extra line with no signal stays at the end so a new signal can be typed in.
  /// </summary>
  internal sealed class SignalsLineCollection : BrowsableCollection
  {
    private readonly IObservableList<DeviceConfigurationSignal> m_ConfigurationSignals;
    private IClipboardService m_ClipboardService;
    private readonly IWorkingContext m_WorkingContext;
    private IBaseConfigurationContainer m_ConfigurationContainer;

    public IServiceProvider DeviceLogic
    {
      get;
    }

    public int MaxNumberOfSignals
    {
      get;
    }

    public bool ReadOnly
    {
      get
      {
        // With no configuration container the list counts as read-only, so HandleEmptySignal never
        // adds the blank line.
        return this.m_ConfigurationContainer?.ReadOnly ?? true;
      }
    }

    public IClipboardService ClipboardService
    {
      get
      {
        return this.m_ClipboardService;
      }
    }

    public IGridSelection SelectionManager { get; internal set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignalsLineCollection" /> class.
    /// </summary>
    /// <param name="deviceLogic">The device logic.</param>
    public SignalsLineCollection(IServiceProvider deviceLogic)
      : base(BrowsableCollectionBehavior.IsBrowsable)
    {
      ExceptionHelper.ThrowIfNull(deviceLogic, nameof(deviceLogic));
      this.DeviceLogic = deviceLogic;
      this.m_WorkingContext = BusinessLogicHelper.GetService<IWorkingContext>(this.DeviceLogic);
      this.m_ClipboardService = BusinessLogicHelper.LoadDlc<IClipboardService>(this.m_WorkingContext.DlcManager, "Siemens.Automation.CommonServices.ClipboardService.Clipboard", false);
      // Stays 0 when no configuration container is found; in that case no signal lines are built
      // from the configuration.
      this.MaxNumberOfSignals = 0;

      this.m_ConfigurationContainer = BusinessLogicHelper.GetService<IBaseConfigurationContainer>(this.DeviceLogic);
      if (this.m_ConfigurationContainer != null)
      {
        this.MaxNumberOfSignals = this.m_ConfigurationContainer.DeviceInformation.MaxNumberOfSignals;
        this.m_ConfigurationSignals = this.m_ConfigurationContainer.Signals;
        // Only configuration logic keeps the grid in step with later list changes; other device
        // logic gets a one-time snapshot.
        if (this.DeviceLogic is ITraceDeviceConfigurationLogic || this.DeviceLogic is ILttDeviceConfigurationLogic)
        {
          this.m_ConfigurationSignals.CollectionChanged += this.ConfigurationSignalsListChanged;
        }

        ITraceDeviceMeasurementLogic measurementLogic = this.DeviceLogic as ITraceDeviceMeasurementLogic;
        if (measurementLogic != null)
        {
          // Measurement logic may deliver its data later; DeviceDataChanged then builds the lines
          // once and unsubscribes.
          measurementLogic.DeviceDataChanged += this.DeviceDataChanged;
        }

        this.AddNonCalculatedSignals();
      }

      // Runs last so the blank line lands after all real signal lines.
      this.HandleEmptySignal();
    }

    /// <summary>
    /// Referenced signals changed. Update is done here (instead of SignalTable), too
    /// </summary>
    /// <param name="sender">The sender of the update.</param>
    /// <param name="e">The arguments</param>
    private void ConfigurationSignalsListChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Taken before any insert so a match against the last index can tell whether the new signal
      // fills the trailing blank line.
      var oldItemsCount = this.Count;
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        // Only the first new item is handled; an Add carrying several items creates a single line.
        DeviceConfigurationSignal configSignal = e.NewItems[0] as DeviceConfigurationSignal;
        if (configSignal?.Signal is ICalculatedRecordSignal)
        {
          // calculated signals have to be ignored because according to calculations rules it's
          // the same signal in different representations, for example 'ScalingValue' and 'ScalingValuexxx CO2%'.
          // To avoid double signal entries in the grid the 'SignalsLine' it's not created.
          return;
        }

        var configSignalsIndex = this.m_ConfigurationSignals.IndexOf(configSignal);
        // Guards Insert: an index past Count would make the shift buffer size negative.
        if (this.Count >= configSignalsIndex)
        {
          // Is there a pending line?
          if (configSignalsIndex == oldItemsCount - 1)
          {
            SignalsLine pendingSignalsLine = this[configSignalsIndex] as SignalsLine;
            if (pendingSignalsLine != null && pendingSignalsLine.SignalPending)
            {
              // Filling the pending line turns it into a real line, so HandleEmptySignal appends a
              // fresh blank line if the limit allows.
              pendingSignalsLine.Signal = configSignal;
              this.HandleEmptySignal();
              return;
            }
          }

          SignalsLine configurationSignalsLine = new SignalsLine(this, configSignal);
          this.Insert(configSignalsIndex, configurationSignalsLine);
          this.HandleEmptySignal();
          // Selects the new line so the user can go on editing its symbol.
          this.SelectionManager.CreateSelection(new[] { "SignalSymbol" }, new[] { configurationSignalsLine }, true);
        }
      }
      else if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        int removedIndex = 0;
        if (e.OldItems.Count == 1)
        {
          DeviceConfigurationSignal configurationSignal = e.OldItems[0] as DeviceConfigurationSignal;

          DeviceConfigurationSignal removedSignal = configurationSignal;
          // Rows are matched by reference to the configuration signal, not by position, because
          // calculated signals have no row and positions differ.
          SignalsLine signalsLine = this.FirstOrDefault(line => line.Signal == removedSignal);
          if (signalsLine != null)
          {
            // Clearing the signal first detaches the line from the removed configuration entry
            // before it leaves the grid.
            signalsLine.Signal = null;

            removedIndex = this.IndexOf(signalsLine);
            this.RemoveAt(removedIndex);
            this.HandleEmptySignal();
          }
        }
        else
        {
          foreach (object item in e.OldItems)
          {
            DeviceConfigurationSignal configurationSignal = item as DeviceConfigurationSignal;
            SignalsLine signalsLine = this.FirstOrDefault(line => line.Signal == configurationSignal);
            if (signalsLine != null)
            {
              removedIndex = this.IndexOf(signalsLine);
              this.Remove(signalsLine);
            }
          }

          this.HandleEmptySignal();
        }

        // Selects the row above the removed one, e.g. removing row 3 selects row 2; removing row 0
        // selects row 0.
        int selectionIndex = removedIndex < 1 ? 0 : removedIndex - 1;

        if (this.Count > 0)
        {
          // Count may have dropped, so selectionIndex can still point past the end; the Count
          // check only covers the empty case.
          IBrowsable browsableToSelect = this[selectionIndex];
          if (browsableToSelect != null)
          {
            this.SelectionManager.CreateSelection(new[] { "SignalSymbol" }, new[] { browsableToSelect }, true);
          }
        }
      }
      else if (e.Action == NotifyCollectionChangedAction.Move)
      {
        // Uses configuration indexes directly as grid indexes, which holds only while no
        // calculated signal sits before them.
        int newIndex = e.NewStartingIndex;
        int oldIndex = e.OldStartingIndex;
        if (this.Count > 0)
        {
          IBrowsable browsable = this[oldIndex];
          if (browsable != null)
          {
            this.RemoveAt(oldIndex);
            this.Insert(newIndex, browsable);
            this.SelectionManager.CreateSelection(new[] { "SignalSymbol" }, new[] { browsable }, true);
          }
        }
      }

      // update signal line only for trace (assumption here: trace only uses pattern match) purposes if we have more than 16 signals which is the limit for LTT (because of pat640)
      if (this.Count >= 16)
      {
        this.UpdateSignalLinesToCheckErrors(e);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.SelectionManager = null;
        this.m_ConfigurationContainer = null;

        if (this.m_ConfigurationSignals != null)
        {
          // The subscription was made for trace or LTT configuration logic; record logic is
          // excluded here.
          if (!(this.DeviceLogic is ITraceDeviceRecordLogic))
          {
            this.m_ConfigurationSignals.CollectionChanged -= this.ConfigurationSignalsListChanged;
          }

          ITraceDeviceMeasurementLogic measurementLogic = this.DeviceLogic as ITraceDeviceMeasurementLogic;
          if (measurementLogic != null)
          {
            measurementLogic.DeviceDataChanged -= this.DeviceDataChanged;
          }
        }

        // The clipboard library is not unloaded while the working context is detached or
        // detaching.
        if (this.ClipboardService != null && m_WorkingContext != null && !this.m_WorkingContext.IsDetached && !m_WorkingContext.IsDetaching)
        {
          this.m_WorkingContext.DlcManager.Unload(this.ClipboardService);
          this.m_ClipboardService = null;
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// [Bug 1277283 (recording config)][Bug 1311948 (measure config) SDT] Create signal lines and handle all logic inside of this logic instead of 'ConfigurationObjectSelector'
    /// The 'ConfigurationObjectSelector' fires its data changed much more than once and there is no need for this :-(
    /// </summary>
    /// <param name="sender">The sender of the update.</param>
    /// <param name="e">The arguments</param>
    private void DeviceDataChanged(object sender, EventArgs e)
    {
      // Runs once; the handler removes itself so repeated data-change events do not add duplicate
      // lines.
      if (this.FirstOrDefault(line => line.Signal != null) == null)
      {
        this.AddNonCalculatedSignals();
      }

      ((ITraceDeviceMeasurementLogic)this.DeviceLogic).DeviceDataChanged -= this.DeviceDataChanged;
    }

    private void AddNonCalculatedSignals()
    {
      // create signal lines for non calculated signals only
      foreach (DeviceConfigurationSignal configSignal in this.m_ConfigurationSignals)
      {
        if (!(configSignal.Signal is ICalculatedRecordSignal))
        {
          this.Add(new SignalsLine(this, configSignal));
        }
      }
    }

    /// <summary>
    /// If the user removes all signals a new empty signal line is created because the user can add new signals.
    /// </summary>
    private void HandleEmptySignal()
    {
      if (this.ReadOnly)
      {
        return;
      }

      // Includes the blank line if present.
      int countWithoutEmptyLine = this.Count;
      SignalsLine emptySignalsLine = this.FirstOrDefault(signalsLine => signalsLine.Signal == null);
      // Over the limit: the blank line is dropped so the user cannot add beyond
      // MaxNumberOfSignals.
      if (countWithoutEmptyLine > this.MaxNumberOfSignals)
      {
        if (emptySignalsLine != null)
        {
          countWithoutEmptyLine = this.IndexOf(emptySignalsLine);
          this.RemoveAt(countWithoutEmptyLine);
        }

        return;
      }

      // Exactly at the limit the current state is kept, blank line or not.
      if (countWithoutEmptyLine == this.MaxNumberOfSignals)
      {
        return;
      }

      if (emptySignalsLine != null)
      {
        // An existing blank line is refreshed instead of adding a second one.
        emptySignalsLine.UpdateSignalProperties();
        return;
      }

      this.Add(new SignalsLine(this));
    }

    /// <summary>
    /// Inserts the specified signal line
    /// be careful if origin collection has double values because the 'Add' method only adds each item once
    /// </summary>
    /// <param name="newIndex">New index</param>
    /// <param name="signalsLine">Signals line</param>
    private void Insert(int newIndex, IBrowsable signalsLine)
    {
      // Items from newIndex to the end are buffered, e.g. Count 5 and newIndex 2 buffers 3 items;
      // then the new item and the buffer are re-added in order.
      IBrowsable[] items = new IBrowsable[this.Count - newIndex];

      // remove all items starting from the new index to allow to insert the item at new index
      for (int i = this.Count - 1; i >= newIndex; i--)
      {
        items[i - newIndex] = this[i];
        this.RemoveAt(i);
      }

      this.Add(signalsLine);
      foreach (IBrowsable item in items)
      {
        this.Add(item);
      }
    }

    /// <summary>
    /// Linq wrapper
    /// </summary>
    /// <param name="predicate">Find this signals line</param>
    /// <returns>The found signals line or null</returns>
    private SignalsLine FirstOrDefault(Func<SignalsLine, bool> predicate)
    {
      // Every element is cast to SignalsLine; any other element type throws here.
      foreach (SignalsLine signalsLine in this)
      {
        if (predicate(signalsLine))
        {
          return signalsLine;
        }
      }

      return null;
    }

    /// <summary>
    /// Since the additional error checking is expensive it should only be done when the signals are reordered or a signal is removed (because of NVMs which are determined as trace signals)
    /// </summary>
    /// <param name="e">The notifiy event item</param>
    private void UpdateSignalLinesToCheckErrors(NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Move ||
        e.Action == NotifyCollectionChangedAction.Remove ||
        e.Action == NotifyCollectionChangedAction.Add)
      {
        // Add reports the new position and Remove or Move the old one; rows from there to the end
        // may have changed index and are refreshed.
        int index = e.Action == NotifyCollectionChangedAction.Add ? e.NewStartingIndex : e.OldStartingIndex;
        for (int i = index; i < this.Count; i++)
        {
          SignalsLine signalsLine = (SignalsLine)this[i];
          signalsLine.UpdateSignalProperties();
        }
      }
    }
  }
}
