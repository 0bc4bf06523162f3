/*
 * Shared base for the begin-if and end-if strategies: it adds the coded-protection factory they
 * use and fixes their priority to PreTask, so the executer runs them only in that pass.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
    /// <summary>
    /// Base strategy for if
    /// </summary>
    internal abstract class IfStrategyBase : CodedProtectionStrategyBase
    {
        #region properties
        /// <summary>
        /// Ctor 
        /// </summary>
        /// <param name="libraryIdentifierMappingNameConventions"></param>
        /// <param name="codedProtectionFactory"></param>
        /// <exception cref="ArgumentNullException"></exception>
        protected IfStrategyBase(ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions, ILibraryCodedProtectionFactory codedProtectionFactory) : base(libraryIdentifierMappingNameConventions)
        {
            // Checked after the base constructor has already validated the name conventions.
            if (codedProtectionFactory is null)
            {
                throw new ArgumentNullException(nameof(codedProtectionFactory));
            }

            CodedProtectionFactory = codedProtectionFactory;
        }

        /// <summary>
        /// <see cref="CodedProtectionTaskPriority.PreTask"/>
        /// </summary>
        public sealed override CodedProtectionTaskPriority Priority
        {
            // Sealed, so no derived if strategy can move itself out of the PreTask pass.
            get { return CodedProtectionTaskPriority.PreTask; }
        }

        /// <summary>
        /// CodedProtection Factory
        /// </summary>
        protected ILibraryCodedProtectionFactory CodedProtectionFactory { get; }
        #endregion
    }
}
