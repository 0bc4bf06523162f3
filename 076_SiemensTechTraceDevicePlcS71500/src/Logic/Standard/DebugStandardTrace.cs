/*
 * Helpers for a PLC debug trace measurement. They turn each configured signal into a bound debug
 * value, keep those signals in sample-column order, copy one typed sample from a debug result
 * buffer into an editor sample writer, and check that samples arrive in order.
 * DeviceMeasurementLogic calls them in a fixed sequence. For each signal it calls
 * GetDebugTraceValue and then AddDebugTraceSignal, and it sorts the list with CompareTraceSignals.
 * For each sample it calls ValidateSampleData and then TransferSampleValue. The class keeps no
 * per-measurement state, only a shared feedback helper, so one instance serves every caller.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Device.Plc.Interfaces.Strategy;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System;
using System.Collections.Generic;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
  class DebugStandardTrace : IDebugStandardTrace
  {
    #region Fields

    private static IDebugStandardTrace s_Instance;
    private readonly IDeviceFeedbackHelper m_DeviceFeedbackHelper;

    #endregion

    #region Properties

    /// <summary>
    /// Lazily created on first access and then reused, so every DeviceMeasurementLogic shares one
    /// DebugStandardTrace and one feedback helper.
    /// </summary>
    public static IDebugStandardTrace Instance => s_Instance ?? (s_Instance = new DebugStandardTrace());

    #endregion

    #region Constructor

    private DebugStandardTrace()
    {
      m_DeviceFeedbackHelper = DeviceFeedbackHelper.Instance;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Orders signals by ascending Index, which is the signal's column in the sample provider. For
    /// example, indices 2 and 5 give -3, so the signal with index 2 sorts first.
    /// </summary>
    public int CompareTraceSignals(TraceSignal x, TraceSignal y)
    {
      return x.Index - y.Index;
    }

    /// <summary>
    /// Reads the sample at sampleIndex for one signal through the buffer getter that matches its
    /// configured data type, and writes the value to the writer only if the read succeeded. The
    /// return value tells the caller whether it still has to write an invalid value for this
    /// column.
    /// </summary>
    public bool TransferSampleValue(ITraceSampleWriter targetTraceSampleWriter, TraceSignal debugTraceSignal, ITraceResultBuffer sourceDebugBuffer, long sampleIndex)
    {
      bool accessPerformed = false;
      switch (debugTraceSignal.TraceRecordSignal.DataTypeCode)
      {
        case TraceConfigurationSignalTypeCode.Bool:
          accessPerformed = sourceDebugBuffer.GetBoolSampleAt(debugTraceSignal.DebugRecordSignal, sampleIndex, out bool boolValue);
          if (accessPerformed)
          {
            targetTraceSampleWriter.WriteValue(boolValue);
          }
          break;
        // A Real is read through the double getter and narrowed to float before writing, while an
        // LReal keeps full double precision.
        case TraceConfigurationSignalTypeCode.Real:
          accessPerformed = sourceDebugBuffer.GetDoubleSampleAt(debugTraceSignal.DebugRecordSignal, sampleIndex, out double doubleValue);
          if (accessPerformed)
          {
            targetTraceSampleWriter.WriteValue((float)doubleValue);
          }
          break;
        case TraceConfigurationSignalTypeCode.LReal:
          accessPerformed = sourceDebugBuffer.GetDoubleSampleAt(debugTraceSignal.DebugRecordSignal, sampleIndex, out double longDoubleValue);
          if (accessPerformed)
          {
            targetTraceSampleWriter.WriteValue(longDoubleValue);
          }
          break;
        // The three signed types up to Dint share the int getter, just as Usint, Uint and Udint
        // share the uint getter below.
        case TraceConfigurationSignalTypeCode.Sint:
        case TraceConfigurationSignalTypeCode.Int:
        case TraceConfigurationSignalTypeCode.Dint:
          accessPerformed = sourceDebugBuffer.GetIntSampleAt(debugTraceSignal.DebugRecordSignal, sampleIndex, out int intValue);
          if (accessPerformed)
          {
            targetTraceSampleWriter.WriteValue(intValue);
          }
          break;
        case TraceConfigurationSignalTypeCode.Lint:
          accessPerformed = sourceDebugBuffer.GetLongSampleAt(debugTraceSignal.DebugRecordSignal, sampleIndex, out long longValue);
          if (accessPerformed)
          {
            targetTraceSampleWriter.WriteValue(longValue);
          }
          break;
        case TraceConfigurationSignalTypeCode.Usint:
        case TraceConfigurationSignalTypeCode.Uint:
        case TraceConfigurationSignalTypeCode.Udint:
          accessPerformed = sourceDebugBuffer.GetUIntSampleAt(debugTraceSignal.DebugRecordSignal, sampleIndex,
                                                              out uint uintValue);
          if (accessPerformed)
          {
            targetTraceSampleWriter.WriteValue(uintValue);
          }
          break;
        case TraceConfigurationSignalTypeCode.Ulint:
          accessPerformed = sourceDebugBuffer.GetULongSampleAt(debugTraceSignal.DebugRecordSignal, sampleIndex,
                                                              out ulong ulongValue);
          if (accessPerformed)
          {
            targetTraceSampleWriter.WriteValue(ulongValue);
          }
          break;
      }

      // Stays false for any data type code not handled above, so such signals always produce an
      // invalid value in the caller.
      return accessPerformed;
    }

    /// <summary>
    /// Returns a bound debug value only if the signal's ident is a valid operand, the debug device
    /// can create an address for it, and the supplied binder returns a value. In every other case
    /// it returns null, and the caller stores the signal without a debug value.
    /// </summary>
    public IDebugTraceValue GetDebugTraceValue(DebugDeviceProvider debugDeviceProvider, DeviceConfigurationSignal signal, Func<IDebugDataAddress, IDebugTraceValue> getDebugTraceValue)
    {
      if (((IIdentAccess)signal).Ident is IOperand operand)
      {
        if (operand.IsValid())
        {
          IDebugDataAddress debugDataAddress = debugDeviceProvider.DebugDevice.CreateDataAddress(operand);
          if (debugDataAddress != null)
          {
            IDebugTraceValue debugTraceValue = getDebugTraceValue(debugDataAddress);
            if (debugTraceValue != null)
            {
              return debugTraceValue;
            }

            // The address is disposed here only when binding produced no value. When binding
            // succeeds, the address is left alone and only the value is returned.
            debugDataAddress.Dispose();
          }
        }
      }

      return null;
    }

    /// <summary>
    /// The result of TryGetSignalIndex is not checked, so the signal is added with whatever index
    /// the out parameter holds. A null debugTraceValue is stored as is and later marks every sample
    /// of that signal invalid.
    /// </summary>
    public void AddDebugTraceSignal(ITraceSampleProvider traceSampleProvider, IDebugTraceValue debugTraceValue, DeviceConfigurationSignal signal, IList<TraceSignal> debugTraceSignals)
    {
      traceSampleProvider.TryGetSignalIndex(signal.Signal.SignalId, out int signalIndex);
      TraceSignal traceSignal = new TraceSignal
      {
        DebugRecordSignal = debugTraceValue,
        TraceRecordSignal = signal.Signal,
        Index = signalIndex
      };

      debugTraceSignals.Add(traceSignal);
    }

    /// <summary>
    /// Rejects the current sample and logs a runtime error when its sample number is not strictly
    /// greater than the previous one, or when its timestamp is earlier than the previous one. For
    /// example, a previous index of 7 and a current index of 7 fail the first check.
    /// </summary>
    public bool ValidateSampleData<TTimestamp, TSampleNumber>(
        TTimestamp currentTimeStamp, TSampleNumber currentSampleIndex, TTimestamp previousSampleTimestamp, TSampleNumber previousSampleIndex, IFeedbackService feedbackService)
        where TTimestamp : IComparable<TTimestamp> where TSampleNumber : IComparable<TSampleNumber>
    {
      if (previousSampleIndex.CompareTo(currentSampleIndex) >= 0)
      {
        LogListMessage(feedbackService, CommonIds.FeedbackService_RuntimeErrorSampleIndex, CommonIds.FeedbackService_RuntimeErrorSampleIndex_FeedbackNumber);
        return false;
      }

      // Uses a strict greater-than test, so two samples with equal timestamps still pass. Only a
      // timestamp that moves backwards is rejected.
      if (previousSampleTimestamp.CompareTo(currentTimeStamp) > 0)
      {
        LogListMessage(feedbackService, CommonIds.FeedbackService_RuntimeErrorSampleTimestamp, CommonIds.FeedbackService_RuntimeErrorSampleTimestamp_FeedbackNumber);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Forwards to the shared feedback helper with no additional message text.
    /// </summary>
    private void LogListMessage(IFeedbackService feedbackService, string messageId, int errorNumber)
    {
      m_DeviceFeedbackHelper.LogListMessage(feedbackService, messageId, errorNumber, null);
    }

    #endregion
  }
}
