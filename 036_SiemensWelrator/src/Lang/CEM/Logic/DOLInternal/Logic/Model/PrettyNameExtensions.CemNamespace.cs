/*
 * Builds short readable labels for model elements. One shared visitor is sent through each
 * element's Accept method. The visitor writes the label for that element kind into a single field,
 * and ToPrettyName reads and clears the field right after. Labels nest: functions, pin lists,
 * pins, operands and intersections embed the labels of their parent or related elements, each made
 * by a nested ToPrettyName call. Base pins get their label directly without the visitor, and a
 * null element or base pin yields an empty string.
 */
using System;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model
{
    public static class PrettyNameExtensions
    {
#region visitor
        private class PrettyNameVisitor : IModelVisitor
        {
            private string m_PrettyName = "";

            /// <summary>
            /// The field is cleared after each read. If a later Accept reaches no Visit overload,
            /// that call returns null instead of repeating the previous label.
            /// </summary>
            public string GetAndResetPrettyName()
            {
                var prettyName = m_PrettyName;
                m_PrettyName = null;
                return prettyName;
            }

            public void Visit(IModelRoot modelRoot)
            {
                m_PrettyName = "ModelRoot";
            }

            public void Visit(IGroupList<ICause> groupList)
            {
                m_PrettyName = "CauseGroupList";
            }

            public void Visit(IGroupList<IEffect> groupList)
            {
                m_PrettyName = "EffectGroupList";
            }

            public void Visit(IGroup<ICause> group)
            {
                // The quoted name is always kept. The index prefix is added unless the lower-cased
                // name contains both "cause" and "group". For example, "Cause Group A" stays
                // "'Cause Group A'", while "Pumps" at index 2 becomes "CauseGroup 2 'Pumps'". A
                // null name is tested as empty, so it gets the prefix and shows as "''".
                m_PrettyName = $"'{group.Name}'";

                var name = group.Name?.ToLowerInvariant() ?? "";
                if (!name.Contains("cause") || !name.Contains("group"))
                {
                    var index = group.ParentList.Items.IndexOfExistingItem(group);
                    m_PrettyName = $"CauseGroup {index} " + m_PrettyName;
                }
            }

            public void Visit(IGroup<IEffect> group)
            {
                m_PrettyName = $"'{group.Name}'";

                var name = group.Name?.ToLowerInvariant() ?? "";
                if (!name.Contains("effect") || !name.Contains("group"))
                {
                    var index = group.ParentList.Items.IndexOfExistingItem(group);
                    m_PrettyName = $"EffectGroup {index} " + m_PrettyName;
                }
            }

            public void Visit(ICause element)
            {
                m_PrettyName = $"'{element.Name}'";

                // Index is shifted by one for display, so a cause at Index 0 named "Start" becomes
                // "Cause 1 'Start'"; a name already containing "cause" is shown alone.
                if (!element.Name.ToLowerInvariant().Contains("cause"))
                {
                    m_PrettyName = $"Cause {element.Index + 1} " + m_PrettyName;
                }
            }

            public void Visit(IEffect element)
            {
                m_PrettyName = $"'{element.Name}'";

                if (!element.Name.ToLowerInvariant().Contains("effect"))
                {
                    m_PrettyName = $"Effect {element.Index + 1} " + m_PrettyName;
                }
            }

            public void Visit(ICauseOrEffectFunction function)
            {
                // The nested ToPrettyName runs on this same shared visitor and resets its field.
                // This still works because the whole string is built before it is assigned to
                // m_PrettyName.
                m_PrettyName = $"Function '{function.Name}' of {function.RelatedCauseOrEffect.ToPrettyName()}";
            }

            public void Visit(IAdditionalFunction additionalFunction)
            {
                m_PrettyName = $"TimerFunction '{additionalFunction.Name}' of {additionalFunction.RelatedCauseOrEffect}";
            }

            public void Visit(IPinList pinList)
            {
                m_PrettyName = $"{pinList.Direction} of {pinList.ParentFunction.ToPrettyName()}";
            }

            public void Visit(IPin pin)
            {
                // Any direction other than Inputs is labelled "Output".
                m_PrettyName = (
                    pin.ParentList.Direction == PinListDirection.Inputs ? "Input" : "Output")
                               + $" '{pin.Name}' of "
                               + pin.ParentList.ParentFunction.ToPrettyName();
            }

            public void Visit(IOperandUsage operandUsage)
            {
                m_PrettyName = $"Operand '{operandUsage.Display}' of " + operandUsage.ParentPin.ToPrettyName();
            }

            public void Visit(IIntersection intersection)
            {
                // An XooN of 1 is left out of the label, so only the operation text shows. An XooN
                // of 3 puts "3" directly in front of the operation text.
                var n = intersection.XooN == 1 ? "" : intersection.XooN.ToString();
                m_PrettyName = $"Intersection '{n}{intersection.Operation}'"
                               + " between " + intersection.Cause.ToPrettyName()
                               + " and " + intersection.Effect.ToPrettyName()
                               + $" at column index {intersection.ColumnIndex}";
            }
        }
#endregion

        /// <summary>
        /// One instance serves every call, so its single field is shared by all labels built
        /// through it.
        /// </summary>
        private static readonly PrettyNameVisitor s_PrettyNameVisitor = new PrettyNameVisitor();

        public static string ToPrettyName(this IModelVisitable element)
        {
            if (element == null)
            {
                return "";
            }

            element.Accept(s_PrettyNameVisitor);
            return s_PrettyNameVisitor.GetAndResetPrettyName();
        }

        public static string ToPrettyName(this IBasePin basePin)
        {
            if (basePin == null)
            {
                return "";
            }
            
            return $"BasePin '{basePin.Name}'";
        }
    }
}
