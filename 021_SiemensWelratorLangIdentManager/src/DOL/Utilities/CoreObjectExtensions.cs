using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
  internal static class CoreObjectExtensions
  {
    /// <summary>  
    /// Enumerate the linked objects for a specified relation id and dispose all linked objects afterwards.  
    /// </summary>  
    /// <param name="startingObject">The source object.</param>  
    /// <param name="id">the specified relation id</param>  
    public static IEnumerable<ICoreObject> EnumerateLinkedObjects_ThenDispose(this ICoreObject startingObject,
      RelationId id)
    {
      // The false argument is passed on to EnumerateLinkedObjects unchanged.
      return startingObject.EnumerateLinkedObjects(id, false);
    }
  }
}
