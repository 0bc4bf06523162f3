/*
 * Declares how a view triggers actions and grid actions by id string, including begin and end
 * update calls. Actions can also be delayed through a GridActionHandlerInvokeMethod and an
 * ITimerFactory, and TimerEventInvokeAction takes a single-shot timer.
 */
using Siemens.Welrator.Lang.VatService.Helpers.Timer;
namespace Siemens.Welrator.PlcLanguages.VatService.Views
{	
	internal interface IGridActionHandler
	{
		void InvokeAction(string sActionId);
		void InvokeGridAction(string sGridActionId);
		void InvokeGridActionBeginUpdate();
		void InvokeGridActionEndUpdate();
		void DelayInvokeAction(string sGridActionId,GridActionHandlerInvokeMethod method,ITimerFactory timerFactory);
		void TimerEventInvokeAction(ISynchronizedSingleshotTimer synchronizedSingleshotTimer);
	}
	
	/// <summary>
	/// Matches the void(string) shape of InvokeAction and InvokeGridAction, so either can be passed
	/// as the method to DelayInvokeAction.
	/// </summary>
	internal delegate void GridActionHandlerInvokeMethod(string actionToInvoke);
}
