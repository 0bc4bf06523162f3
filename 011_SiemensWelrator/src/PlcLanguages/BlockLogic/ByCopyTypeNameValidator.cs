/*
 * Checks a proposed type name by handing it to the name property of an object that belongs to the
 * type's newest version. That object is the version's visible part in the library, or else the
 * core object of the version's first instance in the project. The facade turns it into a language
 * object, whose property container supplies the "Name" property that does the check. If any step
 * finds nothing, the value is accepted and true is returned; this includes a type with no
 * versions, a missing object or container, or a name property of another kind.
 */
using System.Linq;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Validator for name property of OLBTypeObject.
    /// </summary>
    public class ByCopyTypeNameValidator : IPropertyValidateValue
    {
        /// <summary>
        /// Type whose versions supply the object that performs the real name check; it is set once
        /// in the constructor.
        /// </summary>
        private ITypeObject m_TypeObject;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ByCopyTypeNameValidator(ITypeObject typeObject, IIecplFacade iecplFacade)
        {
            m_TypeObject = typeObject;
            IecplFacade = iecplFacade;
        }

        /// <summary>
        /// Gets the Iecpl Facade.
        /// </summary>
        private IIecplFacade IecplFacade { get; }

        /// <summary>
        /// Validates the value of name property.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The information of error.</param>
        /// <returns>Validate result.</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            bool validateResult = true;
            // A type without versions has nothing to check against, so the name is accepted as it
            // stands.
            if (m_TypeObject.GetVersions().Any())
            {
                IVersionObject maxVersion = m_TypeObject.GetMaxVersion();
                // Looks up the visible part of the newest version's core object in the library.
                ICoreObject visiblePart = IecplLibraryTypeHelper.GetVisiblePartFromCoreObjectInLibrary(maxVersion.CoreObject, true);
                if (visiblePart == null)
                {
                    // When the library gives no visible part, the version's first instance in the
                    // project is used instead. If there is no instance either, the method returns
                    // true.
                    IInstanceObject instanceObject = maxVersion.GetInstancesInProject().FirstOrDefault();
                    if (instanceObject != null)
                    {
                        visiblePart = instanceObject.CoreObject;
                    }
                }

                if (visiblePart != null)
                {
                    IIECPLObject iecplObject = IecplFacade.GetIECPLObject(visiblePart);
                    if (iecplObject != null)
                    {
                        IIecplPropertyContainer iecplPropertyContainer = iecplObject.GetLanguageService<IIecplPropertyContainer>();
                        if (iecplPropertyContainer != null)
                        {
                            // Only a name property that implements
                            // IPropertyValidateValueForTypeName can judge the value. typeContext
                            // and cultureInfo are not passed on, while errorInfo goes to the
                            // property for it to fill.
                            if (iecplPropertyContainer["Name"] is IPropertyValidateValueForTypeName nameProperty)
                            {
                                validateResult = nameProperty.ValidateValueForTypeName(inputValue, errorInfo);
                            }
                        }
                    }
                }
            }

            return validateResult;
        }
    }
}
