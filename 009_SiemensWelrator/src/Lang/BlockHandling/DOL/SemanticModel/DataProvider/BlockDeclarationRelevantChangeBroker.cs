using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DACPrivate;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockType = Siemens.Welrator.Lang.Model.Idents.BlockType;
using Siemens.Welrator.Lang.Model.Blocks;


namespace Siemens.Welrator.Lang.BlockHandling.DOL.SemanticModel.DataProvider
{
    /// <summary>
    /// This class implements notifications about block declaration relevant changes initiated
    /// on the DOL level, e.g. renaming a block using the HWCN.
    /// </summary>
    /// <remarks>The changes are notified via core objects and must be handed over to the DataProvider.</remarks>
    internal class BlockDeclarationRelevantChangeBroker : DlcBase, IBlockDeclarationRelevantChangeSubscriptions,
        Siemens.Welrator.Lang.BlockHandling.DACPrivate.DeclarationDataProvider.IBlockDeclarationRelevantCoreObjectChanges,
        Siemens.Welrator.PlcLanguages.DACPrivate.IBlockDeclarationRelevantPropertyAdapterChanges,
        Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.DataProvider.IBlockDeclarationRelevantIecplObjectChanges
    {
        //
        // Internal state
        //
        private int m_NextFreeClientId = 1;
        /// <summary>
        /// Keyed by working-context scope; an entry is created on first subscribe and is not
        /// removed when its last handler unsubscribes, so RequiresNotification stays true for that
        /// scope.
        /// </summary>
        private readonly IDictionary<string, ScopeSubscription> m_Subscriptions = new Dictionary<string, ScopeSubscription>();
        /// <summary>
        /// Holds at most one block whose OnBlockCreated was deferred because name or type was not
        /// yet set; a later name or type notification for the same object turns into BlockCreated
        /// and clears it.
        /// </summary>
        private ICoreObject m_CoreObjectCreatedInIncompleteState;


        //
        // public methods
        //

        #region IBlockDeclarationRelevantChangeSubscriptions implementation
        /// <summary>
        /// Subscribes a handler for block declaration relevant changes.
        /// </summary>
        /// <param name="handler">Handler helper for the entity type the subscription is for.</param>
        /// <param name="forWorkingContextScope">Scope of the working context the change subscription is for.</param>
        /// <returns>Id for the subscription. Needed to unsubscribe.</returns>
        public int Subscribe(HandleEntityDeclarationRelevantChanges handler, string forWorkingContextScope)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            // no locking required since this is accessed in the engineer thread only anyway
            int clientId = m_NextFreeClientId++;
            // A null scope makes the dictionary lookup throw ArgumentNullException.
            ScopeSubscription scopeSubscriptions;
            if (!m_Subscriptions.TryGetValue(forWorkingContextScope, out scopeSubscriptions))
            {
                scopeSubscriptions = new ScopeSubscription();
                m_Subscriptions.Add(forWorkingContextScope, scopeSubscriptions);
            }
            // Ids are unique across all scopes, so Add cannot hit a duplicate key unless the
            // counter overflows.
            scopeSubscriptions.AddClientHandler(clientId, handler);
            return clientId;
        }

        /// <summary>
        /// Unsubscribes from block declaration relevant changes.
        /// </summary>
        /// <param name="subscriptionId">Id of subscription that is cancelled, as it was provided
        /// when subscribing for declaration relevant changes.</param>
        /// <param name="forWorkingContextScope">Scope of the working context the change subscription is for.</param>
        public void Unsubscribe(int subscriptionId, string forWorkingContextScope)
        {
            ScopeSubscription scopeSubscription;
            // Unsubscribing from a scope that never had a subscription is treated as a caller
            // error, not ignored.
            if (!m_Subscriptions.TryGetValue(forWorkingContextScope, out scopeSubscription))
            {
                throw new InvalidOperationException("No subscription for working context scope " + forWorkingContextScope);
            }
            scopeSubscription.RemoveClientHandler(subscriptionId);
        }

        #endregion IBlockDeclarationRelevantChangeSubscriptions implementation

        #region DlcBase implementation

