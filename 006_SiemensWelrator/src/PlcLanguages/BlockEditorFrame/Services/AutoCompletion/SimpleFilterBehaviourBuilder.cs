/*
 * Adapts one AutoCompletionFilter to IFilterBehaviourBuilder: each Build wraps that same filter in
 * a new FilterBehaviour with the requested finishing behaviour, Adopt by default.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  internal class SimpleFilterBehaviourBuilder : IFilterBehaviourBuilder
  {
    private readonly AutoCompletionFilter m_Filter;

    public SimpleFilterBehaviourBuilder(AutoCompletionFilter filter)
    {
      m_Filter = filter;
    }

    public IFilterBehaviour Build(FinishingBehaviour behaviour = FinishingBehaviour.Adopt)
    {
      return new FilterBehaviour(m_Filter, behaviour);
    }
  }
}
