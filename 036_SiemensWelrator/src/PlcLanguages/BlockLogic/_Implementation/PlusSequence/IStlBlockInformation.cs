namespace Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence
{
    /// <summary>
    /// The stl block information of the PLC languages (named by PlusSequence, PlusSequence.2, StlBlockInformation).
    /// </summary>
    public interface IStlBlockInformation
    {
    }
}
