/*
 * Declares a wrapper that adds a CultureInfo to a core context and returns a CultureInfo.
 */
using Siemens.Automation.ObjectFrame;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface ICommenUtilitiesWrapper
    {
        CultureInfo AddCulture(ICoreContext coreContext, CultureInfo theCultureInfo);
    }
}
