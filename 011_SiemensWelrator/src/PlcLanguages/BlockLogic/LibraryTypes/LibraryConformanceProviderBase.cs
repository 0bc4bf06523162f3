namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using System;
    using Automation.CommonServices.Library;
    using Automation.DomainModel;
    using Automation.ObjectFrame.BusinessLogic;
    using Welrator.PlcLanguages.Utilities.Toolbox;
    using Welrator.Lang.PLInternal.BlockInterface;

    /// <summary>
    /// Base class for the library conformance providers of <see cref="IECPLObject"/>s.
    /// </summary>
    public abstract class LibraryConformanceProviderBase
    {
        /// <summary>
        /// The <see cref="IIECPLObject"/> on which this <see cref="LibraryConformanceProviderBase"/> operates.
        /// </summary>
        protected IIECPLObject IECPLObject
        {
            get;
        }

        /// <summary>
        /// Helper class instance for <see cref="LibraryTypes"/>.
        /// </summary>
        protected ILibraryTypeHelperFacade LibraryTypeHelperFacade
        {
        get;
        }

        /// <summary>
        /// The <see cref="LibraryConformanceState"/>.
        /// </summary>
        public abstract LibraryConformanceState LibraryConformance 
        {get; set;}

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> is up to date, which means it has been successfully compiled.
        /// </summary>
        public bool IsUpToDate => !LibraryConformance.HasFlag(LibraryConformanceState.NotUpToDate);

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has an enabled <see cref="IECPLObjectType"/>s.
        /// </summary>
        public bool HasEnabledObjectType => !LibraryConformance.HasFlag(LibraryConformanceState.NotEnabled);

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> is supported.
        /// Unsupported types cannot be uploaded and therefore are not made available as <see cref="LibraryTypeData.Library"/>.
        /// </summary>
        public bool IsSupported => !LibraryConformance.HasFlag(LibraryConformanceState.NotSupported);

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> is a library element, <see cref="CodeBlockLibraryElement"/> or <see cref="UserDataTypeLibraryElement"/>.
        /// </summary>
        public bool IsLibraryElement => LibraryConformance.HasFlag(LibraryConformanceState.LibraryElement);

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has a direct access to a global constant.
        /// </summary>
        public bool HasAccessToGlobalConstant => LibraryConformance.HasFlag(LibraryConformanceState.HasAccessToGlobalConstant);

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has a direct access to a global constant in its interface.
        /// </summary>
        public bool HasAccessToGlobalConstantInInterface => LibraryConformance.HasFlag(LibraryConformanceState.HasAccessToGlobalConstantInInterface);

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has an indirect access to a global constant in its body.
        /// </summary>
        public bool HasIndirectAccessToGlobalConstantInBody => LibraryConformance.HasFlag(LibraryConformanceState.HasIndirectAccessToGlobalConstantInBody);

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has a different namespace than the type.
        /// </summary>
        public bool HasDifferentNamespaceThanTheType => LibraryConformance.HasFlag(LibraryConformanceState.HasDifferentNamespaceThanTheType);

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryConformanceProviderBase"/> class.
        /// </summary>
        /// <param name="iecplObject">The <see cref="IIECPLObject"/> on which this class operates.</param>
        /// <param name="libraryTypeHelperFacade">The library type helper facade.</param>
        protected LibraryConformanceProviderBase(IIECPLObject iecplObject, ILibraryTypeHelperFacade libraryTypeHelperFacade = null)
        {
            IECPLObject = iecplObject;
            // Passing null for the facade falls back to the shared
            // LibraryTypeHelperFacade.Instance, so LibraryTypeHelperFacade is never null after
            // construction.
            LibraryTypeHelperFacade = libraryTypeHelperFacade ?? Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelperFacade.Instance;
        }

        /// <summary>
        /// Update <see cref="LibraryConformance"/>.
        /// </summary>
        /// <param name="refreshWithUpToDate">Indicates whether to refresh with up to date or to update the conformance only.</param>
        public abstract void UpdateLibraryConformance(bool refreshWithUpToDate = false);

        /// <summary>
        /// Check whether the <see cref="IECPLObject"/> has an enabled <see cref="IECPLObjectType"/>s.
        /// </summary>
        /// <returns>True if the <see cref="IECPLObject"/> is an enabled object type.</returns>
        protected bool CheckHasEnabledObjectType()
        {
            // The enabled check is made on the underlying core object, not on the IECPLObject
            // wrapper.
            return LibraryTypeHelperFacade.EnabledCoreObjectType(IECPLObject.CoreObject);
        }

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> is up to date, which means it has been successfully compiled.
        /// </summary>
        /// <returns>True if the <see cref="IECPLObject"/> is up to date.</returns>
        protected bool CheckIsUpToDate()
        {
            // This reads the current build state directly; the LibraryConformance flags only
            // change when UpdateLibraryConformance runs.
            return IECPLObject.BuildInfo.IsUpToDate;
        }

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> is supported.
        /// Unsupported types cannot be uploaded and therefore are not made available as <see cref="LibraryTypeData.Library"/>.
        /// </summary>
        /// <returns>True if the <see cref="IECPLObject"/> is supported.</returns>
        protected bool CheckIsSupported()
        {
            return IECPLObject.ObjectState.IsSupported;
        }

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> is a library element, <see cref="CodeBlockLibraryElement"/> or <see cref="UserDataTypeLibraryElement"/>.
        /// </summary>
        /// <returns>True if the <see cref="IECPLObject"/> is a library element.</returns>
        protected bool CheckIsLibraryElement()
        {
            // Only the LibraryElement block kind counts; every other kind returns false.
            return IECPLObject.Kind == Welrator.Lang.Blocks.DOLExternal.BlockKind.LibraryElement;
        }

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has a direct access to a global constant.
        /// </summary>
        /// <param name="hasAccessToGlobalConstantInInterface">Returns whether the <see cref="IECPLObject"/> has a direct access to a global constant in its interface.</param>
        /// <returns>True if the <see cref="IECPLObject"/> has a direct access to a global constant.</returns>
        protected bool CheckHasAccessToGlobalConstant(out bool hasAccessToGlobalConstantInInterface)
        {
            // Both results start false, so an object with no global constant identifiers reports
            // no access at all.
            bool hasAccessToGlobalConstant = false;
            hasAccessToGlobalConstantInInterface = false;

            var identManager = IECPLObject.IdentManager;
            // Identifiers can only be enumerated while this registration is active; the using
            // block ends it once the scan is done, including on an exception.
            using (identManager.Register(Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.All))
            {
                foreach (var globalConstant in identManager.EnumerateIdents<Welrator.Lang.IdentManager.DOLInternal.Ident.IGlobalConstant>())
                {
                    // Any global constant identifier at all counts as direct access, even one
                    // whose Locations list is empty.
                    hasAccessToGlobalConstant = true;
                    foreach (Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xref in globalConstant.Locations)
                    {
                        // A cross-reference with NetId 0 is taken to lie in the interface; any
                        // other NetId is ignored for the interface result.
                        if (xref.NetId == 0)
                        {
                            hasAccessToGlobalConstantInInterface = true;
                            break;
                        }
                    }

                    // Once an interface access is found, neither result can change, so the
                    // remaining constants are skipped.
                    if (hasAccessToGlobalConstantInInterface)
                    {
                        break;
                    }
                }
            }

            return hasAccessToGlobalConstant;
        }

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has an indirect access to a global constant in its interface via an external interface dependency.
        /// </summary>
        /// <returns>True if the <see cref="IECPLObject"/> has an indirect access to a global constant in its interface.</returns>
        protected bool CheckHasAccessToGlobalConstantInInterfaceOfExternalInterfaceDependency()
        {
            // The result only ever turns from false to true, so its value does not depend on the
            // order of the dependencies.
            bool hasIndirectAccessToGlobalConstant = false;

            // The loop does not stop at the first hit, so the helper is queried for every
            // interface dependency.
            foreach (TypeLibElementDependency libElementDependency in LibraryTypeHelperFacade.GetInterfaceIdents(IECPLObject.CoreObject))
            {
                // Only ByCopyInstanceLogicObject dependencies are checked; a null or any other
                // object is skipped. This reads the dependency's stored conformance flags, so they
                // must be updated before this object's flags.
                if ((LibraryTypeHelperFacade.GetInstanceObjectForIdentIfRelevantForLibraryTypes(IECPLObject.CoreObject, libElementDependency) is ByCopyInstanceLogicObject instanceObject) &&
                    instanceObject.LibraryConformanceProvider.HasAccessToGlobalConstantInInterface)
                {
                    hasIndirectAccessToGlobalConstant = true;
                }
            }

            return hasIndirectAccessToGlobalConstant;
        }

        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has an indirect access to a global constant in its interface via an external call dependency.
        /// </summary>
        /// <returns>True if the <see cref="IECPLObject"/> has an indirect access to a global constant in its interface.</returns>

        protected bool CheckHasIndirectAccessToGlobalConstantInInterfaceOfExternalCallDependency()
        {
            // Same rule as the interface check, but it walks call dependencies instead of
            // interface identifiers.
            bool hasIndirectAccessToGlobalConstant = false;

            foreach (TypeLibElementDependency libElementDependency in LibraryTypeHelperFacade.GetCallIdents(IECPLObject.CoreObject))
            {
                // As above, the dependency's existing LibraryConformance is read, not
                // recalculated, and anything that is not a ByCopyInstanceLogicObject is ignored.
                if ((LibraryTypeHelperFacade.GetInstanceObjectForIdentIfRelevantForLibraryTypes(IECPLObject.CoreObject, libElementDependency) is ByCopyInstanceLogicObject instanceObject) &&
                    instanceObject.LibraryConformanceProvider.HasAccessToGlobalConstantInInterface)
                {
                    hasIndirectAccessToGlobalConstant = true;
                }
            }

            return hasIndirectAccessToGlobalConstant;
        }
        
        /// <summary>
        /// Check whether the respective <see cref="IECPLObject"/> has a different namespace than the type.
        /// </summary>
        /// <returns>True if the <see cref="IECPLObject"/> has a different namespace than the type.</returns>

        protected bool CheckVersionHasDifferentNamespaceThanTheType()
        {
            // Every early return below reports that the namespaces match.
            bool hasDifferentNamespaceThanTheType = false;

            var ccu = IECPLObject.UnitCodeElement;
            // An object without a unit code element is never reported as having a different
            // namespace.
            if (ccu == null)
            {
                return hasDifferentNamespaceThanTheType;
            }

            bool isInDefaultUnit = ccu.Unit.IsDefaultUnit;

            // Objects in the default unit are never compared and always report a match.
            if (isInDefaultUnit == false)
            {
                // Only an object linked through IsInstanceOf has a type to compare against; if
                // there is no link, the result is false.
                var coreObject = IECPLObject.CoreObject.GetLinkedObject(LibraryTypeData.IsInstanceOf);
                if (coreObject == null)
                {
                    return hasDifferentNamespaceThanTheType;
                }

                var versionUnitQualifiedName = IECPLObject.GetService<Welrator.Lang.Platform.DOLExternal.Namespaces.INamespaceEntity>().Namespace;

                var versionObject = coreObject.GetService<IVersionObject>();
                // Only a version that is in work is compared with its type; for any other version
                // the result stays false.
                if (versionObject.IsInWork())
                {
                    var typeUnitQualifiedName = versionObject.GetTypeObject().Namespace;

                    // When both names are null or empty, they count as equal. When only one is
                    // empty, they count as different; for example, "" versus "A.B" gives true.
                    if (!versionUnitQualifiedName.IsNullOrEmpty() || !typeUnitQualifiedName.IsNullOrEmpty())
                    {
                        // The comparison ignores case, so "a.b" and "A.B" count as the same
                        // namespace.
                        if (!string.Equals(versionUnitQualifiedName, typeUnitQualifiedName, StringComparison.OrdinalIgnoreCase))
                        {
                            hasDifferentNamespaceThanTheType = true;
                        }
                    }
                }
            }
            
            return hasDifferentNamespaceThanTheType;
        }
    }
}
