using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary>
    /// Defines all needed functions of one failsafe block list element
    /// </summary>
    public abstract class FailsafeBlockListElement : FailsafeListElementBase, IFailsafeBlockListElementInternal, IFailsafeBlockListNode, IFailsafeBlockListElementEvents
    {
        #region Private members

        private IFailsafeBlockList m_Parent;

        /// <summary>
        /// Signature of the failsafe block in IxsaLor
        /// </summary>
        private string m_OfflineSignature;

        /// <summary>
        /// The Function in Failsafe program
        /// </summary>
        private MultiLanguageString m_FunctionInProgram;

        /// <summary>
        /// Signature of the failsafe blocks in RT (SCE)
        /// </summary>
        private string m_OnlineSignature;

        /// <summary>
        /// True if the Rt signature cache is up to date
        /// </summary>
        private bool m_OnlineSignatureCached;

        /// <summary>
        /// True, if the time stamps of the block changed events are subscribed
        /// </summary>
        private bool m_OfflineTimeStampChangedSubscribed;

        /// <summary>
        /// True, if the time stamps of the block changed events are subscribed
        /// </summary>
        private bool m_OnlineTimeStampChangedSubscribed;

        /// <summary>
        /// True, if the code modified event of the offline block is subscribed
        /// </summary>
        private bool m_CodeModifiedSubscribedOffline;

        /// <summary>
        /// The notification id of the offline checksom change
        /// </summary>
        private NotificationId m_NotificationIdOfflineChecksum;

        /// <summary>
        /// The notification id of the created loadable binary
        /// </summary>
        private NotificationId m_NotificationIdLoadableBinaryCreated;

        /// <summary>
        /// The notification id of the FailsafeFingerPrints
        /// </summary>
        private NotificationId m_NotificationIdUsedAndCompiled;

        /// <summary>
        /// True if the loadable binary is created.
        /// </summary>
        private bool m_LoadableBinaryCreated;

        /// <summary>
        /// True, if the code modified event of the online block is subscribed
        /// </summary>
        private bool m_CodeModifiedSubscribedOnline;

        #endregion

        /// <summary>
        /// Block in IxsaLor Project
        /// </summary>
        protected IBlock BlockInternal { get; private set; }

        /// <summary>
        /// Online block 
        /// </summary>
        protected IBlock BlockOnlineInternal { get; private set; }

        /// <summary>
        /// Offline block
        /// </summary>
        protected IBlock BlockOfflineInternal { get; private set; }

        /// <summary>
        /// Containing table
        /// </summary>
        protected IFailsafeBlockTable TableInternal { get; private set; }

        /// <summary>
        /// Gets the BlockOnline
        /// </summary>
        private IBlock BlockOnline
        {
            get
            {
                // The online block is resolved lazily, and only while the table is connected. A
                // failed lookup leaves it null, so every later access while connected tries again.
                if (BlockOnlineInternal == null && BlockInternal != null &&
                    TableInternal.ConnectionState == ConnectionState.CONNECTED)
                {
                    DetermineOnlineBlock();
                }

                return BlockOnlineInternal;
            }
        }

        #region Protected methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="failsafeObjectFactory">The FailsafeObjectFactory</param>
        protected FailsafeBlockListElement(IFailsafeObjectFactory failsafeObjectFactory)
            : base(failsafeObjectFactory)
        {
        }

        /// <summary>
        /// Gets a MultiLanguageString containing information in different languages: used if failsafe block 
        /// is not compiled or is not failsafe
        /// </summary>
        protected MultiLanguageString GetMsgNotAvailable()
        {
            return new MultiLanguageString("MsgNotAvailable", typeof(FailsafeBlockTableRes));
        }

        /// <summary>
        /// Determines the signature of an F-Block
        /// </summary>
        /// <returns>
        /// Returns signature of F-Block
        /// </returns>
        protected virtual string GetOnlineSignature()
        {
            return String.Empty;
        }

        /// <summary>
        /// Gets the comparestate of the element (for internal use only)
        /// </summary>
        protected virtual FailsafeCompareState ElementCompareState => FailsafeCompareState.UNKNOWN;

        /// <summary>
        /// Gets the block signature of blocks.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>Returns the block signature</returns>
        protected virtual string GetBlockSignature(IBlock block)
        {
            return String.Empty;
        }

        /// <summary>
        /// Determines the function of the block in the failsafe program.
        /// </summary>
        /// <returns>The function of the block in the failsafe program.</returns>
        protected virtual MultiLanguageString DetermineBlockFunctionInFProgram()
        {
            return (MultiLanguageString)string.Empty;
        }
        #endregion

        #region Events

        /// <summary>
        /// Called when timestamps are changed
        /// </summary>
        public event EventHandler TimeStampChanged;

        /// <summary>
        /// Called when offline signature is changed
        /// </summary>
        public event EventHandler OfflineChecksumChanged;

        /// <summary>
        /// Called when online signature is changed
        /// </summary>
        public event EventHandler OnlineChecksumChanged;

        /// <summary>
        /// Called if the failsafe block function is changed. F_BLKTYP -> The general function of the block
        /// </summary>
        public event EventHandler FuntionInFProgramChanged;

        /// <summary>
        /// Is fired if used or unused state changes
        /// </summary>
        public event EventHandler UsedAndCompiledChanged;


        /// <summary>
        /// Called if the failsafe block compare state has changed
        /// </summary>
        public event EventHandler SigantureCompareStateChanged;

        #endregion
        /// <summary>
        ///   Generic initialization helper method.
        /// </summary>
        /// <param name="blockCore">A block core object</param>
        /// <param name="table">The table the item will be added</param>
        /// <param name="list">The list</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="blockCore"/>|
        /// <paramref name="table"/>
        /// </exception>
        public bool Init(ICoreObject blockCore, IFailsafeBlockTable table, IFailsafeBlockList list)
        {
	        // The list may be null. Parent is then null and ResetCache and compare-state updates
	        // do not propagate.
	        if(blockCore == null)
	        {
				throw new ArgumentNullException(nameof(blockCore));
	        }

			TableInternal = table ?? throw new ArgumentNullException(nameof(table));

			m_Parent = list;

	        var objectType = blockCore.GetObjectType();

			// Only code and data blocks, offline or online, are accepted. Any other core object
			// yields false before the table is touched.
			if (objectType.IsTypeOf(typeof(CodeBlockData)) || objectType.IsTypeOf(typeof(DataBlockData)) ||
				objectType.IsTypeOf(typeof(OnlineCodeBlockData)) || objectType.IsTypeOf(typeof(OnlineDataBlockData)))
			{
				// ReSharper disable once SuspiciousTypeConversion.Global
				BlockInternal = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(blockCore) as IBlock;

				if (BlockInternal == null)
				{
					return false;
				}

				if (objectType.IsTypeOf(typeof(OnlineCodeBlockData)) || objectType.IsTypeOf(typeof(OnlineDataBlockData)))
				{
					// An element built from an online object keeps that object's block as both
					// BlockInternal and the online block, and takes its offline counterpart when
					// one exists. OfflineElementCoreObject is left unset, so the notification
					// subscriptions that need it are skipped.
					BlockOnlineInternal = BlockInternal;
					IBlock offlineBlock = (IBlock)((IBlockBase)BlockInternal).GetOfflineBlock();

					if (offlineBlock != null)
					{
						BlockOfflineInternal = offlineBlock;
					}

					OnlineFObject = FailsafeObjectFactory.Create<IFObject>(blockCore);
				}
				else
				{
					// An offline element records its core object for notifications. The online
					// block is found later through BlockOnline.
					BlockOfflineInternal = BlockInternal;
					OfflineFObject = FailsafeObjectFactory.Create<IFObject>(blockCore);
					OfflineElementCoreObject = blockCore;
				}
			}
			else
			{
				return false;
			}

			IOfflineBlockBase failsafeBlock;

	        // The failsafe object model supplies the absolute name when the block has one.
	        // Otherwise the standard block utility name is used.
	        if (FailsafeObjectFactory.TryCreate(blockCore, out failsafeBlock))
	        {
		        AbsolutName = (MultiLanguageString)failsafeBlock.BlockAbsoluteName;
	        }
	        else
	        {
		        AbsolutName = new MultiLanguageString(IecplUtilities.GetAbsoluteName(BlockInternal));
	        }

	        // The element is added to the table only after it has been fully classified. The
	        // caches are then reset so every signature is computed lazily on first read.
	        TableInternal.AddBlock(this);
	        ResetOfflineSignature();
	        ResetOnlineSignature();
	        // The empty string marks "not yet determined", which FunctionInFailsafeProgram checks
	        // to load the value lazily.
	        m_FunctionInProgram = new MultiLanguageString(string.Empty);
	        return true;
        }

		/// <summary>
		/// Gets the absolute path
		/// </summary>
		public MultiLanguageString AbsolutName { get; private set; }

		/// <summary>
		/// Gets the underlying Block
		/// </summary>
		public IBlock Block
        {
            get
            {
                return BlockInternal;
            }
        }

		/// <summary>
		/// Gets a unique name of the node in the online project navigation
		/// e.g. if the actual node is not a online node in a failsafe block table in the online project navigation.
		/// For a Offline node, a unique online name can be the "same" node with the same name from a online failsafe block table in the
		/// online project navigation
		/// </summary>
		public virtual string UniqueOnlineName => Name.ToString(CultureInfo.CurrentCulture);


		/// <summary>
		/// Calculat the failsafe signature of the INITIAL_VALUE variables
		/// </summary>
		/// <param name="signature">the signature as string</param>
		/// <returns>
		///   <c>true</c> if a signature is determined, 
		///   <c>false</c> otherwise
		/// </returns>
		public bool CalcInitialValueSignature(out MultiLanguageString signature)
		{
			bool ret = false;
			signature = new MultiLanguageString("IDS_NOTAVAILABLE", typeof(FailsafeBlockTableRes));

			// Start-value signatures exist only for instance data blocks. Other blocks, and an
			// empty result, return false with the not-available text.
			if (BlockInternal.Blocktype == BlockClass.InstanceDataBlock)
			{
				string sSignature = F_BlockHelper.GetStartValSignature(BlockInternal);

				if (!string.IsNullOrEmpty(sSignature))
				{
					signature = (MultiLanguageString)sSignature;
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets the fom failsafe block
		/// </summary>
		public ICommonBlockBase FomBlock => FailsafeObjectFactory.Create<ICommonBlockBase>(ElementCoreObject);

		/// <summary>
		/// Gets the function of the block in the failsafe program.
		/// </summary>
		public MultiLanguageString FunctionInFailsafeProgram
        {
            get
            {
                // lazy determination
                if (string.IsNullOrEmpty(m_FunctionInProgram.ToString()))
                {
                    m_FunctionInProgram = DetermineBlockFunctionInFProgram();
                }

                return m_FunctionInProgram;
            }
        }

		/// <summary>
		/// Gets the function F_BLKTYP of the block.
		/// </summary>
		public FailsafeBlockType FunctionTypeInFailsafeProgram
        {
            get
            {
                var type = FailsafeBlockType.NONE;

                // Without KnowHow the type is reported as NONE.
                if (TableInternal.KnowHow != null)
                {
                    type = TableInternal.KnowHow.GetS7FBlkType(BlockInternal, TableInternal,
                        TableInternal.Runtimegroups);
                }

                return type;
            }
        }

		/// <summary>
		///   Determines whether this instance is a failsafe element.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is a failsafe block; otherwise, <c>false</c>.
		/// </returns>
		public bool IsFailsafeBlock()
        {
            // A missing or invalid core object is never failsafe. Otherwise the object model
            // decides, falling back to the block's language.
            if (Block == null || Block.CoreObject == null || !Block.CoreObject.IsValid)
            {
                return false;
            }

            IFBlock failsafeBlock;

            if (FailsafeObjectFactory.TryCreate(Block.CoreObject, out failsafeBlock))
            {
                return true;
            }

            return F_BlockHelper.IsFLanguage(Block.Language);
        }

		/// <summary>
		/// Gets the SCE signature
		/// </summary>
		public string OnlineSignatureValue => OnlineSignature;

		/// <summary>
		/// Gets the node's timestamp
		/// </summary>
		protected override DateTime ElementTimestamp
        {
            get
            {
                // A fixed placeholder date is returned when there is no block, so sorting by
                // timestamp still has a value.
                return BlockInternal == null ? new DateTime(1900, 1, 1) : BlockInternal.TimeStamps.CodeModified;
            }
        }

		/// <summary>
		/// Gets the children of this node
		/// </summary>
		public List<IFailsafeBlockListNode> ActualChildren => Children;

		/// <summary>
		/// Faked method to add a child node.
		/// </summary>
		/// <param name="core">Added node</param>
		/// <returns>Always null</returns>
		public IFailsafeBlockListNode AddChild(ICoreObject core)
        {
            return null;
        }

		/// <summary>
		/// Faked sort method. Not implemented
		/// </summary>
		public void Sort()
		{
		}

		/// <summary>
		/// Gets an empty list of children
		/// </summary>
		public List<IFailsafeBlockListNode> Children => new List<IFailsafeBlockListNode>();

		/// <summary>
		/// Gets the element comparestate
		/// </summary>
		public FailsafeCompareState CompareState => ElementCompareState;

		ICoreObject IFailsafeBlockListNode.CoreObject => ElementCoreObject;

		/// <summary>
		/// Gets if the node is a failsafe folder
		/// </summary>
		public bool IsFolder => false;

		/// <summary>
		/// Gets the parent of this node
		/// </summary>
		public IFailsafeBlockListNode Parent => m_Parent as IFailsafeBlockListNode;

		/// <summary>
		/// Gets or sets the property container of the node
		/// </summary>
		public IPropertyContainer PropertyContainer { get; set; }

		/// <summary>
		/// Removes the node from the tree. Not implemented
		/// </summary>
		/// <param name="core">Node to remove</param>
		/// <returns>Always false.</returns>
		public bool RemoveChild(ICoreObject core)
		{
			return false;
		}

		/// <summary>
		/// Resets the cache of signatures
		/// </summary>
		/// <param name="propagateToParent">if set to <c>true</c> the call is propagate to root</param>
		public void ResetCache(bool propagateToParent)
        {
            // Local signature caches are cleared first, then the call is propagated to the parent
            // when requested.
            ResetOfflineSignature();
            ResetOnlineSignature();

            if (m_Parent != null)
            {
                if (propagateToParent)
                {
                    var parent = m_Parent as IFailsafeBlockListNode;

                    if (parent != null)
                    {
                        parent.ResetCache(true);
                    }
                }
            }
        }

		/// <summary>
		/// Tests if the folder is typed as given type. Always false.
		/// </summary>
		/// <param name="failsafeProgramFolderType">the folders type</param>
		/// <returns>Allways false.</returns>
		public bool IsFolderOfType(FailsafeProgramFolderType failsafeProgramFolderType)
		{
			return false;
		}

		/// <summary>
		/// Gets the index of the node. Always -1.
		/// </summary>
		/// <param name="node">The node</param>
		/// <returns>The index</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "nop")]
        public int GetIndexOfNode(IFailsafeBlockListNode node)
		{
		    return -1;
		}

		/// <summary>
		/// Resets the cache of signatures
		/// </summary>
        public void ResetCache()
        {
            ResetCache(false);
        }

		/// <summary>
		/// Adds or removes event listeners. Called when the FuntionInFProgram changes.
		/// </summary>
		event EventHandler IFailsafeBlockListElementEvents.FuntionInFProgramChanged
        {
            add
            {
                // IsFolder is always false here, so these guards always pass; they keep the
                // accessors in line with folder nodes sharing the interface.
                if (!IsFolder)
                {
                    // The underlying block events are subscribed only for the first listener and
                    // dropped after the last one, so each block handler is attached at most once
                    // however many listeners there are.
                    if (FuntionInFProgramChanged == null)
                    {
                        SubscribeBlockChanged();
                    }

                    FuntionInFProgramChanged += value;
                }
            }

            remove
            {
                if (!IsFolder)
                {
                    FuntionInFProgramChanged -= value;

                    // The last remover detaches the block handlers. An unbalanced remove does not
                    // detach them early, because the delegate stays non-null while other handlers
                    // remain.
                    if (FuntionInFProgramChanged == null)
                    {
                        UnsubscribeBlockChanged();
                    }
                }
            }
        }

		/// <summary>
		/// Adds or removes event listeners. Called when the offine checksum changes.
		/// </summary>
		event EventHandler IFailsafeBlockListElementEvents.OfflineChecksumChanged
        {
            add
            {
                if (!IsFolder)
                {
                    if (OfflineChecksumChanged == null)
                    {
                        SubscribeOfflineChecksumChanged();
                    }

                    OfflineChecksumChanged += value;
                }
            }

            remove
            {
                if (!IsFolder)
                {
                    OfflineChecksumChanged -= value;

                    if (OfflineChecksumChanged == null)
                    {
                        UnsubscribeOfflineChecksumChanged();
                    }
                }
            }
        }

		/// <summary>
		/// Adds or removes event listeners. Called when the online checksum changes.
		/// </summary>
		event EventHandler IFailsafeBlockListElementEvents.OnlineChecksumChanged
        {
            add
            {
                if (!IsFolder)
                {
                    // The online checksum and compare-state events have no backing subscription.
                    // They are raised only through UpdateSignatureCompareState, the checksum and
                    // code-change handlers, and FireEvents4UsedAndCompileStateChanged.
                    OnlineChecksumChanged += value;
                }
            }

            remove
            {
                if (!IsFolder)
                {
                    OnlineChecksumChanged -= value;
                }
            }
        }

		/// <summary>
		/// Adds or removes event listeners. Called when the signature comparestate changes.
		/// </summary>
		event EventHandler IFailsafeBlockListElementEvents.SignatureCompareStateChanged
        {
            add
            {
                if (!IsFolder)
                {
                    SigantureCompareStateChanged += value;
                }
            }

            remove
            {
                if (!IsFolder)
                {
                    SigantureCompareStateChanged -= value;
                }
            }
        }

		/// <summary>
		/// Adds or removes event listeners. Called when timestamps changes.
		/// </summary>
		event EventHandler IFailsafeBlockListElementEvents.TimeStampChanged
        {
            add
            {
                if (!IsFolder)
                {
                    if (TimeStampChanged == null)
                    {
                        SubscribeTimeStampChanged();
                    }

                    TimeStampChanged += value;
                }
            }

            remove
            {
                if (!IsFolder)
                {
                    TimeStampChanged -= value;

                    if (TimeStampChanged == null)
                    {
                        UnsubscribeTimeStampChanged();
                    }
                }
            }

        }

		/// <summary>
		/// Udates the comparestate if signature changed
		/// </summary>
		void IFailsafeBlockListElementEvents.UpdateSignatureCompareState()
        {
            // Passing false lets both checksum events fire without each raising a compare-state
            // event; a single compare-state event and parent update follow.
            FireOfflineSignatureChanged(false);
            FireOnlineSignatureChanged(false);
            FireSignatureCompareStateChanged();
        }

		/// <summary>
		/// Adds or removes event listeners. Called when the usedandcompiled state changes.
		/// </summary>
		event EventHandler IFailsafeBlockListElementEvents.UsedAndCompiledChanged
        {
            add
            {
                if (!IsFolder)
                {
                    if (UsedAndCompiledChanged == null)
                    {
                        SubscribeUsedAndCompiledStateHasChanged();
                    }

                    UsedAndCompiledChanged += value;
                }
            }

            remove
            {
                if (!IsFolder)
                {
                    UsedAndCompiledChanged -= value;

                    if (UsedAndCompiledChanged == null)
                    {
                        UnsubscribeUsedAndCompiledStateHasChanged();
                    }
                }
            }

        }

		/// <summary>
		/// Gets the offline signature
		/// </summary>
		public string OfflineSignature
        {
            get
            {
                // construct signature lazy
                if (String.IsNullOrEmpty(m_OfflineSignature))
                {
                    m_OfflineSignature = GetBlockSignature(BlockOfflineInternal);
                }

                // Even a computed checksum is hidden unless the block is both used and compiled,
                // so stale checksums of unused or uncompiled blocks never appear.
                if (string.IsNullOrEmpty(m_OfflineSignature) || ElementUsedAndCompiled != FailsafeBlockUsedAndCompiledState.USED_AND_COMPILED)
                {
                    return GetMsgNotAvailable().ToString();
                }

                return m_OfflineSignature;
            }
        }

		/// <summary>
		/// Gets the online signature
		/// </summary>
		public string OnlineSignature
        {
            get
            {
                // The online signature is cached only when it was read while connected. A
                // disconnected read leaves the cache invalid, so the next connected read fetches
                // the signature again.
                if (!m_OnlineSignatureCached && TableInternal.ConnectionState == ConnectionState.CONNECTED)
                {
                    m_OnlineSignature = GetOnlineSignature();
                    m_OnlineSignatureCached = true;
                }

                // An empty or missing signature, including the disconnected case, shows the
                // localized not-available text instead of an empty cell.
                if (String.IsNullOrEmpty(m_OnlineSignature))
                {
                    return GetMsgNotAvailable().ToString();
                }

                return m_OnlineSignature;
            }
        }

		/// <summary>
		/// Resets the cache of the offline signature
		/// </summary>
		public void ResetOfflineSignature()
        {
            m_OfflineSignature = String.Empty;
        }

		/// <summary>
		/// Resets the cache of the online signature
		/// </summary>
		public void ResetOnlineSignature()
        {
            m_OnlineSignature = String.Empty;
            m_OnlineSignatureCached = false;
        }

		#region Private Methods

		/// <summary>
		/// Get the the CoreObject of the online block of an offline block from the online FOnlineDlc wrapper
		/// </summary>
		private void DetermineOnlineBlock()
		{
            if (BlockOfflineInternal != null && BlockOfflineInternal.CoreObject != null)
            {
                var dlc = GetFOnlineDlc();
                // The online counterpart is found through the offline block's core object. When no
                // online object exists, BlockOnlineInternal stays null.
                ICoreObject onlineCoreObject = dlc.GetOnlineObject(BlockOfflineInternal.CoreObject);
                if (onlineCoreObject != null)
                {
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    BlockOnlineInternal = (IBlock)IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(onlineCoreObject);
                }
            }
        }

		/// <summary>
		/// Gets the FOnlineDlc
		/// </summary>
		/// <returns>the FOnlineDlc</returns>
		private IFOnlineDlc GetFOnlineDlc()
		{
			// ReSharper disable once SuspiciousTypeConversion.Global
			return (IFOnlineDlc)Interface.Utilities.CommonUtilities.GetWorkingContext(BlockOfflineInternal.CoreObject).DlcManager.Load(Dlcs.FOnlineDlc, true);
		}

		/// <summary>
		/// Subscribes time stamp changed events
		/// </summary>
		private void SubscribeTimeStampChanged()
        {
            SubscribeOfflineTimeStampChanged();
            SubscribeOnlineTimeStampChanged();
        }

		/// <summary>
		/// Unsubscribes all elements of time stamp changed
		/// </summary>
		private void UnsubscribeTimeStampChanged()
        {
            UnsubscribeOfflineTimeStampChanged();
            UnsubscribeOnlineTimeStampChanged();
        }

		/// <summary>
		/// Subscribes offline time stamp changed events
		/// </summary>
		private void SubscribeOfflineTimeStampChanged()
        {
            if (!m_OfflineTimeStampChangedSubscribed && BlockOfflineInternal != null)
            {
                m_OfflineTimeStampChangedSubscribed = true;
                BlockOfflineInternal.InterfaceModifiedChanged += InterfaceModifiedChanged;
            }
        }

		/// <summary>
		/// Unsubscribes offline time stamp changed events
		/// </summary>
		private void UnsubscribeOfflineTimeStampChanged()
        {
            if (m_OfflineTimeStampChangedSubscribed && BlockOfflineInternal != null)
            {
                BlockOfflineInternal.InterfaceModifiedChanged -= InterfaceModifiedChanged;
                m_OfflineTimeStampChangedSubscribed = false;
            }
        }

		/// <summary>
		/// Subscribe online time stamp changed events
		/// </summary>
		private void SubscribeOnlineTimeStampChanged()
        {
            if (!m_OnlineTimeStampChangedSubscribed && BlockOnline != null)
            {
                m_OnlineTimeStampChangedSubscribed = true;
                BlockOnline.InterfaceModifiedChanged += InterfaceModifiedChanged;
            }
        }

		/// <summary>
		/// Unsubscribe online time stamp changed events
		/// </summary>
		private void UnsubscribeOnlineTimeStampChanged()
        {
            // Reading BlockOnline can resolve the block lazily. If the table has been disconnected
            // while the block is still null, the flag stays set and the handler cannot be
            // detached.
            if (m_OnlineTimeStampChangedSubscribed && BlockOnline != null)
            {
                BlockOnline.InterfaceModifiedChanged -= InterfaceModifiedChanged;
                m_OnlineTimeStampChangedSubscribed = false;
            }
        }

		/// <summary>
		/// Called when the "interface part" of the block has been changed in the project's navigation.
		/// </summary>
		/// <param name="coreBlock">The core object of the block with changed interface.</param>
		private void InterfaceModifiedChanged(ICoreObject coreBlock)
		{
			FireTimestampChanged();
		}

		/// <summary>
		/// Firse the timestamp changed event
		/// </summary>
		private void FireTimestampChanged()
        {
            TimeStampChanged?.Invoke(this, new EventArgs());
        }

		/// <summary>
		/// Subscribes block changed events
		/// </summary>
		private void SubscribeBlockChanged()
        {
            SubscribeOfflineBlockChanged();
            SubscribeOnlineBlockChanged();
        }

		/// <summary>
		/// Unsubscribes all elements of the block changed event
		/// </summary>
		private void UnsubscribeBlockChanged()
        {
            if (BlockOfflineInternal != null && m_CodeModifiedSubscribedOffline)
            {
                BlockOfflineInternal.CodeModifiedChanged -= CodeModifiedChanged;
                m_CodeModifiedSubscribedOffline = false;
            }

            // BlockOnline may trigger a lookup of the online block here. A block that was resolved
            // after subscribing was never subscribed, and m_CodeModifiedSubscribedOnline stays
            // false for it, so nothing is removed.
            if (BlockOnline != null && m_CodeModifiedSubscribedOnline)
            {
                BlockOnline.CodeModifiedChanged -= CodeModifiedChanged;
                m_CodeModifiedSubscribedOnline = false;
            }
        }

		/// <summary>
		/// Subscribes online block changed events
		/// </summary>
		private void SubscribeOnlineBlockChanged()
        {
            if(IsOnlineBlockValid() && !m_CodeModifiedSubscribedOnline)
            {
                BlockOnline.CodeModifiedChanged += CodeModifiedChanged;
                m_CodeModifiedSubscribedOnline = true;
            }
        }

		/// <summary>
		/// Subscribes offline block changed events
		/// </summary>
		private void SubscribeOfflineBlockChanged()
        {
            if(IsOfflineBlockValid() && !m_CodeModifiedSubscribedOffline)
            {
                BlockOfflineInternal.CodeModifiedChanged += CodeModifiedChanged;
                m_CodeModifiedSubscribedOffline = true;
            }
        }


		/// <summary>
		/// Gets if the online block instance is valid.
		/// </summary>
		private bool IsOnlineBlockValid()
		{
			// When this element was built from an online core object, BlockOnline is the block
			// itself, and this test rejects it. That keeps code-change handlers off the block the
			// element was created from; the offline counterpart is watched instead.
			return BlockOnline != null && BlockOnline != BlockInternal && BlockOnline.CoreObject != null && !BlockOnline.CoreObject.IsDeleted;
		}

		/// <summary>
		/// Gets if the offline block instance is valid.
		/// </summary>
		private bool IsOfflineBlockValid()
		{
			// For an element built from an offline core object, BlockOfflineInternal equals
			// BlockInternal, so this test is false and no offline code-change handler is attached.
			return BlockOfflineInternal != null && BlockOfflineInternal != BlockInternal && BlockOfflineInternal.CoreObject != null && !BlockOfflineInternal.CoreObject.IsDeleted;
		}

		/// <summary>
		/// Called when code of block is changed
		/// </summary>
		/// <param name="coreBlock">The changed core object</param>
		private void CodeModifiedChanged(ICoreObject coreBlock)
        {
            // A code change can alter the block's function, its used state, its checksum and the
            // comparison result, so all four are raised.
            FireFunctionInFProgramChanged();
            FireUsedAndCompileStateChanged();
            FireOfflineSignatureChanged(false);
            FireSignatureCompareStateChanged();
        }

		/// <summary>
		/// Subscribes offline checksum changed notification
		/// </summary>
		private void SubscribeOfflineChecksumChanged()
        {
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                // The BinaryData content can only be watched once a loadable binary exists. Until
                // then the element waits for the link to it to be added, and LoadableBinaryCreated
                // switches over to the checksum subscription.
                if (BlockOfflineInternal.LoadableBinary != null)
                {
                    ICoreObject element4ChangeNotification = GetLoadableBinary(OfflineElementCoreObject).ExtractEncapsulatedCoreObject();
                    if (element4ChangeNotification != null)
                    {
                        m_NotificationIdOfflineChecksum = NotificationService.SubscribeNotification(NotificationType.Changes, ModelChangeTypes.ContentChanged, element4ChangeNotification, OfflineChecksumHasChanged);
                        // This flag decides which of the two notification ids
                        // UnsubscribeOfflineChecksumChanged releases. If the binary exists but
                        // yields no core object, the flag stays as before and no subscription is
                        // made.
                        m_LoadableBinaryCreated = true;
                    }
                }
                else
                {
                    // With the flag false, unsubscribing releases the link-added notification
                    // instead of the checksum one.
                    m_LoadableBinaryCreated = false;
                    SubscribeCreateLoadableBinary();
                }
            }
        }

		/// <summary>
		/// Unsubscribes offline checksum changed notification
		/// </summary>
		private void UnsubscribeOfflineChecksumChanged()
        {
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                if (m_LoadableBinaryCreated)
                {
                    // If the binary existed but its core object was null, no checksum subscription
                    // was made. m_NotificationIdOfflineChecksum then still holds its default value
                    // when it is released here.
                    NotificationService.UnsubscribeNotification(m_NotificationIdOfflineChecksum);
                }
                else
                {
                    UnsubscribeCreateLoadableBinary();
                }
            }
        }


		/// <summary>
		/// Get the loadable binary of the block.
		/// </summary>
		/// <param name="block">The block.</param>
		/// <returns>The FBlockLoadableBinary of the FOM block</returns>
		private IFBlockLoadableBinary GetLoadableBinary(ICoreObject block)
        {
            if (block != null)
            {
                // Create is given a core object that is not null. A block without a loadable
                // binary yields null here, and the caller reads it without a check.
                return FailsafeObjectFactory.Create<IOfflineBlockBase>(block).LoadableBinary;
            }
            return null;
        }

		/// <summary>
		/// Subscribe notification for LoadableBinaryCretaed
		/// </summary>
		private void SubscribeCreateLoadableBinary()
        {
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                m_NotificationIdLoadableBinaryCreated = NotificationService.SubscribeNotification(NotificationType.Changes, ModelChangeTypes.LinkAdded, OfflineElementCoreObject, LoadableBinaryCreated);
            }
        }

		/// <summary>
		/// Called when the LoadableBinary is created. So the notification for the offlineChecksum can be subscribed.
		/// </summary>
		/// <param name="type">The NotificationType</param>
		/// <param name="changeTypes">The ModelChangeTypes</param>
		/// <param name="changes">The ModelChanges</param>
		private void LoadableBinaryCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            // search for LoadableBinaries
            foreach (ObjectId changedObject in changes.GetChangedObjects(m_NotificationIdLoadableBinaryCreated))
            {
                foreach (ILinkChange linkChange in changes.GetObjectChanges(changedObject).GetChangedLinks())
                {
                    if (linkChange.Relation.Id == Parent4LoadableBinaryData.LoadableBinaries)
                    {
                        // The order matters. The flag is set first so that
                        // SubscribeOfflineChecksumChanged and a later unsubscribe take the
                        // content-change path instead of the link-added one. The link-added
                        // subscription is dropped before the checksum subscription replaces it,
                        // and CodeModifiedChanged then pushes the new state to listeners at once.
                        m_LoadableBinaryCreated = true;
                        UnsubscribeCreateLoadableBinary();
                        SubscribeOfflineChecksumChanged();
                        CodeModifiedChanged(OfflineElementCoreObject);
                        // This break leaves only the inner loop; remaining changed objects are
                        // still scanned. A second match would subscribe the checksum notification
                        // again.
                        break;
                    }
                }
            }
        }


		/// <summary>
		/// Unsubscribe notification for LoadableBinaryCretaed
		/// </summary>
		private void UnsubscribeCreateLoadableBinary()
        {
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdLoadableBinaryCreated);
            }
        }

		/// <summary>
		/// Called when the FailsafeCheckum has changed
		/// </summary>
		/// <param name="type">the notification type</param>
		/// <param name="changeTypes">the model change type</param>
		/// <param name="changes">the model changes</param>
		private void OfflineChecksumHasChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            foreach (ObjectId changedObject in changes.GetChangedObjects(m_NotificationIdOfflineChecksum))
            {
                foreach (IAttributeChange attributeChange in changes.GetObjectChanges(changedObject).GetChangedAttributes())
                {
                    // Only a change to the BinaryData attribute of the loadable object counts as a
                    // checksum change; other content changes are ignored. The first hit returns,
                    // so one notification fires the events at most once.
                    if (attributeChange.AttributeSetInfo.Name == typeof(ILoadableObjectS7).Name &&
                        attributeChange.AttributeInfo.Name == "BinaryData")
                    {
                        FireOfflineSignatureChanged(true);
                        return;
                    }
                }
            }
        }


		/// <summary>
		/// Fires the offline signature changed event.
		/// </summary>
		/// <param name="fireCompareStateChanged">if set to <c>true</c> the compare state changed event is fired.</param>
		private void FireOfflineSignatureChanged(bool fireCompareStateChanged)
        {
            if (OfflineChecksumChanged != null)
            {
                // The offline signature is refreshed before listeners are invoked so that handlers
                // reading OfflineSignature get the new checksum rather than the stale cache. With
                // no listener the cache is left as it was.
                m_OfflineSignature = GetBlockSignature(BlockOfflineInternal);

                OfflineChecksumChanged(this, new EventArgs());
            }

            if (fireCompareStateChanged)
            {
                FireSignatureCompareStateChanged();
            }
        }


		/// <summary>
		/// Fires the signature compare state changed event.
		/// </summary>
		private void FireSignatureCompareStateChanged()
        {
            if (SigantureCompareStateChanged != null)
            {
                // The offline signature is recomputed only when a compare-state listener exists;
                // with no listener the cached value stays and only the parent is told.
                m_OfflineSignature = GetBlockSignature(BlockOfflineInternal);
                SigantureCompareStateChanged(this, new EventArgs());
            }

            // The parent is notified even when this element has no listener, so a folder's compare
            // state follows every child change. The parent's UpdateSignatureCompareState fires its
            // own events and climbs further up the tree.
            IFailsafeBlockListElementEvents parent = m_Parent as IFailsafeBlockListElementEvents;
            if (parent != null)
            {
                parent.UpdateSignatureCompareState();
            }
        }


		/// <summary>
		/// Fires the online signature changed event.
		/// </summary>
		/// <param name="fireCompareStateChanged">if set to <c>true</c> the compare state changed event is fired.</param>
		private void FireOnlineSignatureChanged(bool fireCompareStateChanged)
        {
            if (OnlineChecksumChanged != null)
            {
                // Only the cache flag is cleared here. OnlineSignature re-reads from the
                // controller on its next access, and only if the table is then connected.
                m_OnlineSignatureCached = false;

                OnlineChecksumChanged(this, new EventArgs());
            }

            if (fireCompareStateChanged)
            {
                FireSignatureCompareStateChanged();
            }
        }


		/// <summary>
		/// Subscribe notification for the changes of the FailsafeFingerPrints
		/// </summary>
		private void SubscribeUsedAndCompiledStateHasChanged()
        {
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                m_NotificationIdUsedAndCompiled = NotificationService.SubscribeNotification(NotificationType.Changes, ModelChangeTypes.ContentChanged, OfflineElementCoreObject, UsedAndCompileStateHasChanged);
            }
        }

		/// <summary>
		/// Unsubscribe notification for the changes of the FailsafeFingerPrints
		/// </summary>
		private void UnsubscribeUsedAndCompiledStateHasChanged()
        {
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdUsedAndCompiled);
            }
        }


		/// <summary>
		/// Called when the FailsafeFingerPrints has changed
		/// </summary>
		/// <param name="type">the notification type</param>
		/// <param name="changeTypes">the model change type</param>
		/// <param name="changes">the model changes</param>
		private void UsedAndCompileStateHasChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            foreach (ObjectId changedObject in changes.GetChangedObjects(m_NotificationIdUsedAndCompiled))
            {
                foreach (IAttributeChange attributeChange in changes.GetObjectChanges(changedObject).GetChangedAttributes())
                {
                    if (AreFailsafeFingerPrintsChanged(attributeChange))
                    {
                        FireEvents4UsedAndCompileStateChanged();
                        return;
                    }
                }
            }
        }

		/// <summary>
		/// Gets if the failsafe fingerprints or the crc have changed.
		/// </summary>
		/// <param name="attributeChange">The attribute change.</param>
		private bool AreFailsafeFingerPrintsChanged(IAttributeChange attributeChange)
		{
			// Operator precedence: each name pair is joined by && and the three pairs by ||. A
			// change to compile artifacts, to the failsafe flag or to the configured flags each
			// counts as a used-and-compiled change.
			return attributeChange.AttributeSetInfo.Name == typeof(IGeneralBlockSourceData).Name &&
				attributeChange.AttributeInfo.Name == "CompileArtifacts" ||
				attributeChange.AttributeSetInfo.Name == typeof(IFailSafe).Name &&
				attributeChange.AttributeInfo.Name == "IsFailSafe" ||
				attributeChange.AttributeSetInfo.Name == typeof(ICodeBlockData).Name &&
				attributeChange.AttributeInfo.Name == "ConfiguredFlags";
		}

		/// <summary>
		/// Fires the used and the signature changed events.
		/// </summary>
		private void FireEvents4UsedAndCompileStateChanged()
        {
            // FireOfflineSignatureChanged(true) already raises the compare-state event once, so
            // the call after it raises that event and notifies the parent a second time.
            FireUsedAndCompileStateChanged();
            FireOfflineSignatureChanged(true);
            FireSignatureCompareStateChanged();
        }

		/// <summary>
		/// Fires the UsedAndCompiledChanged event
		/// </summary>
		private void FireUsedAndCompileStateChanged()
        {
            UsedAndCompiledChanged?.Invoke(this, new EventArgs());
        }
        
        /// <summary>
        /// Fires the FunctionInFProgramChanged event.
        /// </summary>
        private void FireFunctionInFProgramChanged()
        {
            if (FuntionInFProgramChanged != null)
            {
                // Without KnowHow the cached function is kept but listeners are still notified. A
                // CoreException during determination becomes the shown text instead of propagating
                // into the event source.
                if (TableInternal.KnowHow != null)
                {
                    try
                    {
                        m_FunctionInProgram = DetermineBlockFunctionInFProgram();
                    }
                    catch (CoreException ex)
                    {
                        m_FunctionInProgram = new MultiLanguageString(ex.Message);
                    }
                }

                FuntionInFProgramChanged(this, new EventArgs());
            }
        }
        
        #endregion
    }
}
