/*
 * Carries a step's multilingual name between an IStep's culture-to-text dictionary and a StepName
 * XML element that holds multi-language text entries. Fill and Create convert between the
 * dictionary and the text list through MultiLanguageTextOpns, while Import and Export read and
 * write the element. IsMultiLanguageTexListDefined records whether the list has entries and gates
 * both Export and Create.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using DolLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class StepNameOpns
    {

        public IList<MultiLanguageTextOpns> MultiLanguageTextList { get; set; }

        public bool IsMultiLanguageTexListDefined { get; set; }

        /// <summary>
        /// Null input throws. An empty dictionary yields an object whose flag stays false, so
        /// Export writes an empty StepName element for it.
        /// </summary>
        internal static StepNameOpns Fill(IDictionary<CultureInfo, String> multilingualName,
            DolLanguage language = DolLanguage.None)
        {
            if (multilingualName == null)
            {
                throw new ArgumentNullException("multilingualName");
            }

            var stepName = new StepNameOpns();

            if (multilingualName != null && multilingualName.Count > 0)
            {
                stepName.MultiLanguageTextList = MultiLanguageTextOpns.Fill(multilingualName, language);
                // The flag follows the converted list rather than the input dictionary.
                stepName.IsMultiLanguageTexListDefined = stepName.MultiLanguageTextList.Count > 0;
            }

            return stepName;
        }

        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, StepNameOpns stepName,
            DolLanguage language = DolLanguage.None)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (stepName == null)
                throw new ArgumentNullException("stepName");

            // The element is written even when it has no texts.
            writer.WriteStartElement("StepName");

            if (stepName.IsMultiLanguageTexListDefined)
            {
                foreach (var multiLanguageText in stepName.MultiLanguageTextList)
                {
                    multiLanguageText.Export(writer, flags);
                }
            }
            writer.WriteEndElement(); // StepName
        }

        /// <summary>
        /// Expects the reader on the StepName element itself; Read steps into its content before
        /// the text list is imported as Graph language.
        /// </summary>
        internal static StepNameOpns Import(XmlReader subtreeStepName, String empty)
        {
            StepNameOpns stepName = new StepNameOpns();

            subtreeStepName.Read();
            stepName.MultiLanguageTextList = MultiLanguageTextOpns.ImportMultiLanguageTextList(subtreeStepName, DolLanguage.Graph, empty);

            // A null or empty list leaves the flag false, so Create returns an empty dictionary
            // for it.
            if (stepName.MultiLanguageTextList != null && stepName.MultiLanguageTextList.Count > 0)
            {
                stepName.IsMultiLanguageTexListDefined = true;
            }

            return stepName;
        }

        /// <summary>
        /// Returns an empty dictionary, not null, when no texts are defined, so the caller can
        /// assign the result directly to the step.
        /// </summary>
        internal static IDictionary<CultureInfo, string> Create(StepNameOpns stepName, string parentUId)
        {
            IDictionary<CultureInfo, string> multilingualName = new Dictionary<CultureInfo, string>();

            if (stepName.IsMultiLanguageTexListDefined)
            {
                multilingualName = MultiLanguageTextOpns.Create(stepName.MultiLanguageTextList, parentUId);
            }

            return multilingualName;
        }

    }

}
