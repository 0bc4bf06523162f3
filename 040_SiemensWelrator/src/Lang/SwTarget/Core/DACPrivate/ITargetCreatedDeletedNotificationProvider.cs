/*
 * Registers handlers for created and deleted targets; the cookie from Subscribe is what
 * UnSubscribe takes.
 */
namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
	internal interface ITargetCreatedDeletedNotificationProvider
	{
        int Subscribe(ITargetCreatedDeletedHandler handler);
		void UnSubscribe(int cookie);
    }
}
