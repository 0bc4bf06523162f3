/*
 * Offers a block interface member as an auto-completion entry. Its shown name and inserted value
 * are both rendered by the member access, using display flags derived from the finishing
 * behaviour. Sorting and prefix matching use the simple rendering, so flags that add dereference
 * marks or brackets do not affect order or filtering.
 */
using System;
using System.Drawing;
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class InterfaceMemberSolution : AutoCompleteSolution<IMemberAccess>
    {
        public string SimpleName => DataObject.GetName(DisplayFormat.DisplaySimple);

        public InterfaceMemberSolution(IMemberAccess access, FinishingBehaviour behaviour) : base(access, behaviour)
        {
            // This check runs after the base constructor has already stored access, so a null
            // argument still fails here before any property is read.
            if (access == null)
                throw new ArgumentNullException("access");
        }

        public override Image Icon => DataObject.Icon;

        public override string Name
        {
            get
            {
                DisplayFormat displayFormat = AdjustForBehaviour(DisplayFormat.DisplayName);
                return DataObject.GetName(displayFormat);
            }
        }

        public override string SortName => SimpleName;

        public override SortPosition SortPosition => SortPosition.Earlier;

        public override string Info => DataObject.DataType;

        public override string Comment => DataObject.Comment;

        public override string Value
        {
            get
            {
                DisplayFormat displayFormat = AdjustForBehaviour(DisplayFormat.DisplayValue);
                string value = DataObject.GetName(displayFormat);

                // Behaviours that go inside the member get a trailing dot appended; for example,
                // "motor" becomes "motor.".
                if (Behaviour.HasFlag(FinishingBehaviour.GoInside) || Behaviour.HasFlag(FinishingBehaviour.DerefAndGoInside))
                    return value + ".";

                return value;
            }
        }

        protected override bool Matches(AutoCompletionInput input)
        {
            if (!input.Symbolic.IsValid)
                return false;

            // Rebuilds the last typed part as its identifier plus an unclosed index list, so input
            // ending in arr[1, 2 gives "arr[1, 2". That text is then tested as a case-insensitive
            // prefix of SimpleName, and only the last part counts.
            var symbolicPart = input.Symbolic.Parts.Last;
            var sb = new StringBuilder();
            sb.Append(symbolicPart.Identifier);

            if (symbolicPart.IsArrayAccess && symbolicPart.ArrayAccess.Count > 0)
            {
                sb.Append("[");
                var first = false;

                foreach (var v in symbolicPart.ArrayAccess)
                {
                    // A null index ends the list, as it does in InterfaceMember.GetName.
                    if (v == null)
                        break;

                    if (first)
                        sb.Append(", ");

                    sb.Append(v);
                    first = true;
                }
            }

            return SimpleName.StartsWith(sb.ToString(), StringComparison.InvariantCultureIgnoreCase);
        }

        private DisplayFormat AdjustForBehaviour(DisplayFormat displayFormat)
        {
            // Any Deref behaviour adds the dereference mark, and DerefAndTakeIndex also forces
            // brackets.
            if (Behaviour.HasFlag(FinishingBehaviour.DerefIntermediate) ||
                Behaviour.HasFlag(FinishingBehaviour.DerefAndAdopt) ||
                Behaviour.HasFlag(FinishingBehaviour.DerefAndGoInside) ||
                Behaviour.HasFlag(FinishingBehaviour.DerefAndTakeIndex))
            {
                displayFormat |= DisplayFormat.ShouldBeDereferenced;
            }

            if (Behaviour.HasFlag(FinishingBehaviour.DerefAndTakeIndex))
            {
                displayFormat |= DisplayFormat.ShouldBeArrayAccess;
            }

            return displayFormat;
        }
    }
}
