/*
 * Declares a single method that derives a ConvertFromVersion value from the conversion info it is
 * given.
 */
using System;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Convert.Interfaces;


namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
    internal interface IUpgradeVersionResolver
    {
        ConvertFromVersion ResolveUpgradeVersion(IConvertInfo convertInfo);
    }
}
