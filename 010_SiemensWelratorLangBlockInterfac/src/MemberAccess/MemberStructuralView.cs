using Siemens.Automation.Basics.Util;
using Siemens.Welrator.Lang.BlockInterface.Access;
using Siemens.Welrator.Lang.BlockInterface.Core.Selection;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.View;
using Siemens.Welrator.Lang.BlockInterface.Notifications;
using Siemens.Welrator.Lang.BlockInterface.ViewAccess;
using Siemens.Welrator.Lang.BlockInterface.DataPathImpl;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    /// <summary>
    /// Readonly access to a MemberRoot of kind 'Structural'.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("StructView={Declaration}  elements={ViewElements}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(MemberView.MemberViewDebugView))]
    internal class MemberStructuralView : MemberView, IMemberStructuralView
    {
        // --- Constructors ---
        #region Constructors

        /// <summary>
        /// Initialize a MemberStructuralView with all visible elements.
        /// </summary>
        /// <param name="decl">Create a view on this declaration.</param>
        public MemberStructuralView(IDeclaration decl) : base(decl, ViewElements.Visible, null) { }

        /// <summary>
        /// Initialize a MemberStructuralView with the given visible elements.
        /// </summary>
        /// <param name="decl">Create a view on this declaration.</param>
        /// <param name="elements">Elements which should be contained in the view.</param>
        public MemberStructuralView(IDeclaration decl, ViewElements elements) : base(decl, elements, null) { }
        #endregion

        // --- Find ---
        #region Find

        /// <summary>
        /// Locate Member by path respecting visibility. 
        /// No indices to access array elements.
        /// </summary>
        /// <param name="memberID">Path to the designated member.</param>
        /// <returns>Found member or null.</returns>
        public override Member FindPrivate(MemberID memberID)
        {
            // Array indices are never resolved here: every path goes through the plain path
            // search, even one that carries indices. This view passes true where the data view
            // passes false, so the two views can give different results for the same path.
            return FindByIdPath(memberID, true);
        }
        #endregion
    }

    /// <summary>
    /// Readonly access to a MemberRoot of kind 'Data'.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("DataView={Declaration}  elements={ViewElements}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(MemberView.MemberViewDebugView))]
    internal class MemberDataView : MemberView, IMemberDataView
    {
        // --- Constructors ---
        #region Constructors

        /// <summary>
        /// Initialize a MemberDataView with all visible elements.
        /// </summary>
        /// <param name="decl">Create a view on this declaration.</param>
        public MemberDataView(IDeclaration decl) : this(decl, ViewElements.Visible) { }

        /// <summary>
        /// Initialize a MemberDataView with the given visible elements.
        /// </summary>
        /// <param name="decl">Create a view on this declaration.</param>
        /// <param name="elements">Elements which should be contained in the view.</param>
        public MemberDataView(IDeclaration decl, ViewElements elements) : base(decl, elements, null) { }

        /// <summary>
        /// Initialize a MemberDataView with the given visible elements for StructMemberVariable.
        /// </summary>
        /// <param name="decl">Create a view on this declaration.</param>
        /// <param name="elements">Elements which should be contained in the view.</param>
        /// <param name="rootPart">Storage root part the view is based on.</param>
        public MemberDataView(IDeclaration decl, ViewElements elements, XmlPartRoot rootPart)
            : base(decl, elements, rootPart) { }
        #endregion

        // --- Find ---
        #region Find

        /// <summary>
        /// Locate Member by path respecting visibility. MemberID can contain
        /// a list of indices to access array elements.
        /// </summary>
        /// <param name="memberID">Path to the designated member.</param>
        /// <returns>Found member or null.</returns>
        public override Member FindPrivate(MemberID memberID)
        {
            // Only a path that carries indices goes to the array element search; a path without
            // indices uses the same path search as the structural view, but with the flag set to
            // false. Either branch may return null when nothing matches, and that null is passed
            // on unchanged.
            Member member = memberID.HasIndices ? FindArrayElementByIdPath(memberID) : FindByIdPath(memberID, false);
            return member;
        }
        #endregion

        // --- Path access ---
        #region Path access

        /// <summary>
        /// Lookup value from blockinterface using <see cref="AccessPath"/>.
        /// The structure of the blockinterface will be navigated like
        /// this: 'blockinterface.memberName[indices].memberName[indices]'
        /// and so on.
        /// </summary>
        public AccessResult Lookup(AccessPath accessPath)
        {
            // The shared lookup service receives this view itself, not the underlying declaration,
            // so the lookup works from this view and the elements it was created with. The result
            // is returned as the service produced it.
            AccessResult result = Siemens.Welrator.Lang.BlockInterface.Services.Lookup.LookupAccess(this, accessPath);
            return result;
        }
        #endregion
    }
}
