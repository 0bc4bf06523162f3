#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces.TreeIterator
{
    public interface ISivarcInfo : IBrivobexPragmaNodeInfo
    {
        SiVArcNodeType NodeType
        {
            get;
        }
    }
}
