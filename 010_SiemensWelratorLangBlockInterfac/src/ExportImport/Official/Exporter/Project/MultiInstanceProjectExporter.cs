using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    /// <summary>
    /// The XML exporter for the MultiInstance in a Function Block
    /// </summary>
    internal class MultiInstanceProjectExporter : Project.FunctionBlockProjectExporter
    {
        private Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember m_Member;

        /// <summary>
        /// The base is built from the declaration of the instance's type, while m_Member supplies
        /// the children and the MultiFB layout.
        /// </summary>
        public MultiInstanceProjectExporter(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member, Services.XmlExportImport.XmlExportInfo exportInfo)
            : base(Utilities.GetDeclaration (member), exportInfo)
        {
            m_Member = member;
        }

        override public void Export()
        {
            WriteStartElement();

            WriteAttributeList(delegate ()
            { 
                  WriteGlobalAttributeList(); 
            });

            // The children are walked as sections, and no section start is written here, so only
            // one WriteEndElement follows.
            foreach (IMember m in m_Member)
            {
                WalkSection(m, m.Name);
            }

            _XW.WriteEndElement();
        }

        protected override void WriteStartElement()
        {
            _XW.WriteStartElement(RootElementName);
        }

        protected override void WriteGlobalAttributeList()
        {
            WriteGlobalSizeInformation();
        }

        #region
        // Called by the WriteGlobalAttributeList
        protected override void WriteGlobalSizeInformation()
        {
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMultiFBLayout multiFB = m_Member.MemoryLayout.MultiFB;
            // A member without a multi-FB layout gets no size attributes.
            if (multiFB == null)
                return; // Ignore all members that have no multi layout.

            int classicSize = multiFB.ClassicAreaSize;
            int volatileSize = multiFB.VolatileAreaSize;
            int retainSize = multiFB.RetainAreaSize;

            WriteIntegerAttribute("ClassicSize", classicSize.ToString(), true, true);
            WriteIntegerAttribute("VolatileSize", volatileSize.ToString(), true, true);
            WriteIntegerAttribute("RetainSize", retainSize.ToString(), true, true);
        }
        #endregion

        protected override bool CanWriteRemanence(IMember member)
        {
            // This function is called for the attributes of the element to be exported.
            // that is why you need to check the parent member,
            // if the parent is the section that means you are dealing with a Static variable
                return member.Parent.IsSection;
        }

        protected override void WriteHMIFlags(IMember member, AldeDorExportOptions exportOptions)
        {
            // The core HMI writer is called directly, skipping the handling in the base override.
            WriteHMIFlagsCore(member, exportOptions);
        }

        /// <summary>
        /// User flags are never written for members inside a multi-instance.
        /// </summary>
        protected override void WriteUserFlags(IMember member, AldeDorExportOptions options)
        {
        }
    }
}
