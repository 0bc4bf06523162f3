namespace Siemens.Welrator.PlcLanguages.BRIVOBEX {
  using System.Collections.Generic;
  using System.Globalization;

  /// <summary>
  /// Stores the MLC-ID and possible translations which belongs to a <see cref="IDocument"/>.
  /// </summary>
  public class DocumentMlcInfo {
    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentMlcInfo"/> class.
    /// </summary>
    /// <param name="mlcId">The MLC id.</param>
    /// <param name="translations">The translations.</param>
    public DocumentMlcInfo (string mlcId, IDictionary<CultureInfo, string> translations) {
      // Both values are stored as given; the translations dictionary is not copied, so later
      // changes to it show through Translations.
      this.MlcId = mlcId;
      this.Translations = translations;
    }

    /// <summary>
    /// Gets the MLC id.
    /// </summary>
    public string MlcId {
      get;
    }

    /// <summary>
    /// Gets the translations.
    /// </summary>
    public IDictionary<CultureInfo, string> Translations {
      get;
    }
  }
}
