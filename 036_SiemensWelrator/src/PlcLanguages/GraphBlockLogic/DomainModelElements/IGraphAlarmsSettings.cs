/*
 * Groups block-wide alarm configuration: a switch that enables alarms, a list of supervision
 * categories, and, for each of interlock, supervision and warning, one category with two
 * subcategories. All members here are getters, so ids change only through the category and
 * subcategory setters.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IGraphAlarmsSettings
    {
        bool EnableAlarms { get; }

        IList<IGraphAlarmSupervisionCategory> GraphAlarmSupervisionCategories { get; }

        IGraphAlarmCategory GraphAlarmCategoryInterlock { get; }

        IGraphAlarmSubcategory GraphAlarmSubcategory1Interlock { get; }

        IGraphAlarmSubcategory GraphAlarmSubcategory2Interlock { get; }

        IGraphAlarmCategory GraphAlarmCategorySupervision { get; }

        IGraphAlarmSubcategory GraphAlarmSubcategory1Supervision { get; }

        IGraphAlarmSubcategory GraphAlarmSubcategory2Supervision { get; }

        IGraphAlarmCategory GraphAlarmCategoryWarning { get; }

        IGraphAlarmSubcategory GraphAlarmSubcategory1Warning { get; }

        IGraphAlarmSubcategory GraphAlarmSubcategory2Warning { get; }
    }
}
