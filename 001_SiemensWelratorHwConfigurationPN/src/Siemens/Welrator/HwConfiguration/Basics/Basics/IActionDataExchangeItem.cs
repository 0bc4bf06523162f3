using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// One object of an exchange: the object that goes (<see cref="Source"/>), the one that comes
    /// (<see cref="Target"/>), and the temporary object of the new type that the exchange builds first.
    /// </summary>
    public interface IActionDataExchangeItem : IActionDataItem
    {
        IConfigBase Source { get; }

        IConfigBase TemporaryObject { get; }

        /// <summary>The type the object is exchanged to.</summary>
        IConfigObjectTypeInfo ConfigObjectType { get; }

        NameObjectCollection CustomArguments { get; }

        event TemporaryObjectCreatedEventHandler TemporaryObjectCreated;

        /// <summary>The attribute's value moves over to the new object.</summary>
        void KeepAttribute(string attribute);

        void KeepAllAttributes();
    }
}
