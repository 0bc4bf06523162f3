/*
 * Carries the signature description of a safety system block: its identification type and
 * identification arguments, a call group, named data member code groups, and a call cardinality
 * recognition setting.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class SystemElreViatemSignatureInfo : ISystemElreViatemSignatureInfo
    {
        #region CTOR
        public SystemElreViatemSignatureInfo()
        {
            // Both dictionaries are created here and their properties have no setter, so callers
            // fill them in place and never see them as null.
            DataMemberGroups = new Dictionary<string, SystemElreViatemSignatureCodeGroup>();
            IdentificationArguments = new Dictionary<string, string>();
        }
        #endregion
        #region ISystemElreViatemSignatureInfo Members

        public SystemElreViatemSignatureIdentificatorType IdentificationType { get; set; }

        public IDictionary<string, string> IdentificationArguments { get; }
        public SystemElreViatemSignatureCodeGroup CallGroup { get; set; }

        public IDictionary<string, SystemElreViatemSignatureCodeGroup> DataMemberGroups { get; }

        public SafetySystemSignatureCallCardinalityRecognition CallCardinalityRecognition { get; set; }
        #endregion
    }
}
