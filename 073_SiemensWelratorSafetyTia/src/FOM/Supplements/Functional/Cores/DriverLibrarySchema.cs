/*
 * Extends the driver schema with library-block behavior by wrapping an IFLibraryBlock and
 * forwarding every library property and method to it unchanged. Driver concept lookups still come
 * from the base DriverSchema, so this class adds only the library view. When disposed, it also
 * disposes the wrapped library block if that object implements IDisposable, so the schema owns the
 * library block's lifetime.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	internal class DriverLibrarySchema : DriverSchema, IDriverLibrarySchema, IDriverSchema, ICoverSchema, IFFrameBlock, IFBlockExtension, IBlockExtension, IFSupplementObject, IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged, IFIoBlock, IFLibraryBlock, ILibraryBlock
	{
		/// <summary>
		/// Target of all the forwarding members below; set once in the constructor.
		/// </summary>
		private readonly IFLibraryBlock m_LibraryBlock;

		public TypeClass DestinationType
		{
			get
			{
				return m_LibraryBlock.DestinationType;
			}
		}

		public bool HasDestinationType
		{
			get
			{
				return m_LibraryBlock.HasDestinationType;
			}
		}

		public bool HasSourceType
		{
			get
			{
				return m_LibraryBlock.HasSourceType;
			}
		}

		public Guid TypeGuid
		{
			get
			{
				return m_LibraryBlock.TypeGuid;
			}
		}

		public bool IsPlcLibElement
		{
			get
			{
				return m_LibraryBlock.IsPlcLibElement;
			}
		}

		public string LibraryPartDisplayName
		{
			get
			{
				return m_LibraryBlock.LibraryPartDisplayName;
			}
		}

		public TypeClass SourceType
		{
			get
			{
				return m_LibraryBlock.SourceType;
			}
		}

		public Guid VersionGuid
		{
			get
			{
				return m_LibraryBlock.VersionGuid;
			}
		}

		public Guid LibraryGuid
		{
			get
			{
				return m_LibraryBlock.LibraryGuid;
			}
		}

		public string OriginalPartName
		{
			get
			{
				return m_LibraryBlock.OriginalPartName;
			}
		}

		public string InstructionName
		{
			get
			{
				return m_LibraryBlock.InstructionName;
			}
		}

		public string UniqueLibraryPartName
		{
			get
			{
				return m_LibraryBlock.UniqueLibraryPartName;
			}
		}

		public DriverLibrarySchema(FunctionalBlockData functionalBlockData, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory, IFLibraryBlock libraryBlock)
			: base(functionalBlockData, supplementCachingFailsafeObjectFactory)
		{
			m_LibraryBlock = libraryBlock;
		}

		public IFailsafeLibraryInstruction GetFailsafeLibraryInstruction()
		{
			return m_LibraryBlock.GetFailsafeLibraryInstruction();
		}

		/// <summary>
		/// Returns whatever the wrapped block finds for its counterpart in the project library,
		/// with no extra lookup here.
		/// </summary>
		public IOfflineBlockBase GetFomBlockInProjectLib()
		{
			return m_LibraryBlock.GetFomBlockInProjectLib();
		}

		protected override void OnDispose()
		{
			// Base cleanup runs first, then the wrapped block is released; a library block that is
			// not IDisposable is left alone.
			base.OnDispose();
			IDisposable disposable = m_LibraryBlock as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
