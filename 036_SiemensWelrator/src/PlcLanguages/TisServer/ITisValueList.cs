namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis value list of the PLC languages.
    /// </summary>
    public interface ITisValueList
    {
        void SetToFirst();

        int GetSize(out bool last);

        ITisValue GetNext(out bool last);
    }
}
