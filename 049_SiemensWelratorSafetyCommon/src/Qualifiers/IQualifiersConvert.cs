/*
 * Contract converting a sequence of qualifier identifiers into one string.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Common.Qualifiers
{
    internal interface IQualifiersConvert
    {
        string Convert(IEnumerable<IQualifierIdentifier> qualifiers);
    }
}
