/*
 * Lets a reference under update delete itself in one call.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateReferenceBuilderHelper
    {
        void Delete();
    }
}
