namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness
{
    /// <summary>
    /// Marks a property adapter whose value the automation interface shows as a reference to an object: the
    /// full name of the class the referenced object is mapped to.
    /// </summary>
    public interface IOpennessReferenceAttributeSupport
    {
        string MappedClassFullName { get; }
    }
}
