/*
 * Holds the attributes of a Part element and moves them between XML and the object. Import reads
 * the UId first, then requires a non-empty Name that passes the name check, and then takes the
 * optional Version and DisabledENO. Export writes these back as attributes on the element the
 * writer currently has open. The Defined flags record which optional attributes were present, and
 * Export writes only those.
 */
#region using
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using System.Xml;
using Siemens.Welrator.Lang.Toolbox.Tia;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    /// <summary>
    /// Class encapsulating the Part attributes.
    /// </summary>
    public class PartAttributesOpns : IPartAttributeGroup {
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Is Name defined.
        /// </summary>
        public bool IsNameDefined { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Is Version existing.
        /// </summary>
        public bool IsVersionDefined {
            get {
                // An empty Version counts the same as a missing one, so Export leaves the
                // attribute out.
                return !string.IsNullOrEmpty(Version);
            }
        }

        /// <summary>
        /// Unique Id
        /// </summary>
        public int UId { get; set; }

        /// <summary>
        /// Disabled ENO
        /// </summary>
        public bool DisabledENO { get; set; }

        /// <summary>
        /// Is DisabledENO defined.
        /// </summary>
        public bool IsDisabledENODefined { get; set; }

        /// <summary>
        /// Imports the object.
        /// </summary>
        /// <param name="xmlReader">Xml Reader</param>
        /// <param name="language">Programming language</param>
        /// <returns>
        /// Returns the imported object.
        /// </returns>
        internal static PartAttributesOpns Import(XmlReader xmlReader, ProgrammingLanguage language = default(ProgrammingLanguage)) {
            if(xmlReader == null) {
                throw new ArgumentNullException("xmlReader");
            }
            PartAttributesOpns obj = new PartAttributesOpns();
            // The tag stays empty until the UId is known, so a missing UId error carries no
            // identifier for the part.
            string tagName = string.Empty;

            bool isUIdDefined = false;
            int uId = 0;
            // The UId result comes back through the ref arguments, and the flag checked next
            // decides whether the import may go on.
            GeneralAttributesOpns.Import(xmlReader, string.Empty, ref isUIdDefined, ref uId);

            if(!isUIdDefined) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", (MultilingualText)"UId", (MultilingualText)"Part", (MultilingualText)tagName);
            }
            // From here on, errors name the part by its UId. For example, UId 21 gives the tag
            // "21".
            tagName = uId.ToString();

            obj.UId = uId;
            obj.Name = xmlReader.GetAttribute("Name");
            // After the throw below is passed, this flag is always true, so every imported part
            // exports its Name.
            obj.IsNameDefined = !string.IsNullOrEmpty(obj.Name);
            if(string.IsNullOrEmpty(obj.Name)) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", (MultilingualText)"Part", (MultilingualText)tagName);
            }

			OpnsStaticHelper.CheckForName(obj.Name, "Name", "Part", tagName);

            obj.Version = xmlReader.GetAttribute("Version");

            // A missing attribute leaves IsDisabledENODefined false. The value is parsed with
            // bool.TryParse, which ignores case, so "True" is accepted, while "1" throws a
            // WrongType error.
            string disabledENOVal = xmlReader.GetAttribute("DisabledENO");
            if(disabledENOVal != null) {
                bool result;
                if(!bool.TryParse(disabledENOVal, out result)) {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType",
                                (MultilingualText)"DisabledENO", (MultilingualText)"Part", (MultilingualText)disabledENOVal, (MultilingualText)tagName);
                }
                obj.DisabledENO = result;
                obj.IsDisabledENODefined = true;
            }

            return obj;
        }

        /// <summary>
        /// Exports the object.
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partAttrOpns">PartAttributes Opns object</param>
        /// <param name="language">Programming language</param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, PartAttributesOpns partAttrOpns, ProgrammingLanguage language = default(ProgrammingLanguage)) {
            if(writer == null) {
                throw new ArgumentNullException("writer");
            }
            if(partAttrOpns == null) {
                throw new ArgumentNullException("partAttrOpns");
            }
            // The writer must have an open start element with no content written yet, because each
            // value is written as an attribute in the order Name, Version, UId, DisabledENO.
            if(partAttrOpns.IsNameDefined) {
                writer.WriteAttributeString("Name", partAttrOpns.Name);
            }
            if(partAttrOpns.IsVersionDefined) {
                writer.WriteAttributeString("Version", partAttrOpns.Version);
            }
            // UId is written even when it was never set, and then it is 0.
            writer.WriteAttributeString("UId", partAttrOpns.UId.ToString());
            if(partAttrOpns.IsDisabledENODefined) {
                // bool.ToString gives "True" or "False". Lowercasing turns these into "true" or
                // "false", which the import parses back without change.
                writer.WriteAttributeString("DisabledENO", partAttrOpns.DisabledENO.ToString().ToLowerInvariant());
            }
        }
    }
}
