/*
 * Wraps one block accessed online behind IFOnlineBlock by forwarding nearly every property to the
 * access proxy given to the constructor. Members that exist on any IFOnlineAccessProxy read that
 * proxy directly. The signature, storage and flag members go through FOmsOnlineAccessProxy
 * instead, which casts the proxy and throws InvalidOperationException when it is not an
 * IFOmsOnlineAccessProxy. Only the block number and block type are cached in this object. Every
 * other read or write goes to the proxy at the time of the call, so values follow whatever state
 * the proxy holds.
 */
using System;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using IFOnlineBlock = Siemens.Welrator.Safety.Interface.IFOnlineBlock;
using FOnlineBlockIdentity = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.FBlockIdentity;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
	class FOnlineBlock : FOnlineObject, IFOnlineBlock
	{
		/// <summary>
		/// Holds the value from the first read of Number and is meaningful only once
		/// m_BlockNumberAvailable is true.
		/// </summary>
		int m_BlockNumber; // bzw. DBnr
		/// <summary>
		/// Set on the first read of Number and never cleared, so later reads keep the first value
		/// even if the proxy's number changes.
		/// </summary>
		bool m_BlockNumberAvailable;

		/// <summary>
		/// Cached the same way as m_BlockNumber and filled on the first read of BlockType.
		/// </summary>
		TypeSystem.BlockClass m_BlockType; // z.B. FB, DB, etc..
		bool m_BlockTypeAvailable;

		// for ut cases
		#region ut helper

		protected FOnlineBlock()
		{ }

		#endregion

		/// <summary>
		/// The proxy becomes the source for all properties, and the derived block classes pass
		/// theirs through here.
		/// </summary>
		public FOnlineBlock(IFOnlineAccessProxy accessProxy)
			:base (accessProxy)
		{ }

		public DateTime CodeModifiedTimeStamp
		{
			get
			{
				return OnlineAccessProxy.CodeModifiedTime;
			}
		}

		public string Producer
		{
			get { return OnlineAccessProxy.Producer; }
		}

		public string Family
		{
			get { return OnlineAccessProxy.Family; }
		}

		public UInt32 CheckSum
		{
			get { return OnlineAccessProxy.CheckSum; }
			set { OnlineAccessProxy.CheckSum = value; }
		}

		/// <summary>
		/// Asks the proxy only once: the first get copies BlockNumber into m_BlockNumber and sets
		/// the flag, and each later get returns the stored number without a proxy call.
		/// </summary>
		public int Number
		{
			get
			{
				if(!m_BlockNumberAvailable)
				{
					m_BlockNumber = OnlineAccessProxy.BlockNumber;
					m_BlockNumberAvailable = true;
				}

				return m_BlockNumber;
			}
		}

		public DOL.ProgrammingLanguage Language
		{
			get { return OnlineAccessProxy.Language; }
		}

		/// <summary>
		/// Uses the same once-only pattern as Number, with m_BlockTypeAvailable guarding the cached
		/// m_BlockType.
		/// </summary>
		public TypeSystem.BlockClass BlockType
		{
			get
			{
				if (!m_BlockTypeAvailable)
				{
					m_BlockType = OnlineAccessProxy.BlockType;
					m_BlockTypeAvailable = true;
				}

				return m_BlockType;
			}
		}

		public bool IsSpecificBlockExisting
		{
			get { return OnlineAccessProxy.IsSpecificObjectExisting; }
		}

		public FOnlineBlockIdentity FBlockIdentity
		{
			get { return OnlineAccessProxy.FBlockIdentity; }
			set { OnlineAccessProxy.FBlockIdentity = value; }
		}

		public int FunctionalSignature
		{
			get { return OnlineAccessProxy.FunctionalSignature; }
			set { OnlineAccessProxy.FunctionalSignature = value; }
		}

		/// <summary>
		/// Reached through FOmsOnlineAccessProxy, so both get and set throw
		/// InvalidOperationException with a proxy that is not an IFOmsOnlineAccessProxy, unlike
		/// FunctionalSignature above, which works with any proxy. The same applies to every member
		/// below that uses FOmsOnlineAccessProxy.
		/// </summary>
		public ulong FunctionalSignature64
		{
			get { return FOmsOnlineAccessProxy.FunctionalSignature64; }
			set { FOmsOnlineAccessProxy.FunctionalSignature64 = value; }
		}

		public IList<uint> FailsafeOptiAndCodeCrc
		{
			get { return OnlineAccessProxy.FailsafeOptiAndCodeCrc; }
			set { OnlineAccessProxy.FailsafeOptiAndCodeCrc = value; }
		}

		public int GetUploadRelevantParentFolderId
		{
			get { return OnlineAccessProxy.GetUploadRelevantParentFolderId; }
		}

		public ulong CompileSignature
		{
			get { return FOmsOnlineAccessProxy.CompileSignature; }
			set { FOmsOnlineAccessProxy.CompileSignature = value; }
		}

		public uint InterfaceSignature
		{
			get { return FOmsOnlineAccessProxy.InterfaceSignature; }
			set { FOmsOnlineAccessProxy.InterfaceSignature = value; }
		}

		public int PropagationSignature
		{
			get { return FOmsOnlineAccessProxy.PropagationSignature; }
			set { FOmsOnlineAccessProxy.PropagationSignature = value; }
		}

		public byte[] GlobalTreeStorage
		{
			get { return FOmsOnlineAccessProxy.GlobalTreeStorage; }
			set { FOmsOnlineAccessProxy.GlobalTreeStorage = value; }
		}

		public byte[] OldBlockNameLookupData
		{
			get { return FOmsOnlineAccessProxy.OldBlockNameLookupData; }
			set { FOmsOnlineAccessProxy.OldBlockNameLookupData = value; }
		}

		public byte[] OldOriginalBlockNameLookupData
		{
			get { return FOmsOnlineAccessProxy.OldOriginalBlockNameLookupData; }
			set { FOmsOnlineAccessProxy.OldOriginalBlockNameLookupData = value; }
		}

		public byte[] PlainTreeStorage
		{
			get { return FOmsOnlineAccessProxy.PlainTreeStorage; }
			set { FOmsOnlineAccessProxy.PlainTreeStorage = value; }
		}

		public byte[] FunctionalSignatureStorage
		{
			get { return FOmsOnlineAccessProxy.FunctionalSignatureStorage; }
			set { FOmsOnlineAccessProxy.FunctionalSignatureStorage = value; }
		}

		public byte[] FunctionalSignatureCompensationStorage
		{
			get { return FOmsOnlineAccessProxy.FunctionalSignatureCompensationStorage; }
			set { FOmsOnlineAccessProxy.FunctionalSignatureCompensationStorage = value; }
		}
		public byte[] CodedTreeStorage
		{
			get { return FOmsOnlineAccessProxy.CodedTreeStorage; }
			set { FOmsOnlineAccessProxy.CodedTreeStorage = value; }
		}

		public byte[] CompilerBlockVersion
		{
			get { return FOmsOnlineAccessProxy.CompilerBlockVersion; }
			set { FOmsOnlineAccessProxy.CompilerBlockVersion = value; }
		}

		public int BufferLenForCrcCalculation
		{
			get { return FOmsOnlineAccessProxy.BufferLenForCrcCalculation; }
			set { FOmsOnlineAccessProxy.BufferLenForCrcCalculation = value; }
		}

		public bool HiddenFromUser
		{
			get { return FOmsOnlineAccessProxy.HiddenFromUser; }
			set { FOmsOnlineAccessProxy.HiddenFromUser = value; }
		}

		public bool OpensWithoutCreationOfTagsForSimpleAccess
		{
			get { return FOmsOnlineAccessProxy.OpensWithoutCreationOfTagsForSimpleAccess; }
			set { FOmsOnlineAccessProxy.OpensWithoutCreationOfTagsForSimpleAccess = value; }
		}

		public bool RelevantForCertification
		{
			get { return FOmsOnlineAccessProxy.RelevantForCertification; }
			set { FOmsOnlineAccessProxy.RelevantForCertification = value; }
		}

		public bool IsInTestLibraryType
		{
			get { return FOmsOnlineAccessProxy.IsInTestLibraryType; }
			set { FOmsOnlineAccessProxy.IsInTestLibraryType = value; }
		}

		public DateTime KhpCompileTimeOfPlain
		{
			get { return FOmsOnlineAccessProxy.KhpCompileTimeOfPlain; }
			set { FOmsOnlineAccessProxy.KhpCompileTimeOfPlain = value; }
		}
		public bool KhpStoreConsistent
		{
			get { return FOmsOnlineAccessProxy.KhpStoreConsistent; }
			set { FOmsOnlineAccessProxy.KhpStoreConsistent = value; }
		}
		public uint LocalDataByteSize
		{
			get { return FOmsOnlineAccessProxy.LocalDataByteSize; }
			set { FOmsOnlineAccessProxy.LocalDataByteSize = value; }
		}
		public string OriginalBlockName
		{
			get { return FOmsOnlineAccessProxy.OriginalBlockName; }
			set { FOmsOnlineAccessProxy.OriginalBlockName = value; }
		}
		public bool HasOverwrittenOriginalBlockName
		{
			get { return FOmsOnlineAccessProxy.HasOverwrittenOriginalBlockName; }
			set { FOmsOnlineAccessProxy.HasOverwrittenOriginalBlockName = value; }
		}

		public string UniqueOnlineName
		{
			get { return OnlineAccessProxy.UniqueOnlineName; }
		}

		/// <summary>
		/// Forwards to the proxy's DeleteSpecificObjectIfAvailable, and IsSpecificBlockExisting
		/// reads the matching proxy flag.
		/// </summary>
		public void DeleteSpecificBlockIfAvailable()
		{
			OnlineAccessProxy.DeleteSpecificObjectIfAvailable();
		}


		/// <summary>
		/// Backed by proxy methods rather than a proxy property: get calls GetBlockFailsafeIfrHash
		/// and set calls SetBlockFailsafeIfrHash, so each read asks the proxy again.
		/// </summary>
		public byte[] BlockFailsafeIfrHash
		{
			get { return OnlineAccessProxy.GetBlockFailsafeIfrHash(); }
			set { OnlineAccessProxy.SetBlockFailsafeIfrHash(value); }
		}


		/// <summary>
		/// Only the proxy is told to refresh, and the Number and BlockType values already cached in
		/// this object are kept.
		/// </summary>
		public void RefreshCachedHeader()
		{
			OnlineAccessProxy.RefreshCachedHeader();
		}

		/// <summary>
		/// Exposes the proxy's RidOfCtrl1IDb under the name RidOfCorrespondingCtrl1IDb, for both
		/// reading and writing.
		/// </summary>
		public uint RidOfCorrespondingCtrl1IDb
		{
		 get { return OnlineAccessProxy.RidOfCtrl1IDb; }
		 set {  OnlineAccessProxy.RidOfCtrl1IDb = value;}
		}

		/// <summary>
		/// Casts with "as" on every access, so the check runs on each call, and a proxy that does
		/// not implement IFOmsOnlineAccessProxy gives the caller an InvalidOperationException
		/// instead of a null reference.
		/// </summary>
		protected IFOmsOnlineAccessProxy FOmsOnlineAccessProxy{
			get
			{
				IFOmsOnlineAccessProxy fOmsOnlineAccessProxy = OnlineAccessProxy as IFOmsOnlineAccessProxy;

				if(null == fOmsOnlineAccessProxy)
					throw new InvalidOperationException("Property is just avalable for OmsOnlineAccessProxy");

				return fOmsOnlineAccessProxy;
			}
		}
	}
}
