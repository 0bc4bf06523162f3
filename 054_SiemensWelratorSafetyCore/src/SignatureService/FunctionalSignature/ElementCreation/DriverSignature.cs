/*
 * Defines the XML-serializable shape of driver signature templates. A root list holds block
 * templates, and each block holds named code templates plus the mappings that select them by
 * direction, criteria, target block, target group and safety system version.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.Flx.Metadata;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    public class DriverSignatureTemplates : IDriverSignatureTemplates
    {
        public DriverSignatureTemplates()
        {
            BlockTemplates = new List<BlockTemplate>();
        }
        /// <summary>
        /// The list is created in the constructor and has no setter, so the same instance lives as
        /// long as the object and callers can only add to it.
        /// </summary>
        public List<BlockTemplate> BlockTemplates { get; }
    }

    [UsedImplicitly]
    public class BlockTemplate
    {
        public BlockTemplate()
        {
            CodeTemplates = new List<CodeTemplate>();
            TemplateMappings = new List<TemplateMapping>();
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public BlockType Type { get; set; }

        /// <summary>
        /// Follows the XmlSerializer convention for a bool named after a member plus Specified:
        /// while it is false, Type is not written, and reading sets it when the attribute is
        /// present.
        /// </summary>
        [XmlIgnore]
        [UsedImplicitly]
        public bool TypeSpecified { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlArrayItem(IsNullable = false)]
        public List<TemplateMapping> TemplateMappings { get; set; }

        [XmlArrayItem(IsNullable = false)]
        public List<CodeTemplate> CodeTemplates { get; set; }

    }

    [UsedImplicitly]
    public class TemplateMapping
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public DirectionType Direction { get; set; }

        [XmlIgnore]
        [UsedImplicitly]
        public bool DirectionSpecified { get; set; }

        [XmlAttribute]
        public string Criteria { get; set; }

        /// <summary>
        /// SourceTemplate and TargetGroup carry no XmlAttribute, so they are written as child
        /// elements rather than attributes.
        /// </summary>
        public string SourceTemplate { get; set; }

        [XmlAttribute]
        public TargetBlocks TargetBlock { get; set; }

        [XmlIgnore]
        [UsedImplicitly]
        public bool TargetBlockSpecified { get; set; }

        public TargetGroup TargetGroup { get; set; }

        [XmlIgnore]
        [UsedImplicitly]
        public bool TargetGroupSpecified { get; set; }

        [XmlAttribute]
        public string SafetySystemVersion { get; set; }
    }
}
