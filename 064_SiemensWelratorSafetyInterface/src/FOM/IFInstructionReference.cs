using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// represents a reference to an instruction such as a function call or a part of a complex data type
  /// </summary>
  public interface IFInstructionReference : IFBlockReference
  {
    /// <summary>
    /// The blocks derived from this reference, split into three views by block kind.
    /// </summary>
    IEnumerable<IFBlock> DerivedFBlocks { get; }

    IEnumerable<IFPlainBlock> DerivedFPlainBlocks { get; }

    IEnumerable<IFCodedBlock> DerivedCodedBlocks { get; }

    IInstruction GenericInterface { get; }

    IEnumerable<IFPlainBlock> CalledFPlainBlocks { get; }
  }
}
