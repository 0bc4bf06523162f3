using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
  /// <summary>
  /// Base contract for fingerprint data; data reported as not valid lets consumers tell broken tags
  /// apart from real values.
  /// </summary>
  internal interface IDataValid
  {
    /// <summary>
    ///   Indicates whether the underlying structure is valid
    /// </summary>
    bool IsValid { get; }
  }

  /// <summary>
  ///   This is an interface for providing the required data for calculating the fingerprint of a tag
  /// </summary>
  internal interface ITagFingerprintData : IDataValid
  {
    /// <summary>
    ///   Logical name of the tag
    /// </summary>
    string Name { get; }

    /// <summary>
    ///   an instance of <see cref="DataTypeDescription" /> with a normalized name and version
    /// </summary>
    /// <seealso cref="ITagFingerprintData.DataType"></seealso>
    DataTypeDescription DataType { get; }

    /// <summary>
    ///   Flag indicating if the tag is visible to an HMI system
    /// </summary>
    bool HmiVisible { get; }

    /// <summary>
    ///   Flag indicating if the tag is read-only from an HMI system
    /// </summary>
    bool HmiReadOnly { get; }

    /// <summary>
    ///   Flag indicating if the tag is relevant for the HMI structure type
    /// </summary>
    bool HmiAccessible { get; }

    /// <summary>
    ///   Attached comment for tag
    /// </summary>
    ICoreTextDataAccess Comment { get; }

    /// <summary>
    ///   Address of the tag
    /// </summary>
    /// <remarks>
    ///   Plase ensure these requirements are met:
    ///   <para />
    ///   <list type="bullet">
    ///     <item>
    ///       <term>t1</term>
    ///       <description>The expression "tagA-&gt;address" returns the same as expression "tagB-&gt;address" means that both tags are physically same</description>
    ///     </item>
    ///     <item>
    ///       <term>t2</term>
    ///       <description>any change to return value means physically change.</description>
    ///     </item>
    ///   </list>
    /// </remarks>
    byte[] Address { get; }

    /// <summary>
    ///   This property represents the three part S7-1500 Runtime ID
    /// </summary>
    /// <remarks> This three part identifier contains:
    ///   <list type="number">
    ///     <item>
    ///       <description> First part: the runtime identifier </description>
    ///     </item>
    ///     <item>
    ///       <description> Second part: the LID values for the optimized address </description>
    ///     </item>
    ///     <item>
    ///       <description> Third part: the CRC of the local identifier </description>
    ///     </item>
    ///   </list>
    /// </remarks>
    byte[] RidLidPathIdentifier { get; }
  }

  /// <summary>
  /// Gives the tags and user constants of one container as wrappers for the fingerprint.
  /// </summary>
  internal interface ITagTableTagContainerCache
  {
    /// <summary>
    /// Each enumeration returns the same cached array.
    /// </summary>
    IEnumerable<ITagFingerprintData> EAMTZTags { get; }
    /// <summary>
    /// System-defined constants are never included.
    /// </summary>
    IEnumerable<IUserConstantFingerprintData> UserConstantTags { get; }
  }

  /// <summary>
  ///   This is an interface for providing the required data for calculating the fingerprint of a constant tag
  /// </summary>
  internal interface IUserConstantFingerprintData : IDataValid
  {
    /// <summary>
    ///   name of the tag
    /// </summary>
    string Name { get; }

    /// <summary>
    ///   name of the data-type
    /// </summary>
    /// <seealso cref="ITagFingerprintData.DataType">use this property for determinig the fp/version</seealso>
    string DataType { get; }

    /// <summary>
    ///   attached comment
    /// </summary>
    ICoreTextDataAccess Comment { get; }

    /// <summary>
    ///   value of the constant
    /// </summary>
    string Value { get; }
  }
}
