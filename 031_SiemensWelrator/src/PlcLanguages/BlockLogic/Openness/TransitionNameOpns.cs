using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Used for binding OTC Proxy object "TransitionNameOpns"
    /// </summary>
    public class TransitionNameOpns
    {
        /// <summary>
        /// list of multi language text
        /// </summary>
        public IList<MultiLanguageTextOpns> MultiLanguageTextList { get; set; }

        /// <summary>
        /// if the MultiLanguageTextList is defined
        /// </summary>
        public Boolean IsMultiLanguageTexListDefined { get; set; }

        /// <summary>
        /// Filling the transition name Opns
        /// </summary>
        /// <param name="multilingualName"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        internal static TransitionNameOpns Fill(IDictionary<CultureInfo, string> multilingualName, ProgrammingLanguage language = default(ProgrammingLanguage))
        {
            if (multilingualName == null)
            {
                throw new ArgumentNullException("multilingualName"); ;
            }

            var transitionName = new TransitionNameOpns();
            if (multilingualName.Count > 0)
            {
                transitionName.MultiLanguageTextList = MultiLanguageTextOpns.Fill(multilingualName, language);
                transitionName.IsMultiLanguageTexListDefined = transitionName.MultiLanguageTextList.Count > 0;
            }
            return transitionName;
        }

        /// <summary>
        /// Exporting the transition name opns as xml
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="flags"></param>
        /// <param name="transitionName"></param>
        public static void Export(System.Xml.XmlWriter writer, CompileUnitExportFlags flags, TransitionNameOpns transitionName)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (transitionName == null)
            {
                throw new ArgumentNullException("transitionName");
            }

            // The TransitionName element is always written, and it is left empty when no text list
            // is defined.
            writer.WriteStartElement("TransitionName");

            if (transitionName.IsMultiLanguageTexListDefined)
            {
                foreach (MultiLanguageTextOpns multiLanguageText in transitionName.MultiLanguageTextList)
                {
                    multiLanguageText.Export(writer, flags);
                }
            }

            writer.WriteEndElement();
        }


        /// <summary>
        /// Import Transition name opns from XML
        /// </summary>
        /// <param name="subtreeTransitionName"></param>
        /// <param name="empty"></param>
        /// <returns></returns>
        internal static TransitionNameOpns Import(System.Xml.XmlReader subtreeTransitionName, string empty)
        {
            TransitionNameOpns transitionName = new TransitionNameOpns();
            // The subtree reader starts before its root, so a single Read puts it on
            // TransitionName before the texts are read. The texts are always read as GRAPH.
            subtreeTransitionName.Read();
            transitionName.MultiLanguageTextList = MultiLanguageTextOpns.ImportMultiLanguageTextList(subtreeTransitionName, ProgrammingLanguage.GRAPH, empty);
            if (transitionName.MultiLanguageTextList != null && transitionName.MultiLanguageTextList.Count > 0)
            {
                transitionName.IsMultiLanguageTexListDefined = true;
            }

            return transitionName;
        }

        /// <summary>
        /// Creates the specified transition name.
        /// </summary>
        /// <param name="transitionName">Name of the transition.</param>
        /// <param name="parentUId"></param>
        /// <returns></returns>
        internal static IDictionary<CultureInfo, string> Create(TransitionNameOpns transitionName, string parentUId)
        {
            // Returns an empty dictionary when no text list is defined, so the result is never
            // null.
            IDictionary<CultureInfo, string> result = new Dictionary<CultureInfo, string>();

            //If no multilanguageTextlist is defined, the function returns an empty dictionary
            if (transitionName.IsMultiLanguageTexListDefined)
            {
                result = MultiLanguageTextOpns.Create(transitionName.MultiLanguageTextList, parentUId);
            }

            return result;
        }
    }
}
