/*
 * Forms an XML-serializable model of the driver templates. A block holds its code templates and
 * the mappings that say which source template goes into which target group for a given direction,
 * target block, criteria and safety system version. Simple values are attributes, while
 * SourceTemplate and TargetGroup are written as elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
  [UsedImplicitly]
  public class BlockTemplate
  {
    #region Constructor

    /// <summary>
    /// Lists start empty, so a block read without these elements still has non-null collections.
    /// </summary>
    public BlockTemplate()
    {
      CodeTemplates = new List<CodeTemplate>();
      TemplateMappings = new List<TemplateMapping>();
    }

    #endregion

    #region Properties

    [XmlArrayItem(IsNullable = false)]
    public List<TemplateMapping> TemplateMappings { get; set; }

    [XmlArrayItem(IsNullable = false)]
    public List<CodeTemplate> CodeTemplates { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public BlockType Type { get; set; }

    /// <summary>
    /// Follows XmlSerializer's Specified pattern: false means the Type value is absent, so it is
    /// neither read nor written.
    /// </summary>
    [XmlIgnore]
    [UsedImplicitly]
    public bool TypeSpecified { get; set; }

    [XmlAttribute]
    public string Version { get; set; }

    #endregion
  }

  [UsedImplicitly]
  public class TemplateMapping
  {
    #region Properties

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public DirectionType Direction { get; set; }

    [XmlIgnore]
    [UsedImplicitly]
    public bool DirectionSpecified { get; set; }

    [XmlAttribute]
    public string Criteria { get; set; }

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

    #endregion
  }
}
