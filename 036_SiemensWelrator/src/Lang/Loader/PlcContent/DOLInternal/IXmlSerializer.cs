namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Serializes the PLC content entities of type T (units, unit events, unit managers) to and from XML;
    /// the unit providers get it handed in.
    /// </summary>
    public interface IXmlSerializer<T>
    {
        /// <summary>The XML text of the value; null for a null value.</summary>
        string Serialize(T value);

        /// <summary>The value read from XML text; the default of T for null or empty text.</summary>
        T Deserialize(string xml);
    }
}
