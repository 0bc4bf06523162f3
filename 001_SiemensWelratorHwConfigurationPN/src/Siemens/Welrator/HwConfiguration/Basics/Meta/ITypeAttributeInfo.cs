namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>An attribute of an object type (a value every object of the type shares).</summary>
    public interface ITypeAttributeInfo
    {
        string Name { get; }

        bool GetValueAsInt32(out int value);

        bool GetValueAsInt64(out long value);

        bool GetValueAsString(out string value);
    }
}
