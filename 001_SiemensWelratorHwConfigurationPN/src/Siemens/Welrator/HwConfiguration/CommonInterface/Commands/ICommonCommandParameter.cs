namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System;
    using System.IO;
    using Siemens.Automation.Basics;

    /// <summary>
    /// What the common command factory hands to every command it creates: the working context the
    /// commands work in and the writer that records them as macro text.
    /// </summary>
    public interface ICommonCommandParameter
    {
        IWorkingContext WorkingContext { get; }

        StreamWriter StreamWriter { get; }

        /// <summary>
        /// True the first time a macro support of the given type asks, so the variable declaration
        /// of a command is written once per macro.
        /// </summary>
        bool IsInitMacroNecessary(Type macroSupportType);
    }
}