        protected override void Detach()
        {
            // Dropping the pending object too ensures no deferred BlockCreated fires after detach.
            m_Subscriptions.Clear();
            m_CoreObjectCreatedInIncompleteState = null;
            base.Detach();
        }

        #endregion DlcBase implementation

        #region IBlockDeclarationRelevantIecplObjectChanges implementation

        public void OnBlockCreated(IIECPLObject iecplObject)
        {
            DebugLog(iecplObject, "OnBlockCreated()");
            // With no subscribers even the deferred-creation bookkeeping is skipped, so a block
            // created before the first Subscribe is never reported as created.
            if (!RequiresNotification())
            {
                return;
            }

            // To detect name changes by property adapter, remember CoreObject if current 
            // block properties are not sufficient to derive block declaration.
            if (!IsBlockNameAndTypeInitialized(iecplObject.CoreObject))
            {
                // Overwrites any earlier pending object; if two blocks are created incomplete in a
                // row, the first one never gets its BlockCreated.
                m_CoreObjectCreatedInIncompleteState = iecplObject.CoreObject;
                return;
            }
            InvokeClientHandler(iecplObject, DeclarationRelevantChangeTypes.BlockCreated);
        }

        public void OnBlockCopied(ICoreObject coreObject)
        {
            DebugLog(coreObject, "OnBlockCopied()");
            if (!RequiresNotification())
            {
                return;
            }
            //OK: Copy is only possible if block properties fit for calculating the declaration.

            if (!IsBlockNameAndTypeInitialized(coreObject))
            {
                // This is unexpected, because a block could not be copy/pasted before name and type
                // are initialized.
                // But even IF would get this event for an uninitialized block, then we can ignore it safely,
                // because an IECPLObject is not yet available and thus, the DataProvider does
                // not know the uninitialized block yet.
                return;
            }
            // Copies are reported as BlockCreated because subscribers only need to learn about a
            // new declaration.
            InvokeClientHandler(coreObject.GetIECPLObject(), DeclarationRelevantChangeTypes.BlockCreated);
        }

        public void OnBlockDeleting(ICoreObject coreObject)
        {
            DebugLog(coreObject, "OnBlockDeleting()");
            if (!RequiresNotification())
            {
                return;
            }

            if (!IsBlockNameAndTypeInitialized(coreObject))
            {
                // This is also unexpected, because a block could not be deleted before name and type
                // are initialized.
                return;
            }
            // Sent before deletion completes, while the IECPL object and its working context can
            // still be resolved.
            InvokeClientHandler(coreObject.GetIECPLObject(), DeclarationRelevantChangeTypes.BlockDeleting);
        }

        public void OnBlockNameChanged(ICoreObject coreObject)
        {
            DebugLog(coreObject, "OnBlockNameChanged()");
            if (!RequiresNotification())
            {
                return;
            }
            // Names arriving while the type is still unspecified are dropped; creation is then
            // reported later by OnBlockTypeChanged.
            if (!IsBlockNameAndTypeInitialized(coreObject))
            {
                return;
            }
            // If m_CoreObjectCreatedInIncompleteState is set, we initially got OnBlockCreated, but without a name,
            // because it was not set by the propertyAdapter. We use IECPLObject(full namespace name included) now as a second time.
            if (Object.Equals(m_CoreObjectCreatedInIncompleteState, coreObject))
            {
                // The pending block gets BlockCreated instead of BlockNameChanged, because
                // subscribers have never seen it under any name.
                InvokeClientHandler(coreObject.GetIECPLObject(), DeclarationRelevantChangeTypes.BlockCreated);
                m_CoreObjectCreatedInIncompleteState = null;
            }
            else
            {
                InvokeClientHandler(coreObject.GetIECPLObject(), DeclarationRelevantChangeTypes.BlockNameChanged);
            }
        }

