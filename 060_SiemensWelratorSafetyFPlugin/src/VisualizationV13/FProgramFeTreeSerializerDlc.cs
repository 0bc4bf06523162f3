/*
 * Writes one functional-element tree to several files in a FunctionalSignature folder under the
 * temp path, one file per visualizer type. Serialize picks the text, XML (compile-signature
 * variant when filtered) and IO visualizers, plus the dot visualizer in debug mode; StreamTree
 * creates each by reflection with a FileStream and lets it write the tree.
 */
namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13
{
    using System;
    using System.IO;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
    using Siemens.Welrator.Safety.Interface;

    class FProgramFeTreeSerializerDlc : AbstractDlc, IFProgramFETreeSerializer
    {
        private FProgramFeTreeSerializerDlc()
        {
        }

        public void Serialize(IFProgramFETree fProgramFeTree, string baseName, bool filterForCompileSignature = false, bool debugMode = true)
        {
            // Slashes become underscores; a null baseName throws NullReferenceException here.
            baseName = CleanName(baseName);
            this.StreamTree(typeof(TextVisualizer), fProgramFeTree, baseName, "txt");
            this.StreamTree(GetVisualizer(filterForCompileSignature), fProgramFeTree, baseName, "xml");
            this.StreamTree(typeof(IoWiringsVisualizer), fProgramFeTree, baseName, "io");

            // Debug mode defaults to true, so the dot file is written unless a caller passes
            // false.
            if (debugMode)
                this.StreamTree(typeof(DotVisualizer), fProgramFeTree, baseName, "dot");
        }

        private string CleanName(string baseName)
        {
            return baseName.Replace(@"/", "_");
        }

        private Type GetVisualizer(bool filterForCompileSignature)
        {
            if (filterForCompileSignature)
                return typeof(XmlVisualizerCompileSignature);

            return typeof(XmlVisualizer);
        }

        private string GetOutputPath()
        {
            string outputPath = Path.Combine(Path.GetTempPath(), @"FunctionalSignature");
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }
            return outputPath;
        }

        private void StreamTree(Type visualizerType, IFProgramFETree tree,
                                string uniqueFileNamePart, string fileFormat)
        {
            // A null tree writes nothing and does not create the folder.
            if (tree != null)
            {
                string outputPath = GetOutputPath();
                // Example: baseName "a/b" and format "dot" give FS_a_b.dot; FileMode.Create
                // overwrites an existing file.
                string outputFileName = outputPath + @"\FS_" + uniqueFileNamePart + "." + fileFormat;

                using (FileStream stream = new FileStream(outputFileName, FileMode.Create))
                {
                    // Each visualizer type needs a public constructor taking a Stream, or
                    // CreateInstance throws MissingMethodException.
                    IVisualizer visualizer = (IVisualizer) Activator.CreateInstance(visualizerType, stream);
                    visualizer.Visualize(tree);
                }
            }
        }
    }
}
