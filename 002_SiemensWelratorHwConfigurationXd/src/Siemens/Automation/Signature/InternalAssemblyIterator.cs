using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Automation.Signature
{
    /// <summary>
    /// Checks loaded assemblies by comparing the native loader's answer with a SHA1 hash computed
    /// here over the same random value and file name.
    /// </summary>
    internal sealed class InternalAssemblyIterator : IDisposable
    {
        /// <summary>
        /// size of a single buffer
        /// </summary>
        private const int s_BufferSize = 100;

        /// <summary>
        /// range of the random number that is generated as part of the
        /// check mechanism.
        /// </summary>
        private const int s_RandomMin = 0;
        /// <summary>
        /// The random value lies in [0, 100000), since the upper bound is exclusive after the
        /// modulo.
        /// </summary>
        private const int s_RandomMax = 100000;
            

        /// <summary>
        /// provides an instance of the SHA1CryptoServiceProvider class.
        /// Since an instance of the class is needed for every file, a caching
        /// mechanism is used.
        /// </summary>
        /// <remarks>Ideally, there should be thread synchronization
        /// around the usage of the cache, however, given the fact that the
        /// whole iteration is done synchronously, this was not added.
        /// </remarks>
        private readonly SHA1CryptoServiceProvider s_Sha1Provider = new SHA1CryptoServiceProvider();

        /// <summary>
        /// provides a cryptographic random number generator
        /// </summary>
        private readonly RandomNumberGenerator s_RandomProvider = RandomNumberGenerator.Create();

        /// <summary>
        /// Guards against disposing the hash and random providers twice.
        /// </summary>
        private bool m_disposed;



        #region Import
        /// <summary>
        /// Call the LoaderCheckAssemblyWrapper.Check() method
        /// from the Siemens.Automation.ObjectFrame.Loader project.
        /// </summary>
        /// <param name="filename">the name of the file to check</param>
        /// <param name="rnd">the random number that was generated</param>
        /// <param name="buffer">buffer where the result is stored</param>
        /// <param name="bytes">size of the buffer in bytes</param>
        /// <param name="bytesWritten">the number of bytes that were written
        ///  into the buffer. same as restSize</param>
        [DllImport("Siemens.Automation.ObjectFrame.Loader.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Check")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void Check(string filename, int rnd, byte[] buffer, int bytes, ref int bytesWritten);

        /// <summary>
        /// Shows a message box containing this message.
        /// </summary>
        /// <param name="message">the message to display</param>
        [DllImport("Siemens.Automation.ObjectFrame.Loader.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PromptMessage")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern void PromptMessage(string message);

        #endregion

        /// <summary>
        /// Checks the signature of a set of already loaded assemblies.
        /// </summary>
        /// <param name="files">Array of filenames denoting the assemblies.
        /// The directory of the assemblies is determined by the location of the OF.
        /// </param>
        public static void CheckSignatureOfAssemblySet(string[] files)
        {
            // The iterator is disposed even if validation throws, releasing both crypto providers.
            using (InternalAssemblyIterator iterator = new InternalAssemblyIterator())
            {
                iterator.ValidateAssemblies(files);
            }
        }

        /// <summary>
        /// Implementation of IDisposable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Iterate over a list of files and check their signature individually.
        /// </summary>
        /// <param name="files">files to validate</param>
        /// <remarks>the scenario is that a set of files is known in advance.
        /// the directory is the directory of the Siemens.Automation.ObjectFrame.dll and not the stored
        /// the current working directory.
        /// </remarks>
        public void ValidateAssemblies(string[] files)
        {
            // An empty set is rejected rather than treated as trivially valid.
            if (files == null || files.Length == 0)
            {
                throw new ArgumentException(
                    @"The parameter files is null or empty", "files");
            }

            List<string> absoluteFiles = new List<string>();

            foreach (string file in files)
            {
                // Only names relative to this assembly's directory are accepted, so every checked
                // file lies beside it.
                if (Path.IsPathRooted(file))
                {
                    throw new InvalidOperationException("It is not allowed to use an absolute fileName for the check.");
                }

                string absoluteFileName = CreateAbsoluteFileName(file);
                absoluteFiles.Add(absoluteFileName);
            }

            IterateOverAssemblyList(absoluteFiles);
        }

        /// <summary>
        /// Iterate over a list of files and check their signature individually
        /// </summary>
        /// <param name="pattern">file set determination by pattern</param>
        /// <remarks>the scenario is that no files are known in advance. so the 
        /// current directory is iterated and a file is selected by a pattern.
        /// </remarks>
        public void ValidateAssemblies(string pattern)
        {
            // check if the input is valid.
            if (string.IsNullOrEmpty(pattern))
            {
                // Same message as the array overload, but names the pattern parameter.
                throw new ArgumentException(@"The parameter files is null or empty", "pattern");
            }


            // create an enumeration that is later used to iterate over the file set
            // the ordering is undetermined at the moment.
            IEnumerable<string> absoluteFileSet = GetFileSetWithPattern(pattern);

            // iterate over the enumeration and check each file individually
            IterateOverAssemblyList(absoluteFileSet);
        }

        /// <summary>
        /// Compares two byte arrays sequentially and returns if they are equal.
        /// </summary>
        /// <param name="referenz">array of known bytes</param>
        /// <param name="result">array of bytes to compare</param>
        /// <param name="bytesWritten">the number of bytes that must be compared</param>
        /// <returns>the getResult</returns>
        private static bool CompareByteArray(byte[] referenz, byte[] result, int bytesWritten)
        {
            // A length mismatch is rejected first, so the loop never reads past the reference; a
            // SHA1 reference is 20 bytes, so the native result must report exactly 20.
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
            string path = GetAssemblyDirectory(Assembly.GetExecutingAssembly());

            return (Path.Combine(path, assemblyFileName));
        }

        /// <summary>
        /// gets the directory
        /// </summary>
        /// <param name="assembly">Assembly</param>
        /// <returns>reference of the directory where the OF assemblies reside.</returns>
        /// <exception cref="ArgumentNullException">if parameter is null</exception>
        private static string GetAssemblyDirectory(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly", @"The parameter 'assembly' is null");
            }

            // CodeBase is a URI; a literal '#' would start a fragment and truncate the path, so it
            // is escaped first.
            Uri assemblyUri = new Uri(assembly.CodeBase.Replace("#", "%23"));
            return Path.GetDirectoryName(assemblyUri.LocalPath);
        }

        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    s_Sha1Provider.Dispose();
                    s_RandomProvider.Dispose();
                }
                m_disposed = true;
            }
        }

        /// <summary>
        /// Executes the checking algorithm and throws exceptions if files are violated.
        /// </summary>
        /// <param name="absoluteFileSet">a generic list of files</param>
        private void IterateOverAssemblyList(IEnumerable<string> absoluteFileSet)
        {
            // create the list of violoated files
            List<string> violatedFileList = new List<string>();

            // initially everything is ok
            bool healthIsOk = true;

            // loop through all files of the set
            foreach (string absoluteFileName in absoluteFileSet)
            {
                // Convert the file name to lower to avoid problems with the
                // upper and lower case. Not all file names are all-uppercase.
                if (!CheckIfSignatureOfSingleAssemblyIsValid(absoluteFileName.ToLowerInvariant()))
                {
                    // Checking continues past a failure so that every bad file is reported in one
                    // message.
                    healthIsOk = false;
                    violatedFileList.Add(absoluteFileName);
                }
            }

            // throw all violated files
            if (!healthIsOk)
            {
                ShowViolationMessage(violatedFileList);
            }

        }


        /// <summary>
        /// Call the LoaderCheckAssembly function in the Loader DLL to 
        /// check the file signature.
        /// </summary>
        /// <param name="absoluteFileName"> fileName</param>
        /// <returns>True if the file is from Siemens </returns>
        /// <remarks>the loader check is called to compare the check results
        /// </remarks>
        private bool CheckIfSignatureOfSingleAssemblyIsValid(string absoluteFileName)
        {
            int actualRandomValue = CreateRandomVariable();

            int restSize = 0;
            byte[] result = new byte[InternalAssemblyIterator.s_BufferSize];

            // The file name arrives lowercased, and the reference hash below uses the same
            // lowercased name, so both sides hash identical text.
            Check(absoluteFileName, actualRandomValue, result, InternalAssemblyIterator.s_BufferSize, ref restSize);

            // restSize is the byte count the native call reports written; only that many bytes are
            // compared.
            return CompareByteArray(this.CreateReferenceArray(absoluteFileName, actualRandomValue), result, restSize);
        }


        /// <summary>
        /// Callback for violated files. Inform the user about the mess.
        /// </summary>
        /// <param name="files"> a list of all violated files</param>
        private void ShowViolationMessage(IEnumerable<string> files)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine(@"Signature for the following assemblies is not correct:");

            foreach (string s in files)
            {
                builder.Append(@"-");
                builder.AppendLine(Path.GetFileName(s));
            }

            builder.AppendLine(@"Please check your installation.");

            // To support CI, also respect the unattended run and throw and exception IF we are in NUnit.
            // Using the command line auto run flag is no solution since the Test requests to close the program at the end which
            // changes the autorun
            if (IsUnattendedTestEnvironment())
            {
                // In a test runner a message box would block the run, so an exception is thrown
                // instead.
                throw new SignatureException(builder.ToString());
            }

            // Outside tests the user is only notified; execution continues after the prompt.
            PromptMessage(builder.ToString());
        }

        /// <summary>
        /// Checks if this is the NUnit test environment
        /// </summary>
        /// <returns>True if this is NUnit false if not</returns>
        private bool IsUnattendedTestEnvironment()
        {
            // Matches any process name containing NUNIT in any letter case.
            return Process.GetCurrentProcess().ProcessName.ToUpperInvariant().Contains("NUNIT");
        }

        /// <summary>
        /// creates a random integer
        /// </summary>
        /// <returns></returns>
        private int CreateRandomVariable()
        {
            byte[] randomBytes = new byte[4];
            s_RandomProvider.GetBytes(randomBytes);
            // The unsigned value is reduced into the range, e.g. 4000000123 % 100000 = 123.
            return s_RandomMin + (int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)(s_RandomMax - s_RandomMin));
        }

        /// <summary>
        /// creates a reference array based on the input parameters
        /// </summary>
        /// <param name="fileName">name of the file to check</param>
        /// <param name="random">the random variable</param>
        /// <returns></returns>
        /// <remarks>The recorded data is not trimmed.</remarks>
        private byte[] CreateReferenceArray(string fileName, int random)
        {
            // The input is random value, then "true", then file name, e.g. 123, true and
            // c:\app\a.dll give "123truec:\app\a.dll", hashed as UTF-8.
            StringBuilder builder = new StringBuilder();
            builder.Append(random);
            builder.Append(@"true");
            builder.Append(fileName);
            byte[] bytes = Encoding.UTF8.GetBytes(builder.ToString());

            return s_Sha1Provider.ComputeHash(bytes);
        }

        /// <summary>
        /// gets an IEnumerable of strings that contains a set of file names.
        /// </summary>
        /// <param name="pattern">the pattern</param>
        /// <returns>A set of files.</returns>
        /// <remarks>
        /// experimenting with the API shows that the enumeration is not sorted.
        /// this is ok.
        /// </remarks>
        private IEnumerable<string> GetFileSetWithPattern(string pattern)
        {
            // Searches only this assembly's directory and not subfolders; the order of results is
            // not fixed.
            return Directory.GetFiles(GetAssemblyDirectory(Assembly.GetExecutingAssembly()), pattern);
        }


        /// <summary>
        /// Custom exception.
        /// </summary>
        [Serializable]
        private sealed class SignatureException : Exception
        {
            public SignatureException() : base() { }

            public SignatureException(string message) : base(message) { }

            public SignatureException(string message, Exception innerException) : base(message, innerException) { }

            /// <summary>
            /// Serialization constructor, needed so the exception can cross serialization
            /// boundaries.
            /// </summary>
            private SignatureException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        }
    }
}
