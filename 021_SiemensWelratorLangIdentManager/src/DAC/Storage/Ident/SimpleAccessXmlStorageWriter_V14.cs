/*
 * Writes a simple-access ident as XML. The base content comes first, then a "SAD" element with the
 * operand range, the UTC modification time and the modifier. It also stores the ident's link in
 * the Tags relation. When that link is new, it copies the modified time of the linked object into
 * the ident data, so a later "MT" reflects the tag.
 */
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class SimpleAccessXmlStorageWriter_V14 : WelratorStorageXmlStorageWriter_V14
    {
        /// <summary>
        /// Shared instance; the constructor is protected, so only this instance or subclasses
        /// create objects.
        /// </summary>
        public static readonly SimpleAccessXmlStorageWriter_V14 Instance = new SimpleAccessXmlStorageWriter_V14();

        protected SimpleAccessXmlStorageWriter_V14()
        {
            // singleton
        }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base content is written first, so "SAD" follows it, matching the order in which
            // the reader loads it.
            base.StoreIdentData(requirements);

            var simAccessData = (TempSimpleAccessData)requirements.IdentData;
                                    
            requirements.XmlWriter.WriteStartElement("SAD");
            
            // Enum.ToObject turns the stored value into the enum. A value with no name is written
            // as its number, for example "9".
            var range = (OperandRange)System.Enum.ToObject(typeof(OperandRange), simAccessData.Range);
            var simAccModifier = (SimpleAccessModifier)System.Enum.ToObject(typeof(SimpleAccessModifier), simAccessData.SimAccModifier);

            requirements.XmlWriter.WriteAttributeString("R", range.ToString());
            // The time is written in XML date format, converted to UTC.
            requirements.XmlWriter.WriteAttributeString("MT", XmlConvert.ToString(simAccessData.ModificationTime, XmlDateTimeSerializationMode.Utc));
            // The modifier's enum name is written, which FromXmlValue maps back for None,
            // Peripherie and Quality.
            requirements.XmlWriter.WriteAttributeString("SAM", simAccModifier.ToString());
            
            requirements.XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Stores the external link of the specified ident.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="linkCollectionService">The link collection service.</param>
        /// <returns></returns>
        public override FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            IFixedIndexLinkCollectionHandler linkHandler = linkCollectionService.GetFixedIndexLinkCollectionHandler(RelationIdentifier.Tags);
            // -1 here means the ident had no tag link before this store.
            int index = linkHandler.GetIndexOfLinkedObjectForIdent(ident.RefId);
            FixedIndex result = base.StoreExternalLinkInternal(ident, linkCollectionService, RelationIdentifier.Tags);
            // A newly created link copies the time of the linked object. For example, if the index
            // was -1 before and the result is 4, the time is taken from the object at 4; if the
            // index was 2 before, nothing changes.
            if (index == -1 && result.Index != -1)
            {
                TempSimpleAccessData simAccData = (TempSimpleAccessData)((IIdentPrivate)ident).IdentData;
                ICoreObject linkedObject = linkHandler.GetLinkedObjectAtIndex(result.Index)?.Get();
                if (linkedObject != null)
                {
                    simAccData.ModificationTime = linkedObject.GetCoreAttributes().ModifiedTime;
                }
            }
            return result;
        }
    }
}
