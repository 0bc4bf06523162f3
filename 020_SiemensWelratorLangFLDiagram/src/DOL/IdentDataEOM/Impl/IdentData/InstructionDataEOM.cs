namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the 'InstructionDataEOM' type.
    /// </summary>
    internal class InstructionDataEOM : IInstructionDataEOM
    {
        /// <summary>
        /// Holds a private list copy; null means not set and is read back as an empty array.
        /// </summary>
        private IEnumerable<IGenericParameterEOM> m_GenericInterface;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstructionDataEOM"/> class.
        /// </summary>
        public InstructionDataEOM()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the name of the instruction.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the ENO of this instruction can be deactivated.
        /// </summary>
        public bool? EnoIsDeactivateable
        {
            // Nullable so that unknown stays distinct from false.
            get;
            set;
        }

        /// <summary>
        /// Gets the version of the instruction.
        /// </summary>
        public string Version
        {
            get;
            set;
        }

         /// <summary>
        /// Gets the template variables of the instruction.
        ///  </summary>
        public IEnumerable<ITemplateVariableEOM> TemplateVariables
        {
            // Stored as given, with no copy and no null substitution, unlike GenericInterface.
            get;
            set;
        }

        /// <summary>
        /// Gets the generic parameters of the instruction.
        /// </summary>
        public IEnumerable<IGenericParameterEOM> GenericInterface
        {
            get
            {
                if (this.m_GenericInterface == null)
                {
                    // A fresh empty array on each read, so callers never get null but also cannot
                    // add to it.
                    return new IGenericParameterEOM[0];
                }

                return this.m_GenericInterface;
            }

            set
            {
                if (value == null)
                {
                    this.m_GenericInterface = null;
                    return;
                }

                // Takes a snapshot with ToList, so later changes to the caller's sequence do not
                // show here and a lazy query runs once.
                this.m_GenericInterface = value.ToList();
            }
        }

        #endregion
    }
}
