/*
 * Checks whether an external source name is unique, gives objects unique names, and looks objects
 * up by name.
 */
using System;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal interface IExternalSourceNameService 
    {
        bool IsUniqueName(String sourceName);
        void SetUniqueName(Object sourceObj);
        Object[] Lookup(String sourceName);
    }
}
