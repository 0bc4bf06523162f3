/*
 * Builds readable names for model elements for use in message text. ToPrettyName sends the element
 * to one shared private visitor, whose matching Visit method stores a name in its single field,
 * and then reads and clears that field. A child element's name embeds its parent's name by calling
 * ToPrettyName again from inside Visit. This works because the nested call finishes and clears the
 * field before the outer Visit assigns its own result.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    public static class PrettyNameExtensions
    {
        public static string ToPrettyName(this IModelVisitable element)
        {
            if (element == null)
            {
                return "";
            }

            // If Accept calls no Visit method, the value returned is whatever the field already
            // held: an empty string before the first call, and null once any earlier call has
            // reset it.
            element.Accept(s_PrettyNameVisitor);
            return s_PrettyNameVisitor.GetAndResetPrettyName();
        }

        public static string ToPrettyName(this IBasePin basePin)
        {
            if (basePin == null)
            {
                return "";
            }

            // Base pins bypass the visitor and get a fixed "BasePin" prefix.
            return $"BasePin '{basePin.Name}'";
        }

        #region VisitorImplementation
        private class PrettyNameVisitor : IModelVisitor
        {
            public string GetAndResetPrettyName()
            {
                var name = m_PrettyName;
                m_PrettyName = null;
                return name;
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
                m_PrettyName = "'" + group.Name + "'";
                // The group index is prefixed unless the name contains both "cause" and "group" in
                // any case. So "Cause group A" stays "'Cause group A'", while "Main" becomes
                // "CauseGroup n 'Main'", with n taken from IndexOfExistingItem. A null name yields
                // "''" and always gets the prefix.
                if (!(group.Name?.ToLowerInvariant() ?? "").Contains("cause") || !(group.Name?.ToLowerInvariant() ?? "").Contains("group"))
                {
                    m_PrettyName = $"CauseGroup {group.ParentList.Items.IndexOfExistingItem(group)} " + m_PrettyName;
                }
            }

            public void Visit(IGroup<IEffect> group)
            {
                m_PrettyName = "'" + group.Name + "'";
                if (!(group.Name?.ToLowerInvariant() ?? "").Contains("effect") || !(group.Name?.ToLowerInvariant() ?? "").Contains("group"))
                {
                    m_PrettyName = $"EffectGroup {group.ParentList.Items.IndexOfExistingItem(group)} " + m_PrettyName;
                }
            }

            public void Visit(ICause element)
            {
                m_PrettyName = "'" + element.Name + "'";
                // Unlike the group methods, Name is lowered without a null test, so a cause must
                // have a non-null name here. The number shown is Index + 1, so Index 0 named
                // "Pump" gives "Cause 1 'Pump'".
                if (!element.Name.ToLowerInvariant().Contains("cause"))
                {
                    m_PrettyName = $"Cause {element.Index + 1} " + m_PrettyName;
                }
            }

            public void Visit(IEffect element)
            {
                m_PrettyName = "'" + element.Name + "'";
                if (!element.Name.ToLowerInvariant().Contains("effect"))
                {
                    m_PrettyName = $"Effect {element.Index + 1} " + m_PrettyName;
                }
            }

            public void Visit(ICauseOrEffectFunction function)
            {
                m_PrettyName = "Function '" + function.Name + "' of " + ((IModelVisitable)function.RelatedCauseOrEffect).ToPrettyName();
            }

            public void Visit(IAdditionalFunction additionalFunction)
            {
                m_PrettyName = $"TimerFunction '{additionalFunction.Name}' of {additionalFunction.RelatedCauseOrEffect}";
            }

            public void Visit(IPinList pinList)
            {
                m_PrettyName = $"{pinList.Direction} of {((IModelVisitable)pinList.ParentFunction).ToPrettyName()}";
            }

            public void Visit(IPin pin)
            {
                // Any list direction other than Inputs is labelled "Output".
                m_PrettyName = $"{(pin.ParentList.Direction == PinListDirection.Inputs ? "Input" : "Output")} '{pin.Name}' of {((IModelVisitable)pin.ParentList.ParentFunction).ToPrettyName()}";
            }

            public void Visit(IOperandUsage operandUsage)
            {
                m_PrettyName = $"Operand '{operandUsage.Display}' of {((IModelVisitable)operandUsage.ParentPin).ToPrettyName()}";
            }

            public void Visit(IIntersection intersection)
            {
                // An XooN of 1 adds nothing in front of the operation; any other value, such as 2,
                // is written directly before the operation text.
                var row = intersection.XooN == 1 ? "" : intersection.XooN.ToString();
                m_PrettyName = $"Intersection '{row}{intersection.Operation}' between {((IModelVisitable)intersection.Cause).ToPrettyName()} and {((IModelVisitable)intersection.Effect).ToPrettyName()}" +
                               $" at column index {intersection.ColumnIndex}";
            }

            private string m_PrettyName = "";
        }
        #endregion VisitorImplementation

        private static readonly PrettyNameVisitor s_PrettyNameVisitor = new PrettyNameVisitor();
    }
}
