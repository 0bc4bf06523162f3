/*
 * Creates block change detectors in two families of overloads. The MonitorAndThrow overloads also
 * take an action string, which defaults to empty in the dictionary form. The Monitor overloads
 * take no action. Within each family the watched attributes range from none named, to an attribute
 * set, to one attribute within a set, to a dictionary from attribute set names to lists of
 * attribute names. The factory itself is disposable.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection
{
    internal interface IBlockChangedDetectorFactory : IDisposable
    {      
        
        IBlockChangedDetector MonitorAndThrow(string action);

        IBlockChangedDetector MonitorAndThrow(string attributeSet, string action);

        IBlockChangedDetector MonitorAndThrow(string attributeSet, string attributeName,
            string action);

        IBlockChangedDetector MonitorAndThrow(
            IDictionary<string, IList<string>> attributesToMonitor, string action = "");

        
        IBlockChangedDetector Monitor();

        IBlockChangedDetector Monitor(string attributeSet);

        IBlockChangedDetector Monitor(string attributeSet, string attributeName);

        IBlockChangedDetector Monitor(IDictionary<string, IList<string>> attributesToMonitor);
    }
}
