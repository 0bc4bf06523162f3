/*
 * A factory lists the ident changers. Each changer reports whether an F-block needs a change and
 * applies ident merge infos to that block.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.IdentChangeHandling
{
    internal interface IFailsafeIdentChangeHandlerFactory
    {
        IEnumerable<IFailsafeIdentChanger> GetFailsafeIdentChangers();
    }

    internal interface IFailsafeIdentChanger
    {
        bool NeedsChange(IFBlock fBlock);

        void ChangeIdents(IFBlock fBlock, IEnumerable<IIdentMergeInfo> identMergeInfos);
    }
}
