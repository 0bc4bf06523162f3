using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
  /// <summary>
  /// Classifies a core object by the scope path reported by its IObjectScopeProvider; the explicit
  /// interface method rejects null before any lookup.
  /// </summary>
  public class CoreObjectOriginProvider : ICoreObjectOriginProvider
  {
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

    /// <summary>
    /// Prefix checks run from most to least specific, so the bare "Persistence" check must stay
    /// last or it would shadow every other branch.
    /// </summary>
    private static CoreObjectOrigin GetOrigin(Siemens.Automation.ObjectFrame.ICoreObject coreObject)
    {
      // A missing scope provider makes every check fail, so the result is Unkown.
      var scopeProvider = coreObject.GetCoreService(typeof(IObjectScopeProvider)) as IObjectScopeProvider;      
      var list = new List<string>(0);

      list.Clear();
      list.Add("Persistence");
      list.Add("Project");
      list.Add("Target");
      // Objects under Persistence/Project/Target split into online or offline by IsOnlineObject.
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        if (coreObject.IsOnlineObject())
        {
          return CoreObjectOrigin.OnlineProject;
        }
        else
        {
          return CoreObjectOrigin.OfflineProject;
        }
      }
      
      list.Clear();
      list.Add("Persistence");
      list.Add("LifeList");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        return CoreObjectOrigin.Lifelist;
      }

      list.Clear();
      list.Add("Persistence");
      list.Add("Library");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        return CoreObjectOrigin.Library;
      }

      list.Clear();
      list.Add("Persistence");
      list.Add("CardReader");
      list.Add("MemoryCard");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        return CoreObjectOrigin.MemoryCard;
      }

      // The "File" path under CardReader maps to the same origin as "MemoryCard".
      list.Clear();
      list.Add("Persistence");
      list.Add("CardReader");
      list.Add("File");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        return CoreObjectOrigin.MemoryCard;
      }

      list.Clear();
      list.Add("Persistence");
      list.Add("CardReader");
      list.Add("MicroMemoryCard");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        return CoreObjectOrigin.MicroMemoryCard;
      }

      list.Clear();
      list.Add("Persistence");
      list.Add("CardReader");
      list.Add("WindowsFileSystem");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        return CoreObjectOrigin.SecureDigitalCard;
      }

      // Any other Persistence path that matched none of the earlier prefixes is treated as an
      // online project.
      list.Clear();
      list.Add("Persistence");
      if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(list))
      {
        return CoreObjectOrigin.OnlineProject;
      }

      return CoreObjectOrigin.Unkown;
    }
  }  
}
