/*
 * Declares storage for block-name lookup data of an FBlock. The Create methods turn the block and
 * its references into a string. The Read methods parse such data back from an XmlReader into
 * name-to-block mappings, using the same block and references to resolve entries.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using Siemens.Welrator.Safety.Tia.FOM.Common;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IBlocknameLookupStorage
    {
        string CreateOldBlockNameLookupTable(IFBlock fBlock, IFBlockReferences blockReferences);

        /// <summary>
        /// Returns a dictionary, so each name maps to exactly one IOfflineBlockBase.
        /// </summary>
        IDictionary<string, IOfflineBlockBase> ReadOldLookupTable(IFBlock fBlock, IFBlockReferences blockReferences, bool withInvalidReferencesAsNull, XmlReader lookuptableXmlReader);

        string CreateOriginalBlocknameList(IFBlock fBlock, IFBlockReferences blockReferences);

        /// <summary>
        /// Returns a collection of pairs rather than a dictionary, so the same name may occur more
        /// than once.
        /// </summary>
        ICollection<KeyValuePair<string, IOfflineBlockBase>> ReadOldOriginalBlocknameList(IFBlock fBlock, IFBlockReferences blockReferences, bool withInvalidReferencesAsNull, XmlReader listXmlReader);

        /// <summary>
        /// Reads XML from reader, applies the uint-to-uint mapping in identMergeInfos to the
        /// idents, and returns the result as a string.
        /// </summary>
        string ChangeIdents(XmlReader reader, IDictionary<uint, uint> identMergeInfos);
    }
}
