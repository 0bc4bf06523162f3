/*
 * Provides two enum type names as compile-time string constants for reuse.
 */
namespace Siemens.Welrator.Safety.FPlugin.XmlGenerator.Types
{
  public class EnumNames
  {
    public const string DevelopmentSettings = "DevelopmentSettings";
    public const string CustomerSpecificSettings = "CustomerSpecificSettings";
  }
}
