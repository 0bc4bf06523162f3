/*
 * Creates a library type from an existing instance by running the "Common.Library.CreateType"
 * command with the source operation "Copy". The constructor captures the core object's working
 * context and command processor. TryCreateTypeObjects runs the command, returns false on any
 * return code other than Success, and otherwise follows the returned core object to its version,
 * type and browsable. The version number is "0.0.1" unless the library type info carries a type
 * GUID, in which case its version number is used. Localized texts, filtered to cultures the
 * project uses, go to the dialog callback.
 */
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    internal class TypeObjectCreator : ITypeObjectCreator
    {
        private readonly LibraryTypeInfo m_LibraryTypeInfo;
        /// <summary>
        /// This field is not readonly because CreateTypeObjects may overwrite it. The new value
        /// then persists for later calls on the same instance.
        /// </summary>
        private string m_DefaultVersionNumber = "0.0.1";
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly ICoreObject m_CoreObject;
        private const string s_SourceArgumentName = "source";
        private const string s_DialogArgumentName = "dialog";
        private const string s_SourceOperationArgumentName = "SourceOperation";
        private const string s_CreateTypeCommandId = "Common.Library.CreateType";
        private const string s_ReleaseCreatedVersionArgumentName = "ReleaseCreatedVersion";
        private IWorkingContext m_WorkingContext;

        internal TypeObjectCreator(LibraryTypeInfo libTypeInfo, ICoreObject coreObject)
        {
            m_LibraryTypeInfo = libTypeInfo;
            m_CoreObject = coreObject;
            m_WorkingContext = m_CoreObject.GetWorkingContext();
            m_CommandProcessor = m_WorkingContext.DlcResolver.Get<ICommandProcessor>();
        }

        bool ITypeObjectCreator.TryCreateTypeObjects(IBrowsable targetFolder, out IBrowsable createdType)
        {
            createdType = null;
            // The command is executed inside CreateTypeObjects; only its CommandResult is
            // inspected here.
            var commandResult = CreateTypeObjects(targetFolder).CommandResult;

            if (commandResult.ReturnCode != CommandReturnCodes.Success)
            {
                return false;
            }

            // On success, ReturnValue is cast to ICoreObject, so any other value type throws
            // InvalidCastException.
            createdType = GetTypeObject(commandResult.ReturnValue).GetBrowsable();
            return true;
        }

        private ICommand CreateTypeObjects(IBrowsable targetFolder)
        {
            var cultureInfo = GetCultureInfoFromLibTypeInfo();
            // The target folder's core object is the command's only source object. The instance
            // itself travels separately under the "source" parameter.
            var coreObject = targetFolder.GetService<ICoreObject>();
            var sourceData = m_CoreObject.AccessService<IInstanceObject>();

            var (instanceName, currentInstanceLanguage) = LibraryTypeHelper.GetNameFromInstanceObject(m_CoreObject);

            // A non-null type GUID marks info that came from an existing library type, so its
            // version number replaces the default.
            if (m_LibraryTypeInfo.LibraryVersionDetails.LibraryTypeGuid != null)
            {
                m_DefaultVersionNumber = m_LibraryTypeInfo.LibraryVersionDetails.VersionNumber;
            }

            var sourceObjects = new List<object> { coreObject };
            // The dialog entry is a callback built from the instance name, language, version
            // number and filtered texts, plus true. ReleaseCreatedVersion is passed as false.
            var parameters = new NameObjectCollection
            {
                { s_SourceArgumentName, sourceData },
                { s_SourceOperationArgumentName, "Copy"},
                { s_DialogArgumentName, new TypeCreateDataProviderCallback(instanceName, currentInstanceLanguage, m_DefaultVersionNumber, cultureInfo, true) },
                { s_ReleaseCreatedVersionArgumentName, false }
            };

            var command = m_CommandProcessor.CreateCommand(s_CreateTypeCommandId, sourceObjects, parameters);
            return m_CommandProcessor.Execute(command);
        }

        /// <summary>
        /// Returns an empty dictionary when there is no library type info. Otherwise, each text
        /// item whose culture parses and is used by the project is added. Items with no culture, an
        /// unknown culture or an unused culture are skipped. A second item with the same culture
        /// makes Add throw ArgumentException, which is not caught here.
        /// </summary>
        private Dictionary<CultureInfo, string> GetCultureInfoFromLibTypeInfo()
        {
            var cultureInfoDictionary = new Dictionary<CultureInfo, string>();
            if (m_LibraryTypeInfo == null)
            {
                return cultureInfoDictionary;
            }
            var multilingualTextItemList = m_LibraryTypeInfo.ObjectList.MultilingualText.MutilingualTextObjectList.MultilingualTextItem;
            foreach (var multilingualTextItem in multilingualTextItemList)
            {
                try
                {
                    if (multilingualTextItem.MtiAttributeList.Culture != null)
                    {
                        var cultureInfo = new CultureInfo(multilingualTextItem.MtiAttributeList.Culture);
                        // The project's used cultures are fetched again for every text item.
                        var usedCultures = m_CoreObject.Context.GetUsedCultures();
                        if (usedCultures.Contains(cultureInfo))
                        {
                            cultureInfoDictionary.Add(cultureInfo, multilingualTextItem.MtiAttributeList.Text);
                        }
                    }
                }
                catch (CultureNotFoundException)
                {
                    // We add only those cultures which are supported else we filter those cutures.
                }
            }
            return cultureInfoDictionary;
        }
        
        /// <summary>
        /// Resolves the type by going from the returned core object to its version object, then to
        /// the version's type.
        /// </summary>
        private ITypeObject GetTypeObject(object cmdResultReturnValue)
        {
            //Text Note :  If the result was successful, CommandResult.ReturnValue is a VersionObject
            return GetVersionObject(cmdResultReturnValue).GetTypeObject();
        }
        
        private IVersionObject GetVersionObject(object cmdResultReturnValue)
        {
            return ((ICoreObject)cmdResultReturnValue).AccessService<IVersionObject>();
        }
    }
}
