/*
 * Declares two ways of applying ident changes. One updates the var lines of a stored table through
 * an ident access, a format provider and a line loader. The other updates a core table object from
 * operand update infos.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal interface IHandleIdentChanges
    {
        void UpdateVarLines(
            IVarTableStorage table,
            IIdentAccess identAccess,
            IEnumerable<OperandUpdateInfo> operandUpdateInfo,
            IValueFormatProvider formatProvider,
            IVarLineCollectionLoader varLineCollectionLoader);

        /// <summary>
        /// Needs only the core table and the updates, and none of the helpers that UpdateVarLines
        /// takes.
        /// </summary>
        void UpdateVarTableOnIdentChange(
            ICoreObject coreTable,
            IEnumerable<OperandUpdateInfo> operandUpdateInfos);
    }
}
