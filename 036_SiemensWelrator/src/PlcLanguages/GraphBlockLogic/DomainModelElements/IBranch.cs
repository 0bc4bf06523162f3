/*
 * A connectable branch node with a number, begin/end kind and cardinality.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IBranch : IConnectable
    {
        int Number { get; }

        BranchType Type { get; }

        int Cardinality { get; }
    }
}
