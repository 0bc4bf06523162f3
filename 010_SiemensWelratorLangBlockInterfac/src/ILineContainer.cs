/*
 * Shared contract for sections and lines alike, so that code can walk the member tree without
 * telling them apart. Each container exposes its declaration, name, member id, type data, child
 * lines and their part, parent, section and flags. It also carries a standard offset that can be
 * set. IsSection is the way to tell the two kinds apart when needed.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Language.Entity;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Generalized handling of Lines and Sections.
    /// </summary>
    internal interface ILineContainer
    {
        #region Properties

        IDeclaration Declaration
        {
            get;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool IsSection
        {
            get;
        }

        string Name
        {
            get;
        }

        MemberID MemberID
        {
            get;
        }

        bool IsAlive
        {
            get;
        }

        ITypeDataPrivate TypeData
        {
            get;
        }

        ILineCollection Lines
        {
            get;
        }

        IXmlStructuralPartBase ChildrenPart
        {
            get;
        }

        ILine BaseBlock
        {
            get;
        }

        Section Section
        {
            get;
        }

        #endregion

        #region offset handling
        /// <summary>
        /// Stores the calculated standard offset into the xml part
        /// </summary>
        /// <remarks>During User-Synchronization the user can set offsets manually, which should not be overwritten</remarks>
        int StandardOffset { get; set; }
        #endregion offfset handling


        MemberFlags MemberFlags
        {
            get;
            set;
        }

        /// <summary>
        /// Offers a per-flag alternative to assigning the whole MemberFlags value; because value
        /// defaults to true, SetFlag(f) sets f.
        /// </summary>
        bool SetFlag(MemberFlags flags, bool value = true);
        /// <summary>
        /// Typed as ILineContainer, so the parent may be another line as well as a section.
        /// </summary>
        ILineContainer Parent
        {
            get;
        }
    }
}
