/*
 * Describes what goes into a loadable: the blocks, the software units, the PLC info and the target
 * core object.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    public interface ILoadableContentDescription
    {
        IEnumerable<IIECPLObject> Blocks { get; }

        IEnumerable<ISplSwUnit> Units { get; }

        VELVOTROInfo PlcInfo { get; }

        ICoreObject Target { get; }
    }
}
