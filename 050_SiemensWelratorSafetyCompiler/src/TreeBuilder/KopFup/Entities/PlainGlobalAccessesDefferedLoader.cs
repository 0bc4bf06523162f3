/*
 * Implements IPlainGlobalAccesses lazily, restoring the real accesses from the block content only
 * when a member first needs them. Loading goes through the factory's global data restorer, built
 * with the cover cache and block reference resolver. Every member except FBlock forwards to the
 * loaded object. FBlock reads straight from the block content and never triggers a load. A
 * PersistenceException during loading marks the block content StoredInconsistent and reaches the
 * caller.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
	internal class PlainGlobalAccessesDefferedLoader : IPlainGlobalAccesses
	{
		#region Fields

		private readonly IPlainSourceBlockContent m_BlockContent;
		private readonly IKopFupBlFactory m_KopFupBlFactory;
		private readonly ICoverCache m_CoverCache;
		private readonly IBlockReferenceResolver m_BlockReferenceResolver;
		/// <summary>
		/// Null until a load succeeds; after that it is returned for every later access.
		/// </summary>
		private IPlainGlobalAccesses m_LoadedAccesses;

		#endregion

		#region Construction

		public PlainGlobalAccessesDefferedLoader(IPlainSourceBlockContent blockContent, IKopFupBlFactory kopFupBlFactory,
			ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver)
		{
			m_BlockContent = blockContent;
			m_KopFupBlFactory = kopFupBlFactory;
			m_CoverCache = coverCache;
			m_BlockReferenceResolver = blockReferenceResolver;
		}

		#endregion

		#region Private members

		private IPlainGlobalAccesses LoadedPlainGlobalAccesses
		{
			get
			{
				if (m_LoadedAccesses != null)
				{
					return m_LoadedAccesses;
				}

				try
				{
					// If Load throws, the field stays null, so the next member access tries the
					// whole load again.
					m_LoadedAccesses = LoadGlobalDatas();
				}
				catch (PersistenceException) // inconsistency on load 
				{
					// A load inconsistency sets the block content's StoredInconsistent flag
					// before the exception is rethrown to the caller.
					m_BlockContent.StoredInconsistent = true; // set Flag
					// The bare throw rethrows the same PersistenceException with its original
					// stack trace.
					throw;
				}
				return m_LoadedAccesses;
			}
		}

		#endregion

		#region IPlainGlobalAccesses Members

		public IEnumerable<IPeripheryAccess> PeripheryAccesses
		{
			get { return LoadedPlainGlobalAccesses.PeripheryAccesses; }
		}

		public IEnumerable<IMemoryAccess> StandardMemoryAccesses
		{
			get { return LoadedPlainGlobalAccesses.StandardMemoryAccesses; }
		}

		public IEnumerable<IBlockAccess> BlockAccesses
		{
			get { return LoadedPlainGlobalAccesses.BlockAccesses; }
		}

		public IFCodeBlock FBlock
		{
			// This member is not forwarded, so reading it neither loads the accesses nor can raise
			// the load exception.
			get { return m_BlockContent.FPlainSourceBlock.GetFBlock<IFCodeBlock>(); }
		}

		public IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> StoredInputOutputAccessTypes
		{
			get
			{
				return LoadedPlainGlobalAccesses.StoredInputOutputAccessTypes;
			}
		}

		public IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> GetInputOutputAccessTypes()
		{
			// Like the properties, calling this method triggers the deferred load if it has not
			// happened yet.
			return LoadedPlainGlobalAccesses.GetInputOutputAccessTypes();
		}

		public IEnumerable<IFCommunication> UsedFCommunications
		{
			get { return LoadedPlainGlobalAccesses.UsedFCommunications; }
		}

		#endregion

		private IPlainGlobalAccesses LoadGlobalDatas()
		{
			// A new restorer is created for every load attempt, including a retry after a failure.
			return m_KopFupBlFactory.CreateGlobalDataRestorer(m_CoverCache, m_BlockReferenceResolver).Load(m_BlockContent);
		}
	}
}
