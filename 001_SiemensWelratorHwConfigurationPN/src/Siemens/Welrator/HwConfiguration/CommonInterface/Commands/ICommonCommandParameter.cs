namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System;
    using System.IO;

    /// <summary>
    /// What the common command factory hands to every command it creates: the writer that records
    /// the commands as macro text.
    /// </summary>
    public interface ICommonCommandParameter
    {
        StreamWriter StreamWriter { get; }

        /// <summary>
        /// True the first time a macro support of the given type asks, so the variable declaration
        /// of a command is written once per macro.
        /// </summary>
        bool IsInitMacroNecessary(Type macroSupportType);
    }
}
