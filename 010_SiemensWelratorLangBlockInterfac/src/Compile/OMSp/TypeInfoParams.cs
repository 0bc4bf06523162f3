/*
 * Mutable set of values from which TypeInfoContainer.CreateTypeInfoObject builds one type-info
 * object; isDummy is set by TypeInfoMember for external or invalid types.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    using System;
    using Automation.OMSPlus.Managed;

    internal sealed class TypeInfoParams
    {
        public Rid Rid;
        public string Name;
        public UInt64 StructureSignature;
        public DateTime IdentificationTime;
        public UInt32 TComSize;
        public BlobSizes BlobSizes;
        public Boolean IsCompareRelevant;
        public Boolean isDummy;

        public TypeInfoParams()
        {
        }

        /// <summary>
        /// Copies name, signature and identification time from the target; Rid, sizes and flags
        /// stay default until assigned.
        /// </summary>
        public TypeInfoParams(TargetInfo targetInfo)
        {
            Name = targetInfo.Name;
            StructureSignature = targetInfo.StructureSignature;
            IdentificationTime = targetInfo.IdentificationTime;
        }
    }
}
