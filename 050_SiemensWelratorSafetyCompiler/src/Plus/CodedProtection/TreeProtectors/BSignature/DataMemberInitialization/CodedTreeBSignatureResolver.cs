/*
 * Hands out B-signatures for data members and basic blocks by asking the identifier mapping
 * factory for a mapping and then for its signature. GetCurrentBOf first maps a member to its fixed
 * member through the data member resolver. It picks a static signature for InOut members and a
 * dynamic one otherwise, and caches the result under both members. GetFirstBOf and
 * GetBasicBlockBSignature go to the factory on each call without the cache. GetMemberValue reads
 * the value of the member's underlying IFDataMember.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Internal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
	internal class CodedTreeBSignatureResolver : ICodedTreeBSignatureResolver
	{
		private readonly IDataMemberResolver m_DataMemberResolver;
		private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

		/// <summary>
		/// Filled only by GetCurrentBOf and never cleared, so a signature chosen once for a member
		/// stays fixed for this resolver's lifetime, even if a later call passes a different code
		/// block.
		/// </summary>
		private readonly Dictionary<ICompileInterfaceMember, IBSignature>
			m_FixedBSignatureCache = new Dictionary<ICompileInterfaceMember, IBSignature>();

		public CodedTreeBSignatureResolver(IIdentifierMappingFactory identifierMappingFactory,
			IDataMemberResolver dataMemberResolver)
		{
			m_IdentifierMappingFactory = identifierMappingFactory;
			m_DataMemberResolver = dataMemberResolver;
		}

		public IBSignature GetCurrentBOf(ICompileInterfaceMember dataMemberToWrite, IInstructionBlock codeBlock)
		{
			IBSignature bSignature;

			ICompileInterfaceMember fixedDataMember =
				m_DataMemberResolver.UnResolve<ICompileInterfaceMember>(dataMemberToWrite);

			if (!m_FixedBSignatureCache.TryGetValue(fixedDataMember, out bSignature))
			{
				// The section comes from the code block's interface guideline when one is given,
				// otherwise from the member itself; InOut gets BSignatureStatic and any other
				// section gets BSignatureDynamic.
				FailsafeFixedBSignatureType failsafeFixedBSignatureType =
					(((codeBlock != null)
						? codeBlock.InterfaceGuideline.GetSectionOf(fixedDataMember)
						: fixedDataMember.Section) ==
					 Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut)
						? FailsafeFixedBSignatureType.BSignatureStatic
						: FailsafeFixedBSignatureType.BSignatureDynamic;

				bSignature = m_IdentifierMappingFactory.CreateBSignatureMapping(fixedDataMember,
					failsafeFixedBSignatureType).GetOrCreateBSignature();

				// Add cannot meet an existing key here, because TryGetValue has just found none.
				m_FixedBSignatureCache.Add(fixedDataMember, bSignature);
			}

			// Also key the signature on the unresolved member; a key already present, from an
			// earlier call or a member resolving to itself, keeps the same signature.
			m_FixedBSignatureCache[dataMemberToWrite] = bSignature;

			return bSignature;
		}

		public IBSignature GetFirstBOf(ICompileInterfaceMember dataMemberToWrite)
		{
			// Always static and never cached, whatever section the member has.
			return m_IdentifierMappingFactory.CreateBSignatureMapping(dataMemberToWrite,
				FailsafeFixedBSignatureType.BSignatureStatic).GetOrCreateBSignature();
		}

		public IBSignature GetBasicBlockBSignature(IInstructionBlock instructionBlock, int basicBlockId)
		{
			return
				m_IdentifierMappingFactory.CreateBSignatureMapping(instructionBlock.Block, basicBlockId)
					.GetOrCreateBSignature();
		}

		public T GetMemberValue<T>(ICompileInterfaceMember dataMember)
		{
			return
				m_DataMemberResolver.UnResolve<IFDataMember, ICompileInterfaceMember>(dataMember)
					.GetValue<T>();
		}
	}
}
