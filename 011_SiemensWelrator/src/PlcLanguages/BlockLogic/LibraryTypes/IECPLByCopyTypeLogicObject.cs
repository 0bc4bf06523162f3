/*
 * Abstract base for IECPL by-copy library types. It stores an IECPL facade for name validation and
 * decides symbolic access from the content of the first version. Subclasses supply the type
 * support provider, and GetIecplTypeSupportProvider makes it public. IsSymbolicAccess is false for
 * document handle data types. For all other types, it follows the first visible part of the first
 * version to its IECPL object and reports whether that object is a code block or user type written
 * in ST.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// By copy type logic object for IECPL library types.
    /// </summary>
    [SuppressMessage("Copyright", "PC002:FileNoSpellCheckerFound", Justification = "Never active.")]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces",
        MessageId = "Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes",
        Justification = "See PDM Category 1 Opinion 2012-0076.")]
    [SuppressMessage("Copyright", "PC001:FileHeaderCopyrightCheck",
        Justification = "Copyright on counterpart.")]
    public abstract class IECPLByCopyTypeLogicObject : ByCopyTypeLogicObject
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="IECPLByCopyTypeLogicObject"/> class.
        /// </summary>
        /// <param name="coreObject">
        /// Core object being the foundation of this library type.
        /// </param>
        /// <param name="iecplFacade">The facade providing IECPL services.</param>
        protected IECPLByCopyTypeLogicObject(ICoreObject coreObject, IIecplFacade iecplFacade) : base(coreObject)
        {
            // The facade is only passed on to the type name validator.
            IecplFacade = iecplFacade;
        }

        #endregion // Construction

        #region Properties

        private IIecplFacade IecplFacade { get; }
        #endregion

        /// <summary>
        /// Gets the <see cref="ITypeSupportProvider"/> for this library type.
        /// </summary>
        /// <returns>Type specific IECPL support provider.</returns>
        public ITypeSupportProvider GetIecplTypeSupportProvider()
        {
            // Public wrapper that exposes the protected abstract provider of the subclass.
            return GetTypeSupportProvider();
        }

        /// <summary>The support provider of the library type's kind (code block, data type ...).</summary>
        protected abstract ITypeSupportProvider GetTypeSupportProvider();

        public ByCopyTypeNameValidator GetTypeNameValidator()
        {
            // Each call builds a new validator bound to this type and the stored facade.
            return new ByCopyTypeNameValidator(this, IecplFacade);
        }

        public IPropertyValidateValue GetFullyQualifiedNameValidator()
        {
            // Bound to this type and to the working context of its core object.
            return new FullyQualifiedNameValidator(this, CoreObject.GetWorkingContext());
        }

        protected override bool IsSymbolicAccess()
        {
            // Document handle data types never use symbolic access, whatever their versions
            // contain.
            if (CoreObject.IsTypeOf(DocumentHandleDataByCopyTypeObject.FullName))
            {
                return false;
            }

            // Requires at least one version, because First() throws on an empty sequence.
            ICoreObject firstVersion = GetVersions().First().CoreObject;
            ICoreObject[] versionPart;
            // The collection is disposed after its items are copied into the array, so the array
            // can still be used after the using block.
            using (ICoreObjectCollection linkedObjects =
                firstVersion.GetLinkedObjects(CoreLibraryObject.VisibleParts, GetLinkedObjectsFlags.Default))
            {
                // A null collection becomes an empty array, but the index below still needs at
                // least one visible part.
                versionPart = linkedObjects?.Cast<ICoreObject>().ToArray() ??
                    new ICoreObject[0];
            }

            // Only the first visible part decides the result, and any further parts are ignored.
            return IsSTBlock(IecplUtilities.GetIECPLObject(versionPart[0]).CoreObject);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            MessageId = "object", Justification = "Implementation depends on behavior of underlying framework.")]
        private static bool IsSTBlock([NotNull] ICoreObject coreObject)
        {
            // Stays false for any object that is neither a code block nor a user type.
            bool isST = false;

            if (coreObject.IsTypeOf(typeof(CodeBlockData)) || coreObject.IsTypeOf(typeof(UserTypeData)))
            {
                // Both values are cast to int because they are different enum types, so they are
                // compared by numeric value.
                isST = (int)coreObject.GetBlockLanguage() == (int)BlockLanguage.ST;
            }

            return isST;
        }
    }
}
