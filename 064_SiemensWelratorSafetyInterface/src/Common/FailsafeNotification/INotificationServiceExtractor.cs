/*
 * Declares a single lookup that obtains the INotificationService belonging to an ICoreObject.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification
{
	public interface INotificationServiceExtractor
	{
		INotificationService GetNotificationService(ICoreObject coreObject);
	}
}
