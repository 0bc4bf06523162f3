namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The attribute access handed to attribute callbacks: the object the attribute belongs to.</summary>
    public interface IInternalAttributeAccess
    {
        IConfigObject ConfigObject { get; }

        IAttributeAccess AttributeAccess { get; }
    }
}
