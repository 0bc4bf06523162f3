/*
 * Declares members that initialize from named parameters, report a control state, a block number
 * and a renumbering flag, and remove.
 */
using System.Windows.Forms;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
	internal interface ITypeDetailsTO
	{
		void Initialize(NameObjectCollection parameters);
		bool GetControlState();
		int GetCurrentBlockNumber();
		bool GetAutomaticRenumbering();
		void Remove();
	}
}
