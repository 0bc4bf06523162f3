namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro system named value type, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemNamedValueType
    {
    }
}
