/*
 * Declares the line that stands for one interface member, together with the ordered collection of
 * such lines. A line adds several things to the container contract: its identity numbers, user
 * visibility, read-only and delete permissions, remanence and accessibility, overlay and optimized
 * offset values, links to its siblings, and named tokens. The collection can be enumerated,
 * indexed by position or by name, asked for a line's index, and told to remove a line.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Language.Entity;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Change;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface
{
    internal interface ILine : ILineContainer
    {
        #region Properties

        /// <summary>
        /// The attribute keeps this property out of the debugger's variable windows; read it
        /// through a watch expression.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        UInt32 Id { get; }

        String TypeName { get; }

        UInt32 LocalId { get; set; }

        Int16 RefId { get; set; }

        IXmlStructuralPartBase ContainingPart { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Boolean IsUserVisible { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Boolean IsUserReadOnly { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Boolean IsUserDeletable { get; }

        ParameterArea Remanence { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Accessibility Accessibility { get; }

        UInt32 OverlayMemberID
        {
            get;
            set;
        }

        int OptimizedOffset
        {
            get;
            set;
        }

        ParameterAccess ParameterAccess { get; }

        IMultiFBLayout GetMultiInstanceLayout();

        Boolean IsFirstLevelMember { get; }

    #endregion Properties

    #region Events

    /// <summary>
    /// This declaration hides the inherited ILineContainer.Lines of the same type, so code holding
    /// an ILine and code holding an ILineContainer reach two separate members unless the
    /// implementation maps both to one.
    /// </summary>
    ILineCollection Lines { get; }

        #endregion Events

        #region Navigation
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILine Previous { get; }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILine Next { get; }
        #endregion Navigation

        bool Has(MemberFlags flag);

        /// <summary>
        /// The class and new() constraints mean T must be a reference type with a parameterless
        /// constructor, so an instance of it can be built when no token exists yet.
        /// </summary>
        T GetToken<T>(string tokenName, bool createToken = false, bool setDirty = false) where T : class, new();

        /// <summary>
        /// The value is typed object, so nothing at compile time ties it to the T later asked for
        /// in GetToken.
        /// </summary>
        void SetToken(string tokenName, object tokenValue);
    }

    internal interface ILineCollection : System.Collections.Generic.IEnumerable<ILine>
    {
        #region Count

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        int Count { get; }

        #endregion
        ILine this[int index]
        {
            get;
        }

        /// <summary>
        /// Besides position, lines can also be looked up by their name.
        /// </summary>
        ILine this[string name]
        {
            get;
        }

        int IndexOf(ILine member);

        void Remove(ILine iLine);
    }
}
