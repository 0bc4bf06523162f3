using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.TextEditorUIdProvider
{
    public abstract partial class AbstractTextEditorUIdProvider : ITextEditorUIdProvider
    {
        /// <summary>
        /// Null until given by the constructor or first created lazily through CommonUIdProvider.
        /// </summary>
        private ICommonUIdProvider m_CommonUIdProvider;

        protected AbstractTextEditorUIdProvider()
        {
            RememberedUIds = new PEHashSet<int>();
            DiscardableUIds = new PEHashSet<int>();
        }

        protected AbstractTextEditorUIdProvider(ICommonUIdProvider commonUIdProvider)
            : this()
        {
            if (commonUIdProvider == null)
            {
                throw new ArgumentNullException("commonUIdProvider");
            }

            m_CommonUIdProvider = commonUIdProvider;
        }

        protected ICommonUIdProvider CommonUIdProvider
        {
            // Created lazily on first access and cached; if CreateCommonUIdProvider returns null,
            // every later access calls it again.
            get { return m_CommonUIdProvider ?? (m_CommonUIdProvider = CreateCommonUIdProvider()); }
        }

        /// <summary>The provider of new ids, made by the concrete text editor's provider.</summary>
        protected abstract ICommonUIdProvider CreateCommonUIdProvider();

        protected bool UIdsNeeded { get; set; }

        public bool KeepUIds { get; set; }

        /// <summary>
        /// Ids that are remembered, e.g. because they are used in the TI domain.
        /// </summary>
        private PEHashSet<int> RememberedUIds { get; }

        /// <summary>
        /// Ids that can be discarded e.g. because corresponding TI objects do not exist.
        /// </summary>
        private PEHashSet<int> DiscardableUIds { get; }

        protected virtual bool OnRememberUId(int uIdToRemember)
        {
            // Values of zero or below count as remembered without being stored; a positive id
            // already in the set returns false, which marks a duplicate.
            return uIdToRemember <= 0 || RememberedUIds.Add(uIdToRemember);
        }

        /// <summary>
        ///     Returns a unique uid.
        /// </summary>
        /// <returns>A unique uid greater than zero or zero if the common uid provider is not set.</returns>
        public int GetNewUId()
        {
            // Zero means no id could be handed out, so callers must treat 0 as missing.
            if (CommonUIdProvider == null)
            {
                return 0;
            }

            // The invalid-id flag from the provider is ignored here.
            bool uidMaybeInvalidad;
            return CommonUIdProvider.GetOneUId(out uidMaybeInvalidad);
        }

        /// <summary>
        ///     Stores a discardable UId.
        /// </summary>
        /// <param name="discardableUId">
        ///     <para>A discardable Id.</para>
        ///     <para>A valid assigned UId is greater than zero.</para>
        ///     <para>The value 0 indicates the missing of a UId.</para>
        /// </param>
        /// <exception cref="InvalidOperationException">The common uid provider is not set.</exception>
        /// <see cref="ReleaseDiscardableUIds" />
        public virtual void StoreDiscardableUId(int discardableUId)
        {
            if (CommonUIdProvider == null)
            {
                throw new InvalidOperationException("Please make sure that CommonUIdProvider is created!");
            }

            // Zero and negative values mark a missing id and are not stored.
            if (discardableUId > 0)
            {
                DiscardableUIds.Add(discardableUId);
            }
        }

        /// <summary>
        ///     Releases all discardable Uids.
        /// </summary>
        /// <seealso cref="StoreDiscardableUId" />
        public void ReleaseDiscardableUIds()
        {
            if (CommonUIdProvider == null)
            {
                return;
            }

            // Released in one batch; the set is cleared afterwards so the same ids are never
            // released twice.
            CommonUIdProvider.ReleaseManyUIds(DiscardableUIds.ToArray());
            DiscardableUIds.Clear();
        }

        /// <summary>
        ///     Resets the object's state and all already assigned Uids are discarded or become invalid.
        /// </summary>
        public void Reset()
        {
            if (CommonUIdProvider == null)
            {
                return;
            }

            // Remembered and discardable sets are cleared as well, since ids handed out before the
            // reset are no longer valid.
            CommonUIdProvider.Reset();
            UIdsNeeded = false;

            RememberedUIds.Clear();
            DiscardableUIds.Clear();
        }

        /// <summary>
        ///     Releases discardable Uids immediately and initializes the common uid provider with the remembered Uids.
        ///     Already remembered Uids can be taken. All other remembered Uids become invalid.
        /// </summary>
        public void ResetAndInitUIds()
        {
            if (CommonUIdProvider == null)
            {
                return;
            }

            // Discardable ids must be released before reinitialising, otherwise they would be lost
            // with the old provider state.
            ReleaseDiscardableUIds();
            // The provider is seeded with the remembered ids, so the set is cleared afterwards to
            // start the next collection.
            CommonUIdProvider.ResetAndInitialize(RememberedUIds.ToArray());
            RememberedUIds.Clear();
        }

        /// <summary>
        ///     Chooses one of two uids that may be valid or not.
        /// </summary>
        /// <param name="readUId">
        ///     An uid that was taken from the TI domain.
        ///     Can be an existing valid or an invalid uid or null.
        /// </param>
        /// <param name="createdUId">
        ///     A valid , i.e. greater than zero, or invalid, i.e. zero, uid.
        ///     It is recommended to prevent writing an invalid uid.
        /// </param>
        /// <returns>
        ///     Either readUId or createdUId.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int",
            Justification = "CustomRuleBroken")]
        public int ChooseUId(int readUId, int createdUId)
        {
            var result = createdUId;

            // With KeepUIds set, the created id wins unchanged and no discardable or remembered
            // bookkeeping happens.
            if (KeepUIds)
            {
                // Take the created uids
                return result;
            }

            result = readUId;

            // The created id is not used when the read id is taken, so it is queued for release.
            if (createdUId > 0)
            {
                StoreDiscardableUId(createdUId);
            }

            // A read id of 0 means none was stored; if a valid one was created, ids must be
            // written.
            if (readUId == 0)
            {
                if (createdUId > 0)
                {
                    UIdsNeeded = true;
                }
            }
            else if (!OnRememberUId(readUId))
            {
                result = 0;
                UIdsNeeded = true;
            }

            return result;
        }
    }
}
