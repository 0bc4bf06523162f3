using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Specifies whether a user variable has been accessed in a specific way.
    /// </summary>
    [Flags]
    internal enum UserVariableAccessKind
    {
        /// <summary>
        /// Flag values so that one access can record both kinds; each value takes its own bit, so
        /// combining them with a bitwise OR never loses information.
        /// </summary>
        Read = 0x01,
        /// <summary>
        /// Kept apart from Read so that a variable that is both read and written carries both bits,
        /// rather than one kind replacing the other.
        /// </summary>
        Write = 0x02,
        /// <summary>
        /// Equal to 0x03; to test for one kind, check with HasFlag or a mask, because a ReadWrite
        /// access also counts as a Read and as a Write.
        /// </summary>
        ReadWrite = Read | Write,
    }

    /// <summary>
    /// Specifies the accesses to variables made in a block.
    /// </summary>
    internal interface IUserVariableState
    {
        /// <summary>
        /// A list of all variables that have been used in this block.
        /// </summary>
        IEnumerable<IInterfaceValue> LocallyUsedVariables { get; }

        /// <summary>
        /// A list of all variables that have been read in this block.
        /// </summary>
        IEnumerable<IInterfaceValue> LocallyReadVariables { get; }

        /// <summary>
        /// A list of all variables that have been read for the first time in this block.
        /// </summary>
        IEnumerable<IInterfaceValue> LocallyFirstReadVariables { get; }

        /// <summary>
        /// A list of all variables that have been only marked as used in a forward jump in this block.
        /// </summary>
        IEnumerable<IInterfaceValue> LocallyOnlyMarkedAsUsedInFwJump { get; }

        /// <summary>
        /// Determines whether an interface variable has been read for the first time in this block.
        /// </summary>
        /// <param name="interfaceValue">The variable to check.</param>
        bool IsFirstRead(IInterfaceValue interfaceValue);

        /// <summary>
        /// Determines whether an interface variable has been used in this block.
        /// </summary>
        /// <param name="interfaceValue">The variable to check.</param>
        bool IsUsed(IInterfaceValue interfaceValue);

        /// <summary>
        /// Determines whether an interface variable has been only read in this block.
        /// </summary>
        /// <param name="interfaceValue">The variable to check.</param>
        bool IsOnlyRead(IInterfaceValue interfaceValue);

        /// <summary>
        /// Adds a variable to the registry.
        /// </summary>
        /// <param name="interfaceValue">The variable that has been accessed.</param>
        /// <param name="userVariableAccessKind">
        /// Specifies how the variable has been accesses (Read, Write, ReadWrite).
        /// </param>
        void AddVariableAccess(IInterfaceValue interfaceValue, UserVariableAccessKind userVariableAccessKind);

        /// <summary>
        /// Marks a value as used in a forward jump.
        /// </summary>
        /// <param name="interfaceValue">The interface variable to mark.</param>
        void MarkAsUsedInFwJump(IInterfaceValue interfaceValue);
    }
}
