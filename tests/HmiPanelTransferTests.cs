/*
 * Checks the panel jobs (information, login, transfer, settings, backup and restore, and the
 * transfer dialog) through Host.Run, which gives back each job's output as text. Without --panel a
 * job talks to the panel the start runs. With --panel it talks to a private HmiPanel made here
 * with its own password and capacity, started and disposed within a using block. File makes the
 * project and backup files the jobs send.
 */
using System;
using System.IO;
using Start;
using Devices;
using Xunit;

namespace Tests
{
    // The transfer client is one for the process (its login), so the classes that talk to a stand-in panel run one after another.
    [Collection("Stand-in panel")]
    public class HmiPanelTransferTests
    {
        // The password of the stand-in panel the start runs.
        const string Password = "panel";

        static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Holds the given number of zero bytes, e.g. 100000 for a transfer, or 2000 against a
        /// panel of capacity 1000.
        /// </summary>
        static string File(int bytes)
        {
            string path = Path.GetTempFileName();
            System.IO.File.WriteAllBytes(path, new byte[bytes]);
            return path;
        }

        [Fact]
        public void InfoJobReadsTheDeviceInformation()
        {
            string result = Host.Run("panel-info", Password);

            Assert.Contains("port: Online", result);
            Assert.Contains("Device Name: HMI panel (stand-in)", result);
        }

        [Fact]
        public void LoginJobAsksAgainAfterAWrongPasswordAndCancelsOnceThePasswordsAreUsedUp()
        {
            // The login job takes its passwords in order. After the wrong one it asks again with
            // the next, and with no password left it cancels.
            Assert.EndsWith($"after LOGIN_ERROR wrong user or password{NL}logged in", Host.Run("panel-login", "wrong", Password));
            Assert.EndsWith($"after LOGIN_ERROR wrong user or password{NL}not logged in", Host.Run("panel-login", "wrong"));
        }

        [Fact]
        public void TransferJobFollowsTheInstallationToItsEnd()
        {
            string result = Host.Run("panel-transfer", Password, File(100000));

            Assert.Contains("INSTALLING_PROJECT", result);
            Assert.EndsWith($"DOWNLOAD_PROJECT_SUCCESSFUL 100%{NL}finished: DOWNLOAD_PROJECT_SUCCESSFUL{NL}transferred", result);
        }

        [Fact]
        public void ProjectTooLargeForThePanelIsReportedAndFails()
        {
            // Capacity 1000 against a 2000-byte project makes the panel refuse the upload,
            // reported as REQUESTENTITYTOOLARGE and a failed download.
            using (HmiPanel panel = new HmiPanel(Password, capacity: 1000).Start())
            {
                string result = Host.Run("panel-transfer", "--panel", "http://" + panel.Address, Password, File(2000));

                Assert.Contains("REQUESTENTITYTOOLARGE", result);
                Assert.EndsWith($"finished: DOWNLOAD_PROJECT_FAILED{NL}not transferred", result);
            }
        }

        [Fact]
        public void BackupOfOnePanelRestoresItsSettingOnAnother()
        {
            string backup = Path.GetTempFileName();
            using (HmiPanel panel = new HmiPanel(Password).Start())
            {
                string address = "http://" + panel.Address;
                // A setting is given as NAME=VALUE. true is saved, while maybe is not and leaves
                // the value at True.
                Assert.Contains($"saved{NL}NetworkDiscovery=True", Host.Run("panel-setting", "--panel", address, Password, "NetworkDiscovery=true"));
                Assert.Contains($"not saved{NL}NetworkDiscovery=True", Host.Run("panel-setting", "--panel", address, Password, "NetworkDiscovery=maybe"));
                // The backup logs in first, as the uploads do: a wrong password starts none.
                Assert.EndsWith($"finished: BACKUP_FAILED{NL}not backed up", Host.Run("panel-backup", "wrong", "settingbackup", backup));
                Assert.Contains("finished: BACKUP_END", Host.Run("panel-backup", "--panel", address, Password, "settingbackup", backup));
            }

            // The restore goes to the start's panel, not the private one, so NetworkDiscovery=True
            // after it shows that the backup carried the setting over.
            string result = Host.Run("panel-restore", Password, backup, "settingbackup");

            Assert.Contains($"finished: RESTORED_SUCCESSFULLY{NL}restored{NL}NetworkDiscovery=True", result);
        }

        [Fact]
        public void RestoreOfAFileThatIsNoBackupFails()
        {
            // 100 zero bytes are no backup, so the restore fails and the start's panel shows
            // NetworkDiscovery=False.
            string result = Host.Run("panel-restore", Password, File(100), "fullbackup");

            Assert.Contains($"finished: RESTORE_FAILED{NL}not restored{NL}NetworkDiscovery=False", result);
        }

        [Fact]
        public void TransferDialogJobCompilesAndTransfersTheProjectThroughThePasswordDialogAndRefusesAnEmptyPasswordAndAnAddressThatIsNoHost()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                System.IO.File.WriteAllText(Path.Combine(folder, "Screen_1.xml"), "<Screen />");

                // Three runs: the right password, an empty one, and the right one with a third
                // argument, no panel, as the device address.
                string result = Host.Run("hmi-transfer-dialog", Password, folder);
                string empty = Host.Run("hmi-transfer-dialog", "", folder);
                string address = Host.Run("hmi-transfer-dialog", Password, folder, "no panel");

                Assert.Contains("output: Info: compile: 1 files compiled into", result);
                // '*****' is the five characters of panel, masked in the box.
                Assert.Contains("password dialog 'Password' shown: '', Label lblError, YCSBox txtInput, Label lblMessage; typed '*****', OK", result);
                Assert.Contains("progress: DOWNLOAD_PROJECT_SUCCESSFUL 100", result);
                Assert.Contains($"the transfer has ended{NL}device: ETHERNET 127.", result);
                Assert.Contains("last download now", result);
                // The dialog refuses an empty password and stays open. Cancel then ends it without
                // a transfer, reported as TransferNotNeeded.
                Assert.Contains($"typed '', OK{NL}  refused by the dialog (it stays open); Cancel", empty);
                Assert.Contains($"the transfer has ended{NL}device: ETHERNET 127.", empty);
                Assert.EndsWith("output: Info: TransferNotNeeded", empty);
                // An address that is no host stops the job before any progress dialog, with
                // InvalidTransferSettingsForDevices.
                Assert.DoesNotContain("progress dialog", address);
                Assert.EndsWith($"last download none{NL}output: Info: InvalidTransferSettingsForDevices", address);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
