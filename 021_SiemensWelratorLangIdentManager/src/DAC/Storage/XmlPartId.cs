namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    /// <summary>
    /// The number of an XML part of an ident container; the undo record of part changes writes it as
    /// that number and reads it back.
    /// </summary>
    public enum XmlPartId
    {
    }
}
