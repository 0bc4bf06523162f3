using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Database
{
	/// <summary>
	/// Backs up the project database to a file, restores it from one and saves it.
	/// </summary>
	public interface IDatabaseBackupAndRestoreService
	{
		void BackupDatabase(string backupFile, IContext projectContext);

		/// <summary>Restores the database of the given name from the file (made with the given versions).</summary>
		void RestoreDatabase(string backupFile, string databaseName, string dotNetVersion, string transferVersion, IContext context);

		void SaveDatabase(IContext projectContext);
	}
}
