namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The capabilities of a PLUS tis device, set attribute by attribute.
    /// </summary>
    public interface ITisPlusCapabilities
    {
        void SetAttribute(PlusCapsAttribute attribute, object value);
    }
}
