namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The actions of a configuration object: named methods that its ACFs register and others call, and the
    /// events raised when the object takes part in an action (create, copy, move, exchange, edit, delete). They are the object's own.
    /// </summary>
    public interface IBaseActions : IConfigObject
    {
        event ActionInitEventHandler CreateInit;

        event ActionInitEventHandler CopyInit;

        event ActionInitEventHandler MoveInit;

        event ActionInitEventHandler ExchangeInit;

        event ActionInitEventHandler DeleteInit;

        event ActionInitEventHandler FinalizeInit;

        /// <summary>Registers the one handler of the named method.</summary>
        void RegisterMethod(string name, MethodCallback method);

        void UnregisterMethod(string name, MethodCallback method);

        /// <summary>Takes back the method registered under the name, whichever it is.</summary>
        void UnregisterMethod(string name);

        /// <summary>Registers one of several handlers of the named method; they are called by ascending priority.</summary>
        void RegisterMulticastMethod(string name, int priority, MethodCallback method);

        void UnregisterMulticastMethod(string name, int priority, MethodCallback method);

        /// <summary>Calls the method named in <paramref name="methodData"/>; false when the object has no handler for it.</summary>
        bool CallMethod(IMethodData methodData);

        void RegisterForEditAction(string[] editModes, ActionInitEventHandler handler);

        /// <summary>Has the handler called when the object is printed in one of the modes.</summary>
        void RegisterForPrintAction(string[] printModes, ActionInitEventHandler handler);

        void UnregisterForPrintAction(string[] printModes, ActionInitEventHandler handler);

        /// <summary>The names of the methods registered at the object.</summary>
        System.Collections.Generic.IEnumerable<string> GetMethods();

        void UnregisterForEditAction(string[] editModes, ActionInitEventHandler handler);
    }
}
