using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.FPlugin.MddModifier
{
    /// <summary>
    /// Model of the mdd modification tool: the mdd files and tests it knows, the selected ones, and the run of the
    /// interpreter over each selected mdd file.
    /// </summary>
    /// <remarks>
    /// The tool's list is the plain file <c>MddModifier.xml</c> in <see cref="BranchName"/>; mdd file names in it are
    /// relative to <see cref="BranchName"/>:
    /// <code>
    /// &lt;MddModifier&gt;
    ///   &lt;Mdd Name="Path\File.mdd" Package="PackageName" SecondMdd="false" AllTests="false"&gt;
    ///     &lt;PermittedTest&gt;TestName&lt;/PermittedTest&gt;
    ///   &lt;/Mdd&gt;
    ///   &lt;Test&gt;TestName&lt;/Test&gt;
    /// &lt;/MddModifier&gt;
    /// </code>
    /// </remarks>
    public class MDDToolModel
    {
        private const string ListFileName = "MddModifier.xml";

        /// <summary>Gets or sets the root folder of the branch, which holds the list file and the mdd files.</summary>
        public string BranchName { get; set; }

        /// <summary>Gets or sets the path of the interpreter executable run for each mdd file.</summary>
        public string InterpreterExePath { get; set; }

        /// <summary>Gets or sets the output root, the working folder of the interpreter.</summary>
        public string OutputRoot { get; set; }

        /// <summary>Gets or sets the folder the interpreter writes the generated packages to.</summary>
        public string PackageOutputRoot { get; set; }

        /// <summary>Gets the mdd files of the list file.</summary>
        public IList<MddFile> MddList { get; } = new List<MddFile>();

        /// <summary>Gets the indexes in <see cref="MddList"/> of the selected mdd files.</summary>
        public IList<int> MddIndexes { get; } = new List<int>();

        /// <summary>Gets the names of the tests of the list file.</summary>
        public IList<string> TestList { get; } = new List<string>();

        /// <summary>Gets the indexes in <see cref="TestList"/> of the selected tests.</summary>
        public IList<int> TestIndexes { get; } = new List<int>();

        /// <summary>Gets the messages of the failed modifications, in the order they failed.</summary>
        public ConcurrentQueue<string> Errors { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Gets or sets a value indicating whether the run is cancelled; the model sets it when the interpreter
        /// cannot be started, and stops before the next mdd file once it is set.
        /// </summary>
        public bool ExitRequest { get; set; }

        /// <summary>Raised once the run over all selected mdd files has finished.</summary>
        public event ModificationDoneHandler ModificationDone;

        /// <summary>Reads the mdd files and tests from the list file; the previous lists and selections are dropped.</summary>
        public void LoadFromXml()
        {
            var root = XDocument.Load(Path.Combine(BranchName, ListFileName)).Root;
            MddList.Clear();
            MddIndexes.Clear();
            TestList.Clear();
            TestIndexes.Clear();
            foreach (var element in root.Elements("Mdd"))
            {
                var mddFile = new MddFile
                {
                    Name = (string)element.Attribute("Name"),
                    Package = (string)element.Attribute("Package"),
                    SecondMdd = (bool?)element.Attribute("SecondMdd") ?? false,
                    AllTests = (bool?)element.Attribute("AllTests") ?? false
                };
                foreach (var test in element.Elements("PermittedTest"))
                {
                    mddFile.PermittedTests.Add(test.Value);
                }

                MddList.Add(mddFile);
            }

            foreach (var test in root.Elements("Test"))
            {
                TestList.Add(test.Value);
            }
        }

        /// <summary>
        /// Starts the interpreter over the selected mdd files on a background task; <see cref="ModificationDone"/>
        /// is raised at its end.
        /// </summary>
        /// <param name="errorMessage">Why the run could not start; <c>null</c> when it started.</param>
        /// <returns><c>true</c> if the run started; otherwise, <c>false</c>.</returns>
        public bool ModifySelectedMdd(out string errorMessage)
        {
            if (!File.Exists(InterpreterExePath))
            {
                errorMessage = "The interpreter " + InterpreterExePath + " was not found.";
                return false;
            }

            if (MddIndexes.Count == 0)
            {
                errorMessage = "No mdd file is selected.";
                return false;
            }

            var mddFiles = MddIndexes.Select(index => MddList[index]).ToList();
            var tests = string.Join(";", TestIndexes.Select(index => TestList[index]));
            ExitRequest = false;
            errorMessage = null;
            Task.Run(() => Modify(mddFiles, tests));
            return true;
        }

        private void Modify(IEnumerable<MddFile> mddFiles, string tests)
        {
            try
            {
                foreach (var mddFile in mddFiles)
                {
                    if (ExitRequest)
                    {
                        break;
                    }

                    ModifyOne(mddFile, tests);
                }
            }
            finally
            {
                ModificationDone?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ModifyOne(MddFile mddFile, string tests)
        {
            var startInfo = new ProcessStartInfo(InterpreterExePath)
            {
                Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", Path.Combine(BranchName, mddFile.Name), mddFile.Package, PackageOutputRoot, tests),
                WorkingDirectory = OutputRoot,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true
            };
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    string errorText = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0 || !string.IsNullOrWhiteSpace(errorText))
                    {
                        Errors.Enqueue(mddFile.Name + ": exit code " + process.ExitCode + ". " + errorText.Trim());
                    }
                }
            }
            catch (Exception exception) when (exception is System.ComponentModel.Win32Exception || exception is InvalidOperationException)
            {
                Errors.Enqueue(mddFile.Name + ": the interpreter could not be started. " + exception.Message);
                ExitRequest = true;
            }
        }
    }
}
