namespace Siemens.Welrator.Safety.Interface.Common.SafetyClient {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Newtonsoft.Json;

  /// <summary>
  /// Current model of the signature hierarcy.
  /// </summary>
  public class Group : ICloneable {
    /// <summary>
    /// Gets or sets the HashName
    /// </summary>
    public string HashName { get; set; }
    /// <summary>
    /// Gets or sets the Name
    /// </summary>
    [JsonIgnore]
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the transformed Signature
    /// </summary>
    public string Signature { get; set; }
    /// <summary>
    /// Gets or sets the collection of child Groups
    /// </summary>
    public ICollection<Group> Children { get; private set; } = new List<Group>();

    /// <summary>
    /// ToString method
    /// </summary>
    public override string ToString() {
      // Name is JSON-ignored, so after deserialization it is null and this shows only the
      // signature.
      return Name + " with signature '" + Signature + "'";
    }
    /// <summary>
    /// Deepcopy of this
    /// </summary>
    public object Clone() {
      // Children are cloned recursively, so the copy shares no Group instances with the source
      // tree.
      return new Group() {
        HashName = HashName,
        Name = Name,
        Signature = Signature,
        Children = Children.Select(t => (Group)t.Clone()).ToList()
      };
    }
  }
}
