using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The root part of a block's interface: its lines are the sections (input, output, in/out, static, temp, return,
    /// constant), each section's members stand in the section's own sub part.
    /// </summary>
    internal class XmlBlockPart : XmlPartRoot
    {
        /// <summary>The internal ids of the section lines, as the part factory numbers them.</summary>
        private static readonly Dictionary<Section, uint> s_SectionIds = new Dictionary<Section, uint>
        {
            { Section.Input, 2u }, { Section.Output, 3u }, { Section.InOut, 4u }, { Section.Static, 5u },
            { Section.Temp, 6u }, { Section.Return, 7u }, { Section.Constant, 8u },
        };

        /// <summary>
        /// Creates the root part of a block.
        /// </summary>
        /// <param name="manager">The <see cref="IStorageManager"/> of the root.</param>
        /// <param name="partData">The associated <see cref="IInterfacePartData"/>.</param>
        public XmlBlockPart(IStorageManager manager, IInterfacePartData partData)
            : base(manager, partData)
        {
        }

        /// <summary>
        /// A block keeps nothing beside its section lines and sub parts, so nothing is brought up to date before it
        /// is stored.
        /// </summary>
        protected override void DoBeforeFlush()
        {
        }

        /// <summary>
        /// Adds the line of a section at the given position (-1: after the last), its members going to the next free
        /// sub part slot. A section the block already has is returned as it stands.
        /// </summary>
        public IXmlPartLine AddSection(Section section, int position)
        {
            IXmlPartLine existing = FindSection(section);
            if (existing != null)
            {
                return existing;
            }

            LineCollection lines = LineCollection;
            if (position < 0 || position > lines.Count)
            {
                position = lines.Count;
            }
            uint internalId;
            if (!s_SectionIds.TryGetValue(section, out internalId))
            {
                internalId = (uint)lines.Count + 2u;
            }
            XmlPartLine line = new XmlPartLine(this, internalId, section, GetNextFreeSubPartIndex(MergeXML));
            lines.InsertLine(position, line);
            SetDirty();
            return line;
        }

        /// <summary>
        /// Removes the line of a section and its stored sub part; false where the block has no such section.
        /// </summary>
        public bool RemoveSection(Section section)
        {
            IXmlPartLine line = FindSection(section);
            if (line == null)
            {
                return false;
            }

            var sectionPart = GetSubPart(line, false);
            if (sectionPart?.PartCoreObject != null && !ReferenceEquals(sectionPart.PartCoreObject, PartCoreObject))
            {
                DeletePart(sectionPart.PartCoreObject);
            }
            LineCollection.Remove(line);
            SetDirty();
            return true;
        }

        /// <summary>
        /// Reloads the section parts once an undo has changed the root, as the stored parts may differ from the
        /// loaded ones.
        /// </summary>
        public void LoadVirtualPartsDuringUndo()
        {
            LoadSubParts(force: true);
        }

        private IXmlPartLine FindSection(Section section)
        {
            return LineCollection.OfType<IXmlPartLine>().FirstOrDefault(l => l.Section == section);
        }
    }
}
