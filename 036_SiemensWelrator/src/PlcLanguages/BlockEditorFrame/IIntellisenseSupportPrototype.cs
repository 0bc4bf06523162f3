/*
 * Produces a new IIntellisenseSupport through Clone.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IIntellisenseSupportPrototype
    {
        IIntellisenseSupport Clone();
    }
}
