/*
 * Translates one F-block's coded-tree storage between its live form and a stored information form,
 * in both directions. Reading the stored form uses double dispatch: the information object accepts
 * this converter, which builds fresh storage bound to the block, copies the DCorr flag and has
 * each virtual member visit back to be resolved and added. Writing turns each interface member and
 * its section into a member reference from the contract factory.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Model.DataTypes;
using Siemens.Welrator.Lang.Model.StorageTypeCheck;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals {
	class CodedTreeStorageConverter : IStorageConverter<ICodedTreeStorage, CodedTreeStorageBase>, ICodedTreeDispatcher<bool, ICodedTreeStorage>, IVirtualDataMemberDispatcher<IVirtualInterfaceStorage, bool>{
		private readonly IFBlock m_FBlock;
		private readonly IDataContractFactory m_ContractFactory;

		public CodedTreeStorageConverter(IFBlock fBlock, IDataContractFactory contractFactory){
			if (fBlock == null){
				throw new ArgumentNullException("fBlock");
			}
			m_FBlock = fBlock;
			m_ContractFactory = contractFactory;
		}

		public ICodedTreeStorage Convert(CodedTreeStorageBase instance){
			if (instance == null){
				throw new ArgumentNullException("instance");
			}
			// Accept calls back into the explicit CodedTreeInformationStorage Visit below, which
			// returns the rebuilt storage.
			return instance.Accept(this, true);
		}

		public ICodedTreeStorage CreateNew(){
			return new CodedTreeStorage(m_FBlock);
		}

		public CodedTreeStorageBase Convert(ICodedTreeStorage instance){
			if (instance == null){
				throw new ArgumentNullException("instance");
			}
			// In each interface member pair, Item1 is the member, stored as a factory-made
			// reference, and Item2 is its section.
			return new CodedTreeInformationStorage(instance.AlwaysNeedsDCorr, instance.VirtualInterfaceStorage.InterfaceMembers.Select(t => new VirtualDataMemberInformationStorage(t.Item2, m_ContractFactory.CreateDataMemberReference(t.Item1))));
		}

		ICodedTreeStorage ICodedTreeDispatcher<bool, ICodedTreeStorage>.Visit(CodedTreeInformationStorage instance, bool data){
			ICodedTreeStorage storage = new CodedTreeStorage(m_FBlock){
				AlwaysNeedsDCorr = instance.AlwaysNeedsDCorr
			};
			instance.VirtualInterfaceMembers.ForEach(t => {
				t.Accept(this, storage.VirtualInterfaceStorage);
			});
			return storage;
		}

		bool IVirtualDataMemberDispatcher<IVirtualInterfaceStorage, bool>.Visit(VirtualDataMemberInformationStorage instance, IVirtualInterfaceStorage storage){
			// The reference is resolved against this block's interface whatever the resolver
			// receives, then cast to IInterfaceMember and added under its stored section.
			storage.Add((IInterfaceMember)m_ContractFactory.ResolveDataMemberReference<IFDataMember>(instance.DataMember, s => m_FBlock.BlockInterface), instance.Section);
			return true;
		}
	}
}
