/*
 * Maps each TextLad message id to its message class, such as error, warning or info. It does this
 * by reading feedback XML files from a package and keeping the result in a read-only table. A
 * lazily created single instance holds the table, so the files are read during the first
 * GetInstance call, and later lookups are plain dictionary reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.IO;
using Siemens.Automation.Basics.PackagingService;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger
{
    internal class TextLadErrorConvertor
    {
        #region consts

        #endregion consts

        #region members

        private readonly IReadOnlyDictionary<TextLadMessageId, MessageClass> m_TextLadMessageDictionary;
        #endregion

        #region properties

        #endregion properties

        #region events

        #endregion events

        #region constructor

        // private constructor
        private TextLadErrorConvertor() { m_TextLadMessageDictionary = GetNewTextLadErrorClassDict(); }

        #endregion constructor

        #region methods

        private static TextLadErrorConvertor m_Instance;
        public static TextLadErrorConvertor GetInstance()
        {
            // The first call builds the instance and loads the table; later calls return the same
            // object without reading the files again.
            return m_Instance ?? (m_Instance = new TextLadErrorConvertor());
        }


        public MessageClass GetMessageClass(TextLadMessageId textLadError)
        {
            // There is no fallback here: the id must be in the table loaded from the feedback
            // files, except NONE, which is always present.
            return m_TextLadMessageDictionary[textLadError];
        }


        private IReadOnlyDictionary<TextLadMessageId, MessageClass> GetNewTextLadErrorClassDict()
        {
            var result = new PEDictionary<TextLadMessageId, MessageClass>();

            // Every file with this name in the package is read, and their entries are merged into
            // one table.
            IPackagingService feedbackPackage = PackagingAccess.Open("Meta/FeedbackService");
            var errorFiles = feedbackPackage.GetFiles("Welrator-Lang-FLDiagram-Feedback.xml");

            foreach (var errorFile in errorFiles)
            {
                using (PlatformStream stream = feedbackPackage.OpenStream(errorFile))
                {
                    var TextLadFeedback = new SecureXmlDocument();
                    TextLadFeedback.Load(stream);


                    if (TextLadFeedback.DocumentElement != null)
                    {
                        IEnumerable<XmlElement> xmlElements =
                            TextLadFeedback.DocumentElement.ChildNodes.Cast<XmlNode>().OfType<XmlElement>()
                                .Where(a => string.Equals(a.Name, "FeedbackMessage", StringComparison.OrdinalIgnoreCase));

                        foreach (XmlElement element in xmlElements)
                        {
                            // The Type attribute is parsed case-insensitively and has no guard.
                            // The Id is parsed leniently, so an element whose Id names no
                            // TextLadMessageId member is skipped without notice.
                            string typeString = element.Attributes["Type"].Value;
                            MessageClass messageClass = (MessageClass)Enum.Parse(typeof(MessageClass), typeString, true);

                            TextLadMessageId textLadMessageId;
                            if (Enum.TryParse(element.Attributes["Id"].Value, out textLadMessageId))
                            {
                                result.Add(textLadMessageId, messageClass);
                            }
                        }
                    }
                }
            }
            // This makes sure NONE always has a class, so looking it up cannot miss; when the
            // files do not list it, it gets the default MessageClass value.
            if (!result.ContainsKey(TextLadMessageId.NONE)) { result.Add(TextLadMessageId.NONE, default(MessageClass)); }
            return result;
        }

        #endregion methods
    }
}
