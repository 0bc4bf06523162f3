namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization
{
    /// <summary>
    /// A catalog filter that can force a level of the catalog tree to be shown.
    /// </summary>
    public interface IForceLevelVisibilityStrategy
    {
        bool IsLevelVisibilityForced(ICatalogTreeEntryInfo catalogTreeEntryInfo);
    }
}
