namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.DataService
{
    /// <summary>
    /// The sw target data change handler, as its users call it.
    /// </summary>
    public interface ISwTargetDataChangeHandler
    {
    }
}
