namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.NFL
{
    /// <summary>
    /// How a statement acts on the first-check (NFL) bit.
    /// </summary>
    public enum NFLState
    {
        No_Influence,
        Write_0,
        Write_1
    }
}
