/*
 * Holds one block interface parameter for XML transfer: name, interface section, memory area, type
 * and interface flags.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class ParameterXmlType
  {
    public string Name { get; set; }

    public Section Section { get; set; }

    public ParameterArea Area { get; set; }

    public IImType ImType { get; set; }

    public InterfaceFlags InterfaceFlags { get; set; }
  }
}
