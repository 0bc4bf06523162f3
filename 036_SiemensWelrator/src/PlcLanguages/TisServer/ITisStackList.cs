namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis stack list of the PLC languages (implemented or extended by ITisClassicStackList).
    /// </summary>
    public interface ITisStackList
    {
        uint Size { get; }

        void SetToFirst();
    }
}
