namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal
{
    /// <summary>
    /// Loads the system library ahead of its first use.
    /// </summary>
    public interface ISystemLibraryPreloader
    {
        /// <summary>Loads the system library ahead of its first use.</summary>
        void Preload();
    }
}
