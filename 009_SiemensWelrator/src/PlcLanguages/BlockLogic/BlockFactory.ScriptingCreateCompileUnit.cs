using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.Metadata;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Hwcn;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.Blocks.DOL.Openness;
    using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.Openness;
    using Siemens.Welrator.Lang.Blocks;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration;
    using Siemens.Welrator.Lang.Infrastructure.Openness.Internal;
    using Automation.Openness.State;

    /// <summary>
    /// BlockFactory to create new blocks
    /// </summary>
    internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
    {
        /// <summary>
        /// Creates a compile unit programmatically.
        /// </summary>
        /// <param name="parentBlock">Parent block</param>
        /// <param name="arguments">List of arguments to init the object</param>
        /// <returns>ICompileUnit.</returns>
        /// <remarks>
        /// Openness, does not add a FB|FC to a OB, correct FeedBack is not necessary
        /// </remarks>
        private ICompileUnit Scripting_CreateCompileUnit(ICoreObject parentBlock, NameObjectCollection arguments)
        {
            ICompileUnit newUnit = null;
            // Returns null for anything that is not code block data, so callers must handle a null
            // unit.
            if (!parentBlock.IsCodeBlockData())
            {
                // Only block units can create compile units
                return null;
            }

            var initParameters = arguments["Initializer"] as Dictionary<string, object>;
            // Without an "Initializer" dictionary nothing is created and null is returned.
            if (initParameters != null)
            {
                IFeedbackContext oldFeedbackContext = null;

                // core block that which to add the compile unit to
                ICodeBlock codeBlock = (ICodeBlock)IecplUtilities.GetIECPLObject(parentBlock);
                try
                {
                // Timestamp changes are locked out for the whole insertion, so adding the unit and
                // setting its properties do not update the block's timestamps.
                using (codeBlock.TimeStamps.LockoutChanges())
                {

                    // A context is set only when the block has none; oldFeedbackContext stays null
                    // otherwise, so an existing context is never cleared below.
                    if (codeBlock.FeedbackContext == null)
                    {
                        // no feedback context => set a new feedback context, default constructed
                        codeBlock.FeedbackContext = oldFeedbackContext = m_WorkingContext.GetCommonService<IFeedbackService>().DefaultContext;
                    }

                    // -1 means append at the end; it stays -1 when no index is given or the string
                    // cannot be parsed.
                    int unitIndex = -1;                                                                  // index for new unit

                    // default language !IMPORTANT FB Access from Step7 !
                    ProgrammingLanguage languageType = codeBlock.Language.ToModelLanguage();

                    // migration language, if needed during migration
                    ProgrammingLanguage migrationLanguage = default(ProgrammingLanguage);
                    // unit index

                    object test;
                    if (initParameters.TryGetValue("PlcLanguages.BlockLogic.CompileUnit.Index", out test))
                    {
                        if (test is string)
                        {
                            if (!int.TryParse((string)test, out unitIndex))
                            {
                                // as this is called by Openness
                                unitIndex = -1;
                            }
                        }
                        else
                        {
                            // A non-string, non-int value makes this cast throw
                            // InvalidCastException.
                            unitIndex = (int)test;
                        }
                    }

                    if (initParameters.TryGetValue("PlcLanguages.BlockLogic.CompileUnit.LanguageType", out test))
                    {
                        if (test is string)
                        {
                            // Enum.IsDefined on a string matches member names only, so a numeric
                            // string such as "2" falls through to the int branch below.
                            if (Enum.IsDefined(typeof(ProgrammingLanguage), test))
                            {
                                languageType = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)test);
                            }
                            else
                            {
                                int intTest;
                                // A numeric string is parsed even if it matches no defined member;
                                // a non-numeric, unknown name leaves the block's own language in
                                // place.
                                if (int.TryParse((string)test, out intTest))
                                {
                                    languageType = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)test);
                                }
                            }
                        }
                        else
                        {
                            // We also allow to add containers of different type to blocks since we have LADConvert
                            languageType = (ProgrammingLanguage)test;
                        }
                    }

                    // Remark: This check should ideally already be implemented by the serializable dictionary.
                    // However, this check cannot be implemented by the serializable dictionary,
                    // because the supported languages also depend on the blocks dependent on the programming language (DB compatibility)
                    // => Therefore this check stays in the block factory
                    if (!OpnsUtilities.IsCompileUnitLanguageSupported(codeBlock.Language, languageType.ToBlockHandlingLanguage()))
                    {
                        throw new UserException(
                            "FeedbackOpenness", "Openness_FeedBack_WrongNetWorkLanguage",
                            OpnsStaticHelper.GetOpnsLanguageName(languageType.ToBlockHandlingLanguage()),
                            OpnsStaticHelper.GetOpnsLanguageName(codeBlock.Language));
                    }

                    // MigrationLanguage is needed to identify the language which should be set in the migration
                    // Needs to be an extra info because if the migrationLanguage is Safty the languageType is STL, but we dont know that it should be Safty until the block is complete.
                    if (initParameters.TryGetValue("MigrationLanguage", out test))
                    {
                        if (test is string)
                        {
                            if (Enum.IsDefined(typeof(ProgrammingLanguage), test))
                            {
                                migrationLanguage = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)test);
                            }
                            else
                            {
                                int intTest;
                                if (int.TryParse((string)test, out intTest))
                                {
                                    migrationLanguage = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)test);
                                }
                            }
                        }
                        else
                        {
                            // We also allow to add containers of different type to blocks since we have LADConvert
                            migrationLanguage = (ProgrammingLanguage)test;
                        }
                    }

                    // This is needed because there is no identifier implemented to identify a block which needs to be converted with the inner logic
                    ProgrammingLanguage failSafeLanguage = default(ProgrammingLanguage);
                    // MigrationLanguage is needed to identify the language which should be set in the migration
                    // Needs to be an extra info because if the migrationLanguage is Safty the languageType is STL, but we dont know that it should be Safty until the block is complete.
                    if (initParameters.TryGetValue("FailSafeLanguage", out test))
                    {
                        if (test is string)
                        {
                            if (Enum.IsDefined(typeof(ProgrammingLanguage), test))
                            {
                                failSafeLanguage = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)test);
                            }
                            else
                            {
                                int intTest;
                                if (int.TryParse((string)test, out intTest))
                                {
                                    failSafeLanguage = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)test);
                                }
                            }
                        }
                        else
                        {
                            // We also allow to add containers of different type to blocks since we have LADConvert
                            failSafeLanguage = (ProgrammingLanguage)test;
                        }
                    }

                    using (codeBlock.IdentManager.Register(default(IdentManagerRegisterMode)))
                    {
                        // Scripting API: Create/add compile unit to the end
                        if (unitIndex < 0)
                        {
                            // A negative index, including one from an unparsable string, appends
                            // the unit; e.g. with 3 existing units it becomes index 3.
                            unitIndex = codeBlock.CompileUnits.Count;
                        }

                        // Registration with the ident manager is held open across creation and all
                        // property writes, and is released when the using block ends.
                        newUnit = codeBlock.CompileUnits.InsertNewCompileUnitAt(unitIndex, languageType.ToBlockHandlingLanguage());

                        // set all additional parameter as defined in init data object
                        IPropertyContainer container = ((IServiceProvider)newUnit)?.GetService(typeof(IPropertyContainer)) as IPropertyContainer;  // need additional variable because of pifsharp..
                        if (container != null)
                        {
                            foreach (string elementKey in initParameters.Keys)
                            {
                                // Ignore PlcLanguages.BlockLogic.CompileUnit.Language property in the dictionary because 'Language' string in xml is misleading leading to confusions
                                // we already have a LanguageType parameter in the dictionary which determines the language
                                if (elementKey == "PlcLanguages.BlockLogic.CompileUnit.Index" || elementKey == "PlcLanguages.BlockLogic.CompileUnit.Language" || elementKey == "MigrationLanguage")
                                {
                                    continue;
                                }

                                // Get property adapter
                                IPropertyAdapter prop = container[elementKey];
                                // Keys the unit does not expose as properties are ignored, so
                                // unknown entries in the dictionary never cause an error.
                                if (prop == null)
                                {
                                    // skip unknown keys silently, BUT migrationLanguage
                                    // => Siemens.Simatic.Lang.FLDiagram.DOLInternal.Openness.OpnsCompileUnitHandling.CreateAndHandleNewCompileUnit
                                    continue;
                                }

                                // set property directly
                                var attrData = initParameters[elementKey];
                                if (attrData != null)
                                {
                                    // Strings for non-string properties go through the property's
                                    // converter; without a converter the raw string is passed on
                                    // unchanged.
                                    if ((attrData is string) && prop.PropertyType != typeof(string))
                                    {
                                        TypeConverter converter = prop.TypeConverter;
                                        if (converter != null)
                                        {
                                            attrData = converter.ConvertFromString((string)attrData);
                                        }
                                    }

                                    // XMLSource handling (base64 <=> xml) on string/xml level, you need to connect the converter to the property!
                                    if (prop.PropertyName == "XMLSource")
                                    {
                                        // This cast assumes XMLSource always arrives as a string;
                                        // a non-string value would throw here.
                                        attrData = CompileUnitSerializer.DecodeXml((string)attrData);
                                    }

                                    // Rechecked because the converter or the XML decoding can turn
                                    // a non-null value into null, and null values are never
                                    // written.
                                    if (attrData != null)
                                    {
                                        // Only EomXmlSource outside migration bypasses the command
                                        // path; in migration mode, or when the mode is inactive,
                                        // it is set through PropertyValue like any other property.
                                        if ((prop.PropertyName == "EomXmlSource") && m_EngineeringState.ModeActive && !m_EngineeringState.MigrationMode)
                                        {
                                            // Setting XML source during non-migration EOM mode is a valid use case, but leads
                                            // to an exception in SetContent() in "check for entry in identManager" mode.
                                            // Just don't check for this case. The EOM XML will not be changed by
                                            // CU XML change events then.
                                            prop.SetValueWithoutCommand(attrData);
                                        }
                                        else
                                        {
                                            prop.PropertyValue = attrData;
                                        }
                                    }
                                }
                            }

                            HandleLanguageConvertInLadFbdBlocks(newUnit, initParameters, codeBlock, migrationLanguage, failSafeLanguage);
                        }
                    }
                }
                }
                finally
                {
                // restore old context
                if (oldFeedbackContext != null)
                {
                    // Clears the context that was set above; this runs after the timestamp lock
                    // has been released.
                    codeBlock.FeedbackContext = null;
                }
                }
            }

            // Null when the container is missing; if the unit offers no property container, it is
            // still created but no properties or migration languages are applied.
            return newUnit;
        }

        private void HandleLanguageConvertInLadFbdBlocks(
            ICompileUnit newUnit,
            IDictionary<string, object> initData,
            ICodeBlock blBlock,
            ProgrammingLanguage migrationLanguage,
            ProgrammingLanguage failSafeLanguage)
        {
            // Runs only in active engineering mode with migration on and a non-default migration
            // language; every other call leaves the unit as created.
            if (m_EngineeringState.ModeActive && (m_EngineeringState.MigrationMode && (migrationLanguage != default(ProgrammingLanguage))))
            {
                // One converter instance collects expected languages across several calls and is
                // reused until a unit marked as last triggers the conversion.
                if (m_LanguageConvertForMigration == null)
                {
                    m_LanguageConvertForMigration = m_WorkingContext.DlcResolver.Get<ILanguageConvertForMigrationDlc>().GetNewLanguageConvertForMigration(blBlock, m_WorkingContext);
                }

                ProgrammingLanguage lang = migrationLanguage;
                // The fail-safe language wins only when it is set and differs from the language
                // the unit was actually created with; otherwise the migration language is
                // recorded.
                if (failSafeLanguage != default(ProgrammingLanguage) && (int)failSafeLanguage != (int)newUnit.ProgrammingLanguage)
                {
                    lang = failSafeLanguage;
                }

                // The position passed is one-based: IndexOf of the new unit plus one, so a unit
                // inserted at index 0 is recorded as position 1.
                m_LanguageConvertForMigration.AddExpectedLanguage(newUnit, lang.ToBlockHandlingLanguage(), blBlock.CompileUnits.IndexOf(newUnit) + 1);

                // This is not according to guidlines, as we do not use a spezific openness attribute
                if (initData.ContainsKey("LastCompileUnit"))
                {
                    // Conversion runs once per block, when the init data carries
                    // "LastCompileUnit"; clearing the field afterwards makes the next block start
                    // with a fresh converter.
                    m_LanguageConvertForMigration.DoLanguageConvert();
                    m_LanguageConvertForMigration = null;
                }
            }
        }
    }
}
