/*
 * Immutable pairing of a model element with the kind of change applied to it. CemLogicChange fixes
 * the element type to IModelElement and marks the pair as an ICemModelChange.
 */
using System.Diagnostics;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
	[DebuggerDisplay("{ChangeType}: {Element}")]
	public class Change<TItem>
	{
		public TItem Element { get; }
		public CemModelChangeType ChangeType { get; }

		public Change(TItem element, CemModelChangeType changeType)
		{
			Element = element;
			ChangeType = changeType;
		}

		public override string ToString()
		{
			// Renders, for example, "(ChangeType Element)" with both values' own ToString text.
			return $"({ChangeType} {Element})";
		}
	}

    public sealed class CemLogicChange : Change<ModelElements.IModelElement>, ICemModelChange
    {
        public CemLogicChange(ModelElements.IModelElement element, CemModelChangeType changeType)
            : base(element, changeType)
        { }
    }
}
