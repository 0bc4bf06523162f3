/*
 * Reads one ident back from the XML written by the matching writer: attributes on the ID element
 * supply the name, scope, reference id, failsafe flag, dependencies and state. The C children of
 * its CS element supply the cross-reference locations. Load moves the reader onto the ID element
 * and calls LoadData, which fills a TempIdentData through LoadTempIdentData and wraps it in an
 * Ident. All attributes are read while the reader still sits on the ID start tag. Only after that
 * does the cross-reference step walk into the children and leave the reader past the ID end tag,
 * so derived readers can continue with whatever element follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{


    /// <summary>
    /// Holds no state, so the single Instance can serve every load; the protected constructor
    /// blocks outside creation but lets derived readers chain to it.
    /// </summary>
    class IdentXmlStorageReader_V15 : ILoadIdentBLFromXml, ILoadIdentBLFromXmlImpl
    {
        #region Constructor

        // force factory to use Instance property
        protected IdentXmlStorageReader_V15() { }

        #endregion

        #region Factory

        public static readonly IdentXmlStorageReader_V15 Instance = new IdentXmlStorageReader_V15();

        #endregion

        #region ILoadIdentBLFromXml Methods

        /// <inheritdoc/>
        public virtual IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            var tempIdentData = this.LoadTempIdentData(requirements.XmlReader);
            // Virtual so that derived readers can replace the whole chain and still call
            // LoadTempIdentData as their first step.
            return new DOL.IdentBl.Ident(tempIdentData);
        }



        #endregion

        /// <summary>
        /// Precondition: xr is on the ID start tag. A missing S falls back to Local, a missing FS
        /// to false and a missing IS to 0; RID passes true as its third argument where IS passes
        /// false.
        /// </summary>
        protected TempIdentData LoadTempIdentData(XmlReader xr)
        {
            // Read Attributes
            string name = xr.ParseStringAttribute("N");
            var scope = xr.ParseEnum("S", OperandScope.Local);
            int referenceId = xr.ParseIntAttribute("RID", 0, true);
            bool failsafe = xr.ParseBoolAttribute("FS", defaultValue: false, throwIfAttributeDoesNotExist: false);
            // Read Identdepencies
            var identDependencies = LoadTempIdentData_LoadIdentDeps(xr);
            //Read IdentState
            var identState = xr.ParseLongAttribute("IS", 0, false);
            //read xRef
            var xrefList = LoadTempIdentData_LoadCrossRef(xr);

            // IS holds the numeric value of IdentStates; the writer omits it for MissingReference,
            // so such an ident reads back as (IdentStates)0.
            return new TempIdentData(name, scope, referenceId, failsafe, identDependencies, (IdentStates)identState, xrefList);
        }

        private static List<CrossRefLocation> LoadTempIdentData_LoadCrossRef(XmlReader xr)
        {
            // The first Read enters CS and the second reaches the first C; an empty CS lands
            // straight on an end tag and yields an empty list.
            xr.Read();
            bool emptyCs = xr.IsEmptyElement;
            xr.Read();
            List<CrossRefLocation> xRefList = new List<CrossRefLocation>();
            // Once no C is left, ReadToNextSibling leaves the reader on the CS end tag, which ends
            // the loop.
            while (xr.NodeType != XmlNodeType.EndElement)
            {
                var nameXref = xr["N"];
                int netId = xr.ParseIntAttribute("NID", 0, true);
                int uid = xr.ParseIntAttribute("UID", 0, true);
                // OID, LN, AK and XH are optional because the writer leaves them out for 0, 0,
                // Regular and false, and these defaults restore exactly those values.
                int operationId = xr.ParseIntAttribute("OID", 0, false);
                int lineNo = xr.ParseIntAttribute("LN", 0, false);
                CrossRefAccessKind accessKind = xr.ParseEnum("AK", CrossRefAccessKind.Regular);
                bool hidden = xr.ParseBoolAttribute("XH", defaultValue: false, throwIfAttributeDoesNotExist: false);

                var xref = new CrossRefLocation(accessKind, lineNo, nameXref, netId, operationId, uid, hidden);
                xRefList.Add(xref);
                xr.ReadToNextSibling("C");
            }
            // Steps past the end tags of CS (if it has one) and ID so the caller's reader sits on
            // whatever follows the ident data.
            if (!emptyCs)
            {
                xr.Read();
            }
            xr.Read();
            return xRefList;
        }

        private static IList<int> LoadTempIdentData_LoadIdentDeps(XmlReader xr)
        {
            // Example: ID="3,7,,12" yields [3, 7, 12], because empty pieces are dropped; a
            // non-numeric piece makes Convert.ToInt32 throw, and a missing attribute means no
            // dependencies.
            string identDepArrayRaw = xr["ID"];
            if (string.IsNullOrEmpty(identDepArrayRaw))
            {
                return new List<int>(0);
            }

            return new List<int>(identDepArrayRaw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                    .Select(s => Convert.ToInt32(s))
                                                    .ToArray()
                                    );
        }

        #region Methods

        protected DateTime ParseAttribute_DateTime(XmlReader reader, string attributeName)
        {
            string attributeValue = reader[attributeName];
            if (attributeValue == null)
            {
                throw new IdentStorageManagerException("failed to read required attribute " + attributeName);
            }
            // A missing attribute raises IdentStorageManagerException, while a present but
            // malformed value fails inside XmlConvert instead.
            return System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
        }

        protected void ReadToNextElement(XmlReader xr)
        {
            var elementName = xr.Name;
            // Reads past every node that has the starting node's name and past every end tag,
            // stopping on the first node that is neither; on a self-closing element such as IDBD
            // this lands after it and after any closing tags that follow.
            while(xr.NodeType != XmlNodeType.EndElement && xr.Name == elementName || xr.NodeType == XmlNodeType.EndElement)
            {
                // read through ending
                xr.Read();
            }
        }

        public IIdent Load(IRequiredDataAndServicesForLoad requirements)
        {
            IIdent data;
            try
            {
                // read to <ID> element
                if (string.IsNullOrEmpty(requirements.XmlReader.Name))
                {
                    requirements.XmlReader.Read();
                }
                requirements.XmlReader.Read();
            }
            finally
            {
                // Because it sits in finally, LoadData is reached whether or not the positioning
                // reads throw.
                data = this.LoadData(requirements);
            }

            return data;
        }

        #endregion

    }
}
