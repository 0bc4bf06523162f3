/*
 * Creates organisation blocks by copying a template OB from the system library into a parent
 * object and then initialising the copy. Each public entry point finds the library OB in its own
 * way: by an explicit number, by the OB type found for a name, or by the fixed program-cycle
 * library entry. It then copies that OB through the parent's context, with a copy action
 * registered for the library object. That copy action renames the copy, may renumber it, and sets
 * its language. After the copy, compile units are reset to the requested language, and header
 * fields and attributes are taken from the initial-values collection; for PLUS code blocks the
 * event handler, cyclic time, process image partition, constant tag and event priorities are also
 * set. The copy action has to be registered before CopyObjects runs, and the object state is
 * invalidated only after all attributes are written.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.TIA.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
    /// <summary>
    /// Util functions for copying organisationsblocks
    /// </summary>
    internal static class OrganisationBlockCreationUtil
    {

        #region consts

        /// <summary>
        /// Block number that CopyProgramCycleblock forces into initialValues["Number"], so the copy
        /// action renumbers the program-cycle copy to "OB1".
        /// </summary>
        const int c_S7BlockNumber = 1;

        /// <summary>
        /// Library number that CopyProgramCycleblock uses to find the program-cycle template; if
        /// the library has no such entry, BlockLogicException is thrown.
        /// </summary>
        const int c_ProgramCycleLibraryNumber = 201;

        /// <summary>
        /// Process image partition passed by both name-based entry points to the five-argument
        /// CopyOrganisationblock; it is written to OBData.PIP only when the copy is a PLUS code
        /// block.
        /// </summary>
        const uint c_NoPip = 65534;

        /// <summary>
        /// Settings path read as a bool after each copy; the value becomes the IecCheckOn block
        /// attribute of the new OB.
        /// </summary>
        const string c_IecCheckSettingsPath = "Simatic/Lang/Frame/NewBlockDefaults/IecCheck";

        #endregion

        #region private methods

        /// <summary>
        /// This function initializes an OB.
        /// </summary>
        static bool DoCopyOrganisationBlockNameAndLanguageInitialization(
            ICoreObject objectToInitialize,
            string name,
            ProgrammingLanguage language)
        {
            // Used as the copy action of the number-based CopyOrganisationblock; a null or deleted
            // target is left untouched and reports false.
            if (objectToInitialize == null || objectToInitialize.IsDeleted)
            {
                return false;
            }

            // Only code blocks are initialised; for any other copied object nothing changes and
            // false is returned.
            ICodeBlock codeBlock = objectToInitialize.TryGetBlockBL<ICodeBlock>();
            if (codeBlock == null)
            {
                return false;
            }

            bool modified = false;

            // A null or empty name keeps the template's name; the rename goes through the
            // namespace entity, so the name is set in the namespace and not only on the block.
            if (!string.IsNullOrEmpty(name) && codeBlock.Name != name)
            {
                codeBlock.GetService<INamespaceEntity>().SetEntityName(name);
                modified = true;
            }

            // Apply language
            AdaptLanguageOfOrganisationblock(codeBlock, language);

            // The result is true only when the name was changed; the language is applied on every
            // path that reaches the code block, and an OB subtype that does not allow it makes
            // AdaptLanguageOfOrganisationblock throw inside the copy action.
            return modified;
        }

        /// <summary>
        /// This function initializes an OB.
        /// </summary>
        static bool DoCopyOrganisationBlockNameAndNumberAndLanguageInitialization(
            ICoreObject objectToInitialize,
            ProgrammingLanguage language,
            NameObjectCollection initialValues)
        {
            // Copy action of the five-argument CopyOrganisationblock; name and number come from
            // the initial values instead of parameters.
            if (initialValues == null || objectToInitialize == null || objectToInitialize.IsDeleted)
            {
                return false;
            }

            ICodeBlock codeBlock = objectToInitialize.TryGetBlockBL<ICodeBlock>();
            if (codeBlock == null)
            {
                return false;
            }

            // "Name" is optional, and a value that is not a string becomes null through the
            // as-cast, so the template's name stays.
            string name = initialValues["Name"] as string;
            // A missing "Number" entry is treated as -1. The direct cast throws if the value is not
            // an int. A value of -1 keeps the template's number.
            int number = (int?)initialValues["Number"] ?? -1;

            bool modified = false;

            if (!string.IsNullOrEmpty(name) && codeBlock.Name != name)
            {
                codeBlock.GetService<INamespaceEntity>().SetEntityName(name);
                modified = true;
            }

            // Renumbering is done through the absolute name, e.g. number 1 gives "OB1"; the copy
            // keeps its template number when the entry is missing or already equal.
            if (number != -1 && codeBlock.Number != number)
            {
                codeBlock.SetAbsoluteName("OB" + number.ToString());
            }

            // Apply language
            AdaptLanguageOfOrganisationblock(codeBlock, language);

            // Only a rename sets the result to true; a renumbering alone still returns false.
            return modified;
        }

        #endregion

        #region internal methds

        /// <summary>
        /// Copy an organisation block
        /// </summary>
        /// <param name="parent">the parent to create this OB in.</param>
        /// <param name="name">the onew name of the newly created OB.</param>
        /// <param name="number">the number os the newly created OB.</param>
        /// <param name="language">the language of the OB.</param>
        /// <param name="initialValues">Other initial values for the S7 OB to create</param>
        /// <returns>null in case of error or a new OB codeblock.</returns>
        static public ICodeBlock CopyOrganisationblock(
            ICoreObject parent,
            string name,
            int number,
            ProgrammingLanguage language,
            NameObjectCollection initialValues)
        {
            // A null parent throws at once; all further failures in finding the template yield
            // null instead.
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent), "A non null core-object needs to be provided!");
            }

            // The template is searched by OB number for the parent's target; unlike the name-based
            // overloads, a missing template returns null rather than throwing.
            VELVOTROLibraryService plcLibraryService = parent.GetWorkingContext().GetCommonService<VELVOTROLibraryService>();
            ICoreObject libraryOB = plcLibraryService.FindBlock(BlockClass.OB, number, parent.GetTarget());
            if (libraryOB == null)
            {
                return null;
            }
            // create the new OB by copying the OB from libary
            ICoreContext context = parent.Context;
            ICoreObject resultOfCopy;
            IBlockServiceInternal blockServiceInternal = parent.GetWorkingContext().GetCommonService<IBlockService>().AsBlockServiceInternal();
            // The copy action is bound to libraryOB for the lifetime of the using block, so the
            // name and language are applied while CopyObjects creates the copy, and the
            // registration is disposed once the copy exists.
            using (blockServiceInternal.RegisterCopyAction(
                libraryOB,
                (s, t) =>
                {
                    return DoCopyOrganisationBlockNameAndLanguageInitialization(t, name, language);
                }))
            {
                ICoreObject[] newBlocks = context.CopyObjects(
                    new ICoreObject[] { libraryOB },
                    parent);
                // Exactly one source object is copied, so the first element of the result is the
                // new OB.
                resultOfCopy = newBlocks[0];
            }

            ICodeBlock codeBlock = resultOfCopy.TryGetBlockBL<ICodeBlock>();
            // Code inherited from the template is discarded: each existing compile unit is emptied
            // and switched to the language, or one new unit is added if there are none.
            ResetCompileUnitsOfOrganisationblock(codeBlock, language);

            // TTP 51771:CPU's not having PLC language as primary, so setting the AutoNumber to False
            if (codeBlock.PLC.IsClassicPLC)
            {
                // Classic PLCs always get manual numbering here, since this overload reads no
                // "AutoNumber" entry.
                codeBlock.AutoNumber = false;
            }

            // Apply info
            if (initialValues != null && initialValues.Count > 0)
            {
                // Header fields are applied only for a non-empty collection; a missing key keeps
                // the template's value, and the direct casts throw if a key holds a non-string
                // value.
                IBlockHeader header = codeBlock.Header;
                string stringValue = (string)initialValues["Title"];
                if (stringValue != null)
                {
                    header.Title = stringValue;
                }

                stringValue = (string)initialValues["Comment"];
                if (stringValue != null)
                {
                    header.Comment = stringValue;
                }

                stringValue = (string)initialValues["HeaderAuthor"];
                if (stringValue != null)
                {
                    header.SetHeaderAuthor(stringValue);
                }

                stringValue = (string)initialValues["HeaderFamily"];
                if (stringValue != null)
                {
                    header.SetHeaderFamily(stringValue);
                }

                stringValue = (string)initialValues["HeaderName"];
                if (stringValue != null)
                {
                    header.SetHeaderName(stringValue);
                }

                stringValue = (string)initialValues["HeaderVersion"];
                if (stringValue != null)
                {
                    header.SetHeaderVersion(stringValue);
                }
            }

            ISettingsService settingsService = parent.GetCommonService<ISettingsService>();
            // The IEC check setting is applied to every new OB, overriding whatever the template
            // carried.
            bool iecCheck = settingsService.GetValue<bool>(c_IecCheckSettingsPath);
            codeBlock.SetBlockAttribute(BlockAttribute.IecCheckOn, iecCheck);

            //BRIVOBEX uses separat init service
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                // BRIVOBEX blocks get an extra initialisation from the SCL init service after the
                // header is set.
                ISCLInitService sflInitService = parent.GetCommonService<ISCLInitService>();
                sflInitService.Init(codeBlock);
            }

            // Feature attributes are written only for online targets and only if the copy has no
            // functionality level yet.
            SetFeatureAttributes(codeBlock);

            // This overload stores the value as given; the five-argument path instead accepts a
            // bool or a parsable string.
            if (initialValues != null && initialValues["IsCurrentInterfaceViewTextual"] != null)
            {
                codeBlock.SetExpandoBlockAttribute(
                    "IsCurrentInterfaceViewTextual",
                    initialValues["IsCurrentInterfaceViewTextual"]);
            }

            // The block service's current release count is recorded on the new block as an expando
            // attribute.
            var releaseState = codeBlock.CoreObject.GetCommonService<IBlockService>() as IIecplObjectReleaseState;
            codeBlock.SetExpandoBlockAttribute(
                "ReleaseCount",
                releaseState.GetCurrentReleaseCount());

            // The create hook runs after all attributes are set; then the state is invalidated and
            // external checking is switched off for the new object.
            codeBlock.ExecuteCreateHook(HookingContext.OB);
            codeBlock.ObjectState.Invalidate();
            codeBlock.CoreObject.SetCheckExternals(false);

            return codeBlock;
        }

        /// <summary>
        /// This function copies an OB usining object copy the same way the "Copy and paste"-Mechanism is working.
        /// </summary>
        /// <param name="parent">Parent the newly copied object will be attached to</param>
        /// <param name="name">New block name</param>
        /// <param name="language">New block language</param>
        /// <param name="initialValues">
        /// Further values can be provided to the function as a NameObjectCollection.
        /// The keys need to be the one of IBlockBase.GetInitialValues() or the ones defined by the library-specific
        /// IBlockBase.GetInitialValueKeys()
        /// </param>
        /// <returns>the created and copied block. This may be null in case of an error.</returns>
        static public ICodeBlock CopyOrganisationblock(
            ICoreObject parent, string name,
            ProgrammingLanguage language,
            NameObjectCollection initialValues)
        {
            // Check parent and name parameter
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // The name is required because it selects the OB type that decides which template is
            // copied.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Paremter name is not allowed to be null or empty", nameof(name));
            }

            // A collection is required because the copy action reads "Name" and "Number" from it.
            if (initialValues == null)
            {
                throw new ArgumentNullException(nameof(initialValues));
            }

            // Determine number from name parameter
            int number = -1;
            // The name is looked up in the target's MDD OB types, and the type's library number
            // for "default" identifies the template; a missing OB type table yields a null type.
            ITargetInfoContainer targetInfo = parent.GetTargetInfo();
            IOBTypeInternal oBType = (IOBTypeInternal)targetInfo.MDD.OBTypes?[name];
            if (oBType != null)
            {
                number = oBType.GetLibraryNumber("default");
            }

            // If no OB type matches, or the type reports -1, null is returned; a known type whose
            // template is missing throws below instead.
            if (-1 == number)
            {
                return null;
            }

            // Unlike the number-based overload, a missing template here means an inconsistent
            // system library and is reported by an exception.
            VELVOTROLibraryService plcLibraryService = parent.GetCommonService<VELVOTROLibraryService>();
            ICoreObject libraryOB = plcLibraryService.FindBlock(BlockClass.OB, number, parent.GetTarget());
            if (libraryOB == null)
            {
                throw new BlockLogicException($"Incsonsistent system library: Didn't find library element with number {number}!");
            }

            // The copied block's name comes from initialValues["Name"], which the copy action
            // applies; the name argument only chose the template.
            return CopyOrganisationblock(parent, libraryOB, language, c_NoPip, initialValues);
        }

        /// <summary>
        /// Copies the program-cycle template found under c_ProgramCycleLibraryNumber and always
        /// numbers the copy with c_S7BlockNumber, whatever "Number" the caller passed.
        /// </summary>
        static public ICodeBlock CopyProgramCycleblock(
            ICoreObject parent, string name,
            ProgrammingLanguage language,
            NameObjectCollection initialValues)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Paremter name is not allowed to be null or empty", nameof(name));
            }

            if (initialValues == null)
            {
                throw new ArgumentNullException(nameof(initialValues));
            }

            // Removing and then adding leaves "Number" holding c_S7BlockNumber in every case; the
            // caller's collection is changed in place.
            if (initialValues["Number"] != null)
            {
                initialValues.Remove("Number");
            }

            if (initialValues["Number"] == null)
            {
                initialValues.Add("Number", c_S7BlockNumber);
            }

            VELVOTROLibraryService plcLibraryService = parent.GetCommonService<VELVOTROLibraryService>();
            // The template number is fixed rather than derived from the name, so the name only has
            // to be non-empty here.
            ICoreObject libraryOB = plcLibraryService.FindBlock(BlockClass.OB, c_ProgramCycleLibraryNumber, parent.GetTarget());
            if (libraryOB == null)
            {
                throw new BlockLogicException($"Incsonsistent system library: Didn't find library element with number {c_ProgramCycleLibraryNumber}!");
            }

            return CopyOrganisationblock(parent, libraryOB, language, c_NoPip, initialValues);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Copy an organisation block
        /// </summary>
        /// <param name="parent">the parent to create this OB in.</param>
        /// <param name="libraryOB">source object from system library.</param>
        /// <param name="language">the language of the OB.</param>
        /// <param name="pip">Process image partition of the OB.</param>
        /// <param name="initialValues">Other initial values for the S7 OB to create</param>
        /// <returns>null in case of error or a new OB codeblock.</returns>
        static public ICodeBlock CopyOrganisationblock(
            ICoreObject parent,
            ICoreObject libraryOB,
            ProgrammingLanguage language,
            uint pip,
            NameObjectCollection initialValues)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent), "A non null core-object needs to be provided!");
            }
            // Only objects from an S7Library context are accepted as a source; a block from any
            // other context is rejected before anything is copied.
            if (libraryOB == null || 
                libraryOB.Context.EnvironmentType != EnvironmentType.S7Library)
            {
                throw new ArgumentException("CopyOrganisationblock: Invalid parameter value libraryOB");
            }

            // The collection is read both by the copy action and by FinalizeCopyOB, so it must not
            // be null.
            if (initialValues == null)
            {
                throw new ArgumentNullException(nameof(initialValues));
            }

            // create the new OB by copying the OB from libary
            ICoreObject resultOfCopy;
            ICoreContext context = parent.Context;
            IBlockServiceInternal blockServiceInternal = parent.GetCommonService<IBlockService>().AsBlockServiceInternal();
            // The copy action applies "Name", "Number" and the language from the collection while
            // CopyObjects creates the copy.
            using (blockServiceInternal.RegisterCopyAction(
                libraryOB,
                (s, t) =>
                {
                    return DoCopyOrganisationBlockNameAndNumberAndLanguageInitialization(t, language, initialValues);
                }))
            {
                ICoreObject[] newBlocks = context.CopyObjects(
                    new ICoreObject[] { libraryOB },
                    parent);
                resultOfCopy = newBlocks[0];
            }

            // All post-copy settings are delegated so that this path and any other caller of
            // FinalizeCopyOB configure OBs the same way.
            return FinalizeCopyOB(resultOfCopy, language, pip, initialValues);
        }

        /// <summary>
        /// Finalize Copy of an organisation block
        /// </summary>
        /// <returns>the copied ocdeblock.</returns>
        private static ICodeBlock FinalizeCopyOB(ICoreObject copiedOB, ProgrammingLanguage language, 
                                                         uint pip, NameObjectCollection initialValues)
        {
            ICodeBlock codeBlock = copiedOB.TryGetBlockBL<ICodeBlock>();
            // Template code is discarded: compile units are emptied and set to the language, or
            // one unit is added if none exist.
            ResetCompileUnitsOfOrganisationblock(codeBlock, language);

            // An explicit "AutoNumber" entry wins and must be a bool, since the direct cast throws
            // otherwise; only when it is absent do classic PLCs default to manual numbering.
            object autoNumber = initialValues["AutoNumber"];
            if (autoNumber != null)
            {
                codeBlock.AutoNumber = (bool)autoNumber;
            }
            else
            {
                //TTP 51771:CPU's not having PLC language as primary, so setting the AutoNumber to False
                if (codeBlock.PLC.IsClassicPLC)
                {
                    codeBlock.AutoNumber = false;
                }
            }

            // TypePostfix is needed for filtering during search
            string typePostfix = (string)initialValues["TypePostfix"];
            // The postfix extends the subtype with a dot, e.g. subtype S and postfix P give "S.P";
            // a null or empty postfix leaves the subtype as copied.
            if (!string.IsNullOrEmpty(typePostfix))
            {
                ICoreAttributes coreAttributes = copiedOB.GetCoreAttributes();
                coreAttributes.Subtype = coreAttributes.Subtype + "." + typePostfix;
            }

            // Apply info
            int cyclicTimeProvided = -1;
            // cyclicTimeProvided stays -1, meaning no cyclic time, when the collection is empty or
            // the time is missing or unparsable.
            if (initialValues.Count > 0)
            {
                IBlockHeader header = codeBlock.Header;
                string stringValue = (string)initialValues["Title"];
                if (stringValue != null)
                {
                    header.Title = stringValue;
                }

                stringValue = (string)initialValues["Comment"];
                if (stringValue != null)
                {
                    header.Comment = stringValue;
                }
                
                stringValue = (string)initialValues["HeaderAuthor"];
                if (stringValue != null)
                {
                    header.SetHeaderAuthor(stringValue);
                }

                stringValue = (string)initialValues["HeaderFamily"];
                if (stringValue != null)
                {
                    header.SetHeaderFamily(stringValue);
                }

                stringValue = (string)initialValues["HeaderName"];
                if (stringValue != null)
                {
                    header.SetHeaderName(stringValue);
                }

                // Unlike the other header keys, "HeaderVersion" is converted with ToString, so a
                // non-string value such as a number is accepted too.
                stringValue = initialValues["HeaderVersion"]?.ToString();
                if (stringValue != null)
                {
                    header.SetHeaderVersion(stringValue);
                }

                // int.TryParse writes 0 when it fails, so the reset to -1 is needed; without it,
                // bad text would set a cyclic time of 0 later.
                stringValue = (string)initialValues["CyclicTime"];
                if (stringValue != null && !int.TryParse(stringValue, out cyclicTimeProvided))
                {
                    cyclicTimeProvided = -1;
                }
                
                // IsCurrentInterfaceViewTextual can better provided by a bool value then only as string...so
                // do primarily a dynamic cast
                // and for compatibility: attempt a conversion from string.
                if (initialValues["IsCurrentInterfaceViewTextual"] is bool isInCheck)
                {
                    // A bool value is stored directly; otherwise the value must be a string that
                    // bool.TryParse accepts, such as "true".
                    codeBlock.SetExpandoBlockAttribute(
                        "IsCurrentInterfaceViewTextual",
                        isInCheck);
                }
                else
                {
                    // A value that is neither bool nor string makes this direct cast throw; an
                    // unparsable string is ignored.
                    stringValue = (string)initialValues["IsCurrentInterfaceViewTextual"];
                    if (stringValue != null && bool.TryParse(stringValue, out bool bConversionResult))
                    {
                        codeBlock.SetExpandoBlockAttribute(
                            "IsCurrentInterfaceViewTextual",
                            bConversionResult);
                    }
                }

                // OnlySymbolicAccess can better provided by a bool value then only as string...so
                // do primarily a dynamic cast
                // and for compatibility: attempt a conversion from string.
                if (initialValues["OnlySymbolicAccess"] is bool onlySymbolicAccess)
                {
                    // Same pattern as above: a bool is used as is, a parsable string is converted,
                    // and any other string leaves the attribute unchanged.
                    codeBlock.SetBlockAttribute(
                        BlockAttribute.OnlySymbolicAccessOn,
                        onlySymbolicAccess);
                }
                else
                {
                    // Any non-string, non-bool value makes this cast throw.
                    stringValue = (string)initialValues["OnlySymbolicAccess"];
                    if (stringValue != null && bool.TryParse(stringValue, out bool bConversionResult))
                    {
                        codeBlock.SetBlockAttribute(
                            BlockAttribute.OnlySymbolicAccessOn,
                            bConversionResult);
                    }
                }

                // Only true has an effect; false or a missing entry leaves the namespace attribute
                // as copied, and a non-bool value makes the cast throw.
                object hasNamespace = initialValues["HasNamespace"];
                if (hasNamespace != null && (bool)hasNamespace)
                {
                    var attribution = codeBlock.CoreObject.GetAttributeSet<INamespaceElementAttributes>();
                    attribution.HasNamespace = true;
                }
            }
            ISettingsService settingsService = copiedOB.GetCommonService<ISettingsService>();
            // The IEC check setting always overrides the template's value.
            bool iecCheck = settingsService.GetValue<bool>(c_IecCheckSettingsPath);
            codeBlock.SetBlockAttribute(BlockAttribute.IecCheckOn, iecCheck);

            // Handle special settings for PLUS target
            IOBEventManager eventManager = null;
            // Everything in this branch applies only to PLUS code blocks; for other blocks
            // eventManager stays null, and the priority step below is skipped.
            if (codeBlock is IPlusCodeBlock plusOB)
            {
                // PLUS OBs get a fixed target context and load type, unlike the template's own
                // values.
                plusOB.TargetContext = "PlusCode";

                // OBs for PLUS are special cases in matters of LoadType.
                copiedOB.GetAttributeSet<ILoadObject>().LoadType = "PLUSBLOCK";

                // Clean-up Loadables. This removes Startinfo for PLUS OBs
                ICoreObject LoadableData = copiedOB.GetFirstLinkedObject(Parent4LoadableBinaryData.LoadableBinaries);
                // The first linked loadable object, if there is one, is deleted so PLUS OBs do not
                // keep the template's start information.
                LoadableData?.Delete();

                // A PLUS block without this language service gets no event handler, no cyclic
                // time, no constant tag and no priorities.
                eventManager = plusOB.GetLanguageService<IOBEventManager>();
                if (eventManager != null)
                {
                    eventManager.AddEventHandler(copiedOB);

                    // The parsed cyclic time is written only if exactly one cyclic interrupt event
                    // exists and the time is non-negative, e.g. "CyclicTime" "5000" sets 5000.
                    ICoreObject[] events = eventManager.GetEvents(copiedOB, CyclicInterruptEventData.FullName);
                    // only support for one CyclicInterrupt event
                    if (events != null && 
                        events.Length == 1 &&
                        cyclicTimeProvided >= 0)
                    {
                        var cyclicInterrupt = events[0].GetAttributeSet<ICyclicInterruptEventData>();
                        cyclicInterrupt.CyclicTime = cyclicTimeProvided;
                    }
                }

                // The PIP is set for every PLUS OB, including c_NoPip from the name-based entry
                // points.
                plusOB.OBData.PIP = pip;

                // Constant tags are handled only when the event manager also implements
                // IOBConstantManger.
                IOBConstantManger iOBConstantManager = eventManager as IOBConstantManger;
                if (iOBConstantManager != null)
                {
                    // A missing tag is created, and a failure throws; an existing tag is renamed
                    // to the default OB constant name only if its name differs.
                    IBLTag tag = iOBConstantManager.GetConstantTag(copiedOB);
                    if (null == tag)
                    {
                        if (!iOBConstantManager.CreateConstantTag(plusOB))
                        {
                            throw new BlockLogicException("Couldn't create constant tag for OB");
                        }
                    }
                    else
                    {
                        string obConstantName = iOBConstantManager.GetDefaultObConstantName(copiedOB);
                        if (tag.Name != obConstantName)
                        {
                            iOBConstantManager.SetConstantTagName(copiedOB, obConstantName);
                        }
                    }
                }
            }

            //BRIVOBEX uses separat init service
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                // BRIVOBEX blocks get the extra SCL initialisation after the PLUS settings.
                ISCLInitService sflInitService = copiedOB.GetCommonService<ISCLInitService>();
                sflInitService.Init(codeBlock);
            }

            SetFeatureAttributes(codeBlock);

            var releaseState = copiedOB.GetCommonService<IBlockService>() as IIecplObjectReleaseState;
            codeBlock.SetExpandoBlockAttribute(
                "ReleaseCount",
                releaseState.GetCurrentReleaseCount());

            // The create hook runs before priorities are set, so the priorities below are computed
            // from the final attributes.
            codeBlock.ExecuteCreateHook(HookingContext.OB);

            // Apply single invocation to avoid multiple events
            if (eventManager != null)
            {
                // Priorities come after the cyclic time was written, because for cyclic interrupt
                // OBs the priority is derived from CyclicTime.
                SetAttributesOfOrganisationblock(codeBlock as IPlusCodeBlock, eventManager);
            }

            // Invalidate after attributes are set
            codeBlock.ObjectState.Invalidate();
            copiedOB.SetCheckExternals(false);

            return codeBlock;
        }

        /// <summary>
        /// Set the attribute of an OB.
        /// </summary>
        /// <param name="eventManager"></param>
        /// <param name="block">A PLUS OB Codeblock</param>
        internal static void SetAttributesOfOrganisationblock(
            IPlusCodeBlock block,
            IOBEventManager eventManager)
        {
            // Blocks without OB data or without an OB type are left unchanged.
            IOBTypeInternal oBType = (IOBTypeInternal)(block.OBData?.OBType);
            if (oBType == null)
            {
                return;
            }

            // Cycle-time-based priorities apply only when the PLC scope is PlusCode.
            bool isControllerTarget = block.PLC.PlcScope == PlcScope.PlusCode;

            // Check event attributes and determine subtype specific default values
            ICoreObject[] obEvents = eventManager.GetEvents(block);
            foreach (var obEvent in obEvents)
            {
                // Events without the organization-block attribute set are skipped entirely.
                IOrganizationBlockEventDataAttributes attributes = obEvent.TryGetAttributeSet<IOrganizationBlockEventDataAttributes>();
                if (attributes != null)
                {
                    // The buffer default is applied only when the type has a buffer range and a
                    // default above -1.
                    if (oBType.HasEventBufferRange &&
                        oBType.EventBufferDefault > -1)
                    {
                        attributes.MaxBufferedEvents = oBType.EventBufferDefault;
                    }

                    // -1 means no priority is chosen; with software priorities, the
                    // block-number-specific default wins, then the type default, then the range
                    // minimum.
                    int priority = -1;
                    if (oBType.HasSwEventPriority)
                    {
                        int blockNumber = block.Number;
                        if (!oBType.TryGetEventPrioritySpecificDefault(blockNumber, out priority))
                        {
                            if (oBType.EventPriorityDefault != -1)
                            {
                                priority = oBType.EventPriorityDefault;
                            }
                            else
                            {
                                priority = (int)oBType.EventPriorityRange.minimum;
                            }
                        }
                    }

                    // For controller targets, a cyclic interrupt OB has its priority overridden by
                    // its cycle time; the branches check upper bounds in rising order, so the
                    // first one that fits wins.
                    if (isControllerTarget &&
                        obEvent.IsTypeOf(CyclicInterruptEventData.FullName) &&
                        OBSubtypes.EqualsCyclicInterrupt(block.Subtype))
                    {
                        var cyclicEventAttribute = obEvent.GetAttributeSet<ICyclicInterruptEventData>();
                        int cyclicTime = cyclicEventAttribute.CyclicTime;
                        // Worked values: CyclicTime 7500 reaches the 10000 branch and gives 14,
                        // 150000 gives 12, and 3000000 exceeds all bounds and gives 8.
                        if (cyclicTime <= 2000)
                        {
                            // <=2ms 
                            priority = 17;
                        }
                        else if (cyclicTime <= 5000)
                        {
                            // 2..5ms
                            priority = 16;
                        }
                        else if (cyclicTime <= 10000)
                        {
                            // 5..10ms
                            priority = 14;
                        }
                        else if (cyclicTime <= 100000)
                        {
                            // 10..100ms
                            priority = 13;
                        }
                        else if (cyclicTime <= 200000)
                        {
                            // 100..200ms
                            priority = 12;
                        }
                        else if (cyclicTime <= 500000)
                        {
                            // 200..500ms
                            priority = 11;
                        }
                        else if (cyclicTime <= 1000000)
                        {
                            // 500..1s
                            priority = 10;
                        }
                        else if (cyclicTime <= 2000000)
                        {
                            // 1..2s
                            priority = 9;
                        }
                        else
                        {
                            // >2s
                            priority = 8;
                        }
                    }

                    // When no priority was found, the event keeps its copied priority.
                    if (priority != -1)
                    {
                        attributes.Priority = priority;
                    }
                }
            }
        }

        /// <summary>
        /// Set default featrue attributes
        /// </summary>
        /// <param name="iecplObject"></param>
        public static void SetFeatureAttributes(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                // Null is rejected at once, since the PLC info and the core object are read from
                // this object.
                throw new ArgumentNullException(nameof(iecplObject));
            }

            VELVOTROInfo targetInfo = iecplObject.PLC;
            // env is offline
            if (targetInfo.ControllerTarget == null)
            {
                return;
            }
            // OB is already initialized with functionality levels and target family (happens for pasted OBs only for now)
            IGenericAttributeSet attributeSet = iecplObject.CoreObject.GetIECPLExpandoData();
            // An existing "ESFunctionalityLevel" marks the object as already initialised, so all
            // feature attributes are kept as they are.
            if (attributeSet.GetAttribute("ESFunctionalityLevel") != null)
            {
                return;
            }

            // The target family is stored as text; the functionality and language levels are
            // stored as the major version numbers cast to long.
            var internalFeatureSet = targetInfo.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
            attributeSet.SetAttribute("TargetFamily", targetInfo.VersionInfo.PlcScopeAsString);
            attributeSet.SetAttribute("ESFunctionalityLevel", (long)internalFeatureSet.GetESFunctionalityLevel().Major);
            attributeSet.SetAttribute("ESLanguageLevel", (long)internalFeatureSet.GetESLanguageLevel().Major);

            // Only PLUS PLCs get "BlockLanguageLevel", set to long.MaxValue.
            if (targetInfo.IsPlusPLC)
            {
                attributeSet.SetAttribute("BlockLanguageLevel",long.MaxValue);
            }

        }

#endregion


#region private methods

        /// <summary>
        /// Resets the compile units of an OB to the given language, or adds a new compile unit
        /// if there is none.
        /// </summary>
        static private void ResetCompileUnitsOfOrganisationblock(ICodeBlock codeBlock,
                                                                 ProgrammingLanguage language)
        {
            // Existing units are reused rather than replaced, so the number of compile units stays
            // the same as in the template.
            if (codeBlock.CompileUnits.Count > 0)
            {
                // Clearing Xml removes the template's code from each unit before the language is
                // switched.
                foreach (ICompileUnit cu in codeBlock.CompileUnits)
                {
                    // We are not doing UndoHandling here, since this method is only intended for an
                    // OB, that hasn't been built yet and therefore isn't attached to the Workplace.
                    cu.Xml = "";
                    cu.ProgrammingLanguage = language;
                }
            }
            else
            {
                ICompileUnitCollection cus = codeBlock.CompileUnits;
                // For an empty collection, exactly one new unit in the given language is appended
                // at the end.
                cus.InsertNewCompileUnitAt(cus.Count, language);
            }
        }

        /// <summary>
        /// Adapt language of an organisationblock.
        /// </summary>
        /// <param name="codeBlock">the new OB to adapt.</param>
        /// <param name="language">the new programming language for this OB.</param>
        static private void AdaptLanguageOfOrganisationblock(
            ICodeBlock codeBlock,
            ProgrammingLanguage language)
        {
            // The language check applies only to OB block types; a subtype that does not allow the
            // language throws before any change is made.
            if (codeBlock.Blocktype == BlockClass.OB &&
                 !OBUtil.IsLanguagAllowedForOB(codeBlock.Subtype, language))
            {
                throw new BlockLogicException(
                    $"Invalid OB language '{language}' for OB '{codeBlock.Name}'");
            }

            // The language is set only after the check passes, so a rejected language leaves the
            // block unchanged.
            codeBlock.Language = language;
        }

#endregion
    }

}
