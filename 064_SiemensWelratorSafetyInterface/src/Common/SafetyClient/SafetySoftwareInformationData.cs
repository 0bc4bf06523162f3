namespace Siemens.Welrator.Safety.Interface.Common.SafetyClient {
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Interface.SafetyClient;

  /// <summary>
  /// This class holds the group signature structure and the storage parameters for the FOM.
  /// </summary>
  public class SafetySoftwareInformationData {
    /// <summary>
    /// Gets the group signatures
    /// </summary>
    public Group GroupSignatures { get; }
    /// <summary>
    /// Gets the parameters
    /// </summary>
    public Dictionary<SafetySoftwareInformationDataParameters, string> Parameters { get; }

    /// <summary>
    /// Constructs a new SafetySoftwareInformationData.
    /// </summary>
    /// <param name="groupSignatures">The structure of signatures based of the data of a failsafe program.</param>
    /// <param name="parameterInformation">The storage parameters for the FOM</param>
    /// <exception cref="ArgumentNullException">parameterInformation == null</exception>
    /// <exception cref="ArgumentNullException">groupSignatures == null</exception>
    public SafetySoftwareInformationData(
        Group groupSignatures,
        params Tuple<SafetySoftwareInformationDataParameters, string>[] parameterInformation) {
      if (parameterInformation == null) {
        throw new ArgumentNullException("parameterInformation");
      }

      // Null parameters throw before the group check; an empty params array gives an empty
      // dictionary.
      GroupSignatures = groupSignatures ?? throw new ArgumentNullException("groupSignatures");

      Parameters = new Dictionary<SafetySoftwareInformationDataParameters, string>();
      // A duplicate key keeps the last value given instead of throwing.
      foreach (Tuple<SafetySoftwareInformationDataParameters, string> parameterInfo in parameterInformation) {
        Parameters[parameterInfo.Item1] = parameterInfo.Item2;
      }
    }
  }
}
