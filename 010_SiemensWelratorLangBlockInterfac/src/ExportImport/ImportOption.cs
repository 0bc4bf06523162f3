/*
 * default(ImportOption) is 0, which matches neither member, since numbering starts at 1.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
  internal enum ImportOption
  {
    Default = 1, // Name-based
    Offset = 2 // Offset-based
  }
}
