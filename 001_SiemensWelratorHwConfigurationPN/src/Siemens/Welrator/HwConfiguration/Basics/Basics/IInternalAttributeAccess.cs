namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The attribute access handed to attribute callbacks: the object the attribute belongs to (the object itself).</summary>
    public interface IInternalAttributeAccess : IConfigObject
    {
        IConfigObject ConfigObject { get; }

        IAttributeAccess AttributeAccess { get; }
    }
}
