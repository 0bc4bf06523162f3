using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame.Collections;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using DOLBlocks = Siemens.Welrator.Lang.Blocks.DOLInternal;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface to get more internal informations about a UserType
    /// </summary>
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.IUserDataType"/>
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject"/>
    /// <seealso cref="Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject"/>
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.ITargetInfoProvider"/>
    /// <seealso cref="Siemens.Welrator.PlcLanguages.PLInterface.ILanguageServiceProvider"/>
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess"/>
    public interface IInternalUserDataType : IUserDataType
    {
        /// <summary>
        /// Resets the Property Page description.
        /// </summary>
        void ResetPropertyPageDescription();

        /// <summary>
        /// Gets the library conformance provider.
        /// </summary>
        /// <value>
        /// The library conformance provider.
        /// </value>
        ILibraryConformanceProviderBase LibraryConformanceProvider { get; }

        /// <summary>
        /// Gets or creates the loadable plus binary.
        /// </summary>
        /// <returns></returns>
        IPlusTypeLoadableBinary GetOrCreateLoadablePlusBinary();

        /// <summary>
        /// Fires the property changed for attribute event with attribute set name and attribute name.
        /// </summary>
        /// <param name="attributeSetName">Name of the attribute set.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        void FirePropertyChangedEvent(string attributeSetName, string attributeName);
    }
}
