/*
 * Verifies assembly files in the executing assembly's directory, given as relative names or as a
 * search pattern. For each file it calls the native Check export with the lowercased absolute path
 * and a fresh random number. It then compares the bytes Check writes with a SHA-1 hash, computed
 * here, of that number, the text "true" and the path. Files that do not match are gathered into
 * one message. The message is thrown as SignatureException when the process name contains "nunit",
 * and shown through the native PromptMessage otherwise. Instances own the hash provider and need
 * Dispose, which the static entry point does with using.
 */
namespace Siemens.Automation.Signature
{
    using System;
    using System.Runtime.InteropServices;

    [global::Siemens.Automation.ComponentContracts.PublicUseAttribute()]
    [global::System.ObsoleteAttribute("It will be removed in V18 and replaced with InternalAssemblyIterator.cs,this class intend to add as" +
        " Link instead of Reference")]
    public sealed class AssemblyIterator : System.IDisposable
    {
        
        /// <summary>
        /// Room for the native output. A SHA-1 hash is 20 bytes, so a matching file leaves most of
        /// the buffer unused.
        /// </summary>
        private const int s_BufferSize = 100;
        
        private const int s_RandomMin = 0;
        
        /// <summary>
        /// Random.Next excludes the upper bound, so the values range from 0 to 99999.
        /// </summary>
        private const int s_RandomMax = 100000;
        
        /// <summary>
        /// A per-instance field despite its prefix, released by Dispose(true).
        /// </summary>
        private readonly System.Security.Cryptography.SHA1CryptoServiceProvider s_Sha1Provider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        
        private readonly System.Random s_RandomProvider = new System.Random();
        
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool m_disposed;
        
        /// <summary>
        /// Check fills at most bytes entries of buffer and reports the count it wrote in
        /// bytesWritten. The comparison depends on that count.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Siemens.Automation.ObjectFrame.Loader.dll", EntryPoint="Check", CharSet=System.Runtime.InteropServices.CharSet.Unicode, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void Check(string filename, int rnd, byte[] buffer, int bytes, ref int bytesWritten);
        
