/*
 * Provides value validation as an attachable component. A ValueValidator, built from a loaded
 * syntax check component and the working context, is created lazily, serves IsValid and is
 * disposed on Detach. The factory methods hand out fresh validators that the caller owns. Every
 * public entry point throws once the component is no longer attached.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;

    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheck;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Dlc for ValidateValue
    /// </summary>
    public class ValidateValue : DlcBase, IValidateValue, IValueValidatorFactory
    {
        /// <summary>
        /// Value validator
        /// </summary>
        private ValueValidator m_ValueValidator;

        /// <summary>
        /// Property to get the ValueValidator
        /// </summary>
        private ValueValidator ValueValidator
        {
            get
            {
                // The validator is created only while attached, so after Detach the getter returns
                // null instead of rebuilding an instance.
                if (IsAttached && m_ValueValidator == null)
                {
                    m_ValueValidator = GetNewValueValidatorInstance();
                }
                return m_ValueValidator;
            }
        }

        /// <summary>
        /// Gets a new instance of <see cref="ValueValidator"/>.
        /// </summary>
        /// <returns> Returns a new instance of <see cref="ValueValidator"/>.</returns>
        private ValueValidator GetNewValueValidatorInstance()
        {
            // Each call loads the syntax check and builds a new validator; only the cached one is
            // disposed by Detach.
            ISyntaxCheck syntaxChecker = WorkingContext.DlcManager.LoadByDlcId<ISyntaxCheck>(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Iecpl.BlockLogic.SyntaxCheck, true);
            return new ValueValidator(syntaxChecker, WorkingContext);
        }

        protected override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The clone is a fresh instance attached to the given context, with no cached
            // validator copied over.
            IDlc valueValidator = new ValidateValue();
            valueValidator.Attach(workingContext);
            return valueValidator;
        }

        protected override void Detach()
        {
            // Only the cached validator is disposed here; instances returned by the factory
            // methods stay with their callers.
            m_ValueValidator?.Dispose();
            m_ValueValidator = null;
        }

        public bool IsValid(string valueToValidate, IBLDataType dataType, IErrorInfo errorInfo)
        {
            if (!IsAttached)
            {
                throw new ObjectDisposedException("Dlc is already detached");
            }

            // Uses the cached validator, creating it on the first call.
            return ValueValidator.IsValid(valueToValidate, dataType, errorInfo);
        }

        public IValueValidator GetNewValueValidator()
        {
            if (!IsAttached)
            {
                throw new ObjectDisposedException("Dlc is already detached");
            }

            return GetNewValueValidatorInstance();
        }

        public IInitInfoCreator GetNewInitInfoCreator()
        {
            if (!IsAttached)
            {
                throw new ObjectDisposedException("Dlc is already detached");
            }

            // ValueValidator also serves as the init-info creator, so each call returns a separate
            // new validator.
            return GetNewValueValidatorInstance();
        }
    }
}
