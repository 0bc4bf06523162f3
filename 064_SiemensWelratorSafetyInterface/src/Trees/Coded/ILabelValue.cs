/*
 * Interface value for a label, carrying both a plain value and a label text, matching the two
 * names the factory's label builders take.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface ILabelValue : IInterfaceValue
    {
        string PlainValue { get; }

        string Label { get; }
    }
}
