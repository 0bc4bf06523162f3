/*
 * A constant record that adds an id path. It copies the constant values and operand layer of an
 * existing constant record.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempLocalConstantData : TempConstantData
    {
        internal uint[] IdPath { get; set; }

        internal TempLocalConstantData TmpLocalConstantData => this;

        internal TempLocalConstantData(uint[] idPath, TempConstantData tempConstantData) : base(tempConstantData.InitInfoValue, tempConstantData.StringValue, tempConstantData.IsSymbolic, tempConstantData.FormatFlags, tempConstantData.TmpOperandData)
        {
            // The array is stored as passed, so changing its elements through the caller's
            // reference also changes this record's path.
            IdPath = idPath;
        }
    }
}
