using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  /// <summary>
  /// Represents the base network importer.
  /// </summary>
  internal abstract class NetworkImporterBase : INetworkImporter
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NetworkImporterBase"/> class.
    /// </summary>
    /// <param name="iecplObject">The IECPL object.</param>
    internal NetworkImporterBase(IIECPLObject iecplObject)
    {
      // Derived importers reach the block through IecplObject.
      IecplObject = iecplObject;
    }

    /// <summary>
    /// Gets the IECPL object.
    /// </summary>
    protected IIECPLObject IecplObject { get; }

    /// <inheritdoc/>
    public abstract bool Import(INetworkInformation network, ICompileUnit currentCompileUnit, MultiLingualTexts multiLingualText);
  }
}
