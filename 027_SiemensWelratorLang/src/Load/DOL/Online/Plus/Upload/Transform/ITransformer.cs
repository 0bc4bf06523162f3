/*
 * Declares an upload transformer whose AStoES reads an IAsDataMapper and IInitializationData, has
 * an IPlusTransformatorPrivate passed in for shared operations, and returns an Error.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    internal interface ITransformer
    {
        Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator);
    }
}
