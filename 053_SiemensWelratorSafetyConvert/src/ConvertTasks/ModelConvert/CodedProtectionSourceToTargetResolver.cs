/*
 * Finds the target object for a coded protection information object by one of two routes. On the
 * old model it walks relations from the protection object to its code or data block, and from that
 * block on to its block info. On the new model it asks ModelUtilities for the block info directly.
 * Both methods return true only when a target was found and leave targetObject null otherwise.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    class CodedProtectionSourceToTargetResolver : SourceToTargetResolverBase
    {
        public override bool HasNewModelResolver
        {
            get { return true; }
        }

        readonly IEnumerable<RelationId> m_BlockRelationIds = new List<RelationId>()
        {
            FailsafeCodedProtectionInformation.CodeBlockData,
            FailsafeCodedProtectionInformation.DataBlockData,
        };

        readonly IEnumerable<RelationId> m_FBlockInfoRelationIds = new List<RelationId>()
        {
            FBlockInfo.DataBlock,
            FBlockInfo.CodeBlock
        };

        public override bool TryResolveTargetObjectOnOldModel(ICoreObject sourceObject, out ICoreObject targetObject)
        {
            targetObject = null;
            var codedProtectionAttribute = sourceObject.GetAttributeSet<IFailsafeCodedProtectionInformation>();
            var blockObject = GetLinkedObject(sourceObject, m_BlockRelationIds);
            // Only protection information that belongs to a PLC instance block is resolved on the
            // old model; for any other belonging the result is false, even when a block was found.
            if (codedProtectionAttribute.Belonging == CodedProtectionInformationBelonging.PlcInstanceBlock)
            {
                targetObject = GetLinkedObject(blockObject, m_FBlockInfoRelationIds);
            }
            return targetObject != null;
        }

        public override bool TryResolveTargetObjectOnNewModel(ICoreObject sourceObject, out ICoreObject targetObject)
        {
            targetObject = ModelUtilities.GetBlockInfo(sourceObject);
            return (targetObject != null);
        }
    }
}
