/*
 * Declares an adapter tied to one class RID whose EStoAS fills an IAsDataMapper from an
 * ICoreObject with the help of an ILoadContextWithoutOms, returning an IDataAccessResult.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
    internal interface ITransformerAdapter
    {
        uint ClassRid { get; }
        IDataAccessResult EStoAS(ICoreObject esObject, IAsDataMapper asObject, ILoadContextWithoutOms context);
    }
}
