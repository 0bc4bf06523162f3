/*
 * A failsafe object that checks whether an online backup, reached through its provider, contains a
 * failsafe program.
 */
using Siemens.Welrator.Safety.Interface.FOM;

using Siemens.Automation.DomainServices.OnlineBackupProvider;

namespace Siemens.Welrator.Safety.Tia.FOM
{
	public interface IOnlineBackup : IFObject
	{
		bool BackupContainsFailsafeProgram(IOnlineBackupProvider onlineBackupProvider);
	}
}
