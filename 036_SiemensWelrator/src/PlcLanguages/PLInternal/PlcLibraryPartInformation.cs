/*
 * Immutable value holding a library part's interface-modified id, its Ext family, name, producer
 * and version strings, its block class and its number. The constructor sets every property once
 * and none has a setter, so a value never changes after construction.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
  public struct PlcLibraryPartInformation
  {
    public PlcLibraryPartInformation(long interfaceModifiedId, string extFamily, string extName, string extProducer, string extVersion, BlockClass type, int number)
    {
      this.InterfaceModifiedId = interfaceModifiedId;
      this.ExtFamily = extFamily;
      this.ExtName = extName;
      this.ExtProducer = extProducer;
      this.ExtVersion = extVersion;
      this.Type = type;
      this.Number = number;
    }

    public long InterfaceModifiedId { get; }

    public string ExtFamily { get; }

    public string ExtName { get; }

    public string ExtProducer { get; }

    public string ExtVersion { get; }

    public BlockClass Type { get; }

    public int Number { get; }
  }
}
