namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal
{
    /// <summary>
    /// The block interface factory session, as its users call it.
    /// </summary>
    public interface IBlockInterfaceFactorySession
    {
        IBlockInterfaceFactory BlockInterfaceFactory { get; }

        /// <summary>Ends the session; its factory is not used after.</summary>
        void Close();
    }
}
