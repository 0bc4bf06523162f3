/*
 * Holds structure items: lists them by OpcStructureItemTypes kind, finds one by name and adds new
 * ones.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    internal interface IOpcStructureItemHandler
    {
        List<IStructureItem> GetListOf(OpcStructureItemTypes type);

        IStructureItem GetItemByName(string name);

        void AddStructureItem(IStructureItem item);
    }
}
