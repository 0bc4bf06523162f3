namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The operand areas as the openness interface names them.
    /// </summary>
    public enum AreaOpns
    {
        Undef,
        None,
        Counter,
        DB,
        DI,
        FB,
        FC,
        Input,
        Local,
        Memory,
        Output,
        Periphery,
        PeripheryInput,
        PeripheryOutput,
        Timer
    }
}
