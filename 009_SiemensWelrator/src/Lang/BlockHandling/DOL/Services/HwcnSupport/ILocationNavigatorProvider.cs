using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport
{
    /// <summary>
    /// Navigates from an OB to the place where one of its attributes is edited (the OB's properties in its editor).
    /// </summary>
    public interface ILocationNavigatorProvider
    {
        ILocationNavigator GetLocationNavigator(IOBInfo obInfo, SelectedOBAttribute selectedAttribute);
    }
}
