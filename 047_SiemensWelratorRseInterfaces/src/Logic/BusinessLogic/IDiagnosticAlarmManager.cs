/*
 * Extends the text-list alarm manager of the same name. RegisterAlarm turns an AlarmCategoryTypeId
 * and an error text list ID into an IStlCodeGenAlarm, and WriteAlarms follows.
 */
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using AS.TextLists.Interfaces;
using Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Textlist;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IDiagnosticAlarmManager : Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Textlist.IDiagnosticAlarmManager
    {
        IStlCodeGenAlarm RegisterAlarm(AlarmCategoryTypeId categoryId, int errorTextListID);

        /// <summary>Writes the registered alarms into the controller's alarms.</summary>
        void WriteAlarms();

    }
}
