/*
 * Builds an FLD net for a compile unit from an XML document, and builds a tree from a net.
 * CreateTreeFromNet takes a net such as the one CreateNetForCompileUnit returns, together with the
 * same compile unit and document.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface ICompileUnitNetProvider
  {
    IFLDNet CreateNetForCompileUnit(ICompileUnit compileUnit, XmlDocument xmlDocument);
    IFLDTree CreateTreeFromNet(IFLDNet net, ICompileUnit compileUnit, XmlDocument xmlDocument);
  }
}
