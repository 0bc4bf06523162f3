/*
 * Wraps a title as a single CommentTOpns and forwards every conversion to it. Import reads the
 * comment from the reader with language NONE. Export wraps the comment's output in a "Title"
 * element. Create turns the comment into a culture-to-text dictionary, and Fill builds the comment
 * from such a dictionary. The class has no other state, so the whole title content lives in
 * CommentT.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Siemens.Automation.Opns.ObjectModel;

using Siemens.Welrator.Lang.ResourceHandling.TIA.Internal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using System.Windows;
using System.Xml.Serialization;
using Unb = Siemens.Automation.CommonServices.Workaround.UnitTestBreaker;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class TitleOpns
    {
        /// <summary>
        /// All four static methods read or assign this one property.
        /// </summary>
        public CommentTOpns CommentT
        {
            get;
            set;
        }

        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, TitleOpns titleOpns)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            if (titleOpns == null)
            {
                throw new ArgumentNullException(nameof(titleOpns));
            }

            // The Title element is opened before CommentT is written and closed after it, so the
            // comment output nests inside Title.
            writer.WriteStartElement("Title");

            // CommentT itself is not checked here; it is passed as-is to CommentTOpns.Export.
            CommentTOpns.Export(writer, flags, titleOpns.CommentT);

            writer.WriteEndElement();
        }

        public static IDictionary<CultureInfo, string> Create(TitleOpns title, string parentUId)
        {
            if (title == null)
            {
                throw new ArgumentNullException(nameof(title));
            }

            // The resulting dictionary maps each culture to its title text, as CommentTOpns builds
            // it.
            return CommentTOpns.Create(title.CommentT, parentUId);
        }

        internal static TitleOpns Fill(IDictionary<CultureInfo, string> title, ProgrammingLanguage language = ProgrammingLanguage.NONE)
        {
            if(title == null)
            {
                throw new ArgumentNullException(nameof(title));
            }
            var titleOpns = new TitleOpns();
            // The language is passed through to the comment and defaults to NONE.
            titleOpns.CommentT = CommentTOpns.Fill(title, language);
            return titleOpns;
        }

        /// <summary>
        /// Method reads label title from xmlReader
        /// </summary>
        /// <param name="xmlReader">Source xml reader</param>
        /// <param name="parentUId">Parent UId</param>
        public static TitleOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            var titleOpns = new TitleOpns();
            // The language is fixed to NONE and no extra parameters are passed, whichever block
            // the title belongs to.
            titleOpns.CommentT = new CommentTOpns(xmlReader, parentUId, ProgrammingLanguage.NONE, null);
            return titleOpns;
        }

    }
}
