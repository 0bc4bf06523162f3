/*
 * Writes diagnostic exports of coded trees into a temporary folder, but only while the
 * coded-tree-export developer setting is active. SetCodedTree writes a coded tree export.
 * SetFinishedCodedTree also exports the failsafe coded program, the global-and-call tree and the
 * global F-program context. The folder is created on first use and reused until RemoveCodedTree
 * clears the path. Services are registered in OnPostAttach and resolved on each access, so they
 * must be registered before either export method runs.
 */
using System;
using System.IO;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.FPlugin.CodedTreeExport.ContextTreeExport;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport
{
    internal class CodedTreeExport : AbstractDlc, IFNeedsCodedTree
    {
        private CodedTreeExport()
        {
        }

        private string OutputPath { get; set; }

        /// <summary>
        /// Resolved on every access rather than cached.
        /// </summary>
        private IFailsafeDevSetting FailsafeDevSetting
        {
            get { return Resolve<IFailsafeDevSetting>(); }
        }

        /// <summary>
        /// Read on each export call, so a changed setting takes effect on the next call.
        /// </summary>
        private bool IsActivated
        {
            get { return FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CodedTreeExport); }
        }

        protected override void OnPostAttach()
        {
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
        }

        public void RemoveCodedTree()
        {
            // The next export creates a fresh timestamped folder.
            OutputPath = null;
        }

        public void SetFinishedCodedTree(ICodedTree codedTree, IFCpu fCpu)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            // The null checks above run even when exporting is inactive.
            if (IsActivated)
            {
                new FailsafeCodedProgramExporter().Generate(codedTree, GetOutputPath(), "SetFinishedCodedTree");
                // The flag passed here is true, and false in SetCodedTree. GetOutputPath returns
                // the same folder as the line above.
                new CodedTreeExportGenerator(true).Generate(codedTree, GetOutputPath(), "SetFinishedCodedTree");
                // These two generators receive no output path, so this class does not choose where
                // they write.
                new GlobalAndCallTreeExportGenerator(Resolve<IFailsafeReleaseManagementService>()).Generate(codedTree.GlobalAndCallTree);
                new GlobalFProgramContextExportGenerator().Generate(codedTree.GlobalFProgramContext);
            }
        }

        /// <summary>
        /// Has no null check; when inactive it does nothing.
        /// </summary>
        public void SetCodedTree(ICodedTree codedTree)
        {
            if (IsActivated)
            {
                new CodedTreeExportGenerator(false).Generate(codedTree, GetOutputPath(), "SetCodedTree");
            }
        }

        private string GetOutputPath()
        {
            if (OutputPath == null)
            {
                // The name uses UTC to the second, so a reset and a new export within the same
                // second map to the same folder name.
                var time = DateTime.UtcNow;
                OutputPath = Path.Combine(
                    Path.GetTempPath(),
                    string.Format("CodedTreeExport-{0:yy-MM-dd-HH-mm-ss}", time));

                // A folder that already exists is reused as it is.
                if (!Directory.Exists(OutputPath))
                {
                    Directory.CreateDirectory(OutputPath);
                }
            }

            return OutputPath;
        }
    }
}
