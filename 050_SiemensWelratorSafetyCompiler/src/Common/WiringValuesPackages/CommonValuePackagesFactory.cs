/*
 * Builds the common value-DB member suppliers: a plain F_TargetAdd supplier, a plain array
 * F_TargetTimeoutArray supplier and a coded GlobalQueryWatchProg supplier. All three share one
 * value selection that is built lazily. That selection maps target names to functions which turn a
 * ValueDbMemberSupply into a ValueSelectorBase for the program, runtime group, module or
 * communication, plus any targets added by DSL extensions. The public Create methods let other
 * factories build suppliers and selectors in the same way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	internal class CommonValuePackagesFactory : ICommonValuePackagesFactory, ICommonValuePackagesFactoryInternal
	{
		/// <summary>
		/// Stays null until GetValueSelection first runs. After that, every supplier this factory
		/// creates through its From methods shares this one instance.
		/// </summary>
		private IValueSelection m_ValueSelection;

		public CommonValuePackagesFactory(IFailsafeSignatureService failsafeSignatureService, IEnumerable<IDslExtension> dslModuleExtension)
		{
			m_FailsafeSignatureService = failsafeSignatureService;
			m_DslModuleExtension=dslModuleExtension;

		}

		/// <summary>
		/// Returns a new collection on each call, holding only the coded GlobalQueryWatchProg
		/// supplier.
		/// </summary>
		public ICollection<IValueDbMemberSupplierBase> FromCodedValueSuppliers()
		{
			return new Collection<IValueDbMemberSupplierBase>
			{
				(IValueDbMemberSupplierBase) CreateNewCodedMemberSupplier(GetValueSelection(), FailsafeLibraryPlusBlockParamType.GlobalQueryWatchProg)
			};
		}

		/// <summary>
		/// Returns a new collection on each call, holding the single-value F_TargetAdd supplier and
		/// the array F_TargetTimeoutArray supplier.
		/// </summary>
		public IEnumerable<IValueDbMemberSupplierBase> FromPlainValueSuppliers()
		{
			return new Collection<IValueDbMemberSupplierBase>
			{
				(IValueDbMemberSupplierBase)CreateNewMemberSupplier(GetValueSelection(),FailsafeLibraryPlusBlockParamType.F_TargetAdd),
				(IValueDbMemberSupplierBase)CreateNewArrayMemberSupplier(GetValueSelection(), FailsafeLibraryPlusBlockParamType.F_TargetTimeoutArray)

			};
		}

		/// <summary>
		/// Combines the plain suppliers first and the coded one last, in the order F_TargetAdd,
		/// F_TargetTimeoutArray, GlobalQueryWatchProg. ToList materializes the result, so the
		/// caller gets a fixed list.
		/// </summary>
		public IEnumerable<IValueDbMemberSupplierBase> FromValueSuppliers()
		{
			return FromPlainValueSuppliers().Concat(FromCodedValueSuppliers()).ToList();
		}

		public IValueDbMemberSupplier CreateNewMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm)
		{
			return new PlainMemberSupplier(valueSelection, handledAlgorithm);
		}

		public IValueDbMemberArraySupplier CreateNewArrayMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm)
		{
			return new PlainArrayMemberSupplier(valueSelection,handledAlgorithm);
		}

		public IValueDbMemberSupplier CreateNewCodedMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm)
		{
			return new CodedMemberSupplier(valueSelection,handledAlgorithm);
		}

		/// <summary>
		/// Only the program selector also receives the signature service passed to the constructor.
		/// The other selectors get just their FOM object.
		/// </summary>
		public ValueSelectorBase CreateProgramValueSelector(IFProgram fProgram)
		{
			return new ProgramValueSelector(fProgram, m_FailsafeSignatureService);
		}

		public ValueSelectorBase CreateRuntimegroupValueSelector(IFRuntimegroup fRuntimegroup)
		{
			return new RuntimegroupValueSelector(fRuntimegroup);
		}

		public ValueSelectorBase CreateModuleValueSelector(IFModule fModule)
		{
			return new ModuleValueSelector(fModule);
		}

		public ValueSelectorBase CreateCommunicationValueSelector(IFCommunication fCommunication)
		{
			return new CommunicationValueSelector(fCommunication);
		}

		/// <summary>
		/// The first call builds the selection and caches it, so DSL extensions are enumerated once
		/// per factory instance. Later calls return the cached object.
		/// </summary>
		private IValueSelection GetValueSelection()
		{
			if (m_ValueSelection == null)
			{
				// These lambdas run for each member supply, not when the dictionary is built. The
				// "Program" entry reaches the program through the runtime group's CPU. The
				// "Module" entry requires a driver cover extension on the data block. The
				// "Communication" entry requires a communication cover extension on the data
				// block.
				Dictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>> standartValueTargets =
					new Dictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>>
					{
						{ "Program",
							value => CreateProgramValueSelector(value.Runtimegroup.FCpu.FailsafeProgram)},
						{ "Runtimegroup",
							value => CreateRuntimegroupValueSelector(value.Runtimegroup)},
						{ "Module",
							value => CreateModuleValueSelector(value.DataBlock.GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>().Module.Module)},
						{ "Communication",
							value => CreateCommunicationValueSelector(value.DataBlock.GetFBlockExtension<ICommunicationCoverInstance>().FCommunication)},
					};
				// Target selectors from every DSL extension are merged into the four standard
				// entries before the selection is created.
				standartValueTargets.AddRange(m_DslModuleExtension.SelectMany(t => t.GetValueSelectionTargetSelectors()));
				m_ValueSelection = new ValueSelection(standartValueTargets);
			}
			return m_ValueSelection;
		}

		private readonly IFailsafeSignatureService m_FailsafeSignatureService;
		private readonly IEnumerable<IDslExtension> m_DslModuleExtension;
	}
}
