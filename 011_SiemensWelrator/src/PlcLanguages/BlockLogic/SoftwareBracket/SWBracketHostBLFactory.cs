using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Toolbox;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.SoftwareBracket
{
	/// <summary>
	/// This class is used for instantiation of <see cref="SWBracketHostBL"/> from core objects.
	/// </summary>
	internal sealed class SWBracketHostBLFactory : BusinessLogicDlc
	{
		/// <summary>
		/// Each core object gets its own business logic instance bound to the given service cookie.
		/// </summary>
		protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
		{
			return new SWBracketHostBL(coreObject, serviceCookie);
		}
	}
}
