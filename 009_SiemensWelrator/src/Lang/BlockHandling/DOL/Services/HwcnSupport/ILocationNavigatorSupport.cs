/*
 * Declares a method that builds a name-object argument collection from a selected attribute, with
 * isochron mode assumed present by default.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport
{
    internal interface ILocationNavigatorSupport
    {
        NameObjectCollection GetLocationNavigatorArguments(SelectedOBAttribute selectedAttribute, bool isochronModeExist = true);
    }
}
