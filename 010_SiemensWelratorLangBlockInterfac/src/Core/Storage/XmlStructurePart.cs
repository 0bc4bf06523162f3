using System;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// <para>Xml element containing information about an structured data declaration in the interface part of an block.</para>
    /// </summary>
    /// <seealso cref="XmlStructuralPartBase" />
    /// <seealso cref="IXmlStructurePart" />
    /// <seealso cref="IInterfaceStructurePart" />
    /// <seealso cref="IXmlStructuralPartBase" />
    internal class XmlStructurePart : XmlStructuralPartBase, IXmlStructurePart
    {
        #region private members

        /// <summary>
        /// Backing field for ParentLine; only the setter writes it, so MemberContext is recomputed
        /// whenever the parent changes.
        /// </summary>
        private IXmlPartLine m_ParentLine;

        #endregion private members

        internal byte ChangeVersion { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlStructurePart"/> class.
        /// </summary>
        /// <param name="rootPart">The root part.</param>
        /// <param name="partData">The part kind.</param>
        /// <param name="subPartIndex">Index of the sub part.</param>
        public XmlStructurePart(IXmlPartRoot rootPart, IInterfacePartData partData, int subPartIndex)
            : base(rootPart, partData, subPartIndex)
        {
        }

        /// <summary>
        /// Builds the child part of a struct line: the root is the parent's containing part and the
        /// parent's RefId is used as the sub part index.
        /// </summary>
        public XmlStructurePart(IXmlPartLine parent, InterfacePartKind kind = InterfacePartKind.Input)
            : base(parent.ContainingPart, kind, (int)parent.RefId)
        {
            // Assigning through the property, not the field, also derives MemberContext from the
            // new parent.
            ParentLine = parent;
            // A part made from a parent line is always flagged as a struct, whatever kind is
            // passed.
            TypeFlags = TypeFlags.Struct;
        }

        /// <summary>
        /// The line containing this <see cref="IXmlStructuralPartBase" /> as child.
        /// </summary>
        public IXmlPartLine ParentLine
        {
            get
            {
                return m_ParentLine;
            }

            protected internal set
            {
                // Skipping equal values avoids asking the parent for a new member context when
                // nothing changed.
                if (m_ParentLine != value)
                {
                    m_ParentLine = value;
                    // Clearing the parent also clears the member context, so a detached part keeps
                    // no context from its old line.
                    MemberContext = value != null ? value.GetChildMemberContext(this) : null;
                }
            }
        }

        #region overrides

        protected override LineCollection ReadLines(IStorageReader reader)
        {
            // An empty structure has nothing in storage, so no reader call is made and only the
            // parent id is taken from the parent line.
            if (TotalMemberCount == 0)
            {
                // Without a parent line the parent id falls back to MemberID.Empty.
                ParentId = ParentLine?.MemberID ?? MemberID.Empty;
                // Returns an empty collection with initial capacity 4 so lines added later need no
                // first resize.
                return new LineCollection(this, 4);
            }

            return reader.ReadLines(this);
        }

        /// <summary>
        /// The member ID of this parts parent line.
        /// </summary>
        public MemberID ParentId { get; set; }

        /// <summary>
        /// Order matters: offsets first, then this part is stored, then the sub parts are flushed.
        /// </summary>
        protected override void DoFlush()
        {
            // Create or update virtual structure -> there are no changes which must be flushed to the storage.
            if (IsVirtual)
            {
                // Virtual parts have nothing to write, so offsets are neither calculated nor
                // stored.
                return;
            }

            // Simple version without virtual parts, package values, ...
            var calculation = Compile.Offsets.OffsetCalculatorFactory.Instance.Create(this, false);
            // Offsets must be known before StorePart so the stored data holds the current layout.
            CalculateOffsets(this, calculation);

            // This part is stored before the sub parts, which the base flush writes.
            StorageInOut.StorePart(this);

            // Flush sub parts at last ! We will also properly handle subparts without offsets(because they are structures too).
            base.DoFlush();
        }

        /// <summary>
        /// <para>Called after an part is changed due to an undo or redo action.</para>
        /// </summary>
        /// <remarks>
        /// This is currently used by a dependent VariantPart which must handle
        /// the parent change itself to prevent other parts from receiving the parent before the variant part which is necessary to initialize
        /// correctly.
        /// </remarks>
        public override void ChangedDuringUndo()
        {
            // Because a structure can have more than one child with name "variant" first check if this
            // it self part is really linked with his parent
            bool linkedWithParent = true;
            // Section parts that already have a parent line skip the search; every other part must
            // prove it is still a child of some line in its declaration.
            if (this.ParentLine == null || !(this is XmlSectionPart))
            {
                // If no line in the declaration tree has this part as its children part, the base
                // undo handling is skipped.
                linkedWithParent = UpdateParentLine(this.Declaration);
            }

            if (linkedWithParent)
            {
                base.ChangedDuringUndo();
            }
        }

        /// <summary>
        /// Searches the line tree depth first, following only struct or section lines, for a line
        /// whose children part is this part.
        /// </summary>
        private bool UpdateParentLine(ILineContainer container)
        {
            if (container.Lines == null)
            {
                // A container without lines cannot hold the parent line.
                return false;
            }

            foreach (IXmlPartLine line in container.Lines)
            {
                if (!line.IsStructOrSection())
                {
                    continue;
                }

                if (line.ChildrenPart == this)
                {
                    ParentLine = line;
                    return true;
                }

                // Check line's children, maybe our parent-line hides somewhere there
                if (UpdateParentLine(line))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion overrides
    }
}
