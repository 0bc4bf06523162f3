namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    using System.Collections.Generic;
    using System.Diagnostics;

    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

    /// <summary>
    /// Shows the qualifier through the shared debug converter so the debugger displays the constant
    /// rather than the type name.
    /// </summary>
    [DebuggerDisplay("Value:{Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(this)}")]
    internal class TracerValue : ITracerValue
	{
		private readonly IQualifierIdentifier m_QualifierIdentifier;

		/// <summary>
		/// Initializes a new instance of the <see cref="TracerValue"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
        /// <param name="qualifierIdentifierFactory">The Qualifier Identifier Factory.</param>
		public TracerValue(long value, IQualifierIdentifierFactory qualifierIdentifierFactory)
		{
		    // The cast throws InvalidCastException if the factory does not also implement
		    // IUserInterfaceQualifierIdentifierFactory.
		    m_QualifierIdentifier = ((IUserInterfaceQualifierIdentifierFactory)qualifierIdentifierFactory).CreateQualifierForConstant(value);
        }

		#region Implementation of IValue

		/// <summary>
		/// Gets a value indicating whether this instance is constant.
		/// </summary>
		/// <returns><c>true</c> if this instance is constant, <c>false</c> otherwise</returns>
		public bool IsConstant
		{
			// A tracer value is built from a fixed long, so it is always constant.
			get { return true; }
		}

		/// <summary>
		/// Gets the qualifier.
		/// </summary>
		/// <returns>The qualifier.</returns>
		public IEnumerable<IQualifierIdentifier> Qualifier
		{
			get
			{
                // Yields exactly one qualifier, the one created for the constant in the
                // constructor.
                yield return m_QualifierIdentifier;
			}
		}

		#endregion
	}
}
