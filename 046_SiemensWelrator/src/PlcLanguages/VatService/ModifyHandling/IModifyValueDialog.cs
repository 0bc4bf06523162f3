/*
 * Modify-value dialog with StartPosition and ShowDialog shaped like a Windows Forms form. It takes
 * an operand and a predefined value string, and it yields an IConstant that ReleaseConstant lets
 * go.
 */
using System.Windows.Forms;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.VatService.Helpers.Printer;

namespace Siemens.Welrator.PlcLanguages.VatService.ModifyHandling
{
	internal interface IModifyValueDialog
	{
		FormStartPosition StartPosition { get; set; }
        IConstant ModifyConstant { get; }

        void SetOperand(IOperand operand, IDebugDataAddress debugDataAddress);

		void SetPredefinedModifyValue(string predefinedValue);

		DialogResult ShowDialog();

		void ReleaseConstant();
	}
}
