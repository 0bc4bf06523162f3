/*
 * Builds an IdentAccess for a watch table. It looks up the IdentManager of the table's core object
 * and registers with it, with or without eventing. It then picks notifications to match and
 * combines the returned cookie with an input parser made for the table.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.VatService.Businesslogic.InputParser;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    /// <summary>
    /// Creates the IdentAccess of a watch table: the table registers at the IdentManager of its core object, gets an
    /// input parser of its own and, with eventing, the IdentManager's notifications.
    /// </summary>
    internal class IdentAccessFactory : IIdentAccessFactory
    {
        public IdentAccessFactory(IVarTableStorage table)
        {
            // A null table fails here, at construction, and not later in CreateIdentAccess.
            Table = table ?? throw new ArgumentNullException(nameof(table));
        }

        protected IVarTableStorage Table { get; }

        public virtual IIdentAccess CreateIdentAccess(bool withEventing)
        {
            IIdentManager identManager = IdentManagerUtilities.GetIdentManagerFor(Table.CoreObject);
            IIdentManagerCookie cookie = identManager.Register(withEventing ? IdentManagerRegisterMode.EventingEnabled : IdentManagerRegisterMode.NoEventing);

            // The notifications follow the register mode. With eventing, the IdentManager's
            // INotificationServiceIdent service is wrapped. Without it, a dummy stands in, so
            // IdentAccess always gets an object.
            IIdentAccessNotifications notifications = withEventing
                ? (IIdentAccessNotifications)new IdentAccessNotifications((INotificationServiceIdent)identManager.GetService(typeof(INotificationServiceIdent)))
                : new IdentAccessNotificationsDummy();

            return new IdentAccess(cookie, LoadInputParser(), notifications);
        }

        /// <summary>
        /// Protected so that derived factories can reuse it. Each call goes through a new
        /// VatInputParserFactory for Table.
        /// </summary>
        protected IVatInputParser LoadInputParser()
        {
            return new VatInputParserFactory().CreateInputParserFor(Table);
        }
    }
}
