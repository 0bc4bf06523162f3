/*
 * Holds the state that block processors share while one block is generated: the block itself, the
 * BRIVOBEX text built so far, and the collected interface candidates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
  internal class MacroMachineData : IMacroMachineData, IEqualityComparer<IDataTypeParameter>
  {
    public MacroMachineData()
    {
      // The class is its own comparer, so candidates are unique by Name alone. Adding a second
      // parameter named "Speed" with a different type returns false and keeps the first one.
      this.InterfaceCandidates = new HashSet<IDataTypeParameter>((IEqualityComparer<IDataTypeParameter>) this);
      this.Brivobex = new StringBuilder();
    }

    public IFBlock CodeBlock { get; set; }

    public StringBuilder Brivobex { get; }

    public HashSet<IDataTypeParameter> InterfaceCandidates { get; }

    bool IEqualityComparer<IDataTypeParameter>.Equals(
      IDataTypeParameter x,
      IDataTypeParameter y)
    {
      // Null parameters throw instead of comparing equal. Names are compared with ordinal,
      // case-sensitive string equality, matching the Name-based hash below.
      if (x == null)
        throw new ArgumentNullException(nameof (x));
      return y != null ? x.Name == y.Name : throw new ArgumentNullException(nameof (y));
    }

    int IEqualityComparer<IDataTypeParameter>.GetHashCode(IDataTypeParameter obj)
    {
      if (obj != null)
        return obj.Name.GetHashCode();
      throw new ArgumentNullException(nameof (obj));
    }
  }
}
