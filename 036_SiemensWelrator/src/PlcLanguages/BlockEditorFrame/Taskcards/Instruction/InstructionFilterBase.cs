using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
	/// <summary>
	/// Filters instructions by programming language and mnemonic; equality and hashing rely only on
	/// Signature.
	/// </summary>
	public class InstructionFilterBase : IInstructionFilter
	{
        #region Fields

        /// <summary>
        /// Indicates the target family.
        /// </summary>
        private string m_TargetFamily = null;

        /// <summary>
        /// Indicates the programming language.
        /// </summary>
        private string m_ProgrammingLanguage = null;

        /// <summary>
        /// Indicates the mnemonic.
        /// </summary>
        private Mnemonic m_Mnemonic = Mnemonic.Undefined;

        ICoreObject m_ControllerTarget = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="InstructionFilterBase"/>.
        /// </summary>
        /// <param name="targetFamily">The target family.</param>
        /// <param name="programmingLanguage">The programming language.</param>
        /// <param name="mnemonic">The mnemonic.</param>
        public InstructionFilterBase(string targetFamily, string programmingLanguage, Mnemonic mnemonic)
        {
            m_TargetFamily = targetFamily;
            m_ProgrammingLanguage = programmingLanguage;
            m_Mnemonic = mnemonic;
        }

		/// <summary>
		/// The target family is derived from the controller; a null controller leaves it null.
		/// </summary>
		public InstructionFilterBase(ICoreObject controllerTarget, string programmingLanguage, Mnemonic mnemonic)
		{
            m_ControllerTarget = controllerTarget;
            if (m_ControllerTarget != null)
			{
				var targetInfo = BlockLogic.IecplUtilities.GetTargetInfo(controllerTarget);
				// If the target info is not an VELVOTROInfo, the cast gives null and so does the
				// family.
				m_TargetFamily = ((BlockLogic.VELVOTROInfo)targetInfo)?.PlcScope.AsString();
            }
			m_ProgrammingLanguage = programmingLanguage;
			m_Mnemonic = mnemonic;
		}

		#endregion

		#region Properties

		public virtual string TargetFamily
        {
            get { return m_TargetFamily; }
            protected set { m_TargetFamily = value; }
        }

        public virtual string ProgrammingLanguage
        {
            get { return m_ProgrammingLanguage; }
            protected set { m_ProgrammingLanguage = value; }
        }

        public virtual Mnemonic Mnemonic
        {
            get { return m_Mnemonic; }
            protected set { m_Mnemonic = value; }
        }

        public virtual ICoreObject ControllerTarget
        {
            get { return m_ControllerTarget; }
            protected set { m_ControllerTarget = value; }
        }

        protected virtual void OnUpdateRequest()
        {
            if (UpdateRequest != null)
            {
                UpdateRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the signature.
        /// This signatur characterizes the filter uniquely, so that it can be used in a dictionary for instructions of this filter.
        /// </summary>
        /// <value>The signatur.</value>
        public virtual string Signature
        {
            get
            {
                // A null part becomes an empty string, so "S7-LAD-Undefined" and "-LAD-Undefined"
                // are different keys.
                return string.Format("{0}-{1}-{2}", TargetFamily, ProgrammingLanguage, Mnemonic);
            }
        }

        #endregion

        public event EventHandler UpdateRequest;

        /// <summary>
        /// Determines whether the specified <see langword="object"/> is a <see cref="InstructionFilterBase"/>
        /// with the same signature as this instance.
        /// </summary> 
        /// <param name="obj">The specified <see langword="object"/> to compare this instance to.</param> 
        /// <returns><see langword="true"/> if the specified <see langword="object"/> is a <see cref="InstructionFilterBase"/>
        /// with the same signature as this instance.</returns> 
        public override bool Equals(object obj)
        {
            IInstructionFilter filter = obj as IInstructionFilter;
            // Compares against any IInstructionFilter by signature, not only
            // InstructionFilterBase, and the comparison is case-sensitive.
            return filter != null && Signature.Equals(filter.Signature);
        }

        /// <summary>
        /// Hash function
        /// </summary>
        /// <returns> A hash code for the current <see cref="InstructionFilterBase"/>.</returns> 
        public override int GetHashCode()
        {
            return Signature.GetHashCode();
        }

        public override string ToString()
        {
            return Signature;
        }

        public virtual LCSFilterResults Filter(BlockLogic.IFilterElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

			// With a null or empty language, instructions are not filtered by language.
			if (!string.IsNullOrEmpty(ProgrammingLanguage))
			{
				bool progLangSupported = false;
				foreach (string arg in element.ProgrammingLanguages)
				{
					if (arg.Equals(ProgrammingLanguage, StringComparison.InvariantCultureIgnoreCase))
					{
						progLangSupported = true;
						break;
					}
				}

				if (!progLangSupported)
				{
					// not supported by the instruction
					return LCSFilterResults.NotVisible;
				}
			}

            if (Mnemonic != Mnemonic.Undefined)
            {
                if (element.AdditionalArguments != null)
                {
                    Mnemonic elementMnemonic = Mnemonic.Undefined;
                    // AdditionalArguments is read as rows of key and value; only the first row
                    // with a defined mnemonic value counts.
                    for (int i = 0; i <= element.AdditionalArguments.GetUpperBound(0); i++)
                    {
                        if (element.AdditionalArguments[i, 0].Equals("Siemens.Welrator.IECPL.Mnemonic", StringComparison.InvariantCultureIgnoreCase) &&
                            Enum.IsDefined(typeof(Mnemonic), element.AdditionalArguments[i, 1]))
                        {
                            elementMnemonic = (Mnemonic)Enum.Parse(typeof(Mnemonic), element.AdditionalArguments[i, 1]);
                            break;
                        }
                    }
                    // Instructions without a mnemonic argument, or with an undefined one, stay
                    // visible.
                    if (elementMnemonic != Mnemonic.Undefined && elementMnemonic != Mnemonic)
                        return LCSFilterResults.NotVisible;
                }
            }

            // no restrictions
            return LCSFilterResults.Enabled;
        }

    }
}
