/*
 * Converts an XML export of a library type version into a block-level XML file by running a fixed
 * XSLT stylesheet over it and writing the result to the temp folder. ConvertLibToBlock compiles
 * the stylesheet through LoadXslt first and then passes it to CreateOutputFile, which streams the
 * input file through it and returns the path it wrote. Stylesheet errors in either step, and XML
 * parse errors in the second, are rethrown as DocumentHandlerException with the same feedback
 * resource key and the original exception message as the info text.
 */
using System.IO;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    internal class LibToBlockAldeDorConverter : ILibToBlockAldeDorConverter
    {
        /// <summary>
        /// Returns the path of the generated file, which stays in the temp directory because
        /// nothing here deletes it.
        /// </summary>
        public string ConvertLibToBlock(string inputFilePath)
        {
            // Load the XSLT transformation
            System.Xml.Xsl.XslCompiledTransform xslt = LoadXslt();

            // Transform the XML file
            string outputFilePath = CreateOutputFile(xslt, inputFilePath);
            return outputFilePath;
        }

        private System.Xml.Xsl.XslCompiledTransform LoadXslt()
        {
            // The identity template copies every node and attribute unchanged. An element named
            // SW.Blocks.CodeBlockLibraryTypeVersion is replaced by copies of its
            // ObjectList/SW.Blocks.FB and ObjectList/SW.Blocks.FC children.
            // SW.Types.PlcTypeLibraryTypeVersion is replaced by its ObjectList/SW.Types.PlcStruct
            // children. Everything else inside those two wrappers is dropped.
            const string xslt =
                // Identity template: copy everything
                // Root-level transformation: remove wrapper and output children
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
                "<xsl:template match=\"node()|@*\">" +
                "<xsl:copy>" +
                "<xsl:apply-templates select=\"node()|@*\" />" +
                "</xsl:copy>" +
                "</xsl:template>" +
                "<xsl:template match=\"SW.Blocks.CodeBlockLibraryTypeVersion\">" +
                "<xsl:copy-of select=\"ObjectList/SW.Blocks.FB\" />" +
                "<xsl:copy-of select=\"ObjectList/SW.Blocks.FC\" />" +
                "</xsl:template>" +
                "<xsl:template match=\"SW.Types.PlcTypeLibraryTypeVersion\">" +
                "<xsl:copy-of select=\"ObjectList/SW.Types.PlcStruct\" />" +
                "</xsl:template>" +
                "</xsl:stylesheet>";

            // Passing false compiles the stylesheet without debug information.
            var compiledTransform = new System.Xml.Xsl.XslCompiledTransform(false);

            try
            {
                using (var stringReader = new StringReader(xslt))
                {
                    System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
                    // Load compiles the stylesheet, so a malformed stylesheet raises XsltException
                    // here and not during the transform.
                    compiledTransform.Load(xmlReader);
                }
            }
            catch (System.Xml.Xsl.XsltException ex)
            {
                // Only the inner exception is kept as the cause, and the XSLT message becomes the
                // feedback argument.
                throw new DocumentHandlerException(ex.InnerException, "FeedbackOpenness", "Openness_FeedBack_InvalidXMLWithInfo", new Siemens.Automation.Basics.MultilingualText[] { ex.Message });
            }

            return compiledTransform;
        }

        private string CreateOutputFile(System.Xml.Xsl.XslCompiledTransform xslt, string inputFilePath)
        {
            string inputFileName = Path.GetFileNameWithoutExtension(inputFilePath);
            // The output name depends only on the input file name. For example, "C:\lib\Motor.xml"
            // becomes "<temp>\Motor_Generated.xml". Inputs with the same name in different folders
            // therefore share one output path, and File.Create overwrites any existing file there.
            string outputFilePath = Path.Combine(Path.GetTempPath(), inputFileName) + "_Generated.xml"; ;

            try
            {
                using (var outputStream = File.Create(outputFilePath))
                {
                    var settings = new System.Xml.XmlWriterSettings();
                    settings.Indent = true;
                    using (var outputWriter = System.Xml.XmlWriter.Create(outputStream, settings))
                    using (System.Xml.XmlReader inputReader = System.Xml.XmlReader.Create(inputFilePath))
                    {
                        // The null argument list means the stylesheet receives no parameters. The
                        // output is written indented because of the settings above.
                        xslt.Transform(inputReader, null, outputWriter);
                    }
                }
            }
            catch (System.Xml.Xsl.XsltException ex)
            {
                throw new DocumentHandlerException(ex.InnerException, "FeedbackOpenness", "Openness_FeedBack_InvalidXMLWithInfo", new Siemens.Automation.Basics.MultilingualText[] { ex.Message });
            }
            catch (System.Xml.XmlException ex)
            {
                // XmlException comes from reading a malformed input file and is reported with the
                // same key as stylesheet errors.
                throw new DocumentHandlerException(ex.InnerException, "FeedbackOpenness", "Openness_FeedBack_InvalidXMLWithInfo", new Siemens.Automation.Basics.MultilingualText[] { ex.Message });
            }
            return outputFilePath;
        }
    }
}
