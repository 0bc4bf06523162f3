/*
 * Registers library elements and looks them up three ways: by version id plus part name, by a
 * lookup string, or by part name alone.
 */
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLInternal
{
  public interface VelvoTroLibGenerationSupport
  {
    VelvoTroLibElement RegisterLibElement(IIECPLObject libElement);

    IIECPLObject Lookup(PlcLibElementVersionId versionId, string partName);

    /// <summary>
    /// When isClassicPLC is omitted, it is false.
    /// </summary>
    LookupResult Lookup(string libElementLookup, bool isClassicPLC = false);

    IIECPLObject LookupByName(string partName);
  }
}
