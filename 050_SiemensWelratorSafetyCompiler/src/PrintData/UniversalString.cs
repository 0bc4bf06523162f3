/*
 * Three constant display strings, each exactly two characters long.
 */
namespace Siemens.Welrator.Safety.Compiler.PrintData {
  public static class UniversalString {
    public const string NA = "--";
    public const string Unknown = "??";
    public const string Placeholder = "  ";
  }
}
