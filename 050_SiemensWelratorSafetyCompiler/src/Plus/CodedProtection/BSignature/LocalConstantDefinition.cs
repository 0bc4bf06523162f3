namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    using System;

    /// <summary>
    ///     Describe a constant with specific name. 
    /// </summary>
    internal class LocalConstantDefinition : IEquatable<LocalConstantDefinition>
    {
        #region Fields (1)

        /// <summary>
        /// Name of the constant. 
        /// </summary>
        private 
readonly string m_LocalConstantName;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        ///     Hide constructor.
        /// </summary>
        /// <param name="localConstantName">name of the constant.</param>
        private LocalConstantDefinition(string localConstantName)
        {
            // Null and empty both count as having no name.
            HasLocalConstantName = !string.IsNullOrEmpty(localConstantName);
            this.m_LocalConstantName = localConstantName;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        ///     Gets a value indicating whether the constant has a LocalUserConstantName.
        /// </summary>
        internal bool HasLocalConstantName { get; }

        /// <summary>
        ///     Gets the name of the constant. Throw InvalidOperationException if none.
        /// </summary>
        internal string LocalConstantName
        {
            get
            {
                if (!HasLocalConstantName)
                {
                    throw new InvalidOperationException(
                        "Definition does not have LocalConstantName. Call HasLocalConstantName before.");
                }
                return m_LocalConstantName;
            }
        }

        #endregion Properties

        #region Methods (5)

        /// <summary>
        ///     create a empty definition.
        /// </summary>
        /// <returns>definition.</returns>
        internal static LocalConstantDefinition CreateDefaultDefinition()
        {
            return new LocalConstantDefinition( null );
        }

        /// <summary>
        ///     Construct new instance.
        /// </summary>
        /// <param name="localConstantName">name of the constant.</param>
        /// <returns>definition.</returns>
        internal static LocalConstantDefinition CreateDefinition(string localConstantName)
        {
            // Empty is rejected as well as null, since an empty name would give a definition with
            // no name, the same as the default one.
            if (string.IsNullOrEmpty(localConstantName)) {
                throw new ArgumentException( "localConstantName must not be null or empty." );
            }
            return new LocalConstantDefinition( localConstantName );
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // A null or non-LocalConstantDefinition argument becomes null and so compares unequal.
            return Equals(obj as LocalConstantDefinition);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if ( !HasLocalConstantName ) {
                // A constant actually named this prints the same as the default definition.
                return "NoLocalUserConstant";
            }
            return LocalConstantName;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // A definition without a name equals every definition, so the name can't take part.
            return 0;
        }

        #endregion Methods

        #region IEquatable Members

        /// <summary>
        /// A definition without a name matches any other definition, named or not. Two named
        /// definitions match only when their names are equal by ordinal comparison. Reading
        /// LocalConstantName is reached only after both sides were checked to have a name, so it
        /// cannot throw here.
        /// </summary>
        public bool Equals(LocalConstantDefinition other)
        {
            return other != null
                   && (!HasLocalConstantName || !other.HasLocalConstantName
                       || other.LocalConstantName.Equals(LocalConstantName));
        }

        #endregion
    }
}
