/*
 * Creates the plugin's FOM package.
 */
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
    internal interface IPluginFomFactory
    {
        IFomPackage CreatePluginFomPackage();
    }
}
