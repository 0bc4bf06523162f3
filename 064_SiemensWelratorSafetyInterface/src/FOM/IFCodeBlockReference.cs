/*
 * Declares a block reference that can expose the referenced failsafe code block.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
  public interface IFCodeBlockReference : IFBlockReference
  {
    bool HasCodeBlock { get; }

    IFCodeBlock CodeBlock { get; }
  }
}
