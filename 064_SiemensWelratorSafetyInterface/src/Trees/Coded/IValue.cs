/*
 * Base value contract: a constant flag and the qualifier identifiers that name the value.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
   internal interface IValue
    {
        bool IsConstant { get; }
        IEnumerable<IQualifierIdentifier> Qualifier { get; }
    }
}
