/*
 * Converts IFailsafeRtgData to and from FailsafeRtgDataSerializableV14. Writing casts the cycle
 * times to int, encodes the system acknowledgement info with IDbNumber -1 when there is none, and
 * adds the V14 SP1 runtime group data only when consistentUploadEnabled is true. Reading reverses
 * the casts, rebuilds the acknowledgement info under the same -1 rule and always applies the V14
 * SP1 values. When the stored dictionary or split list is null, reading keeps the business
 * object's own.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

internal class RtgDataConverter : DataConverterBase<IFailsafeRtgData, FailsafeRtgDataSerializableV14>
{
    private readonly Func<FailsafeRtgDataSerializableV14> m_SerializableCreator;

    public RtgDataConverter(Func<FailsafeRtgDataSerializableV14> serializableCreator,
        IOnlinePersistanceSerializer<FailsafeRtgDataSerializableV14> persistanceSerializer) : base(
        persistanceSerializer)
    {
        m_SerializableCreator = serializableCreator;
    }

    protected override FailsafeRtgDataSerializableV14 ConvertToSerializableObject(IFailsafeRtgData rtgData, bool consistentUploadEnabled)
    {
        if (rtgData == null) throw new ArgumentNullException(nameof(rtgData));

        var serializable = m_SerializableCreator();

        // In an unchecked context, these uint-to-int casts and the reverse casts in
        // OnConvertToBlObject keep the bit pattern. For example, 3000000000 is written as
        // -1294967296 and read back as 3000000000.
        serializable.MaxRtgCycleTime = (int) rtgData.MaxCycleTime;
        serializable.WarnRtgCycleTime = (int) rtgData.WarnCycleTime;
        serializable.HasSystemAckOp = rtgData.HasSystemAckOpInfo;
        
        var compatibleAckOpInfo = CreateAndWriteCompatibleAckOpInfoSerializable(rtgData);
        serializable.SystemAckOpInfo = compatibleAckOpInfo;

        WriteV14Sp1FeatureSpecificValues(serializable, rtgData, consistentUploadEnabled);

        return serializable;
    }

    /// <summary>
    /// AckId is always copied, so rtgData.SystemAckOpInfo must be non-null even when
    /// HasSystemAckOpInfo is false. IDbNumber is the real number when HasSystemAckOpInfo is true
    /// and -1 otherwise; for example, a source holding IDbNumber 5 with the flag false is written
    /// as -1.
    /// </summary>
    private static AckOpInfoSerializableV14 CreateAndWriteCompatibleAckOpInfoSerializable(IFailsafeRtgData rtgData)
    {
        var compatibleAckOpInfo = new AckOpInfoSerializableV14 { AckId = rtgData.SystemAckOpInfo.AckId };
        if (rtgData.HasSystemAckOpInfo)
        {
            compatibleAckOpInfo.IDbNumber = rtgData.SystemAckOpInfo.IDbNumber;
        }
        else
        {
            compatibleAckOpInfo.IDbNumber = -1;
        }

        return compatibleAckOpInfo;
    }

    protected override IFailsafeRtgData OnConvertToBlObject(FailsafeRtgDataSerializableV14 serializable)
    {
        if (serializable == null) throw new ArgumentNullException(nameof(serializable));

        IFailsafeRtgData rtgData = new FailsafeRtgData();

        rtgData.MaxCycleTime = (uint) serializable.MaxRtgCycleTime;
        rtgData.WarnCycleTime = (uint) serializable.WarnRtgCycleTime;
        rtgData.HasSystemAckOpInfo = serializable.HasSystemAckOp;

        CreateAndWriteCompatibleBlObject(serializable, rtgData);
        
        ReadV14Sp1FeatureSpecificValues(rtgData, serializable);
        return rtgData;
    }

    /// <summary>
    /// Always installs a fresh SafetyModeBlockInfo and copies AckId only if an info was stored.
    /// IDbNumber is taken from the stored info when HasSystemAckOp is true and set to -1 otherwise,
    /// matching the writer's encoding.
    /// </summary>
    private static void CreateAndWriteCompatibleBlObject(FailsafeRtgDataSerializableV14 serializable, IFailsafeRtgData rtgData)
    {
        rtgData.SystemAckOpInfo = new SafetyModeBlockInfo();
        if (serializable.SystemAckOpInfo != null)
        {
            rtgData.SystemAckOpInfo.AckId = serializable.SystemAckOpInfo.AckId;
        }

        if (serializable.HasSystemAckOp)
        {
            rtgData.SystemAckOpInfo.IDbNumber = serializable.SystemAckOpInfo.IDbNumber;
        }
        else
        {
            rtgData.SystemAckOpInfo.IDbNumber = -1;
        }
    }

    /// <summary>
    /// Copies cycle time, phase shift, priority, names, the split list and the frame DB map, all
    /// only when consistent upload is enabled. The map is copied into a new dictionary, whose Add
    /// throws ArgumentException on a repeated key.
    /// </summary>
    private void WriteV14Sp1FeatureSpecificValues(FailsafeRtgDataSerializableV14 serializable, IFailsafeRtgData rtgData, bool consistentUploadEnabled)
    {
        if (consistentUploadEnabled)
        {
            serializable.CycleTime = rtgData.CycleTime;
            serializable.PhaseShift = rtgData.PhaseShift;
            serializable.Priority = rtgData.Priority;

            serializable.RuntimeGroupFrameDbNumbers = new Dictionary<FailsafeBlockType, uint>();

            rtgData.RuntimeGroupFrameDbGuids.ForEach(
                t =>
                {
                    serializable.RuntimeGroupFrameDbNumbers.Add(t.Key, t.Value);
                });

            serializable.FobName = rtgData.FobName;
            serializable.MainSafetyName = rtgData.MainSafetyName;
            serializable.AssociatedSplitFobGuids = rtgData.AssociatedSplitFobGuids;
            serializable.RidOfAssociatedGlobalCorrectionBlock = rtgData.RidOfAssociatedGlobalCorrectionBlock;
            serializable.BlockNameOfPreProcessor = rtgData.BlockNameOfPreProcessor;
            serializable.BlockNameOfPostProcessor = rtgData.BlockNameOfPostProcessor;
            serializable.MainSafetyIDBName = rtgData.MainSafetyIdbName;
        }
    }
    /// <summary>
    /// Applied unconditionally. The two null checks keep FailsafeRtgData's existing
    /// RuntimeGroupFrameDbGuids and AssociatedSplitFobGuids when none were stored, while the
    /// remaining fields are always overwritten, even with null or zero.
    /// </summary>
    private void ReadV14Sp1FeatureSpecificValues(IFailsafeRtgData rtgData, FailsafeRtgDataSerializableV14 serializable)
    {
        rtgData.CycleTime = serializable.CycleTime;
        rtgData.PhaseShift = serializable.PhaseShift;
        rtgData.Priority = serializable.Priority;
        if (serializable.RuntimeGroupFrameDbNumbers != null)
        {
            rtgData.RuntimeGroupFrameDbGuids = serializable.RuntimeGroupFrameDbNumbers;
        }
        if (serializable.AssociatedSplitFobGuids != null)
        {
            rtgData.AssociatedSplitFobGuids = serializable.AssociatedSplitFobGuids;
        }
        
        rtgData.FobName = serializable.FobName;
        rtgData.MainSafetyName = serializable.MainSafetyName;
        rtgData.RidOfAssociatedGlobalCorrectionBlock = serializable.RidOfAssociatedGlobalCorrectionBlock;
        rtgData.BlockNameOfPreProcessor = serializable.BlockNameOfPreProcessor;
        rtgData.BlockNameOfPostProcessor = serializable.BlockNameOfPostProcessor;
        rtgData.MainSafetyIdbName = serializable.MainSafetyIDBName;
    }
}
