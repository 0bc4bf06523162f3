using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary> 
    /// Interface for a service provider of management of constants for OB access 
    /// </summary>
    public interface IOBConstantManger
    {
        /// <summary>
        /// Create the constant tag (if it does not yet exist) in the tag model for an OB and set the correct tag name 
        /// </summary>
        /// <param name="obInstance">The instance of the OB</param>
        /// <returns>Success of the operation</returns>
        bool CreateConstantTag(ICoreObject obInstance, out string constantName);

        /// <summary>
        /// Create the constant tag (if it does not yet exist) in the tag model for an addtl event block and sets the correct tag name 
        /// </summary>
        /// <param name="obInstance">The instance of the IAdditional event script methods</param>
        /// <returns>Success of the operation</returns>
        bool CreateConstantTag(IPlusCodeBlock obInstance);

        /// <summary>
        /// Create the constant tag (if it does not yet exist) in the tag model for an OB and sets variable name to the correct name 
        /// </summary>
        /// <param name="obInstance">The instance of the OB</param>
        /// <param name="constantName">The name of the constant</param>
        /// <returns>Success of the operation</returns>
        bool CreateConstantTag(ICoreObject obInstance, string constantName);

        /// <summary>
        /// Return the constant tag for an OB instance
        /// </summary>
        /// <param name="obInstance">OB for that the constant should be determined</param>
        /// <returns>The relevant constant tag</returns>
        IBLTag GetConstantTag(ICoreObject obInstance);

        /// <summary>
        /// Remove the constant tag if the use of it is no longer needed (e. g. if interrupt parameter is removed)
        /// <para> This is ONLY safe when the IPlusCodeBlock has no active references!</para>
        /// </summary>
        /// <param name="obInstance">OB instance for the constant</param>
        void RemoveConstantTag(IPlusCodeBlock obInstance);

        /// <summary>
        /// Validate if a new name for the constant is valid
        /// </summary>
        /// <param name="obInstance">OB instance for the constant</param>
        /// <param name="name">The new name</param>
        /// <param name="errorMessage">Error message</param>
        /// <returns>Success of the validation</returns>
        bool ValidateConstantTagName(ICoreObject obInstance, string name, ref string errorMessage);

        /// <summary>
        /// Set the name for the tag object that is generated for the OB.
        /// </summary>
        /// <param name="obInstance">The OB instance that relates to the tag</param>
        /// <param name="name">The new name (USER defined)</param>
        void SetConstantTagName(ICoreObject obInstance, string name);

        /// <summary>
        /// Set the specified address originally used to trigger an interrupt to to the constant tag 
        /// </summary>
        /// <param name="obInstance">The OB instance that relates to the tag</param>
        /// <param name="address">The original inserted address</param>
        void SetConstantTagAddress(ICoreObject obInstance, string address);

        /// <summary>
        /// Gets the default name of the OB constant.
        /// </summary>
        /// <param name="obInstance">The interrupt block</param>
        /// <returns>The default name of the OB constant.</returns>
        string GetDefaultObConstantName(ICoreObject obInstance);

    }
}
