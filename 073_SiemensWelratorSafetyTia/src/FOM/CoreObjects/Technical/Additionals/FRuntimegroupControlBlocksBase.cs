/*
 * Base class for a runtime group's control instance DBs. The Control*Instance properties forward
 * to the generic slots of ControlBlocksBase, while the IDB numbers and the Control1 symbol are
 * read and written directly on the runtime group. Subclasses decide how the slots are found and
 * stored.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal abstract class FRuntimegroupControlBlocksBase : 
    ControlBlocksBase<IFInstanceDataBlock>,
    IFRuntimegroupControlBlocks,
    IEnumerable<IFInstanceDataBlock>,
    IEnumerable
  {
    /// <summary>
    /// The base constructor receives the names "Runtimegroup" and "Instance", and a null runtime
    /// group throws.
    /// </summary>
    protected FRuntimegroupControlBlocksBase(IFRuntimegroup runtimegroup)
      : base(nameof (Runtimegroup), "Instance")
    {
      this.Runtimegroup = runtimegroup ?? throw new ArgumentNullException(nameof (runtimegroup));
    }

    protected IFRuntimegroup Runtimegroup { get; }

    public IFInstanceDataBlock Control1Instance
    {
      get => this.Control1;
      set => this.Control1 = value;
    }

    public IFInstanceDataBlock Control2Instance
    {
      get => this.Control2;
      set => this.Control2 = value;
    }

    public IFInstanceDataBlock ControlDInstance
    {
      get => this.ControlD;
      set => this.ControlD = value;
    }

    public IFInstanceDataBlock ControlRtInstance
    {
      get => this.ControlRt;
      set => this.ControlRt = value;
    }

    public bool HasControl1Instance => this.HasControl1;

    public bool HasControl2Instance => this.HasControl2;

    public bool HasControlDInstance => this.HasControlD;

    /// <summary>
    /// Writes go straight to the runtime group and bypass the base's TrySet path. In the
    /// program-based subclass they also change which instance DBs TryGetControl1 and TryGetControl2
    /// find.
    /// </summary>
    public int Ctrl1IdbNrStore
    {
      get => this.Runtimegroup.Ctrl1Number;
      set => this.Runtimegroup.Ctrl1Number = value;
    }

    public int Ctrl2IdbNrStore
    {
      get => this.Runtimegroup.Ctrl2Number;
      set => this.Runtimegroup.Ctrl2Number = value;
    }

    public string Control1IDBSymbol
    {
      get => this.Runtimegroup.Control1IDBSymbol;
      set => this.Runtimegroup.Control1IDBSymbol = value;
    }

    /// <summary>
    /// Yields at most three blocks, Control1, Control2 and ControlD, in that order. The RT control
    /// instance is never included, and this class has no Has property for it.
    /// </summary>
    public IEnumerator<IFInstanceDataBlock> GetEnumerator()
    {
      if (this.HasControl1Instance)
        yield return this.Control1Instance;
      if (this.HasControl2Instance)
        yield return this.Control2Instance;
      if (this.HasControlDInstance)
        yield return this.ControlDInstance;
    }

    IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.GetEnumerator();
  }
}
