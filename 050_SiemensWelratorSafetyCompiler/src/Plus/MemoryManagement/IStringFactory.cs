/*
 * Returns a string for each input string; Clear takes no arguments.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement {
  internal interface IStringFactory {
    void Clear();
    string GetString(string input);
  }
}
