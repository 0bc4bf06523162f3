/*
 * Wraps a TIS break data handle captured at a breakpoint and exposes it through the
 * IDebugBreakData interface. Raw TIS code addresses and register values become DebugCodeAddress
 * and DebugValue objects bound to the debug device and break job. Init must run before any
 * interface member is used, because the constructor leaves all three references null and the
 * members dereference them without checks. Any failed TIS call is reported as a null return.
 */
using System;

using PLInterface  = Siemens.Welrator.PlcLanguages.PLInterface;
using PLDebug      = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using PLValueAccess = Siemens.Welrator.PlcLanguages.PLInterface.PLValueAccess;
using Model = Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
  /// <summary>
  /// Access breakpoint data like address and registers.
  /// </summary>
  public class DebugBreakData :  PLInterface.PLDebug.IDebugBreakData, IDisposable
  {
    private ITisBreakData m_TisBreakData;

    private DebugDevice   m_DebugDevice;

    private DebugBreakJob    m_BreakJob;

    public DebugBreakData()
    {
      m_TisBreakData = null;
      m_DebugDevice  = null;
      m_BreakJob     = null;
    }

    PLInterface.PLDebug.IDebugCodeAddress PLInterface.PLDebug.IDebugBreakData.GetCodeAddress(PLInterface.PLDebug.CodeAddressNumber iCodeAddressNumber)
    {
      DebugCodeAddress codeAddress = new DebugCodeAddress(m_DebugDevice);
      ITisCodeAddress iCodeAddress = null;
      // The interface enum is cast by numeric value to the TIS CodeAddressNumber before the query.
      TisResult result = m_TisBreakData.GetCodeAddress((CodeAddressNumber)iCodeAddressNumber, out iCodeAddress);
      if(result != TisResult.TisOk)
      {
        return null;
      }
      // The wrapper is created before the TIS call, but it is only filled and returned when the
      // call succeeds.
      codeAddress.Recreate(iCodeAddress);
      return codeAddress;
    }

    PLInterface.PLDebug.IDebugValue PLInterface.PLDebug.IDebugBreakData.GetRegister(PLInterface.PLDebug.RegisterMask iRegister)
    {

      DebugDataAddress dataAddress = new DebugDataAddress(m_DebugDevice);
      dataAddress.Register = iRegister;

      Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask tisRegister;
      // When the data address reports a status bit for the requested register, the RLO register is
      // read from TIS instead. The data address still keeps the originally requested mask.
      if (dataAddress.StatusBit != null) tisRegister = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask.RLO;
      else                              tisRegister = iRegister;

      ITisValue iTisValue = null;
      TisResult result = m_TisBreakData.GetRegisterValue(tisRegister, out iTisValue);
      if(result != TisResult.TisOk)
      {
        return null;
      }
      DebugValue value = new DebugValue();
      // The device comes from the break job, not from m_DebugDevice; if that device is not a
      // DebugDevice, the cast passes null.
      if(!value.Init(iTisValue, m_BreakJob, m_BreakJob.Device as DebugDevice))
      {
        return null;
      }
      value.DataAddress = dataAddress;

      return value;
    }

    PLInterface.PLDebug.RegisterMask PLInterface.PLDebug.IDebugBreakData.GetRegisterMask()
    {
      return m_TisBreakData.GetRegisterMask();
    }

    PLInterface.PLDebug.IDebugValueList PLInterface.PLDebug.IDebugBreakData.GetValueList(bool bReplaceValues)
    {
      return m_BreakJob.ValueList;
    }

    PLInterface.PLDebug.IDebugBreakJob PLInterface.PLDebug.IDebugBreakData.Job
    {
      get { return m_BreakJob; }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize( this );
    }

    /// <summary>
    /// The class holds nothing to release here; subclasses can override this to free their own
    /// resources.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
    }

    /// <summary>
    /// Inits the DebugBreakData.
    /// </summary>
    internal void Init(ITisBreakData tisBreakData, DebugDevice device, DebugBreakJob breakJob)
    {
      m_TisBreakData = tisBreakData;
      m_DebugDevice  = device;
      m_BreakJob     = breakJob;
    }
  }

}
