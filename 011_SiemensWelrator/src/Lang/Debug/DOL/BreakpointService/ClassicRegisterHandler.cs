/*
 * Keeps a snapshot of the device's registers while it is halted online, and copies selected
 * registers into a per-key store when a breakpoint is hit. ActualizeTheRegisters refreshes the
 * snapshot from the device's break data, or drops it when there is no halt address.
 * CollectRegisterValues asks the breakpoint's supplier for a mapping from keys to register codes
 * at the breakpoint's instruction, then stores a clone of each mapped register under its key. The
 * store owns its clones: a replaced entry is disposed, and ClearCollectedRegisterValues disposes
 * and empties them all.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.Basics.Core.Extensions;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.BlockInterface.Internal;
using Siemens.Welrator.BlockInterface.Internal.Devices;
using Siemens.Welrator.Lang.Block.Compiler.Internal.CompilationPipe;
using Siemens.Welrator.Lang.Block.Compiler.Internal.Debug;
using Siemens.Welrator.Lang.Debug.DOL.TargetServices;
namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  internal class ClassicRegisterHandler : IRegisterHandler
  {
    private readonly IDebugDevice m_DebugDevice;
    protected IDebugValue[] m_Registers;
    protected Dictionary<int, IDebugValue> m_CollectedRegisterValues = new Dictionary<int, IDebugValue>();

    public ClassicRegisterHandler(IDebugDevice debugDevice)
    {
      if (debugDevice == null)
      {
        throw new ArgumentNullException("debugDevice");
      }
      this.m_DebugDevice = debugDevice;
    }

    IDebugValue[] IRegisterHandler.GetActualRegisters()
    {
      // The snapshot is returned only while the device is both online and halted; otherwise the
      // result is null, even if a snapshot is still held.
      return this.m_DebugDevice.IsOnline() && this.m_DebugDevice.IsInHalt() ? this.m_Registers : null;
    }

    void IRegisterHandler.SetRegisters(IDebugValue[] registers)
    {
      this.m_Registers = registers;
    }

    void IRegisterHandler.ActualizeTheRegisters(IHaltAddress actualHaltAddress)
    {
      // A halt address triggers a fresh read, while a null one discards the snapshot so stale
      // values are not handed out.
      if (actualHaltAddress != null)
      {
        this.SaveRegisters();
      }
      else
      {
        this.m_Registers = null;
      }
    }

    IDebugValue IRegisterHandler.GetCollectedRegisterValue(int uid)
    {
      // An unknown key yields null rather than throwing.
      return this.m_CollectedRegisterValues.ContainsKey(uid) ? this.m_CollectedRegisterValues[uid] : null;
    }

    void IRegisterHandler.CollectRegisterValues(IBreakPoint breakpoint)
    {
      IDebugBreakPointDebugInfoSupplier breakpointSupplier = this.GetBreakpointSupplier(breakpoint);

      Dictionary<int, byte> debugMappingInformation;
      // Nothing is collected if there is no supplier, the lookup fails, or it yields no mapping,
      // and values collected earlier stay in place.
      if (breakpointSupplier == null ||
          !breakpointSupplier.GetDebugInformationFromSac(breakpoint.CodeAddress.Instruction, out debugMappingInformation) ||
          debugMappingInformation == null)
      {
        return;
      }

      foreach (KeyValuePair<int, byte> registerToLookInto in debugMappingInformation)
      {
        // A missing snapshot or an unhandled code gives null, so the key is skipped and any
        // earlier value for it is kept.
        IDebugValue correspondingRegister = this.GetRegisterValue(registerToLookInto.Value);
        if (correspondingRegister == null)
        {
          continue;
        }

        // A clone is stored rather than the snapshot entry itself, because this store disposes
        // whatever it holds on replace and clear.
        IDebugValue clone = ((ICloneable)correspondingRegister).Clone() as IDebugValue;
        if (this.m_CollectedRegisterValues.ContainsKey(registerToLookInto.Key))
        {
          IDebugValue previous = this.m_CollectedRegisterValues[registerToLookInto.Key];
          // The replaced clone is disposed before it is overwritten so it is not left undisposed.
          if (previous != null)
          {
            previous.Dispose();
          }
          this.m_CollectedRegisterValues[registerToLookInto.Key] = clone;
        }
        else
        {
          this.m_CollectedRegisterValues.Add(registerToLookInto.Key, clone);
        }
      }
    }

    void IRegisterHandler.ClearCollectedRegisterValues()
    {
      foreach (KeyValuePair<int, IDebugValue> entry in this.m_CollectedRegisterValues)
      {
        entry.Value.Dispose();
      }
      this.m_CollectedRegisterValues.Clear();
    }

    private void SaveRegisters()
    {
      // If the device is offline or has no break data, the previous snapshot is kept unchanged.
      if (this.m_DebugDevice.IsOnline() && this.m_DebugDevice.GetBreakData() != null)
      {
        this.m_Registers = BreakpointServiceRegisterSet.GetRegisters(this.m_DebugDevice.GetBreakData());
      }
    }

    private IDebugValue GetRegisterValue(byte lookAt)
    {
      if (this.m_Registers == null)
      {
        return null;
      }

      // Codes 2 and 6 both map to index 20, and any other code returns null; for example, a
      // mapping {7: 3} stores a clone of m_Registers[4] under key 7.
      switch (lookAt)
      {
        case 2:
        case 6: return this.m_Registers[20];
        case 3: return this.m_Registers[4];
        case 4: return this.m_Registers[5];
        case 5: return this.m_Registers[21];
      }
      return null;
    }

    /// <summary>
    /// This method is overridable; the base version looks up the supplier by the block of the
    /// breakpoint's address, and the as-cast yields null when the result is not a debug-info
    /// supplier.
    /// </summary>
    protected virtual IDebugBreakPointDebugInfoSupplier GetBreakpointSupplier(IBreakPoint breakpoint)
    {
      IDebugBreakPointDebugInfoSupplier supplier = BreakpointService.GetBreakpointSupplier(breakpoint.BreakPointAddress.Block) as IDebugBreakPointDebugInfoSupplier;
      return supplier;
    }
  }
}
