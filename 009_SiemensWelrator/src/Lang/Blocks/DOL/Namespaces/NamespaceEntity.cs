/*
 * Exposes an IEC PLC object's name and namespace and routes changes to them through a data-access
 * object and a notification strategy. Name reads always go to the data access. Both name setters
 * funnel into SetFullyQualifiedName. It validates the entity name, writes both parts inside an
 * optional transaction, and then signals the change through the strategy.
 */
using System;

using Siemens.Welrator.Lang.Blocks.DACPrivate.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using PlatformInternal = Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class NamespaceEntity : INamespaceEntity
    {
        /// <inheritdoc />
        public string FullyQualifiedName => PlatformInternal.Namespaces.NamespaceUtilities.GetFullyQualifiedName(EntityName, Namespace);

        /// <inheritdoc />
        public string EntityName => DataAccess.EntityName;

        /// <inheritdoc />
        public string Namespace => DataAccess.Namespace;

        /// <summary>
        /// Gets or sets the associated with the IEC plc object which has the <see cref="INamespaceEntity"/>
        /// </summary>
        public IIECPLObject IecplObject { get; set; }

        #region - Properties -

        /// <summary>
        /// Source of EntityName and Namespace; nothing is cached in this class.
        /// </summary>
        private INamespaceDataAccess DataAccess { get; }

        // Potentially there are Simatic block / user data types operations/notification.
        private INamespaceNotificationStrategy NotificationStrategy { get; }

        #endregion

        #region - Constructor -

        /// <summary>
        /// All three arguments are required; a null argument throws at once.
        /// </summary>
        public NamespaceEntity(IIECPLObject iecplObject, INamespaceDataAccess dataAccess, INamespaceNotificationStrategy notificationStrategy)
        {
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
            DataAccess = dataAccess ?? throw new ArgumentNullException(nameof(dataAccess));
            NotificationStrategy = notificationStrategy ?? throw new ArgumentNullException(nameof(notificationStrategy));
        }

        #endregion

        #region - INamespace -

        public bool SetEntityName(string nameToSet)
        {
            if (nameToSet is null)
            {
                throw new ArgumentNullException(nameof(nameToSet));
            }
            if (nameToSet.Length == 0)
            {
                throw new ArgumentException("can't set empty entity name", nameof(nameToSet));
            }

            // Keeps the current namespace and replaces only the entity name.
            SetFullyQualifiedName(nameToSet, Namespace);
            return true;
        }

        /// <summary>
        /// The namespace is not validated here; SetFullyQualifiedName checks only the entity name.
        /// </summary>
        public bool SetNamespace(string namespaceToSet)
        {
            SetFullyQualifiedName(EntityName, namespaceToSet);
            return true;
        }

        #endregion

        #region - IFullyQualifiedName -

        public bool SetFullyQualifiedName(string entityName, string namespaceName)
        {
            if (entityName is null)
            {
                throw new ArgumentNullException(nameof(entityName));
            }
            if (entityName == string.Empty)
            {
                throw new ArgumentException("can't set empty entity name", nameof(entityName));
            }

            // The online strategies return null; a using statement on null skips disposal, so the
            // write then runs without a transaction.
            using (NotificationStrategy.GetSplTransactionManager()?.OpenTransaction())
            {
                DataAccess.SetFullyQualifiedName(entityName, namespaceName);
            }

            // Fires after the transaction block has been left, so listeners run after the write is
            // finished.
            NotificationStrategy.NotifyFullyQualifiedNameChanged();
            // Invalid input throws instead, so this method never returns false.
            return true;
        }

        #endregion
    }
}
