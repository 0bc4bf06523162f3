using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OnlineAccess.OnlineInterface.Exception;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities;


namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    using Object = global::Siemens.Automation.OMSPlus.Managed.Object;
  /// <summary>
  /// This class has the responsibility to manage all Background collector function to get the 
  /// Information about the Oms protocol from the 
  /// target.
  /// </summary>
  internal class OmspBackgroundDataCollector : OmspBackgroundWorker, IOmspBackgroundDataCollectorImplementation, IDisposable
  {
    readonly OmsConnectionDataHandler m_OmsConnectionDataHandler;

    /// <inheritdoc/>
    public OmspBackgroundDataCollector(ICoreObject target, IConnectionService connectionService,
      Siemens.Welrator.Safety.Interface.Security.IPasswordManager passwordManager, IOnlineConverterFactory onlineEsVersionHandler, System.ComponentModel.ISynchronizeInvoke synchronizer)
      :
      base(target, connectionService, passwordManager, onlineEsVersionHandler, synchronizer)
    {
      m_OmsConnectionDataHandler = new OmsConnectionDataHandler();
    }

    /// <summary>
    /// This Function tries to open a Connection and get the data.
    /// </summary>
    /// <param name="updateCallBack">this is the updateCallBack function which will update the UI.</param>
    /// <param name="legitimationDelegate"></param>
    /// <param name="connection">an already opened connection or NULL. The connection is only valid with the scope of the function</param>
    public void BeginOpenConnectionAndGetData(System.Action<IAsyncDataDto> updateCallBack, LegitimateForSpecificLevelDelegate legitimationDelegate,
    IConnection connection)
    {
      // A new connection attempt is started only when none was passed in; with a supplied
      // connection asyncResult stays null and that connection is used as given.
      IAsyncResult asyncResult = connection == null ? ConnectionService.BeginTryConnectToOnline(Target, "OMS") : null;
      Task.Run(() => BackgroundAction(updateCallBack, connection, asyncResult, legitimationDelegate));
    }

    private void BackgroundAction(System.Action<IAsyncDataDto> updateCallBack, IConnection connection, IAsyncResult asyncResult, LegitimateForSpecificLevelDelegate legitimationDelegate)
    {
      // ManualReset is set when the background work leaves this scope, whether it completes or
      // throws.
      using (IecplUtilitiesWrapper.GetInstance().OnDisposeDo(() => ManualReset.Set()))
      {
        this.UpdateDataFromBackground(updateCallBack, connection, asyncResult, legitimationDelegate);
      }
    }

    private void UpdateDataFromBackground(System.Action<IAsyncDataDto> updateCallBack, IConnection connection, IAsyncResult asyncResult,
      LegitimateForSpecificLevelDelegate legitimationDelegate)
    {
      RawOnlineDataDto rawOnlineDataDto = new RawOnlineDataDto();
      try
      {
        this.FillupRawOnlineDataFromBackground(connection, asyncResult, legitimationDelegate, rawOnlineDataDto);
      }
      finally
      {
        // Posted in finally so the main thread is notified even when reading fails; the DTO then
        // carries whatever was filled before the exception, with CouldCollectAllData still false.
        Synchronizer.BeginInvoke(UpdateFunctionFromMainthreadAction(updateCallBack, rawOnlineDataDto), null);
      }
    }

    private void FillupRawOnlineDataFromBackground(IConnection connection, IAsyncResult asyncResult, LegitimateForSpecificLevelDelegate legitimationDelegate, RawOnlineDataDto rawOnlineDataDto)
    {
      IOMSConnection useOrCreateOmsConnection = null;
      try
      {
        ClientSession useOrCreateLegitimatedOmsConnection = GetOrCreateLegitimatedClientSession(connection, asyncResult, legitimationDelegate, out useOrCreateOmsConnection);
        rawOnlineDataDto.OmsByteArray = GetFailsafeProgrammInfoData(useOrCreateLegitimatedOmsConnection);
        rawOnlineDataDto.OverallSignature = GetOverallSignature(useOrCreateLegitimatedOmsConnection, m_OmsConnectionDataHandler);
        rawOnlineDataDto.Version = GetVersion(useOrCreateLegitimatedOmsConnection);
        // Set last, so it is true only when all three reads completed without throwing.
        rawOnlineDataDto.CouldCollectAllData = true;
      }
      finally
      {
        (useOrCreateOmsConnection as IConnection)?.Dispose();
      }
    }

    /// <summary>
    ///  update function that runs inside the Mainthread with the given data from background. Updates the subcomposition.
    /// </summary>
    /// <param name="updateCallBack">this is the updateCallBack function which will update the UI.</param>
    /// <param name="rawOnlineDataDto"></param>
    /// <returns>The action</returns>
    private Action UpdateFunctionFromMainthreadAction(System.Action<IAsyncDataDto> updateCallBack, RawOnlineDataDto rawOnlineDataDto)
    {
      return () =>
      {
        IFailsafeProgramInfo failsafeProgramInfo = null;
        IPassword sigFid = null;
        bool success = false;

        try
        {
          // Conversion is attempted only when the info bytes were read and the reported major
          // version is above 13; otherwise failsafeProgramInfo stays null and the result is
          // reported as unsuccessful. Convert.ToByte throws OverflowException for a major above
          // 255, which the finally still turns into a callback.
          if (rawOnlineDataDto.OmsByteArray != null && (rawOnlineDataDto.Version != null && Convert.ToByte(rawOnlineDataDto.Version.Major) > 13))
          {
            // The converter is chosen by the version read from the device, so the byte layout must
            // match that version.
            failsafeProgramInfo = OnlineEsVersionHandler.GetConverter(rawOnlineDataDto.Version).ConvertStreamToBlObject(rawOnlineDataDto.OmsByteArray);
          }

          if(failsafeProgramInfo != null)
          {
            // The password is looked up by the converted program password; a successful lookup
            // marks the whole result as successful.
            sigFid = PasswordManager.GetPassword(FOnlinePlusPasswordUtilities.ToString(failsafeProgramInfo.FailsafeProgramPassword));
            success = true;
          }
        }
        finally
        {
          // Runs even when conversion or the password lookup throws, so the UI always receives a
          // result; success needs both a complete background read and a converted program info.
          updateCallBack(new AsyncDataDto(rawOnlineDataDto.CouldCollectAllData && success, failsafeProgramInfo, rawOnlineDataDto.OverallSignature, sigFid));
        }

      };
    }

    /// <summary>
    /// Function to get the version of the failsafe program.
    /// </summary>
    /// <param name="clientSession">The client session to the online device to get the Version from the device.</param>
    /// <returns>
    /// The version of the failsafe program.
    /// </returns>
    private Version GetVersion(ClientSession clientSession)
    {
      Version version;

      // first define all needed oms constants and values
      Aid aidVersionInOnline = new Aid(8022u);
      Rid rid = new Rid(1u);

      Value value = null;
      var varLength = -1;
      try
      {
        value = new Value();
        Error error = clientSession.GetVariableRemote(rid, aidVersionInOnline, ref value,
            ref varLength);

        // Error code -32 or a major version of 0 from the first attribute makes the read fall back
        // to the second attribute id; the same Value and length are reused for the retry.
        if ((int)error.Code == -32 || m_OmsConnectionDataHandler.GetVersion(value).Major == 0)
        {
          aidVersionInOnline = new Aid(2459u);

          error = clientSession.GetVariableRemote(rid, aidVersionInOnline, ref value,
            ref varLength);
        }

        // check if oms errors are present.
        m_OmsConnectionDataHandler.HandleOmsResult(error);

        // Read after HandleOmsResult so a failed second request is reported instead of being
        // parsed.
        version = m_OmsConnectionDataHandler.GetVersion(value);
      }
      finally
      {
        value?.Dispose();
      }
      

      return version;
    }

    /// <summary>
    /// Function to get the failssafe signature from the given ClientSession.
    /// </summary>
    /// <param name="clientSession">The client session to the online device to get the signature from the device.</param>
    /// <param name="omsConnectionDataHandlerAsync">COnnection Data Handler to check OMS calls.</param>
    /// <returns>
    /// The failsafe signature from the device.
    /// </returns>
    private uint GetOverallSignature(ClientSession clientSession, OmsConnectionDataHandler omsConnectionDataHandlerAsync)
    {
      // define all Object. Value's ...
      Value signatureAttribute = new Value();
      Bitset32 signature = new Bitset32(0u);
      Rid rPath = new Rid(3u);
      Object[] resultObjects = null;

      OmsFilterGenerator omsFilterGenerator = new OmsFilterGenerator();
      var filters = new List<Filter>
      {
        omsFilterGenerator.GenerateFailsafeControlFilter()
      };
      uint attrSignature = 7735u;

      try
      {
        int varListlen = -1;
        uint[] attributeList = { attrSignature };
        Error error = clientSession.Explore(rPath, new Aid(0u), false, filters.ToArray(),
        attributeList, ref resultObjects, ref varListlen);

        // On a failed Explore any returned objects are disposed here before HandleOmsResult
        // reports the error.
        if (error.Failed && resultObjects != null)
        {
          foreach (var o in resultObjects)
          {
            o.Dispose();
          }
        }

        omsConnectionDataHandlerAsync.HandleOmsResult(error);

        // No object or more than one matching object yields a signature of 0 instead of an error.
        if (resultObjects == null || resultObjects.Count() != 1)
        {
          return 0;
        }

        omsConnectionDataHandlerAsync.HandleOmsResult(resultObjects[0].GetVariable(new Aid(attrSignature),
          signatureAttribute));
        omsConnectionDataHandlerAsync.HandleOmsResult(signatureAttribute.GetValue(ref signature));
      }
      finally
      {
        // Both the filter and the returned objects are released on every path, including the early
        // return.
        filters[0].Dispose();
        signatureAttribute.Dispose();
        m_OmsConnectionDataHandler.DisposeOmsObjectsList(resultObjects);
      }

      return signature.UInt32Value;
    }

    /// <summary>
    /// Function to get the Failsafe Programm Info Data from the target device.
    /// </summary>
    /// <param name="clientSession">The client session to the online device to get the Failsafe Programm Info Data from the device.</param>
    /// <returns>
    /// The byte stream of the FailsafeProgrammInfoDataClass
    /// </returns>
    
    private byte[] GetFailsafeProgrammInfoData(ClientSession clientSession)
    {
      byte[] bytes = null;

      Value infoAttribute = new Value(0); // attribute failsafe programm info
      Value programm = new Value(0); // value in the attribute failsafe programm info
      Rid rPath = new Rid(3u);
      Object[] resultObjects = null;
      OmsFilterGenerator omsFilterGenerator = new OmsFilterGenerator();
      var filters = new List<Filter>
      {
        omsFilterGenerator.GenerateFailsafeControlFilter()
      };
      try
      {
        int varListlen = -1;
        uint[] attributeList = { 7844u };

        Error error = clientSession.Explore(rPath, new Aid(0u), false, filters.ToArray(), attributeList,
        ref resultObjects, ref varListlen);

        // Unlike the signature read, a failed Explore here throws directly with the OMS error code
        // after releasing any returned objects.
        if (error.Failed)
        {
          if (resultObjects != null)
          {
            foreach (var o in resultObjects)
            {
              o.Dispose();
            }
          }

          throw new FOnlineOmsAccessException(error.CodeNumber, error.CompleteCode);
        }

        // Anything other than exactly one matching object yields null, which later leaves the
        // program info unconverted.
        if (resultObjects == null || resultObjects.Length != 1)
        {
          return null;
        }

        // object in the database
        m_OmsConnectionDataHandler.HandleOmsResult(resultObjects[0].GetVariable(new Aid(7844u),
          infoAttribute), infoAttribute.Dispose);

        // value in the attr (use a byte array as output directly to make use of cast in oms managed
        // directly here)
        // we only expect one value to be returned here
        m_OmsConnectionDataHandler.HandleOmsResult(infoAttribute.GetValue(0x100, ref programm));
        // bytes stays null unless every step above succeeded, so callers treat null as no data.
        m_OmsConnectionDataHandler.HandleOmsResult(programm.GetValue(ref bytes));
      }
      finally
      {
        // Filter, objects and both values are disposed on every exit path, including the early
        // null return.
        filters[0].Dispose();
        m_OmsConnectionDataHandler.DisposeOmsObjectsList(resultObjects);
        infoAttribute.Dispose();
        programm.Dispose();
      }
      return bytes;
    }
  }
}
