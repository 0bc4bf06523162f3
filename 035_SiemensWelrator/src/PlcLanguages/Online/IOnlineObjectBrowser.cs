using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The online object browser as the block logic loads it (DLC "PlcLanguages.BlockLogic.OnlineObjectBrowser"):
    /// browses the objects of an online target, such as its system data folder.
    /// </summary>
    public interface IOnlineObjectBrowser
    {
        /// <summary>The system data folder below <paramref name="parent"/>.</summary>
        IBrowsableCollection GetSystemDataFolder(IBrowsable parent);
    }
}
