/*
 * Extension methods on AutoCompletionOptions that work out, from a completion context, the data
 * provider, the starting namespace, the reference block's entity name, the SPL software target,
 * whether completion runs inside a program unit, and 16x16 icons for completion entries.
 * GetDataProvider relies on IsProgramUnitContext to choose between a provider scoped to a program
 * unit and one over the whole controller target. The block and tag icon overloads both end in the
 * IBrowsable overload, which asks the context's IIconService for the icon. Interface-member icons
 * are picked from the static resources below, by block class and by whether the classifier puts
 * the block in the safety domain. The non-icon methods throw on a null context, and several also
 * throw on a missing ControllerTarget, while the icon methods return null instead.
 */
using System;
using System.Drawing;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ProgUnit.Toolbox.DomainModel;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberView;
using Siemens.Welrator.PlcLanguages.SoftwareBracket;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Safety.Interfaces;

using ISplSwUnit = Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnit;
using ISplSwUnitCodeElement = Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement;
using AutoCompletionFilter = Siemens.Welrator.PlcLanguages.PLInterface.SearchKind;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal static class AutoCompletionContextExtensions
    {
        #region Static Fields

        /// <summary>
        /// Used only by the InterfaceMember overload of GetIcon; the two failsafe resources come
        /// from a separate safety assembly, and the other three come from the block-interface
        /// resource assembly.
        /// </summary>
        private static readonly Automation.Basics.ImageResource s_IconLocalFailsafe = new Automation.Basics.ImageResource(
            "Siemens.Welrator.Safety.Tia.dll", "Siemens.Welrator.Safety.Tia.FailsafeUserFeedback", "ICO_IECPL_ElementInterface_Failsafe");

        private static readonly Automation.Basics.ImageResource s_IconDBFailsafe = new Automation.Basics.ImageResource(
            "Siemens.Welrator.Safety.Tia.dll", "Siemens.Welrator.Safety.Tia.FailsafeUserFeedback", "ICO_IECPL_ElementDB_Failsafe");

        private static readonly Automation.Basics.ImageResource s_IconLocal = new Automation.Basics.ImageResource(
            LanguageSolutionProvider.BlockInterfaceResourceAssembly,
            "Siemens.Welrator.Lang.BlockInterface.Resources.DataBinding", "ICO_IECPL_ElementInterface");

        private static readonly Automation.Basics.ImageResource s_IconDB = new Automation.Basics.ImageResource(
            LanguageSolutionProvider.BlockInterfaceResourceAssembly,
            "Siemens.Welrator.Lang.BlockInterface.Resources.DataBinding", "ICO_IECPL_ElementDB");

        /// <summary>
        /// Used only for type blocks that are not failsafe; failsafe type blocks get the failsafe
        /// DB icon, because there is no failsafe UDT field.
        /// </summary>
        private static readonly Automation.Basics.ImageResource s_IconUDT = new Automation.Basics.ImageResource(
            LanguageSolutionProvider.BlockInterfaceResourceAssembly,
            "Siemens.Welrator.Lang.BlockInterface.Resources.DataBinding", "ICO_IECPL_ElementUDT");

        #endregion

        /// <summary>
        /// When IsProgramUnitContext succeeds, returns a UnitDataProvider over that unit, otherwise
        /// a DataProvider over the controller target; a null context or a missing ControllerTarget
        /// throws before either is built.
        /// </summary>
        public static DataProvider GetDataProvider(this AutoCompletionOptions context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (context.ControllerTarget == null)
            {
                throw new ArgumentException("Context has no ControllerTarget.");
            }
            if (context.IsProgramUnitContext(out ISplSwUnit progUnit))
            {
                return new UnitDataProvider(progUnit);
            }
            return new DataProvider(context.ControllerTarget);
        }

        public static string NamespaceOfStartingScope(this AutoCompletionOptions context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The null-conditional call gives null when no reference namespace is set, and that
            // case falls through exactly like an empty namespace string.
            string @namespace = context.ReferenceNamespace?.GetNamespace();
            if (!string.IsNullOrEmpty(@namespace))
            {
                return @namespace;
            }

            // Fallback: when there is no usable reference namespace, the namespace comes from the
            // reference block's INamespaceEntity service; without a block or service the result is
            // an empty string.
            if (context.ReferenceBlock != null)
            {
                INamespaceEntity namespaceEntity = context.ReferenceBlock.GetService<INamespaceEntity>();
                if (namespaceEntity != null)
                {
                    return namespaceEntity.Namespace;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the entity name from the reference block's INamespaceEntity service and returns an
        /// empty string when there is no reference block or the service is missing.
        /// </summary>
        public static string EntityNameOfReferenceBlock(this AutoCompletionOptions context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (context.ReferenceBlock != null)
            {
                INamespaceEntity namespaceEntity = context.ReferenceBlock.GetService<INamespaceEntity>();
                if (namespaceEntity != null)
                {
                    return namespaceEntity.EntityName;
                }
            }

            return string.Empty;
        }

        public static ISplSwTarget GetSplSwTarget(this AutoCompletionOptions context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (context.ControllerTarget == null)
            {
                throw new ArgumentException("Context has no ControllerTarget.");
            }
            // The controller target is first resolved to its core object, which DomainEntityAccess
            // then maps to the SPL software target.
            ICoreObject coreObject = context.ControllerTarget.GetTarget();
            return DomainEntityAccess.Instance.GetSplSwTarget(coreObject);
        }

        /// <summary>
        /// Decides in two steps. If the reference block is a unit code element, its unit is
        /// returned with true whatever the scope. Otherwise the controller target's unit is looked
        /// up, and true is returned only if a unit exists and the scope includes DefaultUnit.
        /// </summary>
        public static bool IsProgramUnitContext(this AutoCompletionOptions context, out ISplSwUnit progUnit)
        {
            progUnit = null;
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (context.ControllerTarget == null)
            {
                throw new ArgumentException("Context has no ControllerTarget.");
            }

            ICoreExtensionFacade extensionFacade = CoreExtensionFacade.Instance;
            if (context.ReferenceBlock != null)
            {
                // When the block has no unit code element service, ?. leaves progUnit null and the
                // controller target is tried next.
                progUnit = extensionFacade.GetUnitService<ISplSwUnitCodeElement>(
                    context.ReferenceBlock.CoreObject)?.Unit;
            }

            if (progUnit != null)
            {
                return true;
            }

            // Reached when there is no reference block or it yields no unit.
            progUnit = extensionFacade.GetUnitService<ISplSwUnit>(context.ControllerTarget);

            if (progUnit == null)
            {
                return false;
            }

            // A unit found only through the controller target counts only when the scope asks for
            // the default unit; progUnit stays set even when this returns false, so callers must
            // use the return value, not a null check.
            return context.Scope.HasFlag(AutoCompletionFilter.DefaultUnit);
        }

        /// <summary>
        /// Returns null for a null context or browsable, a missing IIconService, or an invalid icon
        /// resource; otherwise it renders the resource as a 16x16 bitmap.
        /// </summary>
        public static Image GetIcon(this AutoCompletionOptions context, IBrowsable browsable)
        {
            if (context == null)
            {
                return null;
            }

            if (browsable == null)
            {
                return null;
            }

            // The icon service comes from the context's service provider, not from the browsable
            // object.
            IIconService iconService = context.ServiceProvider.GetService<IIconService>();

            if (iconService == null)
            {
                return null;
            }

            ImageResource icon = iconService.GetIcon(browsable);

            // Only a valid resource is rendered, at a fixed 16x16 size with no DPI scaling.
            if (icon.IsValid)
            {
                return icon.Bitmap(new Size(16, 16));
            }

            return null;
        }

        /// <summary>
        /// This overload does not check context; a null context is handled by the IBrowsable
        /// overload it calls with the block's core object.
        /// </summary>
        public static Image GetIcon(this AutoCompletionOptions context, IBlock block)
        {
            if (block == null)
            {
                return null;
            }

            return context.GetIcon((IBrowsable)block.CoreObject);
        }

        /// <summary>
        /// The tag must itself be an IServiceProvider that supplies an IBrowsable; otherwise no
        /// icon is returned.
        /// </summary>
        public static Image GetIcon(this AutoCompletionOptions context, IBLTag tag)
        {
            if (tag == null)
            {
                return null;
            }

            if (!(tag is IServiceProvider sp))
            {
                return null;
            }

            if (!(sp.GetService(typeof(IBrowsable)) is IBrowsable browsable))
            {
                return null;
            }

            return context.GetIcon(browsable);
        }

        /// <summary>
        /// Unlike the other overloads, this one does not ask IIconService. The block class of the
        /// member's owning block selects the DB, UDT or local-interface icon, and failsafe blocks
        /// get the failsafe variant.
        /// </summary>
        public static Image GetIcon(this AutoCompletionOptions context, InterfaceMember member)
        {
            if (context == null)
            {
                return null;
            }

            IIECPLObject iecplObject = member.Member.MemberView.BlockBL;

            // Failsafe status is taken from the block that owns the member, not from the member
            // itself.
            bool failsafe = context.IsFailsafeObject(iecplObject.CoreObject);

            ImageResource imageResource;
            switch (iecplObject.Blocktype)
            {
                case Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlockGlobal:
                case Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlockGlobalStd:
                    imageResource = failsafe ? s_IconDBFailsafe : s_IconDB;
                    break;
                case Lang.Types.DOLExternal.TypeSystem.BlockClass.TypeBlock:
                case Lang.Types.DOLExternal.TypeSystem.BlockClass.TypeBlockStd:
                    imageResource = failsafe ? s_IconDBFailsafe : s_IconUDT;
                    break;
                // Every other block class uses the local interface icon.
                default:
                    imageResource = failsafe ? s_IconLocalFailsafe : s_IconLocal;
                    break;
            }

            if (imageResource == null)
            {
                return null;
            }

            if (imageResource.IsValid)
            {
                return imageResource.Bitmap(new Size(16, 16));
            }

            return null;
        }

        /// <summary>
        /// Validate whether the given core object is a failsafe object
        /// </summary>
        private static bool IsFailsafeObject(this AutoCompletionOptions context, ICoreObject coreObject)
        {
            // Returns false when the service provider supplies no IClassifier; only the Safety
            // classifier result counts as failsafe.
            if (context.ServiceProvider.GetService(typeof(IClassifier)) is IClassifier classifier
                && classifier.IsInDomain(coreObject) == ClassifierResult.Safety)
            {
                return true;
            }

            return false;
        }
    }
}
