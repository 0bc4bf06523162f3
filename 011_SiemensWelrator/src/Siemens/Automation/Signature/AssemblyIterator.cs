/*
 * Checks a set of assembly files in the executing assembly's directory against a native loader
 * library. For each file a fresh random number and the lowercased absolute path go to the native
 * Check export, which fills a byte buffer; the same inputs are hashed locally with SHA-1, and the
 * two byte sequences must match. Every failing file is collected, and one message listing them is
 * passed to the native PromptMessage, or thrown as an exception when the process looks like an
 * NUnit run. An instance owns a SHA-1 provider and a Random, so it must be created, used and then
 * disposed, which CheckSignatureOfAssemblySet does in one call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Automation.Signature
{
    /// <summary>
    /// Class to check the signature of the assemblies.
    /// </summary>
    [Siemens.Automation.ComponentContracts.PublicUse]
    [Obsolete("It will be removed in V18 and replaced with InternalAssemblyIterator.cs,this class intend to add as Link instead of Reference")]
    public sealed class AssemblyIterator : IDisposable
    {
        /// <summary>
        /// Reused for every reference hash this instance computes and released by Dispose, so
        /// checks must not run on a disposed iterator.
        /// </summary>
        private readonly SHA1CryptoServiceProvider s_Sha1Provider = new SHA1CryptoServiceProvider();
        private readonly Random s_RandomProvider = new Random();
        /// <summary>
        /// Capacity offered to the native side; a SHA-1 reference is 20 bytes, so a match needs
        /// exactly 20 bytes written.
        /// </summary>
        private const int s_BufferSize = 100;

        private const int s_RandomMin = 0;
        /// <summary>
        /// Random.Next treats the upper bound as exclusive, so the values range from 0 to 99999.
        /// </summary>
        private const int s_RandomMax = 100000;

        private bool m_disposed;

        /// <summary>
        /// The using block disposes the hash provider even when the check throws, for example with
        /// the test-run exception.
        /// </summary>
        static public void CheckSignatureOfAssemblySet(string[] files)
        {
            using (AssemblyIterator assemblyIterator = new AssemblyIterator())
            {
                assemblyIterator.IterateOverAssemblySet(files);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Checks the specified files, which must be within the installation directory and not absolute.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <exception cref="System.ArgumentException">The parameter files is null or empty</exception>
        /// <exception cref="System.InvalidOperationException">It is not allowed to use an absolute fileName for the check.</exception>
        public void IterateOverAssemblySet(string[] files)
        {
            // An empty array is rejected instead of being treated as nothing to check.
            if (files == null || files.Length == 0)
            {
                throw new ArgumentException("The parameter files is null or empty", "files");
            }

            IList<string> absoluteFileSet = new List<string>();
            foreach (string relativeFileName in files)
            {
                // Names are resolved against the directory of the executing assembly, so rooted
                // paths are refused before any native call is made.
                if (Path.IsPathRooted(relativeFileName))
                {
                    throw new InvalidOperationException("It is not allowed to use an absolute fileName for the check.");
                }
                string absoluteFileName = CreateAbsoluteFileName(relativeFileName);
                absoluteFileSet.Add(absoluteFileName);
            }

            // Every name is validated first, so one rooted entry stops the whole set before any
            // file is checked.
            IterateOverAssemblyList(absoluteFileSet);
        }

        /// <summary>
        /// Checks the specified pattern.
        /// Relative path possible but be aware that all files in parent directory will be taken in account.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <exception cref="System.ArgumentException">The parameter files is null or empty</exception>
        /// <exception cref="System.InvalidOperationException">It is not allowed to use an absolute fileName for the check.</exception>
        public void IterateOverAssemlbySet(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                throw new ArgumentException("The parameter files is null or empty", "pattern");
            }

            // Directory.GetFiles searches only the top level of the assembly directory and returns
            // absolute paths.
            IEnumerable<string> absoluteFileSet = GetFileSetWithPattern(pattern);
            IterateOverAssemblyList(absoluteFileSet);
        }

        /// <summary>
        /// Compares the byte array.
        /// The first one must have the same size and has to be the reference.
        /// </summary>
        /// <param name="referenz">The referenz.</param>
        /// <param name="result">The result.</param>
        /// <param name="bytesWritten">The number of bytes written.</param>
        /// <returns>true if the reference is the same as the result.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToLower", Justification = "Culture has no effect on a binary compare")]
        private static bool CompareByteArray(byte[] referenz, byte[] result, int bytesWritten)
        {
            // A length mismatch fails without comparing bytes; with 20 bytes written and all
            // equal, the result is true.
            if (referenz.Length != bytesWritten)
            {
                return false;
            }

            for (int i = 0; i < bytesWritten; i++)
            {
                if (referenz[i] != result[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static string CreateAbsoluteFileName(string assemblyFileName)
        {
            string assemblyDirectory = GetAssemblyDirectory(Assembly.GetExecutingAssembly());
            return Path.Combine(assemblyDirectory, assemblyFileName);
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Replace(System.String,System.String)", Justification = "We replace a certain char, culture does not matter here.")]
        private static string GetAssemblyDirectory(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly", "The parameter 'assembly' is null");
            }

            string path = assembly.CodeBase.Replace("#", "%23");
            Uri uri = new Uri(path);
            return Path.GetDirectoryName(uri.LocalPath);
        }

        /// <summary>
        /// The native side receives the path, the random number and the buffer with its length, and
        /// reports the number of bytes filled through bytesWritten.
        /// </summary>
        [DllImport("Siemens.Automation.ObjectFrame.Loader.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "Check")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void Check(string filename, int rnd, byte[] buffer, int bytes, ref int bytesWritten);

        [DllImport("Siemens.Automation.ObjectFrame.Loader.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PromptMessage")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void PromptMessage(string message);
    
        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    s_Sha1Provider.Dispose();
                }
                m_disposed = true;
            }
        }

        private void IterateOverAssemblyList(IEnumerable<string> absoluteFileSet)
        {
            // All failures are gathered so that a single message names every bad file rather than
            // only the first.
            IList<string> violationFileSet = new List<string>();
            bool foundSignatureViolation = false;
            foreach (string absoluteFileName in absoluteFileSet)
            {
                // The lowercased path is used both for the native call and for the local hash, so
                // both sides work on the same string, while the list keeps the original casing for
                // display.
                if (!CheckIfSignatureOfSingleAssemblyIsValid(absoluteFileName.ToLowerInvariant()))
                {
                    foundSignatureViolation = true;
                    violationFileSet.Add(absoluteFileName);
                }
            }
            if (foundSignatureViolation)
            {
                ShowViolationMessage(violationFileSet);
            }
        }

        /// <summary>
        /// Checks if the signature of single assembly is valid.
        /// </summary>
        /// <param name="absoluteFileName">Name of the file.</param>
        /// <returns>true if the signature is valid.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "There will not occur a ObjectDisposedException.")]
        private bool CheckIfSignatureOfSingleAssemblyIsValid(string absoluteFileName)
        {
            // A new random number for each file ties the native result to this particular call.
            int random = CreateRandomVariable();
            int bytesWritten = 0;
            byte[] result = new byte[s_BufferSize];
            Check(absoluteFileName, random, result, s_BufferSize, ref bytesWritten);
            // Built as SHA-1 over UTF-8 of random, "true" and path; random 4711 with
            // "c:\app\a.dll" hashes "4711truec:\app\a.dll".
            byte[] reference = CreateReferenceArray(absoluteFileName, random);
            bool compareResult = CompareByteArray(reference, result, bytesWritten);
            return compareResult;
        }

        private void ShowViolationMessage(IEnumerable<string> files)
        {
            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.AppendLine("Signature for the following assemblies is not correct:");
            foreach (string file in files)
            {
                // Only file names are listed, so entries in different directories with the same
                // name appear identically.
                messageBuilder.Append("-");
                messageBuilder.AppendLine(Path.GetFileName(file));
            }
            messageBuilder.AppendLine("Please check your installation.");

            // In a test run the report is thrown instead of prompted; the exception type is
            // private, so callers can catch it only as Exception.
            if (IsUnattendedTestEnvironment())
            {
                throw new SignatureException(messageBuilder.ToString());
            }
            PromptMessage(messageBuilder.ToString());
        }

        private bool IsUnattendedTestEnvironment()
        {
            string name = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            // Substring match on the lowered process name, so any process whose name contains
            // "nunit" counts as a test run.
            return name.ToLowerInvariant().Contains("nunit");
        }
    
        private int CreateRandomVariable()
        {
            return s_RandomProvider.Next(s_RandomMin, s_RandomMax);
        }

        [SuppressMessage("Microsoft.Security", "CA5350:SHA1CryptoServiceProviderCannotBeReused", Justification = "The member s_Sha1Provider is referenced more than once.")]
        private byte[] CreateReferenceArray(string fileName, int random)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(random);
            builder.Append("true");
            builder.Append(fileName);

            byte[] arrayToHash = Encoding.UTF8.GetBytes(builder.ToString());

            return s_Sha1Provider.ComputeHash(arrayToHash);
        }

        private IEnumerable<string> GetFileSetWithPattern(string pattern)
        {
            string assemblyDirectory = GetAssemblyDirectory(Assembly.GetExecutingAssembly());
            return Directory.GetFiles(assemblyDirectory, pattern);
        }

        /// <summary>
        /// The private constructor with SerializationInfo lets the [Serializable] exception be
        /// rebuilt when it is deserialized.
        /// </summary>
        [Serializable]
        private sealed class SignatureException : Exception
        {
            public SignatureException()
            {
               
            }

            public SignatureException(string message) : base(message)
            {
                
            }

            public SignatureException(string message, Exception innerException) : base(message, innerException)
            {
               
            }

            private SignatureException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
               
            }
        }
    }
}
