// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectAutoFillWithFinal:
// a grid object the grid's auto fill fills from a source object, told which filled row is the last one.
using System.Collections.Generic;

namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectAutoFillWithFinal : IDomainGridObjectAutoFill
    {
        void FillAttributes(IDomainGridObject sourceForAttributeValues, int repetitionCount, bool finalRow, IList<string> attributeIds);
    }
}
