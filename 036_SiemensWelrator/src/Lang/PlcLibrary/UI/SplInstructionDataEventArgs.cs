namespace Siemens.Welrator.Lang.PlcLibrary.UI
{
    /// <summary>
    /// The spl instruction data event args, as its users build and read it.
    /// </summary>
    public class SplInstructionDataEventArgs
    {
    }
}
