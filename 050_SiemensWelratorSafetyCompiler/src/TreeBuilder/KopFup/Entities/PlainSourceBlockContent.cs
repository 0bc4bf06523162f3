/*
 * Wraps a plain source block for tree building and builds its parts only when they are first asked
 * for. Nets unlocks the block through know-how protection, registers an ident manager and creates
 * one FNet per compile unit, numbering the networks from 1. PlainGlobalAccesses runs a global-data
 * visitor over this content and caches the filled visitor data. Persist stores those accesses
 * together with the call nodes. Disposal disposes the nets, then purges and disposes the ident
 * manager registration, then clears the callables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Lad.UID;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using DisposableObjectBase = global::Siemens.Welrator.Safety.Interface.DisposableObjectBase;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
	/// <summary>
	/// Represents the block content in plain by remapping it's ident manager to IPlainSourceDataContents.
	/// </summary>
	internal class PlainSourceBlockContent : DisposableObjectBase, IPlainSourceBlockContent, IPlainGlobalDataContainer
	{
		#region Fields
		/// <summary>
		/// Assigned only on the first Nets access; until then it is null, which OnDispose allows
		/// for.
		/// </summary>
		private IFailsafeIdentManager m_FailsafeIdentManagerRegistration;
		private readonly IFPlainSourceBlock m_FPlainBlock;

		private readonly IKopFupBlFactory m_KopFupBlFactory;
		private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
		private readonly ICoverCache m_CoverCache;

		/// <summary>
		/// Unlike the other constructor arguments this is not null-checked, so Callables can return
		/// null; OnDispose also sets it to null.
		/// </summary>
		private IPlainCallablesEdit m_PlainCallablesEdit;
		private IList<IFNet> m_Nets;
		private IPlainGlobalAccesses m_PlainGlobalAccesses;
		#endregion

		#region Construction

		public PlainSourceBlockContent(IFRuntimegroup fRuntimegroup, IFPlainSourceBlock plain, IKopFupBlFactory kopFupBlFactory,
			IFailsafeKnowHowProtection failsafeKnowHowProtection, ICoverCache coverCache, IPlainCallablesEdit plainCallablesEdit)
		{
			if (fRuntimegroup == null)
			{
				throw new ArgumentNullException("fRuntimegroup");
			}
            if (plain == null)
			{
				throw new ArgumentNullException("plain");
			}
			if (kopFupBlFactory == null)
			{
				throw new ArgumentNullException("kopFupBlFactory");
			}
            if (failsafeKnowHowProtection == null)
			{
				throw new ArgumentNullException("failsafeKnowHowProtection");
			}
			if (coverCache == null)
			{
				throw new ArgumentNullException("coverCache");
			}

            FRuntimegroup = fRuntimegroup;
            m_FPlainBlock = plain;
			m_KopFupBlFactory = kopFupBlFactory;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
		    m_CoverCache = coverCache;
            m_PlainCallablesEdit = plainCallablesEdit;
		}

		#endregion

		#region IPlainBlockContent Members
        public IFRuntimegroup FRuntimegroup { get; private set; }

		public IEnumerable<IFNet> Nets
		{
			get
			{
                CheckForDisposed();

				if (m_Nets != null)
				{
					return m_Nets;
				}
                // Unlocking and registration happen only on the first access; later calls return
                // the cached list and do not unlock again.
                m_FailsafeKnowHowProtection.UnlockBlock(m_FPlainBlock.FBlock);
				// The list is cached before the loop fills it, so if CreateFNet throws partway,
				// later calls return the partial list.
				m_Nets = new List<IFNet>();
				m_FailsafeIdentManagerRegistration = m_FPlainBlock.FBlock.RegisterIdentManager(false);

				// Ids follow CompileUnits order: three compile units get network ids 1, 2 and 3.
				int fIdentManagerNetworkId = 1;

				foreach (var cu in m_FailsafeIdentManagerRegistration.CompileUnits)
				{
					m_Nets.Add(m_KopFupBlFactory.CreateFNet(this.FRuntimegroup, this, cu, m_CoverCache, m_FailsafeIdentManagerRegistration, fIdentManagerNetworkId++));
				}
				return m_Nets;
			}
		}

		public IFPlainSourceBlock FPlainSourceBlock
		{
			get
			{
				CheckForDisposed();
				return m_FPlainBlock;
			}
		}

		public string PlainName
		{
			get
			{
				CheckForDisposed();
				return m_FPlainBlock.FBlock.BlockAbsoluteName;
			}
		}

		public IEnumerable<IFNode> Nodes
		{
			get
			{
				CheckForDisposed();
				// Reading Nodes forces Nets to build, and the SelectMany sequence walks the nets
				// again on every enumeration.
				return Nets.SelectMany(x => x.FNodes);
			}
		}

		public IPlainGlobalAccesses PlainGlobalAccesses
		{ 
			get
			{
				// Cached after the first computation, and unlike most members it does not call
				// CheckForDisposed.
				if (m_PlainGlobalAccesses != null)
				{
					return m_PlainGlobalAccesses;
				}
				// The visitor data object itself becomes the result. The block's FBlock must be an
				// IFCodeBlock, or this cast throws.
				IPlainGlobalAccessesVisitorData data = m_KopFupBlFactory.CreatePlainGlobalAccessesVisitorData((IFCodeBlock)m_FPlainBlock.FBlock, m_CoverCache);
				m_KopFupBlFactory.CreatePlainGlobalDataVisitor().Visit(this, data);
				m_PlainGlobalAccesses = data;
				return m_PlainGlobalAccesses;
			}
		}

		public void Persist()
		{
			var plainSourceDataStorer = m_KopFupBlFactory.CreateGlobalDataStorer();
            // Only nodes with IsCall are passed, copied into a list; this also builds Nets and the
            // global accesses if that has not happened yet.
            plainSourceDataStorer.Store(this.PlainGlobalAccesses, this.Nodes.Where(t => t.IsCall).ToList());
		}

	    /// <summary>
	    /// PlainGlobalAccessesDefferedLoader sets this flag on its block content when restoring
	    /// throws PersistenceException.
	    /// </summary>
	    public bool StoredInconsistent { get; set; }

	    public IPlainCallables Callables { get { return m_PlainCallablesEdit; } }

	    #endregion

		#region DisposableObjectBase Members

		protected override void OnDispose()
		{
			base.OnDispose();
			// The nets are disposed before the ident manager registration they were built from.
			DisposeClearListMember(ref m_Nets);

            // Purge is skipped if Nets was never read or the ident manager is already disposed.
            if (m_FailsafeIdentManagerRegistration != null &&
                !m_FailsafeIdentManagerRegistration.IdentManager.IsDisposed)
            {
                m_FailsafeIdentManagerRegistration.IdentManager.Purge();
            }

            DisposeClearMember(ref m_FailsafeIdentManagerRegistration);

            if (m_PlainCallablesEdit != null)
            {
                // After disposal Callables returns null.
                m_PlainCallablesEdit.Clear();
                m_PlainCallablesEdit = null;
            }
		}

		#endregion

		#region IFNodeVisitable Members

		public TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
		{
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}

			// Double dispatch: the visitor's overload for this content type handles the call, and
			// a null visitor is rejected first.
			return visitor.Visit(this, data);
		}

		#endregion
	}
}
