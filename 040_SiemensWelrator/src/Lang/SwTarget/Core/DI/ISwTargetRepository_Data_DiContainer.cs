/*
 * Container contract for the data layer, giving the id-to-data-access mapper and the
 * id/core-object mapper.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.DAC;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;

namespace Siemens.Welrator.Lang.SwTarget.Core.DI
{
	internal interface ISwTargetRepository_Data_DiContainer
    {
        ITargetDataAccessMapper TargetDataAccessMapper { get; }
        ICoreTargetMapper CoreTargetMapper { get; }
	}
}
