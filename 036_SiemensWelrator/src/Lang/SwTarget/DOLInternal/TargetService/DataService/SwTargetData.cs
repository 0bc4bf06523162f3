namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.DataService
{
    /// <summary>
    /// The sw target data, as its users build and read it.
    /// </summary>
    public class SwTargetData
    {
    }
}
