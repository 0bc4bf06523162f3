/*
 * Writes one ident as XML: a root element named after its IdentBusinessLogics value, then an ID
 * element with the ident's attributes, then a CS element with one C child per cross-reference
 * location. StoreIdent always runs root start, ident data and root end in that order, and derived
 * writers extend StoreIdentData to add elements after ID. Optional attributes are omitted when
 * they equal the reader's fallback value. A shared Instance serves all writes. Before an
 * external-link index is requested, an external object already marked deleted is fetched once
 * more.
 */
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using CrossRefAccessKind = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    class IdentXmlStorageWriter_V15 : IStoreIdentBLToXmlPart, IStoreIdentBLToXmlPartImpl
    {
        // force factory to use Instance property
        protected IdentXmlStorageWriter_V15() { }

        #region Factory

        /// <summary>
        /// Single shared writer; the protected constructor stops other code from creating more
        /// while derived writers can still chain to it.
        /// </summary>
        public static readonly IdentXmlStorageWriter_V15 Instance = new IdentXmlStorageWriter_V15();

        #endregion

        #region IStoreIdentBLToXmlPartImpl Methods
        public virtual FixedIndex StoreExternalLink(IIdent iident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            // Returns a default FixedIndex without using either argument; an override can supply a
            // relation through StoreExternalLinkInternal.
            return new FixedIndex();
        }

        protected FixedIndex StoreExternalLinkInternal(IIdent iident, IFixedIndexLinkCollectionService linkCollectionService, RelationIdentifier relationIdentifier)
        {
            var result = new FixedIndex();
            // With relation None, or when the ident is not an Ident, nothing is looked up and the
            // empty FixedIndex is returned.
            if (relationIdentifier != RelationIdentifier.None)
            {
                var externalObject = (iident as DOL.IdentBl.Ident)?.GetExternalObject();
                if (externalObject == null)
                {   // Without linkage to external object no value is written
                    return result;
                }
                if (externalObject.IsDeleted)
                {   // changes #17811 : issue (also see #17465)
                    // Contract: Externals can change their state into 'deleted' after we have pulled them.
                    // we have to pull them again
                    (iident as DOL.IdentBl.Ident)?.ReloadLink_ToExternalObject();
                    // The check below then runs on the refreshed object, so an object that came
                    // back live is indexed instead of skipped.
                    externalObject = (iident as DOL.IdentBl.Ident)?.GetExternalObject();
                }
                // Case table: not deleted gives an index, deleted but IsTRef gives an index,
                // deleted and not TRef falls through to the empty FixedIndex.
                if (externalObject.IsDeleted == false || externalObject.IsTRef)
                {
                    return linkCollectionService.GetOrCreate_IndexForExternalDependency(
                        new ExternalObjectUsingObjectFrame(externalObject),
                        relationIdentifier
                    );
                }
            }
            return result;
        }

        /// <inheritdoc/>
        public virtual void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // All ID attributes must be written before CS opens, because XmlWriter accepts
            // attributes only while the start tag is still open.
            requirements.XmlWriter.WriteStartElement("ID");
                requirements.XmlWriter.WriteAttributeString("N", requirements.IdentData.Name);
                requirements.XmlWriter.WriteAttributeString("S", EnumConverter.ToString(requirements.IdentData.Scope));
            requirements.XmlWriter.WriteAttributeString("RID", requirements.IdentData.RefId.ToString(CultureInfo.InvariantCulture));
                // FS uses a helper with false as its default, which matches the reader's fallback
                // when FS is absent.
                requirements.XmlWriter.WriteAttribute        ("FS", requirements.IdentData.Failsafe, defaultValue: false);
            // Omitted for MissingReference, so the reader yields state 0 for such an ident.
            if (requirements.IdentData.IdentState != IdentStates.MissingReference)
            {
                requirements.XmlWriter.WriteAttributeString("IS", ((long)requirements.IdentData.IdentState).ToString());
            }
            if (requirements.IdentData.IdentDependencies.Count > 0)
            {
                // Comma-joined, e.g. [3, 7] becomes "3,7", which is the format the reader splits
                // back into integers.
                requirements.XmlWriter.WriteAttributeString("ID", requirements.IdentData.IdentDependencies.Join(","));
            }
            // Written even with no locations, so ID always has a child element for the reader to
            // step into.
            requirements.XmlWriter.WriteStartElement("CS");
            foreach (var xref in requirements.IdentData.XRefLocationsEnumerable)
            {
                requirements.XmlWriter.WriteStartElement("C");
                if (xref.Name != null)
                {
                    requirements.XmlWriter.WriteAttributeString("N", xref.Name);
                }
                requirements.XmlWriter.WriteAttributeString("NID", xref.NetId.ToString());
                requirements.XmlWriter.WriteAttributeString("UID", xref.UId.ToString());
                // OID, LN, AK and XH are written only when they differ from 0, 0, Regular and
                // false, which are the values the reader restores when they are missing.
                if (xref.OperationId != 0)
                {
                    requirements.XmlWriter.WriteAttributeString("OID", xref.OperationId.ToString());
                }
                if (xref.LineNo != 0)
                {
                    requirements.XmlWriter.WriteAttributeString("LN", xref.LineNo.ToString());
                }
                if (xref.AccessKind != CrossRefAccessKind.Regular)
                {
                    requirements.XmlWriter.WriteAttributeString("AK", EnumConverter.ToString(xref.AccessKind));
                }
                if (xref.Hidden)
                {
                    requirements.XmlWriter.WriteAttributeString("XH", "1");
                }
                requirements.XmlWriter.WriteEndElement();
            }
            // Closes CS and then ID, leaving the root open so that derived writers can append
            // after ID before StoreIdentRootEnd.
            requirements.XmlWriter.WriteEndElement();
            requirements.XmlWriter.WriteEndElement();
        }

        /// <inheritdoc/>
        public virtual void StoreIdentRootEnd(XmlWriter writer)
        {
            writer.WriteEndElement();
        }

        /// <inheritdoc/>
        public virtual void StoreIdentRootStart(IdentBusinessLogics identBl, XmlWriter writer)
        {
            // The root element's name is the EnumConverter string of the business-logic value.
            writer.WriteStartElement(EnumConverter.ToString(identBl));
        }

        /// <inheritdoc/>
        public void StoreIdent(IRequiredDataAndServicesForStore requirements)
        {
            this.StoreIdentRootStart(requirements.IdentBl, requirements.XmlWriter);
            this.StoreIdentData(requirements);
            this.StoreIdentRootEnd(requirements.XmlWriter);
        }
        #endregion
    }
}
