/*
 * Pairs a read and a write global context element for one correction, with a read-only flag and
 * the associated global value.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface ICorrectionBlockEntry
    {
        IGlobalContextElement ReadElement { get; }
        IGlobalContextElement WriteElement { get; }

        bool IsReadOnly { get; }
        IEvtalinbleValue AssociatedGlobalValue { get; }
    }
}
