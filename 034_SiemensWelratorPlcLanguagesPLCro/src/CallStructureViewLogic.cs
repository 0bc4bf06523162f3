/*
 * Satisfies the domain-logic and view-logic interfaces with members that do nothing or return
 * fixed values: there is no working context, attach always succeeds, clone yields null and
 * unloading is always allowed. The payload and view passed in are dropped, so the class keeps no
 * state and its calls may come in any order.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices.XrefManagement;
    using Siemens.Automation.DomainServices.Navigation;
	using Siemens.Welrator.Lang;
using Siemens.Automation.ObjectFrame.DomainServices;
	using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.STLEditor;
using Siemens.Automation.FrameApplication;



	/// <summary>
		/// Domainlogic for a CallStructure TreeView.
		 /// </summary>
		 /// <seealso cref="CallStructureView"></seealso>
		public class CallStructureViewLogic : IDlc, IViewDomainLogic
		{

		#region IWorkingContextInterface
		    public IWorkingContext WorkingContext
		     {
				// Null even after Attach, because the context passed there is not stored.
				get { return null; } 
			}
		#endregion // IWorkingContextInterface

		#region  IDlc  Interface
			public void PostAttach()
			{
			}

			/// <param name="workingContext"></param>
			/// <returns></returns>
			public bool Attach(IWorkingContext workingContext)
			{
						
				return true;
			}
		 
			/// <param name="workingContext"></param>
			/// <returns></returns>
			public IDlc Clone(IWorkingContext workingContext)
			{
				// Yields null instead of a new instance for the given context.
				return null;
			}
		 
			public void PreDetach()
			{
			}
		 
			public PreDetachResults CanUnload
			{
				get { return PreDetachResults.PreDetachOk; }
			}
		 
			public void Detach()
			{
			}
		 
			public string ClassName
			{
				// Uses the runtime type, so a subclass would report its own full name.
				get { return GetType().FullName; }
			}
		#endregion  Dlc  Interface

		#region IViewDomainLogic Interface
			/// <param name="payload"></param>
			public void SetPayload(object payload)
			{
			}
		 
			/// <param name="view"></param>
			public void SetView(IView view)
			{
			}
#endregion  IViewDomainLogic  Interface

		}
}
