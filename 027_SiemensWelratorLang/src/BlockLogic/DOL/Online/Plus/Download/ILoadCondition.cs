namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The load condition, as its users call it.
    /// </summary>
    public interface ILoadCondition
    {
    }
}
