using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Members common to members and to the member view that is the root.
    /// </summary>
    public interface IMemberStructureDataBase : IServiceProvider
    {
        /// <summary>
        /// The member's name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The member's simatic language type name (CtsName).
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// The member type's data.
        /// </summary>
        IUnifiedTypeData TypeData { get; }

        /// <summary>
        /// Gets a dictionary containing all comments on this member type. All cultures exported with the initial input structure and all cultures currently supported are contained.
        /// If a supported culture has an empty comment (null, empty or whitespaces), the comment coresponding to the supported culture is not contained in the dictionary.
        /// </summary>
        IDictionary<string, string> CommentsForSupportedCultures { get; }

        /// <summary>
        /// Gets the comment on this member (or an empty string) in the specified culture, or null if the specified culture is invalid.
        /// </summary>
        string GetCultureSpecificComment(string culture);

        /// <summary>
        /// Only contains the values set by SetCulturedPropertySetter or UnifiedMemberView.Comment. Caution! Can be null.
        /// </summary>
        IDictionary<string, string> SetCommentsOnlyDictionary { get; }

        /// <summary>
        /// Returns whether or not this object is disposed. Even after this method returns true, calling other methods might work, but will yield wrong results.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// The size in bits (of a member, or of the view's block), as both kinds give it.
        /// </summary>
        int BitSize { get; }

        /// <summary>
        /// Gets the member view (not present if this is its view).
        /// </summary>
        IMemberStructureDataView UnifiedMemberView { get; }

        /// <summary>
        /// Gets the children member container.
        /// </summary>
        IMemberStructureDataContainer Children { get; }

        /// <summary>
        /// Indicates which view elements are available.
        /// </summary>
        MsdViewElements MsdViewElements { get; }

        /// <summary>
        /// Creates a copy offering the given set of view elements.
        /// </summary>
        IMemberStructureDataBase Clone(MsdViewElements newElements);

        /// <summary>
        /// Inventory of persisted dirty member-structure-datas is based on ICommonObjectIdSupport and IStrongCommonObjectIdSupport
        /// </summary>
        IStrongCommonObjectIdSupport CommonObjectIdInstanceSupport { get; }
    }

    /// <summary>
    /// Bit flags selecting which view elements an object provides; values combine with OR.
    /// </summary>
    [Flags]
    public enum MsdViewElements : short
    {
        None = 0,
        Browsable = 1 << 0,
        StructureItem = 1 << 1,
        Editor = 1 << 2,
        StringChars = 1 << 3,
        UserHiddenMember = 1 << 4,
        // Members the PLC languages name that this copy lacked (values follow the last one; the five the member structure
        // data factory tests and excludes from one another as bits have the free bits of their own).
        ArrayElement = 17,
        Conversion = 0x400,
        CopyData = 19,
        Declaration = 20,
        In_Out = 0x800,
        Members = 22,
        Out = 0x1000,
        Parameter = 0x2000,
        Structure = 25,
        StructureElement = 0x4000,
        UnifiedView = 27,
        // Members the callers name that this copy lacked.
        Block = 32,
        Context = 64,
        IncludesAllArrayElements = 128,
        Return = 256,
        Section = 512,
    }
}
