namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Serializes the PLC content entities of type T (units, unit events, unit managers) to and from XML;
    /// the unit providers get it handed in.
    /// </summary>
    public interface IXmlSerializer<T>
    {
    }
}
