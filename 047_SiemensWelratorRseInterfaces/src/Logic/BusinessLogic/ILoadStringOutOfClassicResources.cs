/*
 * Contract that loads a string for a culture and an unsigned resource ID, with a settable DLL
 * search directory.
 */
using System.Globalization;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface ILoadStringOutOfClassicResources
    {
        string ClassicResourceDllSearchDirectory { get; set; }
        string LoadString(CultureInfo cultureInfo, uint resourceId);

    }
}
