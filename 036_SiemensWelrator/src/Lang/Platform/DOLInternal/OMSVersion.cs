namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
    /// <summary>
    /// The omsversion, as its users build and read it.
    /// </summary>
    public class OMSVersion
    {
    }
}
