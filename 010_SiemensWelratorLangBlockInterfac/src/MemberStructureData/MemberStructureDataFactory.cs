using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using PublicContracts = Siemens.Welrator.PlcLanguages.Public;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Currently there is a static factory implementation <see cref="Instance"/>. When provider modules will be used, a more sophisticated implementation might be required. 
    /// </summary>
    internal class MemberStructureDataFactory : IMemberStructureDataFactory
    {
        private const PublicContracts.BlockInterface.ViewElements StructureElementViewElements = (PublicContracts.BlockInterface.ViewElements)5112;
        private const PublicContracts.BlockInterface.ViewElements ParameterViewElements = (PublicContracts.BlockInterface.ViewElements)9208;
        private const PublicContracts.BlockInterface.ViewElements InOutViewElements = (PublicContracts.BlockInterface.ViewElements)9213;
        private const PublicContracts.BlockInterface.ViewElements ConversionViewElements = (PublicContracts.BlockInterface.ViewElements)1018;
        private const PublicContracts.BlockInterface.ViewElements V15ImportViewElement = PublicContracts.BlockInterface.ViewElements.KnowHowProtectionActive;
        private const PublicContracts.BlockInterface.ViewElements V15ImportLockingViewElements = (PublicContracts.BlockInterface.ViewElements)768;
        private const PublicContracts.BlockInterface.ViewElements V21CommentViewElement = PublicContracts.BlockInterface.ViewElements.ResolveThis;

        private IMemberStructureDataHelper Helper { get; }

        /// <summary>
        /// Gets an instance of the factory
        /// </summary>
        public static IMemberStructureDataFactory Instance { get; } =  
            new MemberStructureDataFactory(MemberStructureDataHelper.Instance);

        internal MemberStructureDataFactory(IMemberStructureDataHelper helper)
        {
            // A null helper is rejected at construction, so the wrap methods can rely on Helper
            // being set.
            Helper = helper ?? throw new ArgumentNullException(nameof(helper));
        }

        /// <summary>
        /// Wraps a given declaration into a MemberStructureData object for structual manipulations
        /// </summary>
        /// <param name="declaration">A block declaration</param>
        /// <param name="msdViewElements">View elements that should be considered for structual manipulations. This may require a reinstantiation of the view.</param>
        /// <returns>The structural view of the declaration.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public IMemberStructureDataView Wrap(IDeclaration declaration, MsdViewElements msdViewElements)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            // A declaration that is not an IBLBlockInterface fails this cast with
            // InvalidCastException.
            return WrapPrivate(((IBLBlockInterface)declaration).CreateDataView, msdViewElements, declaration);
        }

        /// <summary>
        /// Wraps a given member view into a MemberStructureData object for structual manipulations
        /// </summary>
        /// <param name="view">A member view</param>
        /// <param name="msdViewElements">View elements that should be considered for structual manipulations. This may require a reinstantiation of the view.</param>
        /// <returns>The structural view of the member view.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public IMemberStructureDataView Wrap(IMemberView view, MsdViewElements msdViewElements)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            return WrapPrivate(view.CreateDataView, msdViewElements, null);
        }

        /// <param name="member">Calls to this method that just change the <see cref="IMember"/> should be replaced by <see cref="IMemberStructureDataView.Find"/>.</param>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public IMemberStructureData Wrap(IMember member, MsdViewElements msdViewElements)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            var memberView = member.MemberView;
            IDeclaration? declaration = ((IMemberViewPrivate)memberView).BlockDeclaration;

            // If the reload finds nothing, the original member is kept and wrapping continues
            // without an exception.
            if (declaration == null || !declaration.IsAlive)
            {
                // Note that this may happen in a valid use case, so we should still handle this without an exception.
                // The calling code should then throw some kind of ObjectDestroyed exception if necessary.

                // reload view and find member, because the memberView's internal reference (declaration) was destroyed or the m_psd may have changed
                var foundMember = Helper.ReloadMember(member);

                if (foundMember != null)
                {
                    member = foundMember;
                }
            }

            // not supported so far
            if (member.IsPartialArrayAccess() && !member.Parent.TypeData.IsPlainStruct())
            {
                // Callers must handle null here as well as after the view rebuild below.
                return null;// not supported so far
            }

            // The member view's existing elements are the base, and the requested flags can only
            // add to them. The loaded view is never narrower than the current one, apart from the
            // removals below.
            var viewElements = ToViewElements(msdViewElements, memberView.ViewElements);

            // Import member in v15 MSDs are imported as calls (call borrowed). Since they are not used by V15 MSD anyway, it is saver  
            // to remove these ViewElements to prevent any unwanted locking. 
            if (memberView.ViewElements.HasFlag(V15ImportViewElement))
            {
                // These locking elements are removed only when the view carries the V15 import
                // element. Otherwise they are kept.
                viewElements &= ~V15ImportLockingViewElements;
            }

            // Because the starting value is the member view's own elements, stripping this element
            // forces a new view whenever the current view carries it.
            if (HasFlag(viewElements, V21CommentViewElement))
            {
                viewElements &= ~V21CommentViewElement;
            }

            // A new view is built only when the member's current view is not a data view or
            // carries different elements. The member is then looked up by MemberID in that new
            // view, and null is returned if it no longer exists there.
            if ((member.MemberView as IMemberDataView) is not { } msdView || msdView.ViewElements != viewElements)
            {
                var newView = member.MemberView.CreateDataView(viewElements);
                member = newView.Find(member.MemberID);

                if (member is null)
                {
                    return null;
                }
            }

            // Verification runs after any view rebuild, so the block used as working-context
            // provider comes from the member's final view.
            if (!VerifyMsdViewElements(msdViewElements, member.MemberView.Block))
            {
                throw new InvalidEnumArgumentException($"combination of flags is invalid - {viewElements}");
            }

            return  new MemberStructureDataUsingIMember(member, msdViewElements, this, Helper);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Refactoring")]
        private IMemberStructureDataView WrapPrivate(
            Func<PublicContracts.BlockInterface.ViewElements, IMemberDataView> createDataView,
            MsdViewElements msdViewElements,
            IDeclaration? declaration)
        {
            // Unlike the member overload, the view is built from the requested flags alone, with
            // no existing elements as a base.
            var viewElements = ToViewElements(msdViewElements);

            IMemberDataView view = createDataView(viewElements);
            // Every view created by this factory has versioning checks switched on.
            view.DisableVersioningChecks = false;

            // The member-view overload passes null, so the declaration is taken from the newly
            // created view.
            declaration = declaration ?? ((IMemberViewPrivate)view).BlockDeclaration;

            return new MemberStructureDataViewUsingIMember(view, declaration, msdViewElements, this);
        }
        
        /// <summary>
        /// This is true only when every bit of flag is set, so a zero flag always yields true.
        /// </summary>
        private static bool HasFlag(MsdViewElements value, MsdViewElements flag)
        {
            return (value & flag) == flag;
        }

        private static bool HasFlag(PublicContracts.BlockInterface.ViewElements value, PublicContracts.BlockInterface.ViewElements flag)
        {
            return (value & flag) == flag;
        }

        [SuppressMessage("Design", "RCS1187:Use constant instead of field.", Justification = "Line too long")]
        private PublicContracts.BlockInterface.ViewElements ToViewElements(MsdViewElements msdViewElements, PublicContracts.BlockInterface.ViewElements viewElements = 0)
        {
            // StructureElements
            if (HasFlag(msdViewElements, MsdViewElements.StructureElement))
            {
                viewElements |= StructureElementViewElements;
            }

            // parameter, out, in_out
            if (HasFlag(msdViewElements, MsdViewElements.Parameter))
            {
                viewElements |= ParameterViewElements;
            }

            if (HasFlag(msdViewElements, MsdViewElements.Out))
            {
                viewElements |= ParameterViewElements;
            }

            if (HasFlag(msdViewElements, MsdViewElements.In_Out))
            {
                viewElements |= InOutViewElements;
            }
            
            if (HasFlag(msdViewElements, MsdViewElements.Conversion))
            {
                viewElements |= ConversionViewElements;
            }

            return viewElements;
        }

        /// <summary>
        /// Parameter excludes Out and In_Out, and Out excludes In_Out, so at most one of the three
        /// may be requested. Conversion is accepted only inside a working context whose scope is
        /// "Conversion".
        /// </summary>
        private bool VerifyMsdViewElements(MsdViewElements viewElements, ICoreObject workingContextProvider)
        {
            if (HasFlag(viewElements, MsdViewElements.Parameter))
            {
                if ((viewElements & (MsdViewElements.Out | MsdViewElements.In_Out)) != 0)
                {
                    return false;
                }
            }

            if (HasFlag(viewElements, MsdViewElements.Out))
            {
                if ((viewElements & MsdViewElements.In_Out) != 0)
                {
                    return false;
                }
            }

            if (HasFlag(viewElements, MsdViewElements.Conversion))
            {
                if (workingContextProvider == null)
                {
                    // A missing provider throws instead of returning false, so an invalid
                    // combination and a missing block are reported differently.
                    throw new ArgumentNullException(nameof(workingContextProvider));
                }
                if (workingContextProvider.GetWorkingContext().Scope != "Conversion")
                {
                    return false;
                }
            }

            return true;
        }
    }
}
