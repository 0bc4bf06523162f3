// Stand-in for the host program: its runtime compiler (ES2RT), which compiles a device's configuration into the
// runtime data the transfer sends to the panel. The project's configuration is not in this tree: the project's
// folder stands for it, and compiling copies its files into a new target folder (TargetPathName), telling the
// progress file by file and the end (with its result) on the thread of the frame's main window, as the compiler's
// events come. A project folder that is missing or holds no file fails the compile, with the reason in the
// compiler's output.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.ES2RT
{
    public class Es2rtService : IEs2rtService
    {
        /// <summary>The output category of the compiler's messages.</summary>
        static readonly int Category = ErrorService.RegisterCategory("Compile");

        readonly string projectFolder;
        CancellationTokenSource running;

        /// <summary>A compiler of the project whose configuration the folder stands for.</summary>
        public Es2rtService(string projectFolder)
        {
            this.projectFolder = projectFolder;
        }

        public event Es2rtStatusEventHandler Es2rtServiceStatus;

        public event Es2rtSaveFinishedEventHandler Es2rtSaveFinished;

        public event Es2rtServiceEventHandler Es2rtServiceComplete;

        public string TargetPathName { get; private set; } = string.Empty;

        public void FinalizeTargetDevice(bool rebuild, Guid[] deviceIds)
        {
            Form caller = (UtahApplication.SnapinContext?.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame)?.MainFrame;
            var cancel = running = new CancellationTokenSource();
            Task.Run(() =>
            {
                bool done = Compile(caller, cancel.Token);
                Post(caller, () =>
                {
                    Es2rtSaveFinished?.Invoke(done);
                    Es2rtServiceComplete?.Invoke(this, new Es2rtServiceEventArgs(done));
                });
            });
        }

        public void FinalizeTargetDevice(IHmiDevice targetDevice)
        {
            FinalizeTargetDevice(false, new[] { targetDevice?.Id ?? Guid.Empty });
        }

        public void RebuildTargetDevice(IHmiDevice targetDevice)
        {
            FinalizeTargetDevice(true, new[] { targetDevice?.Id ?? Guid.Empty });
        }

        public void ClearOutput()
        {
            ErrorService.ClearCategory(Category);
        }

        public void Aborted()
        {
            running?.Cancel();
        }

        /// <summary>Copies the project folder's files into a new target folder; false where there are none or it is stopped.</summary>
        bool Compile(Form caller, CancellationToken cancel)
        {
            string[] files = Directory.Exists(projectFolder) ? Directory.GetFiles(projectFolder, "*", SearchOption.AllDirectories) : new string[0];
            if (files.Length == 0)
            {
                ErrorService.AddMessage(this, OutputChannels.Output, Category, MessageLevels.Error, $"compile: the project {projectFolder} holds no configuration");
                return false;
            }
            string target = Path.Combine(Path.GetTempPath(), "es2rt-" + Path.GetRandomFileName());
            for (int i = 0; i < files.Length; i++)
            {
                if (cancel.IsCancellationRequested)
                {
                    ErrorService.AddMessage(this, OutputChannels.Output, Category, MessageLevels.Warning, "compile: stopped");
                    return false;
                }
                string file = Path.Combine(target, files[i].Substring(projectFolder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.Copy(files[i], file);
                int percent = (i + 1) * 100 / files.Length;
                Post(caller, () => Es2rtServiceStatus?.Invoke(percent));
            }
            TargetPathName = target;
            ErrorService.AddMessage(this, OutputChannels.Output, Category, MessageLevels.Info, $"compile: {files.Length} files compiled into {target}");
            return true;
        }

        static void Post(Form caller, Action action)
        {
            if (caller != null && caller.IsHandleCreated)
            {
                caller.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
