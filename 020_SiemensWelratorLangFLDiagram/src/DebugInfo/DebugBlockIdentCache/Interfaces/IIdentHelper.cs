namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Converts one kind of ident to and from XML and caches it under a reference id.
    /// </summary>
    internal interface IIdentHelper
    {
        /// <summary>
        /// Caches the ident string representation with the refid given.
        /// </summary>
        IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache);

        /// <summary>
        /// For debug purposes only.
        /// </summary>
        bool HasSameContent(IIdent ident1, IIdent ident2);

        /// <summary>
        /// Writes a xml blob representation for the given ident as a begin element of kind 
        /// type with properties given, end element and writes the data of the ident casted to the corresponding ident blob type.
        /// Before writing the ident content it tries to write any associated ident before, if its already not been 
        /// written between the begin elements.
        /// </summary>
        /// <param name="identsToWrite">The collection of idents and corresponding refids that already have been written.</param>
        /// <param name="writer">The xml writer to write to.</param>
        /// <param name="refId">The refid of the ident to write.</param>
        /// <param name="ident">The ident to write.</param>
        void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident);

        /// <summary>
        /// Reads the corresponding ident from the xml reader blob given, depending on the current element name.
        /// Reads any additional associated ident blobs before casting the data to the corresponding ident and returns it.
        /// Adds it to the cache.
        /// </summary>
        /// <param name="reader">The xml reader to read from.</param>
        IIdent ReadIdentXml(XmlReader reader, out int refId);
    }
}
