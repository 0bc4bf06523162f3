using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Crossreference
{
	/// <exclude />
	[PublicUse]
	public interface IXRefLocationNavigator
	{
		/// <summary>
		/// Gets the location navigator from a crossref location
		/// </summary>
		///
		/// <param name="sourceBlockBl">source block</param>
		/// <param name="netid">net id</param>
		/// <param name="uid">unique id inside block</param>
		/// <returns>Navigator object or null</returns>
		ILocationNavigator GetLocationNavigator(IBlock sourceBlockBl, int netid, int uid);
	}
}
