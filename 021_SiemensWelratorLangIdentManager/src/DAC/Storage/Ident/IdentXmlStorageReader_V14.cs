/*
 * Reads the parts every ident kind shares from XML and serves as the base of the per-kind readers.
 * Load positions the reader on the operand's contents and then calls the virtual LoadData, which
 * subclasses override to chain their own stages; the base version returns null. LoadTempIdentData
 * reads name, scope, reference id, fail-safe flag, dependency list and state from the current
 * element's attributes. It then steps into its children to collect cross-reference locations,
 * leaving the reader after them for the next stage.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class IdentXmlStorageReader_V14 : ILoadIdentBLFromXml, ILoadIdentBLFromXmlImpl
    {
        protected IdentXmlStorageReader_V14()
        {
        }

        /// <summary>
        /// The base kind has nothing of its own to load, so Load returns null unless a subclass
        /// overrides this.
        /// </summary>
        public virtual IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // base ident
            return null;
        }

        protected TempIdentData LoadTempIdentData(XmlReader xr)
        {
            // Attributes: N is the name, S the scope (default Local), RID the reference id, FS the
            // fail-safe flag (default false) and IS the state (default 0).
            string nameAttribute = xr.ParseStringAttribute("N");
            OperandScope scopeAttribute = xr.ParseEnum("S", OperandScope.Local);
            int refId = xr.ParseIntAttribute("RID", 0, true);
            bool failsafe = xr.ParseBoolAttribute("FS", false, false);
            // Dependencies and state are read while the reader is still on the element, before the
            // cross-reference step moves it off and its attributes are no longer available.
            IList<int> identDeps = this.LoadTempIdentData_LoadIdentDeps(xr);
            long identState = xr.ParseLongAttribute("IS", 0L, false);
            List<CrossRefLocation> allLocations = this.LoadTempIdentData_LoadCrossRef(xr);
            // The storage identifier is left null at this stage.
            return new TempIdentData(nameAttribute, scopeAttribute, refId, failsafe, identDeps, (IdentStates)identState, allLocations, (StorageIdentifier)null);
        }

        /// <summary>
        /// Expects the reader on the ident element. The first Read reaches the cross-reference
        /// container and the second reaches its first child, or whatever follows if the container
        /// is empty. Child attributes are parsed until an end element is met.
        /// </summary>
        private List<CrossRefLocation> LoadTempIdentData_LoadCrossRef(XmlReader xr)
        {
            // skip to position of cross refs
            xr.Read();
            // Captured before the next Read because IsEmptyElement describes only the current
            // node, and an empty container has no end tag to skip later.
            bool emptyContainer = xr.IsEmptyElement;
            xr.Read();

            // position of first cross ref element
            List<CrossRefLocation> crossRefs = new List<CrossRefLocation>();

            // The loop stops at the first end element; after the last C sibling, ReadToNextSibling
            // leaves the reader on the container's end tag.
            while (xr.NodeType != XmlNodeType.EndElement)
            {
                // load properties
                string name = xr["N"];
                int nwId = xr.ParseIntAttribute("NID", 0, true);
                int uniqueId = xr.ParseIntAttribute("UID", 0, true);
                int portNumber = xr.ParseIntAttribute("OID", 0, false);
                int lineNumber = xr.ParseIntAttribute("LN", 0, false);
                CrossRefAccessKind accessType = xr.ParseEnum<CrossRefAccessKind>("AK", CrossRefAccessKind.Write);
                bool is_signed = xr.ParseBoolAttribute("XH", false, false);

                // add sequence element
                var crossRef = new CrossRefLocation(accessType, lineNumber, name, nwId, portNumber, uniqueId, is_signed);
                crossRefs.Add(crossRef);

                // advance reader
                xr.ReadToNextSibling("C");
            }

            // move to cross ref end (if the container has one) and past it
            if (!emptyContainer)
            {
                // Steps over the container's end tag; an empty container has none, because the
                // second Read at the top already passed it.
                xr.Read();
            }
            // One more Read moves on to the node where the next loading stage continues.
            xr.Read();

            return crossRefs;
        }

        private IList<int> LoadTempIdentData_LoadIdentDeps(XmlReader xr)
        {
            // ID holds a comma-separated list. A missing or empty attribute gives an empty list,
            // and empty entries are dropped, so "1,,2" gives [1,2]. A non-numeric entry makes
            // Convert.ToInt32 throw FormatException.
            var identDepsAttribute = xr["ID"];
            if (string.IsNullOrEmpty(identDepsAttribute))
            {
                return new List<int>();
            }
            else
            {
                return new List<int>(
                    identDepsAttribute
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => Convert.ToInt32(s))
                        .ToArray());
            }
        }

        /// <summary>
        /// The attribute is required: a missing one throws IdentStorageManagerException, and the
        /// value is parsed as an XML date converted to UTC.
        /// </summary>
        protected DateTime ParseAttribute_DateTime(XmlReader reader, string attributeName)
        {
            string stringValue = reader[attributeName];
            if (stringValue == null)
            {
                throw new IdentStorageManagerException("failed to read required attribute " + attributeName);
            }

            return XmlConvert.ToDateTime(stringValue, XmlDateTimeSerializationMode.Utc);
        }

        protected void ReadToNextElement(XmlReader xr)
        {
            string nextNodeName = xr.Name;
            // Since && binds tighter than ||, this reads (not an end element and same name) or an
            // end element. It skips end tags and further elements named like the starting node,
            // stopping at the first node that is neither.
            while (xr.NodeType != XmlNodeType.EndElement && xr.Name == nextNodeName || xr.NodeType == XmlNodeType.EndElement)
            {
                xr.Read();
            }
        }

        /// <summary>
        /// The reader must start before or on the operand element; it is advanced into that
        /// element's contents before LoadData runs.
        /// </summary>
        public IIdent Load(IRequiredDataAndServicesForLoad requirements)
        {
            IIdent ident;
            // LoadData runs in finally, so it executes even if positioning throws; if LoadData
            // then throws too, its exception replaces the first one.
            try
            {
                // skip node name if set in tag correspond
                // to read all ident elements independent if ident is inside NW or not.
                if (string.IsNullOrEmpty(requirements.XmlReader.Name))
                {
                    requirements.XmlReader.Read();
                }

                // move to contents of Operand element
                requirements.XmlReader.Read();
            }
            finally
            {
                // load single operand subclass
                ident = this.LoadData(requirements);
            }

            return ident;
        }
    }
}
