/*
 * Converts the unit-related flags of an ident's state into an ErrorInfo, carrying the names that
 * the error text needs. GetErrorInfoFromUnitIdentState tests the flags in a fixed order and, for
 * the first match, maps the ident to unit code elements. The using element comes from the ident
 * manager's context object, and the used element comes from the block, global access or tag. The
 * type element comes from a tag's data type or from the source block of an instance or global DB.
 * Lookups go through the core extension service facade, and any name that cannot be resolved
 * becomes "?". Named value type idents are resolved through a separate path.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.ProgUnit;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Infrastructure.Logger;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal.Service;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
    using Siemens.Automation.ProjectManager;
    using Siemens.Welrator.PlcLanguages.Utilities.BlockStructure;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Service;
    using Siemens.Welrator.PlcLanguages.BlockLogic.InstanceData.Pou;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;

    internal partial class UnitSyntaxCheck : IUnitSyntaxCheck
    {
        /// <summary>
        /// Defaults to CoreExtensionFacade.Instance when the constructor receives null.
        /// </summary>
        private readonly ICoreExtensionServiceFacade m_Services;

        public UnitSyntaxCheck(ICoreExtensionServiceFacade services = null)
        {
            this.m_Services = services ?? CoreExtensionFacade.Instance;
        }

        /// <summary>
        /// Appends to errorInfoList only when an error is found and then returns false. A result of
        /// true means the list was not touched.
        /// </summary>
        public bool CheckUnitIdentStates(int uid, IIdent ident, IdentStates state, IList<ErrorInfo> errorInfoList)
        {
            ErrorInfo errorInfo = GetErrorInfoFromUnitIdentState(uid, ident, state);
            if (errorInfo.BlockLogicError != BlockLogicError.Nothing)
            {
                errorInfoList.Add(errorInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Throws for a null ident. Only the first matching flag, in the order tested, decides the
        /// result. For example, a state holding both NotSupportedUnitReference and
        /// UnpublishedUnit_Unit yields ErrAccessOnUnitLib or ErrAccessOnUnitLib2. When none of the
        /// tested flags is set, the result is BlockLogicError.Nothing.
        /// </summary>
        public ErrorInfo GetErrorInfoFromUnitIdentState(int uid, IIdent ident, IdentStates state)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            ErrorInfo errorInfo;
            BlockLogicError blError;
            if (state.HasFlag(IdentStates.NotSupportedUnitReference))
            {
                string[] invalidAccessNames = this.GetInvalidAccessNames(ident, out blError);
                errorInfo = new ErrorInfo(uid, blError, invalidAccessNames);
            }
            else if (state.HasFlag(IdentStates.UnitReferenceNotRequired))
            {
                string referenceName;
                // Named value and named value type idents have no block, DB or tag to map, so
                // their reference is looked up through the named value types service.
                if (ident is INamedValueTypeIdent || ident is INamedValueIdent)
                {
                    referenceName = this.GetNvtMissingUnitReferenceName(ident);
                }
                else
                {
                    referenceName = this.GetMissingUnitReferenceName(ident);
                }

                // Becomes "?" when the context object, its code element or the unit is missing.
                string usingUnitName = this.GetUsingCodeElement(ident)?.Unit?.Name ?? "?";
                errorInfo = new ErrorInfo(uid, BlockLogicError.UnitReferenceNotRequired, usingUnitName, referenceName);
            }
            else if (state.HasFlag(IdentStates.UnpublishedUnit_Unit))
            {
                string sourceUnitName;
                if (ident is INamedValueTypeIdent || ident is INamedValueIdent)
                {
                    sourceUnitName = this.GetNamedValueTypeName(ident) ?? "?";
                }
                else
                {
                    sourceUnitName = this.GetUsedCodeElement(ident)?.Name ?? "?";
                }

                errorInfo = new ErrorInfo(uid, BlockLogicError.UnpublishedUnitAccess, sourceUnitName);
            }
            else if (state.HasFlag(IdentStates.UnpublishedUnit_TypedInstance))
            {
                string[] wanted = this.GetUnpublishedUnitInstanceTypeNames(ident);
                errorInfo = new ErrorInfo(uid, BlockLogicError.AccessToUnpublishedUnit_SFB, wanted);
            }

            else if (state.HasFlag(IdentStates.AmbiguousSymbolicDataTypeOrAliasAccessInProjectOrUnit))
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.AmbiguousSymbolicDataTypeOrAliasAccessInProjectOrUnit);
            }

            else
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.Nothing);
            }

            return errorInfo;
        }

        /// <summary>
        /// Tries three candidates in turn and returns the name of the reference that the using unit
        /// needs for the first one whose relation to the using element checks Ok. The candidates
        /// are the used element, the ident's type element, and the types of the external members of
        /// a storage. Returns "?" when none passes or when no used element exists.
        /// </summary>
        private string GetMissingUnitReferenceName(IIdent ident)
        {
            string defaultName = "?";

            ISplSwUnitCodeElement usedCodeElement = this.GetUsedCodeElement(ident);
            if (usedCodeElement == null)
            {
                return defaultName;
            }

            ISplSwUnitAccessibilityCheck checker = this.GetUnitAccessChecker(ident);
            ISplSwUnitCodeElement usingCodeElement = this.GetUsingCodeElement(ident);
            ISplSwUnit usingUnit = usingCodeElement.Unit;

            checker.IsRelationEstablished(usingCodeElement, usedCodeElement, out SplSwUnitAccessibilityCheckState resultState);
            if (resultState == SplSwUnitAccessibilityCheckState.Ok)
            {
                return GetReferenceName(usingUnit, usedCodeElement);
            }

            // check self backward reference: FB with static variables of instance type which complies with the FB itself
            ISplSwUnitCodeElement typeCodeElement = this.GetTypeCodeElement(ident);
            if (typeCodeElement != null)
            {
                checker.IsRelationEstablished(usingCodeElement, typeCodeElement, out resultState);
                if (resultState == SplSwUnitAccessibilityCheckState.Ok)
                {
                    return GetReferenceName(usingUnit, typeCodeElement);
                }
            }

            // check for pou pointer within a struct (UDT, FB, FC, OB, DB)
            if (ident is ISimaticStorage storage)
            {
                // Walks the external type members of the storage, so that a reference held through
                // a member's type, such as a POU pointer inside a struct, is found.
                foreach (var member in IdentManagerStaticHelper.GetExternalTypeMembers(storage.GetMember()))
                {
                    var typeElement = (ISplSwUnitCodeElement)member.TypeData.GetExternalBlockLogic()?.UnitCodeElement;
                    checker.IsRelationEstablished(usingCodeElement, typeElement, out resultState);
                    if (resultState == SplSwUnitAccessibilityCheckState.Ok)
                    {
                        return GetReferenceName(usingUnit, typeElement);
                    }
                }
            }

            return defaultName;
        }

        /// <summary>
        /// Resolves the named value type, either directly or through the reference id of a named
        /// value ident. It then loads the named value types Dlc by name from the using element's
        /// working context and asks it for the accessible element. The result is the unit name of
        /// that element.
        /// </summary>
        private string GetNvtMissingUnitReferenceName(IIdent ident)
        {
            INamedValueType namedValueType = null;

            // Type 1: NVT Type definition (example: "NoVarBit4096HmiOperatorLabel")
            INamedValueTypeIdent nvtTypeIdent = ident as INamedValueTypeIdent;
            if (nvtTypeIdent != null)
            {
                namedValueType = nvtTypeIdent.GetNamedValueType();
            }
            else
            {
                // Type 2: NVT Type usage (example: "La2d")
                INamedValueIdent nvIdent = ident as INamedValueIdent;
                if (nvIdent != null)
                {
                    INamedValueTypeIdent innerNvtIdent = nvIdent.IdentManager.Get(nvIdent.NamedValueTypeRefId) as INamedValueTypeIdent;
                    namedValueType = innerNvtIdent.GetNamedValueType();
                }
            }
            // Type 3: Nested NVT Types are not allowed in any case, so they are not checked here

            ISplSwUnitCodeElement usingCodeElement = this.GetUsingCodeElement(ident);

            var working = usingCodeElement.CoreObject.GetWorkingContext();

            ISplSwUnitAccessibleElement accessible = null;

            // Call is analogous to TiaUnitAccessible.CreateFromNamedValueType(); the NamedValueTypesServiceFactoryDlc provides all NamedValueTypes services
            IServiceProvider serviceProviderBundle = working.DlcManager.Load("Siemens.Simatic.Lang.NamedValueTypes.DOL.Service.NamedValueTypesServiceFactoryDlc") as IServiceProvider;
            // If the Dlc does not load, or does not provide the accessibility service, accessible
            // stays null and "?" is returned.
            if (serviceProviderBundle != null)
            {
                ITiaNamedValueTypesSplSwUnitAccessibility service = serviceProviderBundle.GetService(typeof(ITiaNamedValueTypesSplSwUnitAccessibility)) as ITiaNamedValueTypesSplSwUnitAccessibility;
                if (service != null)
                {
                    accessible = service.GetSplSwUnitAccessibleElement((INamedValueTypeInternal)namedValueType);
                }
            }

            if (accessible == null)
            {
                return "?";
            }

            return accessible.Unit.Name;
        }

        /// <summary>
        /// Defaults to ErrAccessOnUnitLib with a single name. When a type code element is found, it
        /// switches to ErrAccessOnUnitLib2, returning the ident's name followed by the type
        /// element's name. Named value idents without a type element replace the name with their
        /// named value type name.
        /// </summary>
        private string[] GetInvalidAccessNames(IIdent ident, out BlockLogicError blError)
        {
            blError = BlockLogicError.ErrAccessOnUnitLib;
            string suggestedNameForGivenIdent;
            ISplSwUnitCodeElement codeElement = this.GetTypeCodeElement(ident, out suggestedNameForGivenIdent);
            if (codeElement != null)
            {
                blError = BlockLogicError.ErrAccessOnUnitLib2;
                return new[] { suggestedNameForGivenIdent, codeElement.Name };
            }
            // Check first NamedValueTypes
            else if (ident is INamedValueTypeIdent || ident is INamedValueIdent)
            {
                suggestedNameForGivenIdent = this.GetNamedValueTypeName(ident) ?? "?";
            }

            return new[] { suggestedNameForGivenIdent };
        }

        /// <summary>
        /// Always returns two names: the ident's name and the type element's name, with "?" when
        /// the type element is not found.
        /// </summary>
        private string[] GetUnpublishedUnitInstanceTypeNames(IIdent ident)
        {
            string suggestedNameForGivenIdent;
            ISplSwUnitCodeElement codeElement = this.GetTypeCodeElement(ident, out suggestedNameForGivenIdent);
            string unitName = codeElement != null ? codeElement.Name : "?";
            return new[] { suggestedNameForGivenIdent, unitName };
        }

        /// <summary>
        /// The context object comes from the ident manager's external context. A missing context
        /// yields null through GetUnitCodeElement.
        /// </summary>
        private ISplSwUnitCodeElement GetUsingCodeElement(IIdent ident)
        {
            ICoreObject contextObject = ident.IdentManager.ExternalContext?.ContextObject;
            return this.GetUnitCodeElement(contextObject);
        }

        /// <summary>
        /// The ?? chain takes the first non-null result among the block operand, the global access
        /// and the simple access.
        /// </summary>
        private ISplSwUnitCodeElement GetUsedCodeElement(IIdent ident)
        {
            // The element the ident uses: the block of a block operand, the data block of a global access, the tag
            // of a tag access.
#pragma warning disable 618
            ICoreObject usedObject = (ident as ITypeOperand)?.GetBlock() ?? (ident as IGlobalAccess)?.GetBlock() ?? (ident as ISimpleAccess)?.TagRef;
#pragma warning restore 618
            return this.GetUnitCodeElement(usedObject);
        }

        /// <summary>
        /// Asks for the accessibility checker of the context block's controller target, passing
        /// null when there is no context.
        /// </summary>
        private ISplSwUnitAccessibilityCheck GetUnitAccessChecker(IIdent ident)
        {
            IIECPLObject contextBL = ident.IdentManager.ExternalContext?.ContextBL;
            return this.m_Services.GetUnitService<ISplSwUnitAccessibilityCheck>(contextBL?.ControllerTarget);
        }

        private ISplSwUnitCodeElement GetTypeCodeElement(IIdent ident)
        {
            string suggestedNameForGivenIdent;
            return this.GetTypeCodeElement(ident, out suggestedNameForGivenIdent);
        }

        /// <summary>
        /// For a tag access, the type comes from the tag's data type. For anything else, it comes
        /// from the used element's source block when that element is an instance DB, or otherwise
        /// from the ident's global DB.
        /// </summary>
        private ISplSwUnitCodeElement GetTypeCodeElement(IIdent ident, out string suggestedNameForGivenIdent)
        {
            ISimpleAccess tagAccess = ident as ISimpleAccess;
            ICoreObject teCoreObject = null;
            if (tagAccess != null)
            {
                // When the access is ambiguous, the used element's name is reported instead of the
                // ident's display text.
                suggestedNameForGivenIdent = ident.IdentState.HasFlag(IdentStates.AmbiguousSymbolicDataTypeOrAliasAccessInProjectOrUnit)
                    ? (this.GetUsedCodeElement(ident)?.Name ?? "?")
                    : ident.Display();

                teCoreObject = tagAccess.TagBL?.DataType?.CoreObject;
            }
            else
            {
                var ceu = this.GetUsedCodeElement(ident);
                suggestedNameForGivenIdent = ceu?.Name ?? "?";

                teCoreObject = ceu?.CoreObject.GetSourceBlockOfIDB() ?? ident.GetSourceBlockFromGlobalDb();
            }

            return this.GetUnitCodeElement(teCoreObject);
        }

        /// <summary>
        /// Asks the using unit's reference manager which reference is required for the used
        /// element, and returns "?" when none is reported.
        /// </summary>
        private static string GetReferenceName(ISplSwUnit usingUnit, ISplSwUnitCodeElement usedCodeElement)
        {
            return usingUnit.ReferenceManager.GetRequiredReferenceInfo(usedCodeElement)?.Name ?? "?";
        }

        /// <summary>
        /// A null object returns null without calling the service facade.
        /// </summary>
        private ISplSwUnitCodeElement GetUnitCodeElement(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }

            return this.m_Services.GetUnitService<ISplSwUnitCodeElement>(coreObject);
        }

        /// <summary>
        /// Returns the type name for a type ident, the referenced type name for a value ident, and
        /// the display text for any other ident.
        /// </summary>
        private string GetNamedValueTypeName(IIdent ident)
        {
            if (ident is INamedValueTypeIdent nvtTypeIdent)
            {
                var nvt = nvtTypeIdent.GetNamedValueType();
                return nvt.Name;
            }

            if (ident is INamedValueIdent nvIdent)
            {
                return nvIdent.NamedValueTypeName;
            }

            return ident.Display();
        }
    }
}