        public void OnBlockHasNamespaceChanged(ICoreObject coreObject)
        {
            DebugLog(coreObject, "OnHasNamespaceChanged()");
            if (!RequiresNotification())
            {
                return;
            }

            if (!IsBlockNameAndTypeInitialized(coreObject))
            {
                return;
            }

            // With HasNamespace set, a name without a dot such as "Motor" is not yet a qualified
            // name like "Plant.Motor", so no change is reported until the name is complete.
            if (coreObject.GetAttributeSet(typeof(Siemens.Automation.DomainModel.INamespaceElementAttributes), false) is Siemens.Automation.DomainModel.INamespaceElementAttributes namespaceElementAttributes &&
                namespaceElementAttributes.HasNamespace && !CoreObjectExtensions.GetName(coreObject).Contains('.'))
            {
                //a dot is needed to have a min. two level namespace qualified name
                return;
            }

            //OK: Changing the "HasNamespace" attribute changes the full namespace
            //qualified block name, which is the effective block name.

            InvokeClientHandler(coreObject.GetIECPLObject(), DeclarationRelevantChangeTypes.BlockNameChanged);
        }


        public void OnBlockTypeChanged(ICoreObject coreObject, BlockType oldBlockType)
        {
            DebugLog(coreObject, string.Format("OnBlockTypeChanged() - OldBlockType = [{0}]", oldBlockType));
            if (!RequiresNotification())
            {
                return;
            }
            // Only the first assignment of a type is supported; any real retyping of an
            // initialized block throws.
            if (oldBlockType != BlockType.Unspecified)
            {
                // Actually it should not normally happen that the block type changes after block got initialized.
                // If this happens, we need to reconsider the flow below.
                throw new InvalidOperationException("It is not expected that the BlockType changes after it was initialized.");
            }

            if (!IsBlockNameAndTypeInitialized(coreObject))
            {
                return;
            }

            // A first type assignment is only legal for the pending block; for any other object it
            // throws below.
            if (Object.Equals(m_CoreObjectCreatedInIncompleteState, coreObject))
            {
                // Received OnBlockTypeChanged via property adapter, because OnBlockCreated 
                // had been received with non-  initialized block properties.
                InvokeClientHandler(coreObject.GetIECPLObject(), DeclarationRelevantChangeTypes.BlockCreated);
                m_CoreObjectCreatedInIncompleteState = null;
            }
            else
            {
                // We should normally not get here, because block type changed is now updated
                // before OnBlockCreated is called.
                throw new InvalidOperationException("Received BlockTypeChanged for unexpected CoreObject.");
            }
        }

        /// <summary>
        /// Notification by IdClient indicating that the block name was already set when the SCLM passes the 
        /// new CoreObject to us during core object creation. 
        /// So this is an improved mechanism to determine if the block name is still empty when we notify the 
        /// CoreObject creation later using OnBlockCreated().
        /// </summary>
        /// <param name="coreObject">CoreObject where the name was set by the property adapter.</param>
        public void OnNameSetByPropertyAdapterDuringCoreObjectCreation(ICoreObject coreObject)
        {
            DebugLog(coreObject, "OnNameSetByPropertyAdapterDuringCoreObjectCreation()");
            // Only the pending block, or any block when none is pending, may come through here; a
            // mismatch means notifications got interleaved.
            if ((m_CoreObjectCreatedInIncompleteState != null) &&
                !Object.Equals(m_CoreObjectCreatedInIncompleteState, coreObject))
            {
                throw new InvalidOperationException("OnNameSetByPropertyAdapterDuringCoreObjectCreation called for unexpected CoreObject.");
            }
            // Reuses the name-change path so the pending block is promoted to BlockCreated once
            // its type is also set.
            OnBlockNameChanged(coreObject);
        }
        #endregion IBlockDeclarationRelevantIecplObjectChanges implementation


        //
        // private methods
        //

