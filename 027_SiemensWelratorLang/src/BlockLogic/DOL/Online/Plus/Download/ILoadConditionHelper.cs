namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The load condition helper, as its users call it.
    /// </summary>
    public interface ILoadConditionHelper
    {
    }
}
