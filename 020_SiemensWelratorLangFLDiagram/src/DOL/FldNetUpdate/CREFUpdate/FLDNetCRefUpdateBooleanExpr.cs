namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFUpdate
{
}
