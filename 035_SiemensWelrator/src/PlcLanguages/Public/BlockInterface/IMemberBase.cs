using System;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    // I00P IMemberBase similar to MIMemberBase
    /// <summary>This is the base interface for members and member containers.</summary>
    [PublicUse]
    public interface IMemberBase : IServiceProvider
    {
        // ------ Member Properties -------

        /// <summary>Gets a reference to the view containing this member.</summary>
        IMemberView MemberView { get; }

        /// <summary>Returns a struct containing a unique identifier for this member.</summary>
        MemberID MemberID { get; }

        /// <summary>Gets or sets the name of this member.</summary>
        string Name { get; set; }

        /// <summary>Gets or sets the type name of this member.</summary>
        /// <remarks>
        ///   If you want to overwrite without already taking into account existing array dimensions or similiar parts,
        ///   write the overwrite typename into the statement setter this.TypeName = "MyOverwriteType";
        /// </remarks>
        string TypeName { get; set; }

        /// <summary>Returns the data type of this member.</summary>
        ITypeData TypeData { get; }

        /// <summary>
        ///   Returns the member type in the format type description in SPL (e.g. Int[], AT_Type, VARREFERENCE,
        ///   etc...).
        /// </summary>
        ISplSwType SplType { get; }

        /// <summary>Check if the specified Property is changeable</summary>
        /// <exception cref="ErrorCodesException">Signals an invalid operation.</exception>
        bool IsChangeable(MemberProperty properties);

        /// <summary>
        ///   Returns this member's IPropertyContainer object instance. This can be used to act as a property
        ///   container and sub-scriptype a PropertyChanged event handler.
        /// </summary>
        IPropertyContainer GetPropertyContainer();

        // ------ Misc -------

        /// <summary>Returns true if this member has already been disposed.</summary>
        bool IsDisposed { get; }

        // ------ ID -------

        /// <summary>Returns the the ID of the member. MemberID can be used instead of ID.</summary>
        uint Id { get; }

        // ---- History -------

        /// <summary>Indicates if the member has errors.</summary>
        /// <value>
        ///   <c>true</c> if this member has one ore more errors; otherwise <c>false</c>.
        ///   Non compilable errors are ignored.
        /// </value>
        bool HasErrors { get; }

        /// <summary>Returns the error of the member.</summary>
        ICompileMessageCollection GetErrors(MemberProperty properties,
                                            bool performValidation = false);
    }
}
