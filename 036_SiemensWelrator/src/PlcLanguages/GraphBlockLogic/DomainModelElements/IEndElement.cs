namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// The end element of the PLC languages.
    /// </summary>
    public interface IEndElement
    {
    }
}
