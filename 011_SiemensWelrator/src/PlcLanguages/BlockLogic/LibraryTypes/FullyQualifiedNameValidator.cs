using System;
using System.Linq;

using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Validator for Calls property (FullyQualifiedName attribute)
    /// </summary>
    class FullyQualifiedNameValidator: IPropertyValidateValue
    {
        private ITypeObject m_TypeObject;
        private IWorkingContext m_WorkingContext;

        // INameConstraintFactory for name validations
        private INameConstraintFactory m_NameConstraintFactory;

        /// <summary>
        /// Both arguments are stored without null checks. The name constraint factory is loaded
        /// only on the first validation that needs it.
        /// </summary>
        public FullyQualifiedNameValidator(ITypeObject typeObject, IWorkingContext workingContext)
        {
            this.m_TypeObject = typeObject;
            this.m_WorkingContext = workingContext;
        }

        public bool ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return ValidateEntityNameInNamespace(Convert.ToString(inputValue), errorInfo);
        }

        private bool ValidateEntityNameInNamespace(string entityName, IErrorInfo errorInfo)
        {
            // Only a type with a namespace is checked. With an empty namespace every name is
            // accepted and errorInfo is left as it was.
            if (m_TypeObject.Namespace.IsNotEmpty())
            {
                var nameConstraintValidator = GetNameConstraintFactory().CreateValidatorInstance();
                var validationResult = nameConstraintValidator.ValidateEntityNameInNamespace(entityName, m_TypeObject.Namespace);
                // The result's error state and description are written to errorInfo before the
                // decision below, so a warning reaches the caller even though the name is
                // accepted.
                var errorState = validationResult.ErrorEnum.ToErrorState();
                SetErrorInfo(errorInfo, errorState, validationResult.ErrorDescription);
                // A warning does not reject the name. Only a real failure that was not mapped to a
                // warning returns false.
                return validationResult.Failure == NameConstraintFailure.NoFailure || errorState == ErrorState.Warning;
            }
            else
            {
                return true; // The namespace is empty, the object is inside the root namespace if the old symbol section would be moved somewhere. We have to allow this.
            }
        }

        /// <summary>
        /// The factory is loaded from the DLC manager once per validator and reused for every later
        /// call.
        /// </summary>
        private INameConstraintFactory GetNameConstraintFactory()
        {
            if (this.m_NameConstraintFactory == null)
            {
                var dlcManager = this.m_WorkingContext.DlcManager;
                this.m_NameConstraintFactory = (INameConstraintFactory)dlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory");
            }

            return this.m_NameConstraintFactory;
        }

        /// <summary>
        /// Does nothing and returns false when errorInfo is null. A null description keeps the
        /// description that is already set.
        /// </summary>
        private bool SetErrorInfo(IErrorInfo errorInfo, ErrorState errorState, string errorDescription = null)
        {
            if (errorInfo == null)
            {
                return false;
            }

            errorInfo.ErrorState = errorState;

            if (errorDescription != null) // note: we do not want to override the error description with an empty string or message that is already set from before
            {
                errorInfo.ErrorDescription = errorDescription;
            }

            return true;
        }
    }
}
