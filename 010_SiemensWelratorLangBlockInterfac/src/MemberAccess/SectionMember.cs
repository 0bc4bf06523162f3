/*
 * Models one section of a block interface as a member whose type data, software type and memory
 * layout are fixed section values, not derived from a declared type. Its section comes from the
 * last id of its member id. Most of the logic is in ChangeableProperties, which decides whether
 * the section may be unlocked through an ordered chain of checks on the parent, the view's global
 * flags, the declaration and a block attribute. DebuggerDisplay and the nested SectionDebugView
 * present the section, its child count and its changeability in the debugger.
 */
using System.Linq;
using System.Text;

using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.Internal.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.AttributeSet;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DebugManagement;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Declaration;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Visitor;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    /// <summary>
    /// Represents a section.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay(),nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(SectionDebugView))]
    internal sealed class SectionMember : Member
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SectionMember"/> class.
        /// </summary>
        /// <param name="parent">Parent interface object.</param>
        /// <param name="line">Line.</param>
        public SectionMember(IMemberContainerPrivate parent, IXmlPartLine line)
            : base(parent, line, ModelHelper.MapSectionID(line.Section))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionMember"/> class.
        /// </summary>
        /// <param name="parent">Parent interface object.</param>
        /// <param name="xmlDbPart">Xml part for the interface object.</param>
        public SectionMember(IMemberViewPrivate parent, IXmlStructuralPartBase xmlDbPart)
            : base(parent, (IXmlPartLine)xmlDbPart.FindMemberById(5u))
        {
        }

        /// {@inheritdoc}
        public override ITypeDataPrivate TypeDataPrivate
        {
            // Every section shares the single section type from the factory instance instead of a
            // declared data type.
            get { return TypeDataFactory.Instance.SectionType; }
        }

        /// {@inheritdoc}
        public override ISplSwType SplType
        {
            // Reports the division type class as its software type, whatever the section.
            get { return OperandTypeUtilites.AsOperandSoftwareType(TypeClass.Division); }
        }

        /// {@inheritdoc}
        public override Section Section
        {
            // Depends on how the base constructor built the member id, because only its last id is
            // mapped to a section.
            get { return ModelHelper.MapSectionID(this.MemberID.LastId); }
        }

        /// {@inheritdoc}
        public override bool IsSection
        {
            get { return true; }
        }

        /// {@inheritdoc}
        public override ICompileMessageCollection GetErrors(MemberProperty property, bool performValidation = false)
        {
            // A section produces no messages, and callers get null rather than an empty
            // collection.
            return null;
        }

        /// {@inheritdoc}
        protected override System.Collections.Generic.IEnumerator<IMember> EnumerateArrayElements(ILineContainer container, ITypeDataPrivate td, bool filterMembers)
        {
            // A section is not an array, so no element enumerator is produced and the result is
            // null.
            return null;
        }

        /// <summary>
        /// Gets memory layout information for the block.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override IMemoryLayout MemoryLayout
        {
            // Sections carry no offsets, so the shared layout without offsets is used.
            get { return NoOffsetsMemoryLayout.Instance; }
        }

        /// <summary>
        /// Gets a value indicating what may be changed in the node.
        /// </summary>
        public override MemberProperty ChangeableProperties
        {
            // Checks run in order and the first match decides. Only Unlockable or None can result.
            // For example, an FC whose block type is System, looking at an OB system section,
            // passes the earlier checks and gets None.
            get
            {
                // The section cannot be exported if it is no child of the MemberView.
                // This is the case if the section is not the global section, therefore the section is not modifiable at all.
                if (ParentPrivate != MemberViewPrivate)
                    return MemberProperty.None;

                // Masking keeps only the Unlockable bit of the view's global flags, so if the view
                // forbids unlocking, no section can allow it.
                var modifiable = MemberViewPrivate.GlobalChangeableProperties & MemberProperty.Unlockable;

                if (modifiable == MemberProperty.None)
                    return MemberProperty.None;

                var section = this.Section;

                // A last id that maps to no section can never be unlocked.
                if (section == Section.None)
                    return MemberProperty.None;

                var declaration = this.Declaration;

                // A declaration flagged unlock-read-only reports Unlockable before any block
                // family or section check runs.
                if (declaration.IsUnlockReadOnly)
                    return MemberProperty.Unlockable;

                var blockTypeFamily = declaration.BlockTypeFamily;

                // For block families other than FB and FC, the section-specific rules below are
                // skipped and the result is Unlockable.
                if (blockTypeFamily != BlockTypeFamily.Fb && blockTypeFamily != BlockTypeFamily.Fc)
                    return MemberProperty.Unlockable;

                // Only this combination of FC family, OB system section and System block type is
                // locked here.
                if (blockTypeFamily == BlockTypeFamily.Fc
                    && Utilities.IsOBSystemSection(section)
                    && declaration.BlockType == BlockClass.System)
                {
                    return MemberProperty.None;
                }

                switch(section)
                {
                    // For input, output and return sections, the NoParamNoExport attribute locks
                    // the section. If the logic object is not an IBlock, the attribute is not
                    // checked and the section stays unlockable.
                    case Section.Input:
                    case Section.Output:
                    case Section.Return:
                        {
                            var block = declaration.BlockLogicObject as IBlock;
                            if (block != null)
                            {
                                if (block.GetBlockAttribute(BlockAttribute.NoParamNoExport))
                                    return MemberProperty.None;
                            }
                            break;
                        }
                }

                // Reached by every FB or FC section that the earlier checks did not lock.
                return MemberProperty.Unlockable;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="object"/>.</returns>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public string DebuggerDisplay()
        {
            // Produces text such as "section=Input  children=3", with "[modifiable]" appended when
            // IsChangeable reports Unlockable.
            StringBuilder result = new StringBuilder("section=");
            result.Append(this.ToString());
            result.Append("  children=");
            result.Append(this.ChildrenCount);
            if (this.IsChangeable(MemberProperty.Unlockable))
                result.Append("  [modifiable]");

            return result.ToString();
        }

        /// <summary>
        /// Represents the debugger view (in visual studio) of SectionMember.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        internal sealed class SectionDebugView
        {
            private readonly SectionMember m_Section;

            public SectionDebugView(SectionMember section)
            {
                // Throws ArgumentNullException if no section is given, so every property below can
                // use m_Section without a null check.
                m_Section = section ?? throw new System.ArgumentNullException(nameof(section));
            }

            public IMemberContainer _Parent { get { return m_Section.ParentPrivate; } }
            /// <summary>
            /// RootHidden lists the children directly under the section node instead of nesting
            /// them under a Children entry.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
            public IMember[] Children { get { return m_Section.ToArray(); } }

            public override string ToString()
            {
                StringBuilder result = new StringBuilder("section=");
                result.Append(this.m_Section);
                result.Append("  children=");
                // This view shows CalculatedMemberCount and the full ChangeableProperties value,
                // while DebuggerDisplay shows ChildrenCount and only a marker.
                result.Append(this.m_Section.CalculatedMemberCount);
                result.Append("  Changeable=");
                result.Append(this.m_Section.ChangeableProperties);

                return result.ToString();
            }
        }
    }
}
