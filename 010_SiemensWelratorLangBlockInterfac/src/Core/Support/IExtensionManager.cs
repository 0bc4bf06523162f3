using System.Collections.Generic;
using System.Xml.Schema;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Extension.UDA;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Common.MemberConstraints;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block.Compiler.Internal;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Support
{
    /// <summary>
    /// Runs the registered block interface extensions and passes their results back.
    /// </summary>
    internal interface IExtensionManager
    {
        /// <summary>
        /// Filters restrictedTypes through the type restriction extensions; restrictForArrayType
        /// applies the rules for array element types.
        /// </summary>
        IEnumerable<ISupportedType> ExecuteTypeRestrictionExtensions(IEnumerable<ISupportedType> restrictedTypes,
                                                                     IMemberContainer          member,
                                                                     bool                      restrictForArrayType);
        /// <summary>
        /// Executes notification methods for starting the change operation of the block interface 
        /// </summary>
        /// <returns>The executed extensions.</returns>
        IEnumerable<IBlockInterfaceUpdateExtension> ExecuteUpdatingBlockInterface();

        /// <summary>
        /// Executes notification methods for ending the change operation of the block interface
        /// </summary>
        /// <param name="extensions">The extensions to notify.</param>
        void ExecuteUpdatedBlockInterface(IEnumerable<IBlockInterfaceUpdateExtension> extensions);

        void ExecuteDatablockSynchronizationExtensions(ICoreObject dataBlock);

        /// <summary>
        /// Loaded items are cached under cacheKey. Repeated calls with the same key are meant to
        /// reuse them.
        /// </summary>
        T[] LoadAndCacheDlcs<T>(string cacheKey) 
            where T : class;

        IValueExtension GetValueExtension();

        /// <summary>
        /// Extensions validate a member name; the ClientInfo carries their result.
        /// </summary>
        ClientInfo ExecuteNameValidationExtensions(IMember member, string name);
        bool       ValidateName(ILine line);
        IValidationExtension[] GetValidationExtensions();

        IEnumerable<IAldeDorImportInterceptor> GetImportInterceptors();

        PEDictionary<string, string> GetUdaDefaultValues();

        bool GetIsAtConstructSupported();

        /// <summary>
        /// Lets extensions intercept member creation at index in parent before the member is
        /// created.
        /// </summary>
        ClientInfo ExecuteUIMemberCreationInterceptorExtension(IMemberContainer parent, int index, CreationParameters cps);

        /// <summary>
        /// Gets all user defined attributes which are owned by Block Interface the given member.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>The user defined attributes on the member.</returns>
        List<Siemens.Welrator.PlcLanguages.Public.BlockInterface.UDA> GetUDAs(IMember member);

        /// <summary>
        /// Collects the AldeDor export options for a member from the extensions.
        /// </summary>
        AldeDorExportOptions ExecuteAldeDorExportExtensions(IMember member);

        /// <summary>
        /// Set Extensions
        /// </summary>
        /// <param name="extension"></param>
        void SetExtension(BlockInterfaceExtensions extension);

        /// <summary>
        /// Overload that takes a UDA extension instead of a general extension.
        /// </summary>
        void SetExtension(IUdaExtension extension);
    }
}
