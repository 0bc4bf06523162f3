/*
 * Writes one ident as XML: a root element named after its IdentBusinessLogics value, then an ID
 * element carrying the ident's attributes, then a CS element with one C child per cross-reference
 * location. StoreIdent fixes the order as root start, ident data, root end. The virtual pieces let
 * derived writers add their own output after the ID element while the root is still open. Optional
 * attributes are left out when they hold the value the reader falls back to, so the output still
 * round-trips. External-link indexes are produced separately, through StoreExternalLink.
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
    /// <summary>
    /// The protected constructor means that only derived classes can create instances.
    /// </summary>
    class IdentXmlStorageWriter_V14 : IStoreIdentBLToXmlPart, IStoreIdentBLToXmlPartImpl
    {
        protected IdentXmlStorageWriter_V14() { }



        #region IStoreIdentBLToXmlPartImpl Methods

        public virtual FixedIndex StoreExternalLink(IIdent iident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            // Returns a default FixedIndex without looking at the ident or the service; an
            // override can pass a relation to StoreExternalLinkInternal instead.
            return new FixedIndex();
        }

        protected FixedIndex StoreExternalLinkInternal(IIdent iident, IFixedIndexLinkCollectionService linkCollectionService, RelationIdentifier relationIdentifier)
        {
            var result = new FixedIndex();
            // Outcomes: relation None, an ident that is not an Ident, or no external object each
            // give an empty FixedIndex. A live external object, or a deleted one that IsTRef, gets
            // its index from the service. A deleted object that is not a TRef gets an empty one.
            if (relationIdentifier != RelationIdentifier.None)
            {
                var inner = (iident as DOL.IdentBl.Ident)?.GetExternalObject();
                if (inner == null)
                {   // Without linkage to external object no value is written
                    return result;
                }
                if (inner.IsDeleted == false || inner.IsTRef)
                {
                    return linkCollectionService.GetOrCreate_IndexForExternalDependency(
                        new ExternalObjectUsingObjectFrame(inner),
                        relationIdentifier
                    );
                }
            }
            return result;
        }

        /// <inheritdoc/>
        public virtual void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // Every attribute of ID must be written before CS opens, because XmlWriter only
            // accepts attributes while the start tag is still open.
            requirements.XmlWriter.WriteStartElement("ID");
                                                                                        requirements.XmlWriter.WriteAttributeString("N", requirements.IdentData.Name);
                                                                                        requirements.XmlWriter.WriteAttributeString("S", EnumConverter.ToString(requirements.IdentData.Scope));
            requirements.XmlWriter.WriteAttributeString("RID", requirements.IdentData.RefId.ToString(CultureInfo.InvariantCulture));
                // FS goes through a helper that is given false as its default, and the reader also
                // falls back to false when FS is absent.
                requirements.XmlWriter.WriteAttribute        ("FS", requirements.IdentData.Failsafe, defaultValue: false);
            // Left out for MissingReference; the reader then falls back to 0.
            if (requirements.IdentData.IdentState != IdentStates.MissingReference)
            {
                requirements.XmlWriter.WriteAttributeString("IS", ((long)requirements.IdentData.IdentState).ToString());
            }
            if (requirements.IdentData.IdentDependencies.Count > 0)                     {
                // Joined with commas, so [3, 7] becomes "3,7", which is the format the reader
                // splits.
                requirements.XmlWriter.WriteAttributeString("ID", requirements.IdentData.IdentDependencies.Join(","));
            }
            // CS is written even when there are no locations, so ID always has a child element;
            // the reader depends on this when it steps into ID.
            requirements.XmlWriter.WriteStartElement("CS");
            foreach(var xref in requirements.IdentData.XRefLocationsEnumerable)
            {
                requirements.XmlWriter.WriteStartElement("C");
                if (xref.Name != null)
                {
                    requirements.XmlWriter.WriteAttributeString("N",  xref.Name);
                }
                requirements.XmlWriter.WriteAttributeString("NID",    xref.NetId.ToString());
                requirements.XmlWriter.WriteAttributeString("UID",    xref.UId.ToString());
                // OID, LN, AK and XH appear only when they differ from 0, 0, Regular and false,
                // which are the reader's defaults.
                if (xref.OperationId != 0)
                {
                    requirements.XmlWriter.WriteAttributeString("OID", xref.OperationId.ToString());
                }
                if (xref.LineNo != 0)
                {
                    requirements.XmlWriter.WriteAttributeString("LN", xref.LineNo.ToString());
                }
                if(xref.AccessKind != CrossRefAccessKind.Regular)
                {
                    requirements.XmlWriter.WriteAttributeString("AK", EnumConverter.ToString(xref.AccessKind));
                }
                if (xref.Hidden)
                {
                    requirements.XmlWriter.WriteAttributeString("XH", "1");
                }
                requirements.XmlWriter.WriteEndElement();
            }
            // Closes CS and then ID; the root element stays open for StoreIdentRootEnd.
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
            // EnumConverter turns the business-logic value into the name of the root element,
            // which StoreIdentRootEnd closes later.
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
