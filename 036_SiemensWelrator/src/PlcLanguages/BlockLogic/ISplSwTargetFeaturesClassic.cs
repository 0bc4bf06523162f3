namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The spl sw target features classic of the PLC languages (named by SplSwTargetFeaturesClassic).
    /// </summary>
    public interface ISplSwTargetFeaturesClassic
    {
    }
}
