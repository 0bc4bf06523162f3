using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// The type supervision, as its users call it.
    /// </summary>
    public interface ITypeSupervision
    {
        /// <summary>The number of the supervision in its container (from 1).</summary>
        int SupervisionNumber { get; set; }

        SupervisionType Type { get; set; }

        string SupervisionName { get; set; }

        /// <summary>The operand supervised; null until one is set.</summary>
        IOperandContainer SupervisedOperand { get; }

        /// <summary>Sets the supervised operand from its name as the user writes it (with its declaration).</summary>
        void SetSupervisedOperand(string operand);

        /// <summary>The status of the supervised operand that raises the alarm.</summary>
        bool SupervisedStatus { get; set; }

        /// <summary>The operand that delays the alarm; null where there is none.</summary>
        IOperandContainer Delay { get; }

        void SetDelay(string operand);

        /// <summary>The conditions that must hold for the supervision to trigger, by number (from 0).</summary>
        IList<ITriggerCondition> TriggerConditions { get; }

        int CategoryNumber { get; set; }

        /// <summary>The first subcategory; -1 where none is set.</summary>
        int SubCategory1Number { get; set; }

        /// <summary>The second subcategory; -1 where none is set.</summary>
        int SubCategory2Number { get; set; }

        /// <summary>The values shown with the alarm, by number (from 0).</summary>
        IList<IAssociatedValue> AssociatedValues { get; }

        /// <summary>The alarm's own text; null where it has none.</summary>
        ITextContainer SpecificText { get; }

        void SetSpecificText(string text, CultureInfo culture);

        /// <summary>The syntax check of the supervision.</summary>
        ISupervisionSyntaxCheckMediator SupervisionSyntaxCheckMediator { get; }
    }
}
