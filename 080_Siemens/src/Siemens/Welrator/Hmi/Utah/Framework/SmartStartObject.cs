/*
 * Holds the data one application instance hands over at start-up: a process id, a window handle,
 * an abort flag and a Hashtable that is filled and read through an IExchangeDataSelector. The
 * object serializes itself through an ISerializationHelper, by default a new SerializationHelper,
 * writing each field under a fixed key that the private constructor reads back. Storing clears and
 * refills the table. Loading writes the table back onto a configuration setter and leaves the
 * follow-up commands on the selector.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework;

/// <summary>
/// Not-THREADSAVE (In this case flag resync which refreshes cached data is being ignored.)
/// </summary>
public class SmartStartObject : IUtahSerializable
{
    protected IExchangeDataSelector exDataSelector;

    protected bool abortSmartStart;

    protected int procId = -1;

    protected IntPtr handle = IntPtr.Zero;

    protected Hashtable exchangeableData = [];

    public SmartStartObject()
    {
        this.exDataSelector = new ExchangeDataSelector();
    }

    public SmartStartObject(IExchangeDataSelector dataSelector)
    {
        this.exDataSelector = dataSelector;
    }

    public int ProcessId { get => procId; set => procId = value; }

    public IntPtr Hwnd { get => handle; set => handle = value; }

    public IDictionary DataStore => exchangeableData;

    public IExchangeDataSelector DataSelector { get => exDataSelector; set => exDataSelector = value; }

    public bool CancelSmartStart { get => abortSmartStart; set => abortSmartStart = value; }

    /// <summary>
    /// Reads the same keys GetObjectData writes, so renaming a key in one place but not the other
    /// breaks restoring. The handle travels as a 64-bit integer.
    /// </summary>
    private SmartStartObject(UtahSerializationInfo info)
    {
        this.procId = info.GetInt32("procId");
        this.handle = new IntPtr(info.GetInt64("handle"));
        this.exchangeableData = info.GetValue<Hashtable>("exchangeableData");
        this.exDataSelector = info.GetValue<IExchangeDataSelector>("exDataSelector");
        this.abortSmartStart = info.GetBoolean("abortSmartStart");
    }

    void IUtahSerializable.GetObjectData(UtahSerializationInfo info)
    {
        info.AddValue("procId", procId);
        info.AddValue("handle", handle.ToInt64());
        info.AddValue("exchangeableData", exchangeableData);
        info.AddValue("exDataSelector", exDataSelector);
        info.AddValue("abortSmartStart", abortSmartStart);
    }

    public bool Serialize()
    {
        return Serialize(new SerializationHelper());
    }

    public bool Serialize(ISerializationHelper serializer)
    {
        return serializer.Serialize(this);
    }

    public static SmartStartObject Deserialize()
    {
        return Deserialize(new SerializationHelper());
    }

    public static SmartStartObject Deserialize(ISerializationHelper serializer)
    {
        return serializer.Deserialize();
    }

    public bool CleanUp()
    {
        return CleanUp(new SerializationHelper());
    }

    public bool CleanUp(ISerializationHelper serializer)
    {
        return serializer.CleanUp();
    }

    public bool StoreExchangeableData(IConfigurationSetter configService, ICommandLineArgs args)
    {
        var success = false;

        try
        {
            // Cleared first so no entry from an earlier store survives; StoreValue would otherwise
            // refuse every key that is already present.
            exchangeableData.Clear();
            success = exDataSelector.StoreDataInDataStore(configService, args, exchangeableData);
        }
        catch (Exception ex)
        {
            ErrorService.AddMessageToLogFile(this, ex);
            SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
        }

        return success;
    }

    public bool LoadExchangeableData(IConfigurationSetter configService)
    {
        var success = false;

        try
        {
            // With the default ExchangeDataSelector, this load is what fills the commands that
            // GetFollowingCommands returns later.
            success = exDataSelector.LoadDataFromDataStore(configService, exchangeableData);
        }
        catch (Exception ex)
        {
            ErrorService.AddMessageToLogFile(this, ex);
            SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
        }

        return success;
    }

    [SuppressMessage("Design", "CA1024:Eigenschaften anstelle von Methoden verwenden, soweit zutreffend", Justification = "Offener Designpunkt")]
    public CommandArgsForSmartStart[] GetFollowingCommands()
    {
        return exDataSelector.FollowingCommands;
    }

    /// <summary>
    /// Sets the flag before serializing so the persisted copy carries it. The return value is the
    /// serializer's result.
    /// </summary>
    public bool AbortSmartStart()
    {
        this.abortSmartStart = true;
        return Serialize();
    }

    public bool IsFree()
    {
        // Uses a new default SerializationHelper, regardless of any helper passed to the other
        // calls.
        return new SerializationHelper().IsFree();
    }
}
