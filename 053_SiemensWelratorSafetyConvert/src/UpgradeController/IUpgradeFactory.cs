/*
 * Declares a single method that takes conversion info and returns a bool.
 */
using System;
using Siemens.Automation.ObjectFrame.Conversion;

namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
    internal interface IUpgradeFactory
    {
        bool DoUpgrade(IConvertInfo convertInfo);
    }
}
