namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the FLD 'DataIdent' type!
    /// </summary>
    internal class IdentDataEOM : IIdentDataEOM
    {
        #region Private fields

        /// <summary>
        /// Stays null when the parameterless constructor is used, so Factory can return null.
        /// </summary>
        private IFactoryForIdentDataEOM m_Factory;

        #endregion

        #region Contructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentDataEOM"/> class.
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="instruction"></param>
        /// <param name="call"></param>
        /// <param name="label"></param>
        /// <param name="constant"></param>
        /// <param name="localVariable"></param>
        /// <param name="globalVariable"></param>
        /// <param name="indirectAccess"></param>
        /// <param name="reference"></param>
        /// <param name="userType"></param>
        /// <param name="systemType"></param>
        /// <param name="expression"></param>
        public IdentDataEOM(
            IFactoryForIdentDataEOM factory,
            IInstructionDataEOM instruction = null,
            ICallDataEOM call = null,
            ILabelDataEOM label = null,
            IConstantDataEOM constant = null,
            ILocalDataEOM localVariable = null,
            IGlobalDataEOM globalVariable = null,
            IIndirectAccessDataEOM indirectAccess = null,
            IReferenceDataEOM reference = null,
            IUserTypeDataEOM userType = null,
            ISystemTypeDataEOM systemType = null,
            IExpressionDataEOM expression = null)
        {
            // The factory is stored as given and never checked for null here.
            this.m_Factory = factory;

            // All eleven kinds are assigned before the count, so the check below sees exactly what
            // was passed in.
            this.Instruction = instruction;
            this.Call = call;
            this.Label = label;
            this.Constant = constant;
            this.LocalVariable = localVariable;
            this.GlobalVariable = globalVariable;
            this.IndirectAccess = indirectAccess;
            this.Reference = reference;
            this.UserType = userType;
            this.SystemType = systemType;
            this.Expression = expression;

            // Counts how many kinds were supplied; zero is allowed and gives an empty ident, only
            // more than one is rejected.
            int setCounter = 0;

            if (this.Instruction != null)
            {
                setCounter++;
            }

            if (this.Call != null)
            {
                setCounter++;
            }

            if (this.Label != null)
            {
                setCounter++;
            }

            if (this.Constant != null)
            {
                setCounter++;
            }

            if (this.LocalVariable != null)
            {
                setCounter++;
            }

            if (this.GlobalVariable != null)
            {
                setCounter++;
            }

            if (this.IndirectAccess != null)
            {
                setCounter++;
            }

            if (this.Reference != null)
            {
                setCounter++;
            }

            if (this.UserType != null)
            {
                setCounter++;
            }

            if (this.SystemType != null)
            {
                setCounter++;
            }

            if (this.Expression != null)
            {
                setCounter++;
            }

            // Enforces that an ident stands for at most one kind. For example, passing both a
            // label and a constant gives a count of 2 and throws, naming 2 in the message.
            if (setCounter > 1)
            {
                throw new IdentDataEOMException("Only one 'DataEOM' object can be set." + string.Format(" But there are '{0}' elements set.", setCounter));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentDataEOM"/> class.
        /// </summary>
        public IdentDataEOM()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the factory that was used to create this object.
        /// </summary>
        public IFactoryForIdentDataEOM Factory
        {
            get
            {
                return this.m_Factory;
            }
        }

        /// <summary>
        /// Gets the instruction data; can be null, if
        /// none of these data are available.
        /// </summary>
        public IInstructionDataEOM Instruction
        {
            // Instruction, Call and GlobalVariable have public setters, so the one-kind rule from
            // the constructor can be broken after construction; the other kinds are fixed once
            // built.
            get;
            set;
        }

        /// <summary>
        /// Gets the call data; can be null, if
        /// none of these data are available.
        /// </summary>
        public ICallDataEOM Call
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the label data; can be null, if
        /// none of these data are available.
        /// </summary>
        public ILabelDataEOM Label
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the constant data; can be null, if
        /// none of these data are available.
        /// </summary>
        public IConstantDataEOM Constant
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the local variable data; can be null, if
        /// none of these data are available.
        /// </summary>
        public ILocalDataEOM LocalVariable
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the global variable data; can be null, if
        /// none of these data are available.
        /// </summary>
        public IGlobalDataEOM GlobalVariable
        {
            // A public setter here too, unlike LocalVariable, so assigning it never rechecks the
            // other kinds.
            get;
            set;
        }

        /// <summary>
        /// Gets the indirect access data; can be null, if
        /// none of these data are available.
        /// </summary>
        public IIndirectAccessDataEOM IndirectAccess
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the reference data; can be null, if
        /// none of these data are available.
        /// </summary>
        public IReferenceDataEOM Reference
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the user type data; can be null, if
        /// none of these data are available.
        /// </summary>
        public IUserTypeDataEOM UserType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the system type data; can be null, if
        /// none of these data are available.
        /// </summary>
        public ISystemTypeDataEOM SystemType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the expression data; can be null, if
        /// none of these data are available.
        /// </summary>
        public IExpressionDataEOM Expression
        {
            get;
            private set;
        }
        #endregion
    }
}
