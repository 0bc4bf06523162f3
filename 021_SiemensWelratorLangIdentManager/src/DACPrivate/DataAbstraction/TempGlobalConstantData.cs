/*
 * A constant record that adds a reference to a core object. It copies the constant values and
 * operand layer from an existing constant record.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempGlobalConstantData : TempConstantData
    {
        internal ICoreObject TagRef { get; set; }
        internal TempGlobalConstantData TmpGlobalConstantData => this;

        /// <summary>
        /// The tag reference and the init info are held by reference, not cloned, so they are
        /// shared with whoever passed them in.
        /// </summary>
        internal TempGlobalConstantData(ICoreObject tagRef, TempConstantData tempConstantData) : base(tempConstantData.InitInfoValue, tempConstantData.StringValue, tempConstantData.IsSymbolic, tempConstantData.FormatFlags, tempConstantData.TmpOperandData)
        {
            TagRef = tagRef;
        }
    }
}
