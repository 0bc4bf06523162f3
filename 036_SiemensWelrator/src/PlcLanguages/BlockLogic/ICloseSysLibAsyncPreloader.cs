namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    ///  Is used by block editor frame to provide the possibility to 
    ///  close the system library in 
    ///  a second thread to speed up block editor frame connection
    /// </summary>
    public interface ICloseSysLibAsyncPreloader
    {
        /// <summary>
        /// Can be called from a second thread, so SysLibOpened may change while other code is
        /// running.
        /// </summary>
        void CloseSysLib();
        /// <summary>
        /// True while the system library is still open.
        /// </summary>
        bool SysLibOpened { get; }
    }
}
