namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// A named property of an entity of the PLC content, whatever the type of its value.
    /// </summary>
    public interface IPlcEntityProperty
    {
        string Name { get; }

        object Value { get; }
    }
}
