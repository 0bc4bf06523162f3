using System;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.Security
{
    /// <summary>
    /// The safety parts' check of their assemblies' signatures (each loader's AssembliesGlobal and
    /// AssembliesOptional lists). The check itself is the program's signature check
    /// (Siemens.Automation.Signature.AssemblyIterator), which tells the user which files fail; the
    /// result says the set has been checked, so the callers' loaded flags are set once.
    /// </summary>
    public sealed class AssemblyIterator : IDisposable
    {
        private readonly Siemens.Automation.Signature.AssemblyIterator m_SignatureCheck = new Siemens.Automation.Signature.AssemblyIterator();

        /// <summary>
        /// With optional set, only the listed files that are installed beside the checking assembly
        /// are checked (optional parts may be missing); a missing required file fails the check.
        /// </summary>
        public bool IterateOverAssemblySet(string[] files, bool optional = false)
        {
            if (files == null)
            {
                throw new ArgumentNullException(nameof(files));
            }
            var filesToCheck = optional ? files.Where(IsInstalled).ToArray() : files;
            if (filesToCheck.Length == 0)
            {
                return optional;
            }
            m_SignatureCheck.IterateOverAssemblySet(filesToCheck);
            return true;
        }

        private static bool IsInstalled(string fileName)
        {
            var directory = Path.GetDirectoryName(new Uri(typeof(Siemens.Automation.Signature.AssemblyIterator).Assembly.CodeBase.Replace("#", "%23")).LocalPath);
            return File.Exists(Path.Combine(directory, fileName));
        }

        public void Dispose()
        {
            m_SignatureCheck.Dispose();
        }
    }
}
