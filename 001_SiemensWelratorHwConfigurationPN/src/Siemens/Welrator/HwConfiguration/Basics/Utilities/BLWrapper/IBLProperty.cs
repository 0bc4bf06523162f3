using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>A named property of a business logic service, of any type; a caller may dispose it when done with it.</summary>
    public interface IBLProperty : System.IDisposable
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

    /// <summary>A BL property with a check: the result of checking a value before it is taken.</summary>
    public interface IBLProperty<T, V> : IBLProperty<T>
    {
        /// <summary>Checks the value; the check's first (default) result means it is valid.</summary>
        V Validate(T value);
    }
}
