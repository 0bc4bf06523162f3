/*
 * Read-only signature description: an identification type with string-keyed arguments, one call
 * code group, string-keyed data member code groups and a call cardinality recognition.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface ISystemElreViatemSignatureInfo
    {
        SystemElreViatemSignatureIdentificatorType IdentificationType { get; }
        IDictionary<string, string> IdentificationArguments { get; }

        SystemElreViatemSignatureCodeGroup CallGroup { get; }

        IDictionary<string, SystemElreViatemSignatureCodeGroup> DataMemberGroups { get; }

        SafetySystemSignatureCallCardinalityRecognition CallCardinalityRecognition { get; }
    }
}
