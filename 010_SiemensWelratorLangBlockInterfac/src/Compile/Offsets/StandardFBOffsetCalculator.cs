namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

[System.Diagnostics.DebuggerDisplay("Std FB Calc: {Declaration}")]
internal sealed class StandardFBOffsetCalculator : StructureOffsetCalculator
{
	public StandardFBOffsetCalculator(XmlBlockPart part) : base(part, null)
	{
	}

	public override void HandleLine(ILine section)
	{
		switch (section.Section)
		{
			// InOut lines are calculated on their own, and static lines are skipped here;
			// StoreTComSize later uses the static section's result.
			case Section.IN_OUT:
				OffsetCalculatorFactory.Instance.Calculate(section);
				break;

			case Section.STATIC:
				break;

			default:
				base.HandleLine(section);
				break;
		}
	}

	public override void FinalizeAndStoreOffsets()
	{
		// The TCom size is stored before the base finalizes the offsets.
		StoreTComSize();
		base.FinalizeAndStoreOffsets();
	}

	private void StoreTComSize()
	{
		int tComSize = 0;
		if (!OffsetStorage.Has(OffsetContext.PreserializationTComConcession))
		{
			int staticSectionIndex = CalcUtils.GetStaticSectionIndex(Declaration);

			XmlPartLine staticSection = Part.LineCollection[staticSectionIndex];
			IXmlStructuralPartBase staticSectionChildPart = staticSection.ChildrenPart;
			staticSectionChildPart.Load(false);
			OffsetStorage offsetStorage = staticSectionChildPart.OffsetStorage;
			// the standardOffset of a StandardFB is used to calculate the TComSize at this stage,
			// therefore it is rounded up before adding the TCom size of the static subsection
			// the StandardOffset is not yet halfword-aligned if the static section has non-aligned subsections
			int standardOffsetRoundedUp = TypeDataUtilities.RoundUpWord(staticSection.StandardOffset);
			// note that here we do not consider the size of Retain and Retention memory
			tComSize = standardOffsetRoundedUp + TypeDataUtilities.RoundUpWord(offsetStorage.TComSize);

			// if the static section is empty or consists of subsections of TCom sizes which are multiples of 16,
			// then it is possible that the previous sum = the InOut section size, which is already a part of "this.StandardOffset"
			// then we should not add it twice
			if (tComSize == TypeDataUtilities.RoundUpWord(StandardOffset))
			{
				tComSize = 0;
			}
		}

		OffsetStorage.TComSize = tComSize;
	}
}
