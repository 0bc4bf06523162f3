/*
 * Online and offline F-base IDs with their CRCs; the record parser supplies only the online pair.
 */
using System;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FBaseIdParameterDataRecords
{
    public interface IFBaseIdParameterData
    {
        Int64 OnlineFBaseId { get; }
        Int64 OfflineFBaseId { get; }
        UInt32 OnlineFBaseIdCrc { get; }
        UInt32 OfflineFBaseIdCrc { get; }
    }
}
