/*
 * Carries the offline documents whose fingerprints changed; the constructor rejects a null
 * sequence but accepts an empty one.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The offline documents whose fingerprints changed.
    /// </summary>
    public class OfflineDocumentFingerprintChangeNotification
    {
        public IEnumerable<SplDocument> Documents { get; }

        public OfflineDocumentFingerprintChangeNotification(IEnumerable<SplDocument> documents)
        {
            if (documents == null)
                throw new ArgumentNullException("documents");

            // The reference is stored, not copied, so later changes to the sequence show through
            // Documents.
            Documents = documents;
        }
    }
}
