namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// View of the block ident cache used by the ident helpers, which map idents to integer
    /// reference ids for XML storage.
    /// </summary>
    internal interface IDebugBlockIdentCacheForIdentHelper
    {
        /// <summary>
        /// Container with all cached idents.
        /// </summary>
        IDictionary<int, object> AssociatedIdents { get; }

        /// <summary>
        /// Returns an ident for the associated ident reference id from the cache.
        /// </summary>
        IIdent GetIdentFromRefId(int refId);

        /// <summary>
        /// For debug purposes only.
        /// </summary>
        void CompareBinaryCoding(IIdent ident1, IIdent ident2);

        /// <summary>
        /// Checks the identity of cached identity string representation and the ident given.
        /// </summary>
        bool IdentHasSameContent(IIdent ident1, IIdent ident2);

        /// <summary>
        /// Adds a list of ident and references pairs that already have been written to given xml writer,
        /// if the ident for the referemce id given has not already been written.
        /// </summary>
        /// <param name="identsToWrite">The collection of idents and corresponding refids that have already been written.</param>
        /// <param name="writer">The xml writer to write to.</param>
        /// <param name="refId">The refid of the ident to check against.</param>
        void CheckAssociatedIdentIsAlreadyWritten(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId);

        /// <summary>
        /// Returns the refid for a given ident with given string representation.
        /// </summary>
        int GetRefIdForIdent(IIdent ident);

        /// <summary>
        /// Returns the instance of the constant ident helper.
        /// </summary>
        IIdentHelper GetConstantHelper();
    }
}
