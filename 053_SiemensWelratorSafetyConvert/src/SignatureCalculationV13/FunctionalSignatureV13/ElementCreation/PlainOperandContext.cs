using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
	/// Provides access to the operands of a plain function operation and implements auxiliary methods.
	/// </summary>
	internal class PlainOperandContext : OperandContext<IFNode>, IPlainOperandContext
	{
		#region Private fields

		/// <summary>
		/// This field backs the property CreatedLocalConverters
		/// </summary>
		private IList<Variable<IFNode>> m_CreatedLocalConverters;
		#endregion

		#region Properties

		/// <summary>
		/// The IFNodeInfo of the parent node.
		/// </summary>
		public IFNodeInfo ParentNodeInfo { get; private set; }

		/// <summary>
		/// Gets the list of created local variable creators
		/// </summary>
		public IList<Variable<IFNode>> CreatedLocalConverters
		{
			get
			{
				// The list is created on the first read, so reading this property makes
				// HasCreatedLocalConverters depend on its contents, not on whether it exists.
				return m_CreatedLocalConverters ?? (m_CreatedLocalConverters = new List<Variable<IFNode>>());
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has any 
		/// local converter creator functions
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has created local converters; otherwise, <c>false</c>.
		/// </value>
		public bool HasCreatedLocalConverters { get { return m_CreatedLocalConverters != null && m_CreatedLocalConverters.Any(); } }
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PlainOperandContext"/> class.
        /// Note: Don't set operands in constructor! 
		/// </summary>
		/// <param name="operands">The operands.</param>
        /// <param name="parentNodeInfo">The parent node information</param>
        public PlainOperandContext(IEnumerable<IFNode> operands, IFNodeInfo parentNodeInfo) : base(operands)
		{
            // Operands go only to the base constructor, and this class sets just the parent info,
            // which may be null here.
            this.ParentNodeInfo = parentNodeInfo;
		}
		#endregion
	}
}
