// Stands in for the host framework's Siemens.Automation.CommonServices.MessageCellParameters: the
// parameters of a message shown to the user.
namespace Siemens.Automation.CommonServices
{
    public class MessageCellParameters
    {
        public MessageCellParameters() : this(null, string.Empty, false) { }

        public MessageCellParameters(object owner, string text, bool showDetails, params object[] arguments)
        {
            Owner = owner;
            Text = text;
            ShowDetails = showDetails;
            Arguments = arguments;
        }

        public MessageCellParameters(ILocationNavigator locationNavigator, object[] arguments)
            : this(locationNavigator, string.Empty, false, arguments) { }

        /// <summary>The message's parameters, each given on its own (the navigator to the object it is about may be left out).</summary>
        public MessageCellParameters(object locationNavigator = null, params object[] parameters)
            : this(locationNavigator, string.Empty, false, parameters) { }

        public object Owner { get; }
        public string Text { get; }
        public bool ShowDetails { get; }
        public object[] Arguments { get; }

        /// <summary>The message's parameters.</summary>
        public object[] GetParameters() => Arguments ?? new object[0];
    }
}
