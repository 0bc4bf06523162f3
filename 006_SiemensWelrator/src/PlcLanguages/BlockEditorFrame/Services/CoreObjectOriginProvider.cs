/*
 * Works out where a core object comes from by reading the scope path of its IObjectScopeProvider
 * service and checking it against a fixed series of scope-type lists. The lists are tried in a set
 * order and the first one StartsWithScopeTypes accepts picks the CoreObjectOrigin. The order
 * matters, because the last list is the first element of every earlier list and would match all of
 * them.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
  public class CoreObjectOriginProvider : ICoreObjectOriginProvider
  {
    /// <summary>
    /// Rejects a null object here, so the static lookup can call GetCoreService without its own
    /// check.
    /// </summary>
    CoreObjectOrigin ICoreObjectOriginProvider.GetOrigin(ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }
      else
      {
        return CoreObjectOriginProvider.GetOrigin(coreObject);
      }
    }

    private static CoreObjectOrigin GetOrigin(Siemens.Automation.ObjectFrame.ICoreObject coreObject)
    {
      // The "as" cast gives null when the service is missing. Then every check below is skipped
      // and the result is Unkown.
      var scopeProvider = coreObject.GetCoreService(typeof(IObjectScopeProvider)) as IObjectScopeProvider;      
      var scopeTypes = new List<string>(0);

      // One list is reused for every check, so each check clears it before adding its own scope
      // types.
      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      scopeTypes.Add("Project");
      scopeTypes.Add("Target");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        // Persistence/Project/Target is the only prefix split by the online flag: online objects
        // give OnlineProject and all others give OfflineProject.
        if (coreObject.IsOnlineObject())
        {
          return CoreObjectOrigin.OnlineProject;
        }
        else
        {
          return CoreObjectOrigin.OfflineProject;
        }
      }
      
      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      scopeTypes.Add("LifeList");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        return CoreObjectOrigin.Lifelist;
      }

      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      scopeTypes.Add("Library");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        return CoreObjectOrigin.Library;
      }

      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      scopeTypes.Add("CardReader");
      scopeTypes.Add("MemoryCard");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        return CoreObjectOrigin.MemoryCard;
      }

      // A File entry under CardReader gives MemoryCard, the same as the MemoryCard entry above.
      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      scopeTypes.Add("CardReader");
      scopeTypes.Add("File");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        return CoreObjectOrigin.MemoryCard;
      }

      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      scopeTypes.Add("CardReader");
      scopeTypes.Add("MicroMemoryCard");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        return CoreObjectOrigin.MicroMemoryCard;
      }

      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      scopeTypes.Add("CardReader");
      scopeTypes.Add("WindowsFileSystem");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        return CoreObjectOrigin.SecureDigitalCard;
      }

      // This check must stay last. Any other path under Persistence is reported as OnlineProject.
      scopeTypes.Clear();
      scopeTypes.Add("Persistence");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(scopeTypes))
      {
        return CoreObjectOrigin.OnlineProject;
      }

      // Reached when there is no scope provider or no list matched.
      return CoreObjectOrigin.Unkown;
    }
  }  
}
