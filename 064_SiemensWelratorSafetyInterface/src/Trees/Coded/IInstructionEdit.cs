/*
 * Editable view of an instruction that redeclares Parent and Type with setters.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionEdit : IInstruction, IInstructionComposite, IInstructionVisit
    {
        new IInstructionCollection Parent
        {
            get;
            set;
        }

        new InstructionType Type { get; set; }
    }
}
