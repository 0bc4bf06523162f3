using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang;
using Siemens.Automation.StructureService;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Identifier Constant attributes
    /// </summary>
    public class IdentConAttributeOpns
    {
        #region Properties
        /// <summary>
        /// Gets or sets the unique ID.
        /// </summary>
        public int UId { get; set; }
        #endregion Properties

        #region Static Methods
        /// <summary>
        /// Imports the specified XML reader.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentUid">The parent UID.</param>
        /// <returns>IdentConAttributeOpns</returns>
        /// <exception cref="ArgumentNullException"><paramref name="xmlReader"/>cannot be null/></exception>
        public static IdentConAttributeOpns Import(XmlReader xmlReader, string parentUid)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            var identConAttributesOpns = new IdentConAttributeOpns();

            // UId is a mandatory attribute
            bool isUIDDefined = false;
            int uId = 0;
            // The parent UId is passed, so a malformed UId error names the parent;
            // the parent is also named for a missing UId.
            GeneralAttributesOpns.Import(xmlReader, parentUid, ref isUIDDefined, ref uId);

            // UId is mandatory here: a missing or empty attribute throws instead of falling back
            // to 0.
            if (!isUIDDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", "UId", "IdentCon", parentUid);
            }

            identConAttributesOpns.UId = uId;
            return identConAttributesOpns;
        }

        /// <summary>
        /// Fills the specified uid.
        /// </summary>
        /// <param name="uid">The UID.</param>
        /// <returns>IdentConAttributeOpns</returns>
        public static IdentConAttributeOpns Fill(int uid)
        {
            var identConAttributesOpns = new IdentConAttributeOpns();
            identConAttributesOpns.UId = uid;
            return identConAttributesOpns;
        }

        /// <summary>
        /// Exports the specified XML writer.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="identConAttributeOpns">The ident connection attribute opns.</param>
        internal static void Export(XmlWriter xmlWriter, IdentConAttributeOpns identConAttributeOpns)
        {
            // UId is always written, unlike the general attributes, which write it only when it
            // was defined.
            xmlWriter.WriteAttributeString("UId", identConAttributeOpns.UId.ToString());
        }
        #endregion Static Methods
    }
}
