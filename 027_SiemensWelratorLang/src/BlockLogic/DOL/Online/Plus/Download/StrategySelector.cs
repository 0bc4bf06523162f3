/*
 * Picks the strategy objects that drive a download: how the online model is built, how the offline
 * model is built, which download procedure runs, and which expansion steps are applied. Every
 * selector is static and keeps no state. Each one reads the load connection, the PLC version info
 * of the offline target and the download service attributes, then returns a new strategy. A null
 * result means no strategy applies. Only the two model selectors throw when the context is null,
 * and only the download selector logs an error, which it does when the operating mode cannot be
 * used.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using DomainModel = Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
	internal class StrategySelector
	{
	  /// <summary>
	  /// The private constructor keeps the class from being instantiated, since every member is
	  /// static.
	  /// </summary>
	  private StrategySelector()
	  {
	  }

		/// <summary>
		/// Returns null unless there is a client session with a non-default object state and a
		/// proxy root. A card reader slot is checked before the server version.
		/// </summary>
		public static CreateOnlineModelStrategy SelectCreateOnlineModelStategy(IPlusLoadContext context)
		{
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }

      // If no online connection present, no online model is created
      if (context.LoadConnection == null || context.LoadConnection.ClientSession == null
        || context.LoadConnection.ClientSession.ObjectState == default(Automation.OMSPlus.Managed.ObjectStateType)
        || context.LoadConnection.ClientSession.ProxyObjectRoot == null)
      {
	      return null; 
      }

      if (context.LoadConnection.CardReaderSlot != null)
      {
        return new CreateOnlineModelCardReaderStrategy(context.WorkingContext, context.CoreExtensionFacade);
      }

      uint versionOMS = context.LoadConnection.ClientSession.ServerVersion.ProjectOMS;
	    // Only these two exact project OMS values select the V1 strategy. Every other value,
	    // higher or lower, falls through to V3.
	    if (versionOMS == 64u
	      || versionOMS == 128u)
      {
	      return new CreateOnlineModelV1Strategy(context.WorkingContext);
	    }
	    return new CreateOnlineModelV3Strategy(context.WorkingContext, context.CoreExtensionFacade);
		}

    /// <summary>
    /// Returns null when there is no connection, when the PLC version is unspecific, or when the
    /// scope is none of 1200, 1500 or 1200Sim. The same strategy class serves all three scopes.
    /// </summary>
    public static CreateOfflineModelStrategy SelectCreateOfflineModelStategy(IPlusLoadContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }

      if (context.LoadConnection == null)
      {
        return null;
      }

      VelvoTroVersionInfo plcVersionInfo = OnlineUtilities.GetPlcVersionInfo(context.LoadConnection.OfflineTarget);

      if (plcVersionInfo.IsUnspecific)
      {
        return null;
      }

      switch (plcVersionInfo.PlcScope)
      {
        case PlcScope.Plc1200:
        case PlcScope.Plc1500:
        case PlcScope.Plc1200Sim:
          return new CreateOfflineModelStrategy(context.WorkingContext);
      }

      return null;
    }
    
    public static PlusDownloadStrategy SelectDownloadStrategy(IPlusLoadContext context)
    {
      // The download attributes must implement IMDDPlusServiceDownload, otherwise no strategy is
      // chosen. The decision then runs in this order: card reader, operating mode, PLC scope, and
      // finally the command and service capabilities.
      IMDDPlusServiceDownload mddService = (context.LoadData.BusinessLogicLoadInfo as PlusLoadContextData).MddService.DownloadAttributes as IMDDPlusServiceDownload;
      if (mddService == null )
      {
        return null;
      }

      VelvoTroVersionInfo plcVersionInfo = OnlineUtilities.GetPlcVersionInfo(context.LoadConnection.OfflineTarget);
      if (plcVersionInfo.IsUnspecific)
      {
        return null;
      }

      if (context.LoadConnection.CardReaderSlot != null)
      {
        // A card reader download ignores the operating mode. Only a 1200 whose CheckVersion(4, -1)
        // result is negative gets the V3 card reader strategy; every other case uses the generic
        // one.
        if(plcVersionInfo.PlcScope == PlcScope.Plc1200 && plcVersionInfo.CheckVersion(4, -1) < 0)
        {
          return new CardReader1200V3DownloadStrategy(context);
        }
        return new CardReaderDownloadStrategy(context);
      }

      DomainModel.OnlineOperatingMode opMode = context.LoadConnection.OnlineItemAccess.GetOperatingMode();
        
      // These four modes give no usable PLC state. An error is logged under the parent message
      // cell and no strategy is returned.
      if ((opMode == DomainModel.OnlineOperatingMode.Undefined) || (opMode == DomainModel.OnlineOperatingMode.NotDetermined) ||
          (opMode == DomainModel.OnlineOperatingMode.NotAvailable) || (opMode == DomainModel.OnlineOperatingMode.DownloadInProgress))
      {
        context.MessagePathFactory.FeedbackContext.Log("FeedbackBlocklogic",
                                                       "BL_ERROR_OPSTATE_NOT_DETERMINABLE",
                                                       DisplayStrategy.Error,
                                                       null,
                                                       null,
                                                       context.ParentMessageCell);

        return null;
      }

      // Only the two online run modes count as running. Every other determinable mode leads to the
      // stop or folder variants.
      bool isRun = (opMode == DomainModel.OnlineOperatingMode.Run1Online) || (opMode == DomainModel.OnlineOperatingMode.Run2Online);

      // The cast requires the load info to implement IPlusDownloadDescription. ReplacePlc selects
      // the folder strategies in most branches.
      bool isReplacePLC = (((IPlusDownloadDescription)context.LoadData.BusinessLogicLoadInfo).Command == PlusDownloadCommand.ReplacePlc);

      if (plcVersionInfo.PlcScope == PlcScope.Plc1200)
      {
        // In this branch both ReplacePlc and the other commands ignore the operating mode.
        if (!mddService.CollectiveService) //1200V1
        {
          if (isReplacePLC)
          {
            return new PLC1200V1FolderDLStrategy(context);
          }
          else
          {
            return new PLC1200V1SingleBlockDLStrategy(context);
          }
        }
        else
        {
          // When DownloadInRun is 0 the run mode is ignored as well, and only a folder or a delta
          // strategy is offered.
          if (mddService.DownloadInRun == 0) //1200V2
          {
            if (isReplacePLC)
            {
              return new PLC1200V2FolderDLStrategy(context);
            }
            else
            {
              return new PLC1200V2DeltaDLStrategy(context);
            }
          }
          else //1200v3,1200v4
          {
            // Inside this branch ReplacePlc takes precedence over run mode. In stop, an AomVersion
            // of exactly 4 takes V41, and any other value of 3 or more, such as 3 or 5, takes V42.
            if (context.LoadContextData.OnlineModel.AomVersion >= 3) //1200V4
            {
              if (isReplacePLC)
              {
                return new PLC1200V4FolderDLStrategy(context);
              }
              else if (isRun)
              {
                return new PLC1200V4DeltaDLRunStrategy(context);
              }
              else if (context.LoadContextData.OnlineModel.AomVersion == 4)   //V4
              {
                return new PLC1200V41DeltaDLStopStrategy(context);
              }
              return new PLC1200V42DeltaDLStopStrategy(context);

            }
            else //1200v2.2
            {
              if (isReplacePLC)
              {
                return new PLC1200V22FolderDLStrategy(context);
              }
              else if (isRun)
              {
                return new PLC1200V22DeltaDLRunStrategy(context);
              }
              return new PLC1200V22DeltaDLStopStrategy(context);
            }
          }
        }
      }
      else if (plcVersionInfo.PlcScope == PlcScope.Plc1200Sim)
      {
        // For the 1200Sim scope a replace while running still uses the delta run strategy. Only a
        // replace in stop does a folder download.
        if (isReplacePLC)
        {
          if (!isRun)
          {
            return new PLC1200G2FolderDLStrategy(context);
          }
          else
          {
            return new PLC1200G2DeltaDLRunStrategy(context);
          }
        }
        else
        {
          if (isRun)
          {
            return new PLC1200G2DeltaDLRunStrategy(context);
          }
          else
          {
            return new PLC1200G2DeltaDLStopStrategy(context);
          }
        }
      }
      else if (plcVersionInfo.PlcScope == PlcScope.Plc1500)
      {
        // Same shape as the 1200Sim branch: every running case gets the delta run strategy.
        if (isReplacePLC)
        {
          if (!isRun)
          {
            return new PLC1500FolderDLStrategy(context);
          }
          else
          {
            return new PLC1500DeltaDLRunStrategy(context);
          }
        }
        else
        {
          if (isRun)
          {
            return new PLC1500DeltaDLRunStrategy(context);
          }
          else
          {
            return new PLC1500DeltaDLStopStrategy(context);
          }
        }
      }

      // Reached only for a version info whose scope is not one of the three handled here.
      return null;
    }

    /// <summary>
    /// The list order is significant. The complete delta expansion is added first, and only for a
    /// complete upgrade download. The DB check expansion and the generic expansion are then always
    /// appended in that order, so the result holds two or three entries.
    /// </summary>
    public static System.Collections.Generic.IList<IExpandDownloadStrategy> SelectExpandDownloadStrategy(ILoadContextRevisor loadContextRevisor)
    {
      System.Collections.Generic.List<IExpandDownloadStrategy> expandDownloadStrategies = new System.Collections.Generic.List<IExpandDownloadStrategy>();
      if (loadContextRevisor.UpgradeDownloadType == DownloadType.CompleteUpgradeDownload)
      {
        expandDownloadStrategies.Add(new ExpandCompleteDeltaDownloadStrategy());
      }

      expandDownloadStrategies.Add(new ExpandByCheckDBsAndReSetActionDownloadStrategy());
      expandDownloadStrategies.Add(new ExpandDownloadStrategy());

      return expandDownloadStrategies;
    }
  }
}
