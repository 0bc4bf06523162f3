/*
 * Writes only the children of a single datatype member, not a declaration header, and is used
 * wherever a nested datatype must appear inside another exporter's output. The constructor builds
 * the base from the member's declaration and keeps the member, so that Export walks that member's
 * children. The size attributes come from the member's own layout. Its inherited
 * WriteChildren_Datatype creates another instance of this class, which gives one exporter per
 * nesting level.
 */
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    /// <summary>
    /// Special DataType exporter when you want to walk all children of the Datatype, but not the actual
    /// header. Used by the Project datatype exporter and ADB exporter.
    /// </summary>
    internal sealed class DataTypeMemberProjectExporter : DataTypeProjectExporter
    {
        /// <summary>
        /// The member whose children Export walks and whose layout supplies the size attributes. It
        /// is set once in the constructor.
        /// </summary>
        readonly IMember m_Member;

        public DataTypeMemberProjectExporter(IMember member, Services.XmlExportImport.XmlExportInfo exportInfo)
            : base(Utilities.GetDeclaration(member), exportInfo)
        {
            m_Member = member;
        }

        public override void Export()
        {
            WriteStartElement();

            WriteAttributeList(delegate ()
            {
                WriteGlobalAttributeList();
            });

            WriteStartSectionNone();

            // Write the block interface members.
            foreach (IMember m in m_Member)
            {
                WalkLine(m);
            }

            _XW.WriteEndElement();
            _XW.WriteEndElement();
        }

        protected override void WriteStartElement()
        {
            // Only the bare root element is opened here, and the attributes follow through
            // WriteAttributeList.
            _XW.WriteStartElement(RootElementName);
        }

        protected override void WriteGlobalSizeInformation()
        {
            // The sizes come from the member's layout, not from the declaration's datatype layout.
            // A null layout writes no size attributes.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout memberLayout = m_Member.MemoryLayout.Member;
            if (memberLayout == null)
                return;

            int paddedSize = memberLayout.PaddedSize;
            int tcomSize = memberLayout.TComSize;
            int widestMemberBitsize = memberLayout.WidestMemberBitSize;

            // The member's PaddedSize is written under the name PaddedBitsize.
            WriteIntegerAttribute("PaddedBitsize", paddedSize.ToString(), true, true);
            WriteIntegerAttribute("TComSize", tcomSize.ToString(), true, true);
            WriteIntegerAttribute("WidestMemberBitsize", widestMemberBitsize.ToString(), true, true);
        }


        protected override void WriteHMIFlags(IMember member, AldeDorExportOptions exportOptions)
        {
            // Goes straight to WriteHMIFlagsCore instead of the inherited WriteHMIFlags.
            WriteHMIFlagsCore(member, exportOptions);
        }

        /// <summary>
        /// Left empty, so nested members get no set point output even though
        /// WriteMemberAttributeListCore still calls this method.
        /// </summary>
        protected override void WriteSetPoint(IMember member, AldeDorExportOptions exportOptions)
        {
        }
    }
}
