/*
 * A constant record extended with an instance ref id and an id path taken from a member id. The
 * constant values and operand layer are copied from an existing record.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempAlarmData : TempConstantData
    {
        public int InstanceRefID { get; set; }
        public uint[] IdPath { get; set; }

        internal TempAlarmData(MemberID blockParameterInfoIdPath, int instanceRefID, TempConstantData tempConstantData) : base(tempConstantData.InitInfoValue, tempConstantData.StringValue, tempConstantData.IsSymbolic, tempConstantData.FormatFlags, tempConstantData.TmpOperandData)
        {
            InstanceRefID = instanceRefID;
            // Only the uint path obtained by the explicit cast is kept; the member id itself is
            // not stored.
            IdPath = (uint[])blockParameterInfoIdPath;
        }
    }
}
