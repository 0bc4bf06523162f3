namespace Siemens.Welrator.OpcUa.Model
{
    /// <summary>
    /// The expando attribute set of an OPC UA client or server interface: named values such as the Guid and name of
    /// the data block an interface is associated with.
    /// </summary>
    public interface IOpcUaExpandoData : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
