namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// Creates the custom facades of supervision objects; a property adapter hands it on as a service.
    /// </summary>
    public interface ICustomFacadeFactory
    {
    }
}
