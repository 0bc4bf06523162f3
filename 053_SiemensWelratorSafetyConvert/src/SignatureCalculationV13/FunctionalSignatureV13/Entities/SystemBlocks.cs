using System.Collections.Generic;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	///  Represents the container functional element that owns all '@System' blocks ussed in one runtime group.
	/// </summary>
	/// <seealso cref="BaseContainerFunctionalElement{AKEY,CHILD}" />
	/// <seealso cref="ISystemBlocksHandler" />
	internal class SystemBlocks : BaseContainerFunctionalElement<SortedKeyDictionary<string, IFunctionalElement>, string, IFunctionalElement>, ISystemBlocksHandler
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystemBlocks"/> class.
		/// </summary>
		public SystemBlocks(IFSignatureFactory fsignatureFactory)
			: base(null, fsignatureFactory, 7)
		{
		}

		/// <summary>
		/// Gets the system blocks.
		/// </summary>
		/// <value>
		/// The system blocks as functional elements.
		/// </value>
		public IEnumerable<IFunctionalElement> Blocks
		{
			// Children come from a sorted-key dictionary, so blocks are enumerated in key order.
			get { return Children; }
		}

		/// <summary>
		/// Adds the system block element to the container of system blocks. As every block is only once in there the code and interface state are equal.
		/// </summary>
		/// <param name="block">The block.</param>
		public uint AddSystemBlockElement(IFunctionalElement block)
		{
			// Returns the value produced by the base container for the added block.
			return AddChildElement(block);
		}

		public override void Visualize(IVisualizer visualizer, int level)
		{
			visualizer.Visualize(this, level);
		}
	}
}
