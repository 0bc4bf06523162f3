/*
 * Given an instance core object, yields the additional system data type objects that belong with
 * it.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public interface IHandleSystemDataTypeAdditionalObjects
    {
        IEnumerable<ICoreObject> GetAdditionalSystemDataTypeObjects(ICoreObject instanceCoreObject);
    }
}
