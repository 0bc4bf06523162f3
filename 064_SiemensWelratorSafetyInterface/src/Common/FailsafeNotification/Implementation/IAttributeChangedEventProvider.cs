/*
 * Declares a callback that receives ChangeOccuredEventArgs together with the sender that raised
 * them.
 */
namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification.Implementation
{
	public interface IAttributeChangedEventProvider
	{
		void OnChangeOccuredEventArgs(object sender, ChangeOccuredEventArgs e);
	}
}
