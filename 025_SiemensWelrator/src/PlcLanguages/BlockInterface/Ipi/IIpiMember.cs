using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;


namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// IIpiMember is an extension for IpiMemberBase, but only makes sense on IpiMember:
    /// - Several properties return 0 or false for any root member)
    /// - Several methods throw NotSupported which makes sense only for members
    /// </summary>
    internal interface IIpiMember : IIpiMemberBase, IClipboardSource, IWorkingContextProvider, IEquatable<IpiMember>
    {
        /// <summary>
        /// Ids of the member; LocalIdRaw is the stored value, and LocalId can differ from it while
        /// a non-permanent compression is active.
        /// </summary>
        uint Id { get; }
        uint LocalIdRaw { get; }
        /// <summary>
        /// Gets the local id system.
        /// Is indentic with <see cref="IpiMember.LocalIdRaw"/> until any compression is done was compression is not permanent and not saved in any file.
        /// </summary>
        /// <value>The local id system.</value>
        uint LocalId { get; }
        /// <summary>
        /// Bit flags for this member; see IpiMemberFlags.
        /// </summary>
        IpiMemberFlags Flags { get; }
        /// <summary>
        /// Gets the type data. Typedata is only valid if the member is not a root element.
        /// </summary>
        /// <value>The type data.</value>
        IpiTypeData TypeData { get; }
        /// <summary>
        /// HMI states of the member; properties like these return false for a root member.
        /// </summary>
        bool IsHmiVisible { get; }
        bool IsHmiReadonly { get; }
        bool IsHmiAccessible { get; }
        /// <summary>
        /// Gets the offset bits to the parent member.
        /// </summary>
        int RelativeBitoffset { get; }
        /// <summary>
        /// Gets the element bitsize (means the bitsize of the member).
        /// </summary>
        int ElementBitsize { get; }
        /// <summary>
        /// Gets the complete bitsize (elementBitsize * arrayelements).
        /// </summary>
        int CompleteBitsize { get; }
        /// <summary>
        /// Gets the path to bit of the root element. Used for instance offsets.
        /// </summary>
        /// <value>The path to root.</value>
        string PathToRoot { get; }
        /// <summary>
        /// True when the member is one element of an array, so its offset follows from the array
        /// base and its element bit size.
        /// </summary>
        bool IsArrayElement { get; }
        bool IsBase { get; }
        /// <summary>
        /// localid from root to this element(starting at the base element) - get code is not optimized for performance
        /// </summary>
        List<uint> LocalIdPath { get; }
        /// <summary>
        /// Gets the name as relative path separated by SepNameFarBack (relative to root member)
        /// from parent element to self.
        /// </summary>
        /// <value>The name of the relative.</value>
        string RelativeName { get; }
        /// <summary>
        /// Comments keyed by culture symbol; AddComment adds to this dictionary.
        /// </summary>
        IDictionary<string,string> Comments { get; }
        void AddComment(string culture, string comment);
        /// <summary>
        /// Member names from the root down to this member, in the same order as LocalIdPath.
        /// </summary>
        IList<string> GetNamePath();
        /// <summary>
        /// Multi-instance lookup; GetMultiInstanceMember returns the member that holds this
        /// member's multi-instance.
        /// </summary>
        bool IsMultiInstanceMember();
        IpiMember GetMultiInstanceMember();
        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <param name="culture">if <code>null</code> uses CultureSymbol.Default, returns the comment stored in the indexer with key CultureSymbol.Default (if there was some code to manage default comments despite culture).</param>
        string GetComment(string culture);
    }
}
