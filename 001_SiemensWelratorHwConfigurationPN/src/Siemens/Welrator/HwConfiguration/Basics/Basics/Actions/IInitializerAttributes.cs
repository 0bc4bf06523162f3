namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The attribute values an object is created with on load or replace (the "Initializer" argument of its create
    /// action), by name; each is applied by one consumer, which marks it handled.
    /// </summary>
    public interface IInitializerAttributes
    {
        bool TryGetAttributeData(string name, out InitializerAttributeData attributeData);

        void SetHandled(string name);
    }
}
