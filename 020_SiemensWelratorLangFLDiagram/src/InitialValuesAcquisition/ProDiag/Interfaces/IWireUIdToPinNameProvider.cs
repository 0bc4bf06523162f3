/*
 * Returns the wire UId that belongs to a named pin of a call box.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IWireUIdToPinNameProvider
  {
    int GetWireUIdToPinName(IFLDNode callBox, string pinName);
  }
}
