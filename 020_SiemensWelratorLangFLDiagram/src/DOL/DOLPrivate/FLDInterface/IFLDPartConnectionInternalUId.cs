using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Internal UIds, which are used to identify part-connections inside DOL, are made up by Name and a nullable PinNumber.
    /// This is a quite similar approach as used by ComplexIdentifier, so that both are using IUnique.
    /// Moving away from strings has serveral reasons:
    /// 1. Its much more elegant 
    /// 2. Its much more efficient, if we can avoid to much string-concats and string comparisons.
    /// 3. We´re in denger of runtime-errors, because of nonsensuse inputs
    /// </summary>
    internal interface IFLDPartConnectionInternalUId : IComparable
    {
       /// <summary>
       /// Name is always set, while PinNumber is null for a pin that has a single instance.
       /// </summary>
       PinNames Name
       {
           get;
       }


       /// <summary>
       /// Equality and ordering come from both fields, so ids that differ only in PinNumber address
       /// different connections.
       /// </summary>
       int? PinNumber
       {
           get;
       }
    }
}