        /// <summary>
        /// Determines if block name is not empty and block type is not unspecified.
        /// </summary>
        /// <param name="blockCoreObject">core object to check.</param>
        /// <returns>true if both properties are not empty.</returns>
        private bool IsBlockNameAndTypeInitialized(ICoreObject blockCoreObject)
        {
            if (blockCoreObject == null)
            {
                throw new ArgumentNullException("blockCoreObject");
            }

            // Both checks must pass because subscribers derive the declaration from name plus
            // block type.
            if (CoreObjectExtensions.GetName(blockCoreObject).IsNullOrEmpty())
            {
                // Name not initialized.
                DebugLog(blockCoreObject, "    IsBlockNameAndTypeInitialized() - Name is empty");
                return false;
            }

            var generalBlockSourceData = blockCoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (generalBlockSourceData == null || generalBlockSourceData.BlockType == BlockType.Unspecified)
            {
                // BlockType not initialized.
                DebugLog(blockCoreObject, "    IsBlockNameAndTypeInitialized() - BlockType is not set");
                return false;
            }

            DebugLog(blockCoreObject,
                string.Format("    IsBlockNameAndTypeInitialized() - Name and BlockType are set. BlockType = [{0}]", generalBlockSourceData.BlockType));

            return true;
        }

        private bool RequiresNotification()
        {
            return m_Subscriptions.Any();
        }

        private void InvokeClientHandler(IIECPLObject iecplObject, DeclarationRelevantChangeTypes changeType)
        {
            DebugLog(iecplObject, string.Format("    InvokeClientHandler() - ChangeType = [{0}]", changeType));

            ScopeSubscription scopeSubscription;
            // Handlers are looked up by the block's own working-context scope; blocks from a scope
            // without subscribers are silently ignored.
            m_Subscriptions.TryGetValue(iecplObject.CoreObject.GetWorkingContext().Scope, out scopeSubscription);
            scopeSubscription?.InvokeClientHandlers(iecplObject, changeType);
        }

        internal static void DebugLog(IIECPLObject iecplObject, string text)
        {
            DebugLog((iecplObject != null) ? iecplObject.CoreObject : null, text);
        }

        internal static void DebugLog(ICoreObject coreObject, string text)
        {
            string name = (coreObject != null) ? coreObject.GetName() : null;
            if (name == null)
            {
                name = "NULL";
            }

            string id = (coreObject != null) ? coreObject.Id.ToString() : null;
            if (id == null)
            {
                id = "NULL";
            }

            // The message is built but never written anywhere.
            string message = "#BlockDeclarationRelevantChangeBroker# [" + name + "] - [" + id + "] : " + text;
        }

        /// <summary>
        /// Telegram broker per working context scope.
        /// </summary>
        private class ScopeSubscription
        {
            //
            // Internal state
            //
            private readonly IDictionary<int, HandleEntityDeclarationRelevantChanges> m_Subscribers = new Dictionary<int, HandleEntityDeclarationRelevantChanges>();


            /// <summary>
            /// Adds a change subscription for a handler specified by the client (Editor code object)
            /// using the IBlockDeclarationRelevantChangeSubscriptions interface.
            /// </summary>
            /// <param name="clientId">Id that identifies the subscription with the the subscriber. (Client assigned)</param>
            /// <param name="handler">The handler provided by the client.</param>
            public void AddClientHandler(int clientId, HandleEntityDeclarationRelevantChanges handler)
            {
                m_Subscribers.Add(clientId, handler);
            }

            /// <summary>
            /// Removes a change subscription.
            /// </summary>
            /// <param name="clientId">Client assigned id used when subscribing for the handler.</param>
            public void RemoveClientHandler(int clientId)
            {
                if (!m_Subscribers.Remove(clientId))
                {
                    throw new InvalidOperationException(string.Format("Client with id {0} not found", clientId));
                }
            }

            /// <summary>
            /// Calls all subscribed event handlers for the same working scope.
            /// </summary>
            /// <param name="iecplObject">The block that changed.</param>
            /// <param name="changeTypes">The type change that occured.</param>
            public void InvokeClientHandlers(IIECPLObject iecplObject, DeclarationRelevantChangeTypes changeTypes)
            {
                // Iterates a snapshot so a handler may subscribe or unsubscribe during the
                // callback without breaking the enumeration.
                foreach (var item in m_Subscribers.ToList())
                {
                    DebugLog(iecplObject, string.Format("        InvokeClientHandlers() - Invoking handler with ID [{0}]", item.Key));
                    // An exception from one handler stops the remaining handlers for this change.
                    item.Value.Invoke(iecplObject, changeTypes);
                }
            }
        }
    };
}
