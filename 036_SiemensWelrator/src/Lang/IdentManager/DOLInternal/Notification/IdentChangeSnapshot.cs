/*
 * Copies ident change notification data into plain lists so it can still be read after the
 * notification is handled. FromIIdentChanges queries the change source with the subscription
 * cookie. It builds one SingleIdentChanges per changed ref id, holding that id's basic and
 * extended change types. Each merge record is copied into a new MergedIdents with its own list of
 * deleted ref ids. The snapshot exposes both lists through IEnumerable properties, which
 * IdentManagerEventCollector walks when it builds adaption results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Notification
{
    public sealed class IdentChangeSnapshot
    {
        #region Fields

        /// <summary>
        /// Stored exactly as passed to the constructor, without copying. The constructor guarantees
        /// it is non-null.
        /// </summary>
        [NotNull] private readonly IList<SingleIdentChanges> _changedIdents;

        [NotNull] private readonly IList<MergedIdents> _mergedList;

        #endregion

        #region Properties

        public IEnumerable<SingleIdentChanges> ChangedIdents { get { return _changedIdents; } }

        public IEnumerable<MergedIdents> MergedIdents { get { return _mergedList; } }

        #endregion

        #region Constructor

        /// <exception cref="ArgumentNullException">If any argument is null</exception>
        public IdentChangeSnapshot([NotNull] IList<SingleIdentChanges> changedIdents, [NotNull] IList<MergedIdents> mergedIdents)
        {
            if (changedIdents == null)
                throw new ArgumentNullException(nameof(changedIdents));

            if (mergedIdents == null)
                throw new ArgumentNullException(nameof(mergedIdents));

            _changedIdents = changedIdents;
            _mergedList = mergedIdents;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Saves relevant data from the event for later use and since the event args are not held over the life 
        /// time of the cookie. After the cookie returns, those are always empty which is different from the 
        /// behavior before 2013 R1.
        /// </summary>
        /// <exception cref="ArgumentNullException">If any argument is null</exception>
        internal static IdentChangeSnapshot FromIIdentChanges([NotNull] IIdentChanges ic, [NotNull] IIdentManagerCookie cookie)
        {
            if (ic == null)
                throw new ArgumentNullException(nameof(ic));

            if (cookie == null)
                throw new ArgumentNullException(nameof(cookie));

            List<SingleIdentChanges> changedIdents = new List<SingleIdentChanges>();
            // Each changed ref id costs two more queries on ic, one for basic and one for extended
            // change types. The order of the returned ids is kept.
            foreach (var item in ic.GetChangedIdents(cookie))
            {
                SingleIdentChanges changes = new SingleIdentChanges(item, ic.GetChangeTypes(item), ic.GetExtendedChangeTypes(item));

                changedIdents.Add(changes);
            }

            // ToList runs the projection immediately; a deferred Select would read the merge
            // records only when enumerated, after the notification data is gone. Copying
            // DeletedIdentRefId into a new list gives the snapshot its own collection.
            var mergedList = ic.GetMergedIdents(cookie).Select(mi
                => new MergedIdents {TargetIdentRefId = mi.TargetIdentRefId, DeletedIdentRefId = new List<int>(mi.DeletedIdentRefId)}).ToList();

            return new IdentChangeSnapshot(changedIdents, mergedList);
        }

        #endregion

        #region Internal Types

        /// <summary>
        /// Per-ident record of one ref id and its two flag sets. Construction is public, but the
        /// getters are internal, so only this assembly reads them.
        /// </summary>
        public sealed class SingleIdentChanges
        {
            #region Properties

            internal int RefId { get; }

            internal IdentChangeTypes IdentChangeTypes { get; }

            internal ExtendedIdentChangeTypes ExtendedIdentChangeTypes { get; }

            #endregion

            #region Constructor

            public SingleIdentChanges(int refId, IdentChangeTypes identChangeTypes, ExtendedIdentChangeTypes extendedIdentChangeTypes)
            {
                RefId = refId;

                IdentChangeTypes = identChangeTypes;

                ExtendedIdentChangeTypes = extendedIdentChangeTypes;
            }
            #endregion
        }
        #endregion
    }
}
