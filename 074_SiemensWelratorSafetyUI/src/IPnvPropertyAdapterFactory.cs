using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Factory class for pnv property adapters for the failsafe editor.
	/// They handle the infornation processing for the controls in the failsafe editor.
	/// </summary>
	public interface IPnvPropertyAdapterFactory
	{
		/// <summary>
		/// Creates the pnv safety name property adapter. 
		/// </summary>
		/// <returns>The pnv safety name property adapter.</returns>
		Automation.Basics.DataBinding.IPropertyAdapter CreatePnvSafetyNamePropertyAdapter();

		/// <summary>
		/// Creates the pnv safety icon property adapter. 
		/// </summary>
		/// <returns>The pnv safety icon property adapter.</returns>
		Automation.Basics.DataBinding.IPropertyAdapter CreatePnvSafetyIconPropertyAdapter();

		/// <summary>
		/// Creates the pnv safety extra icon property adapter. 
		/// </summary>
		/// <returns>The pnv safety extra icon property adapter.</returns>
		Automation.Basics.DataBinding.IPropertyAdapter CreatePnvSafetyExtraIconPropertyAdapter(ICoreObject coreObject);

		/// <summary>
		/// Creates the pnv status property adapter. 
		/// </summary>
		/// <returns>The pnv safety status icon property adapter.</returns>
		Automation.Basics.DataBinding.IPropertyAdapter CreatePnvSafetyStatusIconPropertyAdapter(IFCpu fCpu);

		/// <summary>
		/// Provides updates on the online state of a FCpu, which affect the visualization of a node in the online tree
		/// </summary>
		IOnlineStateChangedProvider OnlineStateChangedProvider { get; }
	}
}
