/*
 * Builds resource names by concatenating compile-time string constants onto the private
 * DefaultNamespace, so editing that one base changes every derived name. AssemblyName holds the
 * same text as a separate literal and would not follow such an edit.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Definitions
{
  // Do not change this constants without changing the schema!
  /// <summary>
  /// Constants for all resources like schemas, dlls, and resource directories.
  /// </summary>
  internal static class Resources
  {
    public const string AssemblyName = "Siemens.Simatic.Lang.BlockInterface";

    private const string DefaultNamespace = "Siemens.Simatic.Lang.BlockInterface";

    public const string ResourceDir = DefaultNamespace + ".Resources";

    /// <summary>
    /// The trailing dot lets appended parts start without one, so Convert resolves to
    /// DefaultNamespace + "._public.Services.Convert.ConvertMessages".
    /// </summary>
    private const string PublicDir = DefaultNamespace + "._public.";

    private const string ServicesDir = PublicDir + "Services.";

    public const string DataBinding = DefaultNamespace + ".Resources.DataBinding";

    public const string TypeValidationDefs = DefaultNamespace + "._common.TypeData.TypeValidation.TypeByContextValidation.Definitions";

    public const string StorageSchemas = DefaultNamespace + ".Core.Storage.Data.Schemas";

    public const string Feedback = DefaultNamespace + ".Resources.Feedback";
    public const string Convert = PublicDir + "Services.Convert.ConvertMessages";
    public const string Openness = DefaultNamespace + ".Resources.Openness";

    /// <summary>
    /// Unlike the other names, this one ends in the .xml extension.
    /// </summary>
    public const string CfcUdaDescription = DefaultNamespace + ".Resources.CfcUdaDescription.xml";
  }
}
