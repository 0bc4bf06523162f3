using System;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Identifier Constant element
    /// </summary>
    public class IdentConOpns
    {
        #region Properties
        /// <summary>
        /// Gets or sets the attributes..
        /// </summary>
        public IdentConAttributeOpns Attributes { get; set; }
        #endregion Properties

        #region Static Methods
        /// <summary>
        /// Imports the specified XML reader.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentUid">The parent UID.</param>
        /// <returns>IdentConOpns</returns>
        /// <exception cref="ArgumentNullException"><paramref name="xmlReader"/>cannot be null/></exception>
        /// <exception cref="UserException" UIDEntry="FeedbackOpenness" ID="Openness_FeedBack_InvalidTagOrAttribute">"Parent element IdentCon can not contain element ViewInfo"</exception>
        public static IdentConOpns Import(XmlReader xmlReader, string parentUid)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            var identConOpns = new IdentConOpns();
            // The attributes are read from the IdentCon start tag itself before the reader moves
            // on to any child.
            identConOpns.Attributes = IdentConAttributeOpns.Import(xmlReader, parentUid);

            // IdentCon empty element or end element </IdentCon> 
            if (!(xmlReader.IsEmptyElement && (xmlReader.Name == "IdentCon")))
            {
                // read the child element if any
                if (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "ViewInfo")
                    {
                        // The error names this IdentCon's own UId, which is already known from the
                        // attributes.
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", "ViewInfo", "Tag", identConOpns.Attributes.UId.ToString());
                    }
                }
            }

            return identConOpns;
        }

        /// <summary>
        /// Fills the specified uid.
        /// </summary>
        /// <param name="uid">The unique ID.</param>
        /// <returns>IdentConOpns</returns>
        public static IdentConOpns Fill(int uid)
        {
            var identConOpns = new IdentConOpns();
            identConOpns.Attributes = IdentConAttributeOpns.Fill(uid);
            return identConOpns;
        }

        /// <summary>
        /// Exports the specified XML writer.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">The Compilation Flags</param>
        /// <param name="identConOpns">The ident connection opns.</param>
        /// <param name="language">The programming language from the configuration is needed for export in formated strings</param>
        internal static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, IdentConOpns identConOpns, ProgrammingLanguage language = default(ProgrammingLanguage))
        {
            // Only the UId attribute is written; flags and language have no effect on the output.
            xmlWriter.WriteStartElement("IdentCon");
            IdentConAttributeOpns.Export(xmlWriter, identConOpns.Attributes);
            xmlWriter.WriteEndElement();
        }

        #endregion Static Methods
    }
}
