namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// The end element of the PLC languages: a connection can end on it.
    /// </summary>
    public interface IEndElement : IConnectable
    {
    }
}
