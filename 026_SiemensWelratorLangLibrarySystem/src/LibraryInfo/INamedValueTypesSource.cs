using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// The named value types source, as its users call it.
    /// </summary>
    public interface INamedValueTypesSource
    {
        void Load();

        void Shutdown();
    }
}
