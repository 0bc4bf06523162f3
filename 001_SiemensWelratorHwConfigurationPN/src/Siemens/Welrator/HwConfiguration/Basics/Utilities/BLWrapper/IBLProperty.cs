using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>A named property of a business logic service, of any type.</summary>
    public interface IBLProperty
    {
        string Name { get; }
    }

    /// <summary>A named property of a business logic service; its value is read through the service's getter.</summary>
    public interface IBLProperty<T> : IBLProperty
    {
        T PropertyValue { get; set; }

        event BLPropertyChangedEventHandler<T> PropertyChanged;

        /// <summary>Reads the value; the outcome goes to <paramref name="accessCode"/>.</summary>
        T GetProperty(AttributeAccessCode accessCode);
    }
}
