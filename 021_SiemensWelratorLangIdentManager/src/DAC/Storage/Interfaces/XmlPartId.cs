namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
    /// <summary>
    /// The xml part id values its users tell apart.
    /// </summary>
    public enum XmlPartId
    {
    }
}
