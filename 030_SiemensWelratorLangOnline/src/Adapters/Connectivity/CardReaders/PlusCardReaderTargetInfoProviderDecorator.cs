using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  /// <summary>
  /// This class is a decorator for Connectivity of OMS+ CardReader. It helps resolving the Target Version Info to Connect to the correct card-reader based on project-context and host-PC.
  /// </summary>
  /// <remarks>
  /// This class extends the functionality of an <see cref="IConnectionServiceInternal"/> by first populating the Target-Version Info.
  /// </remarks>
  internal class PlusCardReaderTargetInfoProviderDecorator : IConnectionServiceInternal
  {
    private readonly IConnectionServiceInternal m_ConnectionService;
    private readonly IOnlineTargetInfoDataProviderFactory m_DataProviderFactory;
    private readonly ITargetInfoCache m_TargetInfoCache;

    /// <summary>
    /// Creates a new instance of the <see cref="PlusCardReaderTargetInfoProviderDecorator"/> class.
    /// </summary>
    /// <param name="connectionService">The connection service to be decorated.</param>
    /// <param name="dataProviderFactory">Factory to create an instance of the <see cref="IOnlineTargetInfoDataProvider"/>.</param>
    /// <param name="targetInfoCache">Cache for the <see cref="VELVOTROInfo"/>.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public PlusCardReaderTargetInfoProviderDecorator(IConnectionServiceInternal connectionService, IOnlineTargetInfoDataProviderFactory dataProviderFactory, ITargetInfoCache targetInfoCache)
    {
      if (connectionService == null)
      {
        throw new ArgumentNullException("connectionService");
      }

      if (dataProviderFactory == null)
      {
        throw new ArgumentNullException("dataProviderFactory");
      }

      if (targetInfoCache == null)
      {
        throw new ArgumentNullException("targetInfoCache");
      }

      m_ConnectionService = connectionService;
      m_DataProviderFactory = dataProviderFactory;
      m_TargetInfoCache = targetInfoCache;
    }

    /// <summary>
    /// Connects through the decorated service, then reads the Target-Version Info of the card over the new session into
    /// the cache. Without that info the connection is closed again and the connect fails.
    /// </summary>
    public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connection)
    {
      ConnectResult connectResult = m_ConnectionService.TryConnect(target, useImplicitlyTrustedConnection, out connection);
      if (!connectResult.IsSuccess)
      {
        return connectResult;
      }

      ICoreObject targetCoreObject = ((ICoreObjectConvertible)target).ToCoreObject();
      if (connection is IPlusCardReaderConnectionSurrogate cardReaderConnection && m_TargetInfoCache is ITargetInfoCacheInternal targetInfoCache)
      {
        targetInfoCache.UpdateData(targetCoreObject, m_DataProviderFactory.CreateTargetInfoDataProvider(targetCoreObject, cardReaderConnection.ClientSession));
      }

      if (!ValidateCardContent(targetCoreObject))
      {
        m_ConnectionService.Close(connection);
        connection = null;
        return new ConnectResult(OnlineErrorState.Failure);
      }
      return connectResult;
    }

    /// <inheritdoc cref="IConnectionService.Close"/>
    public void Close(IConnectionSurrogate connectionSurrogate)
    {
      // Close and Dispose pass straight through; the target info cache is not cleared on either.
      m_ConnectionService.Close(connectionSurrogate);
    }

    /// <inheritdoc cref="IDisposable.Dispose()"/>
    public void Dispose()
    {
      // Disposing the decorator also disposes the decorated service, so that service must not be
      // shared with another owner.
      m_ConnectionService.Dispose();
    }

    /// <summary>
    /// Checks if the cachecontent for the Target-Version Info is not null. Otherwise the VELVOTROInfo was not be populated and connection cancels.
    /// </summary>
    /// <param name="targetCoreObject">The target object of the connection request.</param>
    /// <returns></returns>
    internal virtual bool ValidateCardContent(ICoreObject targetCoreObject)
    {
      // A missing cache entry and an entry without VersionInfo both count as invalid card content.
      VELVOTROInfo tagetInfo = m_TargetInfoCache.GetTargetInfoContainer(targetCoreObject);

      // The null-conditional operator makes a null entry yield false instead of throwing.
      return tagetInfo?.VersionInfo != null;
    }
  }
}
