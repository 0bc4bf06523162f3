using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
  /// <summary>
  /// User language representation in Json format.
  /// </summary>
  internal enum Language
  {
    /// <summary>
    /// US English language.
    /// </summary>
    [EnumMember(Value = @"en-US")]
    UsEnglish,

    /// <summary>
    /// German language.
    /// </summary>
    [EnumMember(Value = @"de-DE")]
    German,

    /// <summary>
    /// French language.
    /// </summary>
    [EnumMember(Value = @"fr-FR")]
    French,

    /// <summary>
    /// Spanish language.
    /// </summary>
    [EnumMember(Value = @"es-ES")]
    Spanish,

    /// <summary>
    /// Italian language.
    /// </summary>
    [EnumMember(Value = @"it-IT")]
    Italian,

    /// <summary>
    /// Undefined language.
    /// </summary>
    [EnumMember(Value = @"und")]
    UnDefined,
  }
}
