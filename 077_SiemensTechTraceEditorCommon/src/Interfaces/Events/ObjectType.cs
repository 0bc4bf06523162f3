namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>The kind of project object a link of an event leads to.</summary>
    public enum ObjectType
    {
        None,
        DataType,
        Function,
        GlobalVariable
    }
}
