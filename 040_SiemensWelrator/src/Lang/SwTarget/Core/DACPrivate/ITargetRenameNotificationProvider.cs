/*
 * Registers rename handlers; the cookie from Subscribe is what UnSubscribe takes.
 */
namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
    internal interface ITargetRenameNotificationProvider
	{
        int Subscribe(ITargetRenameHandler handler);
		void UnSubscribe(int cookie);
	}
}
