/*
 * Dumps the serialized XML of imported library declarations to files for debugging. WriteDebugInfo
 * takes a named system-wide mutex so concurrent processes do not interleave. SafeWriteDebugInfo
 * then skips EXT_FB blocks, picks the output directory, activates the library generation context,
 * builds a file name from the declaration and its library reference, and writes the XML only if
 * that file does not exist yet. Because of the Conditional attribute, calls to WriteDebugInfo are
 * kept only in source files that define LIB_DEBUG_OUTPUT.
 */
#define LIB_DEBUG_OUTPUT

using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Internal.Platform.Configuration;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using BlockObj = Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    #region LibraryImportDebugOutput
    /// <summary>
    /// Provides methods to write debugging infos to a file while importing libraries.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class LibraryImportDebugOutput
    {
        /// <summary>
        /// Writes debugging information for performed import of library type to file.
        /// </summary>
        /// <param name="decl">Declaration to write info about.</param>
        /// <param name="info">XML import info.</param>
        [Conditional("LIB_DEBUG_OUTPUT")]
        public static void WriteDebugInfo(IDeclaration decl, XmlImportInfo info)
        {
            // The mutex named "syslib" is shared by every process on the machine, so only one dump
            // runs at a time; disposing the section releases ownership.
            using (new CriticalSection("syslib"))
            {
                SafeWriteDebugInfo(decl, info);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void SafeWriteDebugInfo(IDeclaration decl, XmlImportInfo info)
        {
            // Declarations of block type EXT_FB are never dumped.
            if (decl.BlockType == BlockClass.EXT_FB)
            {
                return;
            }

            // The output directory comes from the LIB_DEBUG_OUTPUT_PATH environment variable; when
            // it is unset or empty, a fixed default directory is used.
            string outputDirectory = Environment.GetEnvironmentVariable("LIB_DEBUG_OUTPUT_PATH");
            if (outputDirectory.IsNullOrEmpty())
            {
                outputDirectory = @"D:\Temp\LibraryDump\";
            }

            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // The library reference and the export are resolved while the PlcLibraryGeneration
            // application context is active; the context is deactivated when the using block ends,
            // including on the early returns.
            using (var activationContext = ApplicationContext<PlcLibraryGeneration>.ActivateContext())
            {
                var libRef = PLCLibraryTypeResolver.CreateLibraryPartRef(decl.CoreObject);
                // Without a library part reference there is no version for the file name, so
                // nothing is written.
                if (libRef == null)
                {
                    return;
                }

                // A false result means a file with that name already exists, so the first dump of
                // a given declaration and version is kept and never overwritten.
                if (!TryGenerateStoringPath(decl, outputDirectory, libRef, out string savingPath))
                {
                    return;
                }

                string declarationXml = SerializeDeclaration(decl, libRef);

                File.WriteAllText(savingPath, declarationXml);
            }
        }

        /// <summary>
        /// Calls UnloadDeclaration both before and after the export, without writing to
        /// configuration and with unlockBlock set, so the declaration is left in the unloaded state
        /// either way.
        /// </summary>
        private static string SerializeDeclaration(IDeclaration decl, LibBlockRef libRef)
        {
            ((IDeclarationStorage)decl).UnloadDeclaration(writeToConfig: false, unlockBlock: true);

            string declarationXml;

            // The export runs with the create-system-library state ignored, but only for the
            // duration of this using block.
            using (BlockInterfaceContext.IgnoreCreateSysLibState())
            {
                declarationXml = LibraryExport.SerializeDeclaration(decl, libRef);
            }

            ((IDeclarationStorage)decl).UnloadDeclaration(writeToConfig: false, unlockBlock: true);

            return declarationXml;
        }

        /// <summary>
        /// Builds the file name as target_blocktype_prefix_name_version.xml. For example, a
        /// declaration Motor whose block type text is FB, from the BMC library, with target context
        /// MC7_PlusCode and library version 1.2.3, gives plus_fb_BMC_Motor_1.2.xml. Returns false
        /// when that file already exists.
        /// </summary>
        private static bool TryGenerateStoringPath(IDeclaration decl, string directory, LibBlockRef libRef, out string path)
        {
            string fileName = decl.Name;
            // Removes every character that is not allowed in a file name, such as slashes in a
            // declaration name.
            foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(invalidFileNameChar.ToString(), string.Empty);
            }

            var libraryGuid = LibraryImportHelper.GetLibraryGuid(decl.CoreObject);
            if (libraryGuid == LibraryImportHelper.BmcLibraryGuid)
            {
                fileName = "BMC_" + fileName;
            }
            else if (libraryGuid == LibraryImportHelper.SmcLibraryGuid)
            {
                fileName = "SMC_" + fileName;
            }

            fileName = decl.BlockType.ToString().ToLowerInvariant() + "_" + fileName;

            var block = decl.BlockLogicObject as IBlock;
            if (block != null)
            {
                // For example, the target context MC7_PlusCode becomes mc7_pluscode, then
                // pluscode, then plus.
                fileName = block.TargetContext.ToLowerInvariant().Replace("mc7_", null).Replace("pluscode", "plus") + "_" + fileName;

                if (libRef == null)
                {
                    var headerData = block.CoreObject.GetAttributeSet<VelvoTroHeaderData>();
                    fileName = fileName + "_" + headerData.HeaderVersion;
                }
            }

            if (libRef != null)
            {
                var version = libRef.Version;
                // Strips the last version part: 1.2.3 has its trailing digits trimmed to 1.2. and
                // then loses the final separator, giving 1.2.
                version = version.TrimEnd('1', '2', '3', '4', '5', '6', '7', '8', '9', '0');
                version = version.Remove(version.Length - 1);
                fileName = fileName + "_" + version;
            }

            path = Path.Combine(directory, fileName + ".xml");
            return !File.Exists(path);
        }

        /// <summary>
        /// Critical Section to avoid reading and writing debug output from multiple processes.
        /// </summary>
        public sealed class CriticalSection : IDisposable
        {
            /// <summary>
            /// Mutex used as critical section
            /// </summary>
            private Mutex m_Mutex;

            /// <summary>
            /// Initializes a new LibraryImportDebugOutput.CriticalSection with the specified name.
            /// </summary>
            /// <param name="name">Name (mutext name)</param>
            public CriticalSection(string name = "mutex_name")
            {
                if (name.IsNullOrEmpty())
                {
                    throw new ArgumentNullException(nameof(name));
                }

                // With initiallyOwned set to true, the constructor owns the mutex only when it
                // creates it. If the out flag is false, the mutex already existed, so WaitOne
                // blocks until its current owner releases it.
                m_Mutex = new Mutex(true, name, out bool acquiredMutex);

                if (!acquiredMutex)
                {
                    m_Mutex.WaitOne();
                }
            }

            #region IDisposable Implementation
            /// <summary>
            /// Releases mutext and destroys LibraryImportDebugOutput.CriticalSection instances.
            /// </summary>
            public void Dispose()
            {
                // Setting the field to null makes a second Dispose call do nothing.
                if (m_Mutex != null)
                {
                    m_Mutex.ReleaseMutex();
                    m_Mutex.Close();
                    m_Mutex = null;
                }
            }
            #endregion // IDisposable Implementation
        }
        #endregion // LibraryImportDebugOutput
    }
}
