/*
 * Plain settable container for one call parameter: its name, its type string, and a nullable
 * section and interface flags, filled in by CallDataEOM when a parameter is appended.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
  internal class CallParameterDataEOM : ICallParameterDataEOM
  {
    public CallParameterDataEOM()
    {
    }

    public string Name { get; set; }

    public Section? Section { get; set; }

    public string Type { get; set; }

    public InterfaceFlags? InterfaceFlags { get; set; }
  }
}
