/*
 * Builds failsafe block-interface objects from plain block-interface members. Each member is
 * wrapped in an FDataMember bound to an interface, a syntax checker, this factory, a shared value
 * converter and the failsafe object factory. When no interface is given, one is chosen from the
 * block that owns the member. The compile-interface path then hands the wrapped member to a data
 * member resolver. The resolver, the failsafe object factory and the converter are each fetched or
 * built on first use and then kept, so every member created by one factory shares them.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ReleaseManagement.Model;
using Siemens.Automation.WorkspaceToolInterface.BlockCompare;
using Siemens.Automation.WorkspaceToolInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Compare;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Libraries;
using Siemens.Welrator.Lang.IdentManager.Interfaces.TIAProducts;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInterface.MessageLogging;
using Siemens.Welrator.Lang.PLInternal.MessageLogging;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM.ConsistencyBitManager;
using SMC;

namespace Siemens.Welrator.Safety.Interface.BlockInterface
{
	/// <summary>
	/// Services are looked up through the base class's Resolve, against the service container given
	/// to the constructor.
	/// </summary>
	internal class BlockInterfaceFactory : AbstractFactory, IBlockInterfaceFactory
	{
		private Siemens.Welrator.Safety.Interface.Common.IDataMemberResolver m_DataMemberResolver;

		private Siemens.Welrator.Safety.Interface.Common.IDataMemberResolver DataMemberResolver
		{
			get
			{
				// Created from the common-interface factory on the first read and cached; the
				// assignment runs on every read, but only the first read builds a new resolver.
				return this.m_DataMemberResolver = (this.m_DataMemberResolver ?? this.Resolve<Siemens.Welrator.Safety.Interface.Common.IInterfaceCommonFactory>().CreateDataMemberResolver());
			}
		}

		private IDataMemberConverter m_DataMemberConverter;

		private Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory m_FailsafeObjectFactory;

		private Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory FailsafeObjectFactory
		{
			get
			{
				// Resolved on first access and cached, so later reads reuse the same factory
				// instance.
				return this.m_FailsafeObjectFactory ?? (this.m_FailsafeObjectFactory = this.Resolve<Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory>());
			}
		}

		public BlockInterfaceFactory(Siemens.Welrator.Safety.Interface.ServiceContainer.IServiceContainer serviceContainer) : base(serviceContainer)
		{
		}

		protected override void RegisterServices()
		{
		}

		public Siemens.Welrator.Safety.Interface.FOM.IFDataMember CreateFDataMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member, Siemens.Welrator.Safety.Interface.FOM.IInterface @interface, Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck syntaxChecker)
		{
			// Every member made here gets the same converter instance, because
			// CreateDataMemberConverter returns the stored one after its first call.
			return new FDataMember(member, this, syntaxChecker, this.CreateDataMemberConverter(), this.FailsafeObjectFactory, @interface);
		}

		public Siemens.Welrator.Safety.Interface.FOM.IFDataMember CreateFDataMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member, Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck syntaxChecker)
		{
			// The target interface is derived from the member's owning block, as chosen in
			// GetTargetInterface.
			return this.CreateFDataMember(member, this.GetTargetInterface(member), syntaxChecker);
		}

		public Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember CreateCompileInterfaceMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member, Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck syntaxChecker)
		{
			// The member is wrapped as a failsafe data member first, since ResolveCompileMember
			// takes that wrapper rather than the raw member.
			Siemens.Welrator.Safety.Interface.FOM.IFDataMember member2 = this.CreateFDataMember(member, syntaxChecker);
			return this.DataMemberResolver.ResolveCompileMember(member2);
		}

		public IDataMemberConverter CreateDataMemberConverter()
		{
			// Despite the name, a converter is built only on the first call; later calls return
			// that same instance.
			return this.m_DataMemberConverter = (this.m_DataMemberConverter ?? new DataMemberConverter());
		}

		public Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.IFailsafeAddress CreateFailsafeAddress(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange operandRange, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section, int byteAdd, int bitAdd)
		{
			return new Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.FailsafeAddress(operandRange, section, byteAdd, bitAdd);
		}

		private Siemens.Welrator.Safety.Interface.FOM.IInterface GetTargetInterface(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
		{
			var block = member.MemberView.Block;
			// User-defined data types expose their members through a type interface, while every
			// other block is created as an offline block and its block interface is used.
			if (block.IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Blocks.UserTypeData)))
			{
				return this.FailsafeObjectFactory.Create<Siemens.Welrator.Safety.Interface.FOM.IUdt>(block).TypeInterface;
			}

			return this.FailsafeObjectFactory.Create<Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase>(block).BlockInterface;
		}
	}
}
