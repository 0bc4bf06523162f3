/*
 * Section calculation for a shared DB that differs from the base only by fixing Section to Static
 * before base.Prepare runs. All other steps are inherited unchanged.
 */
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    [DebuggerDisplay("SimpleDbCalc:  flags={TypeFlags.AsString()}")]
    internal sealed class SharedDbCalculator : SectionOffsetCalculator
    {
        public SharedDbCalculator(XmlDBPart part)
            : base(part)
        {
        }

        public override void Prepare()
        {
            Section = Section.Static;
            base.Prepare();
        }
    }
}
