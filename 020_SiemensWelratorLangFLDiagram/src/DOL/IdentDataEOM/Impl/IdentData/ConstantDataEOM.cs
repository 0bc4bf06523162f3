/*
 * Plain property bag describing a constant: nullable kind, format and format flags, value and type
 * as strings, a symbol, a storage name with a linked ident object, and an optional bit offset. No
 * member is checked, so any of them may stay null.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
  internal class ConstantDataEOM : IConstantDataEOM
  {
    public ConstantDataEOM()
    {
    }

    public ConstantKindEOM? Kind { get; set; }

    public Format? ConstantFormat { get; set; }

    public FormatFlags? ConstantFormatFlags { get; set; }

    public string Value { get; set; }

    public string Type { get; set; }

    public string SimaticStorageName { get; set; }

    public string Symbol { get; set; }

    public ulong? BitOffset { get; set; }

    public IIdentDataEOM SimaticStorage { get; set; }
  }
}
