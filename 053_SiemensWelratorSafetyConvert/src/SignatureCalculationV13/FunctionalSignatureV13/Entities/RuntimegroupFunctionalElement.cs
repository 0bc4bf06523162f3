using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents the functional part of a safety runtimegroup.
	/// </summary>
	/// <seealso cref="IContainerFunctionalElement" />
	/// <seealso cref="BaseContainerFunctionalElement{AKEY,CHILD}" />
	/// <seealso cref="IRuntimegroupFSignatureCalculationDataProvider" />
	/// <seealso cref="IRuntimegroupFETree" />
	/// <seealso cref="IContainerVisualizable" />
	internal class RuntimegroupFunctionalElement : BaseContainerFunctionalElement<SortedKeyDictionary<string, IFobFunctionalElement>, string, IFobFunctionalElement>,
		IRuntimegroupFSignatureCalculationDataProvider, IRuntimegroupFETree, ISystemBlocksOwner, IFSignatureCalculatableElement, IContainerVisualizable
	{
		/// <summary>
		/// All three handlers are checked for null in the constructor, so these properties are
		/// never null after construction.
		/// </summary>
		public IFRuntimegroup Runtimegroup { get; }

		public IGlobalReferenceHandler GlobalReferences { get; }

		public ISystemBlocksHandler SystemBlocks { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="RuntimegroupFunctionalElement"/> class.
		/// </summary>
		/// <param name="parentElement">The parent element.</param>
		/// <param name="runtimegroup">The runtimegroup.</param>
		/// <param name="globalReferenceHandler">The reference handler that contains all references in use in f objects.</param>
		/// <param name="systemBlocksHandler">The reference handler that contains all system blocks of this runtimegroup.</param>
		public RuntimegroupFunctionalElement(IContainerFunctionalElement parentElement, IFRuntimegroup runtimegroup, IGlobalReferenceHandler globalReferenceHandler,
			ISystemBlocksHandler systemBlocksHandler, IFSignatureFactory fSignatureFactory)
			: base(parentElement, fSignatureFactory, 7)
		{
			if(runtimegroup == null)
			{
				throw new ArgumentNullException("runtimegroup");
			}
			if(globalReferenceHandler == null)
			{
				throw new ArgumentNullException("globalReferenceHandler");
			}
			if(systemBlocksHandler == null)
			{
				throw new ArgumentNullException("systemBlocksHandler");
			}
			Runtimegroup = runtimegroup;
			GlobalReferences = globalReferenceHandler;
			SystemBlocks = systemBlocksHandler;
		}

		/// <summary>
		/// Children are keyed by string in a sorted-key dictionary, so enumeration order follows
		/// the keys, not the order of adding.
		/// </summary>
		public void AddFOrganisationBlock(IFobFunctionalElement fElement)
		{
			AddChildElement(fElement);
		}

		#region IRuntimegroupFSignatureCalculationDataProvider members

		IEnumerable<IFobFSignatureCalculationDataProvider> IRuntimegroupFSignatureCalculationDataProvider.FOrganisationBlocks
		{
			// Every child must also implement the organisation block data provider interface; a
			// child that does not makes enumeration throw an invalid cast.
			get { return Children.Cast<IFobFSignatureCalculationDataProvider>(); }
		}

		int IRuntimegroupFSignatureCalculationDataProvider.WarnCycleTime
		{
			// Cycle times are read from the runtimegroup on each access, so changes to it are seen
			// by later calculations.
			get { return Runtimegroup.WarningCycletime; }
		}

		int IRuntimegroupFSignatureCalculationDataProvider.MaximumCycleTime
		{
			get { return Runtimegroup.MaximumCycletime; }
		}

		#endregion

		/// <summary>
		/// Gets the system blocks contaier functional element  that owns the System blocks calledUDTs.
		/// </summary>
		/// <value>
		/// This value contains the functional elements representing the block interface of the system blocks.
		/// </value>
		IContainerFunctionalElement ISystemBlocksOwner.SystemBlocksHandler
		{
			// Yields null when the system blocks handler is not also a container functional
			// element, instead of throwing.
			get { return SystemBlocks as IContainerFunctionalElement; }
		}

		#region IFSignatureCalculatableElement members

		bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
		{
			// The calculator is chosen by the runtime type, so a subclass gets its own calculator
			// rather than this one's.
			return fSignatureCalculatorFactory.GetCalculator(GetType()).Calculate(this, fSignatureTypeGroup);
		}

		#endregion

		#region IContainerVisualizable members

		void IContainerVisualizable.VisualizeChildren(IVisualizer visualizer, int level)
		{
			visualizer.VisualizeChildren(Children, level);
		}

		#endregion

		public override void Visualize(IVisualizer visualizer, int level)
		{
			// The cast selects the visualizer overload for the runtimegroup tree interface.
			visualizer.Visualize((IRuntimegroupFETree)this, level);
		}
	}
}
