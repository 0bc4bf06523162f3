// Stands in for the host framework's Siemens.Automation.XRef.Data class ReferenceInfo: how a cross-reference
// source refers to an object - the kind of usage, the relation and a detail code.
namespace Siemens.Automation.XRef.Data
{
    public class ReferenceInfo
    {
        public ReferenceInfo(UsageKind usage, XRefRelationType relation, int detailInfo)
        {
            Usage = usage;
            Relation = relation;
            DetailInfo = detailInfo;
        }

        public UsageKind Usage { get; }

        public XRefRelationType Relation { get; }

        public int DetailInfo { get; }
    }
}
