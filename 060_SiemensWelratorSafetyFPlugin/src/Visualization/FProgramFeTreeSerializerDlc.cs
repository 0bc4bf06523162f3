/*
 * Writes a functional element tree to several files in a temp subfolder, one file per visualizer.
 * Serialize turns slashes in the base name into underscores, can append the process id, and calls
 * StreamTree for text, XML, IO-wiring and, in debug mode, dot output. StreamTree creates each
 * visualizer by reflection around a new file stream and lets it write the whole tree.
 */
#region

using System;
using System.Diagnostics;
using System.IO;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Visualization
{
    internal class FProgramFeTreeSerializerDlc : AbstractDlc, IFProgramFETreeSerializer
    {
        private FProgramFeTreeSerializerDlc()
        {
        }

        public void Serialize<T>(IFProgramFETree fProgramFeTree, string baseName,
                                 bool filterForCompileSignature = false, bool debugMode = true,
                                 bool processSpecificFiles = false)
            where T : class, ISourceElement
        {
            // Slashes become underscores so the name stays a single file name; a null name throws
            // here.
            baseName = CleanName(baseName);
            if (processSpecificFiles)
            {
                // Example: "a/b" in process 1234 becomes "a_b_1234", giving files such as
                // FS_a_b_1234.txt.
                baseName = AddProcessIdIfNeeded(baseName);
            }

            StreamTree(typeof (TextVisualizer), fProgramFeTree, baseName, "txt");
            // The compile signature flag only chooses which XML visualizer runs.
            StreamTree(GetVisualizer(filterForCompileSignature), fProgramFeTree, baseName, "xml");
            StreamTree(typeof (IoWiringsVisualizer), fProgramFeTree, baseName, "io");

            if (debugMode)
            {
                StreamTree(typeof (DotVisualizer), fProgramFeTree, baseName, "dot");
            }
        }

        private string AddProcessIdIfNeeded(string baseName)
        {
            return String.Format("{0}_{1}", baseName, Process.GetCurrentProcess().Id);
        }

        private string CleanName(string baseName)
        {
            return baseName.Replace("/", "_");
        }

        private Type GetVisualizer(bool filterForCompileSignature)
        {
            if (!filterForCompileSignature)
                return typeof (XmlVisualizer);

            return typeof (XmlVisualizerCompileSignature);
        }

        private string GetOutputPath()
        {
            // Output goes to a FunctionalSignature folder under the user's temp path, created on
            // first use.
            string path = Path.Combine(Path.GetTempPath(), "FunctionalSignature");

            if (!Directory.Exists(path)) 
                Directory.CreateDirectory(path);
            
            return path;
        }

        private void StreamTree(Type visualizerType, IFProgramFETree tree, string uniqueFileNamePart, string fileFormat)
        {
            // A null tree writes nothing and creates no file.
            if (tree != null)
            {
                string path = GetOutputPath();
                
                // FileMode.Create overwrites an existing file, so runs with the same base name
                // replace earlier output.
                using (Stream fileStream = new FileStream(path + @"\" + "FS_" + uniqueFileNamePart + "." + fileFormat, FileMode.Create))
                {
                    // Each visualizer type needs a public constructor taking a Stream, or
                    // CreateInstance throws.
                    var fVisualizer = (IVisualizer) Activator.CreateInstance(visualizerType, fileStream);
                    fVisualizer.Visualize(tree);
                }
            }
        }
    }
}