        [System.Runtime.InteropServices.DllImport("Siemens.Automation.ObjectFrame.Loader.dll", EntryPoint="PromptMessage", CharSet=System.Runtime.InteropServices.CharSet.Unicode, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void PromptMessage(string message);

        public static void CheckSignatureOfAssemblySet(string[] files)
        {
            using (AssemblyIterator iterator = new AssemblyIterator())
            {
                iterator.IterateOverAssemblySet(files);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A null or empty array is rejected. A single rooted name throws before any file is
        /// checked, so no partial result is reported.
        /// </summary>
        public void IterateOverAssemblySet(string[] files)
        {
            if (files == null || files.Length == 0)
            {
                throw new System.ArgumentException("The parameter files is null or empty", "files");
            }

            var absoluteFileSet = new System.Collections.Generic.List<string>();

            foreach (string fileName in files)
            {
                if (System.IO.Path.IsPathRooted(fileName))
                {
                    throw new System.InvalidOperationException("It is not allowed to use an absolute fileName for the check.");
                }

                string absoluteFileName = CreateAbsoluteFileName(fileName);

                absoluteFileSet.Add(absoluteFileName);
            }

            IterateOverAssemblyList(absoluteFileSet);
        }

        /// <summary>
        /// The pattern is handed to Directory.GetFiles in the assembly directory. If it matches no
        /// file, nothing is checked and no message appears.
        /// </summary>
        public void IterateOverAssemlbySet(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                throw new System.ArgumentException("The parameter files is null or empty", "pattern");

            System.Collections.Generic.IEnumerable<string> absoluteFileSet = GetFileSetWithPattern(pattern);
            IterateOverAssemblyList(absoluteFileSet);
        }

        /// <summary>
        /// The lengths must match first, so the native side has to write exactly as many bytes as
        /// the hash has, 20 for SHA-1. Only then are the bytes compared one by one.
        /// </summary>
        private static bool CompareByteArray(byte[] referenz, byte[] result, int bytesWritten)
        {
            if (referenz.Length != bytesWritten)
            {
                return false;
            }

            for (int current = 0; current < bytesWritten; current++)
            {
                if (referenz[current] != result[current])
                {
                    return false;
                }
            }

            return true;
        }

        private static string CreateAbsoluteFileName(string assemblyFileName)
        {
            // Path.Combine joins the assembly directory and the relative name. Rooted names were
            // already rejected, so the result always stays under that directory.
            return System.IO.Path.Combine(GetAssemblyDirectory(System.Reflection.Assembly.GetExecutingAssembly()), assemblyFileName);
        }

        private static string GetAssemblyDirectory(System.Reflection.Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException("assembly", "The parameter 'assembly' is null");
            // A '#' in the code base would be read as the start of a URI fragment. Escaping it as
            // %23 keeps it in LocalPath, so a folder such as "C#" resolves correctly.
            Uri uri = new Uri(assembly.CodeBase.Replace("#", "%23"));

            return System.IO.Path.GetDirectoryName(uri.LocalPath);
        }

        /// <summary>
        /// Private to this class and raised only in the unattended branch, so callers can catch it
        /// only as System.Exception.
        /// </summary>
        [Serializable]
        private sealed class SignatureException : System.Exception
        {

            public SignatureException()
            {
            }

            public SignatureException(string message)
                : base(message)
            {
            }

            public SignatureException(string message, System.Exception innerException)
                : base(message, innerException)
            {
            }

            private SignatureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            if (disposing)
            {
                s_Sha1Provider.Dispose();
            }

            m_disposed = true;
        }

        /// <summary>
        /// Every file is checked before anything is reported, so one message lists all failures.
        /// The check uses the lowercased path, while the list keeps the original casing for
        /// display.
        /// </summary>
        private void IterateOverAssemblyList(System.Collections.Generic.IEnumerable<string> absoluteFileSet)
        {
            System.Collections.Generic.IList<string> mismatchFiles = new System.Collections.Generic.List<string>();

            bool signatureFailed = false;

            foreach (string absoluteFileName in absoluteFileSet)
            {
                if (!CheckIfSignatureOfSingleAssemblyIsValid(absoluteFileName.ToLowerInvariant()))
                {
                    signatureFailed = true;
                    mismatchFiles.Add(absoluteFileName);
                }
            }

            if (signatureFailed)
            {
                ShowViolationMessage(mismatchFiles);
            }
        }

        private bool CheckIfSignatureOfSingleAssemblyIsValid(string absoluteFileName)
        {
            // A new random number for each file means the expected hash differs on every call.
            // Check must fold the same rnd into its answer for the bytes to match.
            int random = CreateRandomVariable();
            int bytesWritten = 0;
            byte[] result = new byte[s_BufferSize];

            Check(absoluteFileName, random, result, s_BufferSize, ref bytesWritten);
            // The reference hash must be built from the same lowercased path that was passed to
            // Check, or it can never match.
            byte[] referenceClassStructure = CreateReferenceArray(absoluteFileName, random);

            return CompareByteArray(referenceClassStructure, result, bytesWritten);
        }

        private void ShowViolationMessage(System.Collections.Generic.IEnumerable<string> files)
        {
            const string c_BeginMessage = "Signature for the following assemblies is not correct:";
            const string c_EndMessage = "Please check your installation.";

            System.Text.StringBuilder list = new System.Text.StringBuilder();

            list.AppendLine(c_BeginMessage);
            foreach (string file in files)
            {
                // Each failing file appears as "-" followed by its file name only, without the
                // directory.
                list.Append("-");
                list.AppendLine(System.IO.Path.GetFileName(file));
            }
            list.AppendLine(c_EndMessage);

            // An exception is used instead of a native prompt when the process looks like a test
            // runner.
            if (IsUnattendedTestEnvironment())
            {
                throw new SignatureException(list.ToString());
            }
            else
            {
                PromptMessage(list.ToString());
            }
        }

        private bool IsUnattendedTestEnvironment()
        {
            // The process name is lowercased, so "NUnit" and "nunit-console" both match.
            return System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLowerInvariant().Contains("nunit");
        }

        private int CreateRandomVariable()
        {
            return s_RandomProvider.Next(s_RandomMin, s_RandomMax);
        }

        /// <summary>
        /// Example: random 42 and path "c:\app\a.dll" give the hash of the UTF-8 bytes of
        /// "42truec:\app\a.dll". Changing the order or the literal breaks every match.
        /// </summary>
        private byte[] CreateReferenceArray(string fileName, int random)
        {
            System.Text.StringBuilder reference = new System.Text.StringBuilder();

            reference.Append(random);
            reference.Append("true");
            reference.Append(fileName);

            byte[] referenceClass = System.Text.Encoding.UTF8.GetBytes(reference.ToString());
            byte[] referenceClassStructure = s_Sha1Provider.ComputeHash(referenceClass);

            return referenceClassStructure;
        }

        private System.Collections.Generic.IEnumerable<string> GetFileSetWithPattern(string pattern)
        {
            // GetFiles returns full paths, so no further combining is needed before the check.
            return System.IO.Directory.GetFiles( GetAssemblyDirectory(System.Reflection.Assembly.GetExecutingAssembly()), pattern);
        }
    }

}
