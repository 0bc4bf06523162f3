/*
 * Declares a factory that creates a transformator for a target and its download information. It
 * also declares a provider that hands out a loadable, and the disposable transformator that turns
 * a content description into an access result and a provider.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.LoadableAccess.DOLExternal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    public interface ILoadableFactory
    {
        ILoadableTransformator CreateTransformator(ICoreObject target, VelvoTroDownloadInformation plcDownloadInformation);
    }

    public interface ILoadableProvider
    {
        Loadable GetLoadable();
    }

    public interface ILoadableTransformator : IDisposable
    {
        (IDataAccessResult access, ILoadableProvider loadable) Transform(ILoadableContentDescription description);
    }
}
