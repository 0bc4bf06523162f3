/*
 * Performs the same file verification as AssemblyIterator, for internal use, through two
 * ValidateAssemblies overloads. One takes relative file names, the other a search pattern in the
 * executing assembly's directory. For each lowercased absolute path, the bytes from the native
 * Check export, called with a fresh random number, must equal a SHA-1 hash of that number, "true"
 * and the path. Failures are collected and reported once: thrown as SignatureException when the
 * uppercased process name contains "NUNIT", and passed to the native PromptMessage otherwise. The
 * hash provider belongs to the instance and is released by Dispose.
 */
namespace Siemens.Automation.Signature
{
    using System;
    using System.Runtime.InteropServices;

    internal sealed class InternalAssemblyIterator : System.IDisposable
    {
        
        /// <summary>
        /// Size of the buffer Check writes into. A matching answer uses only the 20 bytes of a
        /// SHA-1 hash.
        /// </summary>
        private const int s_BufferSize = 100;
        
        private const int s_RandomMin = 0;
        
        /// <summary>
        /// Exclusive upper bound for Random.Next, which gives values from 0 to 99999.
        /// </summary>
        private const int s_RandomMax = 100000;
        
        /// <summary>
        /// Instance-owned despite its prefix, and released in Dispose(true).
        /// </summary>
        private readonly System.Security.Cryptography.SHA1CryptoServiceProvider s_Sha1Provider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        
        private readonly System.Random s_RandomProvider = new System.Random();
        
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private bool m_disposed;
        
        /// <summary>
        /// Check writes up to bytes entries into buffer and sets bytesWritten to the number it
        /// wrote.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Siemens.Automation.ObjectFrame.Loader.dll", EntryPoint="Check", CharSet=System.Runtime.InteropServices.CharSet.Unicode, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void Check(string filename, int rnd, byte[] buffer, int bytes, ref int bytesWritten);
        
        [System.Runtime.InteropServices.DllImport("Siemens.Automation.ObjectFrame.Loader.dll", EntryPoint="PromptMessage", CharSet=System.Runtime.InteropServices.CharSet.Unicode, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void PromptMessage(string message);

        /// <summary>
        /// Wraps a single validation in using, so the hash provider is released even when a
        /// SignatureException is thrown.
        /// </summary>
        public static void CheckSignatureOfAssemblySet(string[] files)
        {
            using (InternalAssemblyIterator iterator = new InternalAssemblyIterator())
            {
                iterator.ValidateAssemblies(files);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A null or empty array throws. Any rooted name aborts the whole call before a single file
        /// is checked.
        /// </summary>
        public void ValidateAssemblies(string[] files)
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
        /// If the pattern matches nothing in the assembly directory, the call checks nothing and
        /// reports nothing.
        /// </summary>
        public void ValidateAssemblies(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                throw new System.ArgumentException("The parameter files is null or empty", "pattern");

            System.Collections.Generic.IEnumerable<string> absoluteFileSet = GetFileSetWithPattern(pattern);
            IterateOverAssemblyList(absoluteFileSet);
        }

        /// <summary>
        /// A count from Check that differs from the hash length fails at once, without comparing
        /// any bytes.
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
            return System.IO.Path.Combine(GetAssemblyDirectory(System.Reflection.Assembly.GetExecutingAssembly()), assemblyFileName);
        }

        private static string GetAssemblyDirectory(System.Reflection.Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException("assembly", "The parameter 'assembly' is null");
            // '#' is escaped as %23 so that Uri does not cut the path at what it would take for a
            // fragment.
            Uri uri = new Uri(assembly.CodeBase.Replace("#", "%23"));

            return System.IO.Path.GetDirectoryName(uri.LocalPath);
        }

        /// <summary>
        /// Raised only when the process looks like a test runner. It is private, so outside code
        /// sees only System.Exception.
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
        /// All files are checked before the report. The lowercased path goes to Check, while the
        /// message keeps the caller's casing.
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
            // A fresh random number per file, which Check must combine in the same way for its
            // bytes to match the hash.
            int random = CreateRandomVariable();
            int bytesWritten = 0;
            byte[] result = new byte[s_BufferSize];

            Check(absoluteFileName, random, result, s_BufferSize, ref bytesWritten);
            // Built from the same lowercased path given to Check, as the comparison requires.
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
                list.Append("-");
                // Only the file name is listed, after a leading "-".
                list.AppendLine(System.IO.Path.GetFileName(file));
            }
            list.AppendLine(c_EndMessage);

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
            // Uppercasing the process name makes the test-runner match case-insensitive.
            return System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpperInvariant().Contains("NUNIT");
        }

        private int CreateRandomVariable()
        {
            return s_RandomProvider.Next(s_RandomMin, s_RandomMax);
        }

        /// <summary>
        /// Example: random 7 and path "d:\x\b.dll" hash the UTF-8 bytes of "7trued:\x\b.dll".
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
            // Directory.GetFiles yields full paths in the assembly directory, ready for the check.
            return System.IO.Directory.GetFiles( GetAssemblyDirectory(System.Reflection.Assembly.GetExecutingAssembly()), pattern);
        }
    }
}
