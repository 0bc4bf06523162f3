namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification; 


    /// <summary>
    /// Variant for read use, where no notification type is passed.
    /// </summary>
    internal interface IIdentEventDispatcherForRead : IIdentEventDispatcher
    {
        /// <summary>
        /// Adds a changed ident for read
        ///</summary>
        void AddChangedIdent(IIdent ident, IdentChangeTypes identChangeType);

        void AddChangedIdent(IIdent ident, ExtendedIdentChangeTypes extIdentChangeType);

        /// <summary>
        /// Adds a merged ident
        /// </summary>
        void AddMergedIdents(IIdent deletedIdent, IIdent targetIdent);
    } 
}
