/*
 * The factory binds an F-block and its conversion info into an upgrader, so Upgrade takes no
 * arguments and works on what the upgrader was created with.
 */
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal interface IFailsafeBlockUpgrader
    {
        void Upgrade();
    }

    internal interface IFailsafeUpgradeFactory
    {
        IFailsafeBlockUpgrader CreateBlockUpdater(IFBlock fBlock, IConvertInfo conversionInfo);
    }
}
