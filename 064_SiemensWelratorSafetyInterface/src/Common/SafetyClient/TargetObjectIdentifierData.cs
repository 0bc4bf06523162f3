namespace Siemens.Welrator.Safety.Interface.Common.SafetyClient {
  using System;
  using Siemens.Automation.ObjectFrame;

  /// <summary>
  /// This class holds the properties which identifiy a project object uniquely.
  /// </summary>
  public class TargetObjectIdentifierData {
    /// <summary>
    /// Gets the ObjectID
    /// </summary>
    public ObjectId ObjectId { get; }
    /// <summary>
    /// Gets the PersistanceID
    /// </summary>
    public Guid PersistanceId { get; }

    /// <summary>
    /// Constructs a new TargetObjectIdentifierData.
    /// </summary>
    /// <param name="objectId">target object's unique ObjectID</param>
    /// <param name="persistanceId">target object's persistence id (used for block groups)</param>
    public TargetObjectIdentifierData(ObjectId objectId, Guid persistanceId) {
      // Neither value is validated; both are stored as given.
      ObjectId = objectId;
      PersistanceId = persistanceId;
    }
  }
}
