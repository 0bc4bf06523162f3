/*
 * Exports instance data block interfaces in the project format, reusing the function block
 * exporter but replacing its global attribute list. That list holds the block's size information
 * first, then the generated blob information.
 */
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
  internal class InstanceDataBlockProjectExporter : FunctionBlockProjectExporter
  {
    public InstanceDataBlockProjectExporter(IDeclaration blockDeclaration, XmlExportInfo exportInfo)
      : base(blockDeclaration, exportInfo)
    {
    }

    protected override void WriteGlobalAttributeList()
    {
      WriteGlobalSizeInformation();
      WriteGeneratedBlobInformation();
    }

    protected override void WriteGlobalSizeInformation()
    {
      IBlockLayout block = _BlockInterfaceStructureView.BlockMemoryLayout.Block;
      // Without a computed layout for the block, no size attributes are written at all; zeros are
      // not written in their place.
      if (block == null)
      {
        return;
      }

      int classicAreaSize = block.ClassicAreaSize;
      int volatileAreaSize = block.VolatileAreaSize;
      int retainAreaSize = block.RetainAreaSize;
      // Each area size is written as a signed integer attribute marked important, in the order
      // classic, volatile, retain.
      WriteIntegerAttribute("ClassicSize", classicAreaSize.ToString(), isImportant: true, isSigned: true);
      WriteIntegerAttribute("VolatileSize", volatileAreaSize.ToString(), isImportant: true, isSigned: true);
      WriteIntegerAttribute("RetainSize", retainAreaSize.ToString(), isImportant: true, isSigned: true);
    }
  }
}
