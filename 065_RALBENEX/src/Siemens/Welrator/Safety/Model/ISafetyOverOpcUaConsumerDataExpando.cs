namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of a safety OPC UA consumer's data: its attributes are observed by
    /// "&lt;this set's full name&gt;.&lt;property&gt;" (067's client property adapters).
    /// </summary>
    public interface ISafetyOverOpcUaConsumerDataExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
