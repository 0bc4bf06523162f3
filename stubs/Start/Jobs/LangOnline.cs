// Jobs of the online side of the PLC languages (part 030, with 027): going online to the stand-in controller
// (stubs/Devices/Controller.cs, at the address the setting START_CONTROLLER_ADDRESS gives, else this machine's name).
// The job opens an online working context below the project's, as the framework does when going online, makes the
// online controller target in that context's object frame, gives it the address the user enters, and connects through
// the connection service DLC 030 registers (its legitimation, reference count and connection layers), over the
// framework's connection and legitimation services. The online context is closed and the target deleted afterwards.
// With --project the target is made in the project's context, which the online connection service refuses. An open
// connection's fingerprint data for the quick compare is read by 030's FingerprintDataProviderDlc.
extern alias LangGroup;

using System;
using System.Collections.Generic;
using System.Linq;
using LangGroup::Siemens.Welrator.Lang.Online.Adapters.Connectivity;
using LangGroup::Siemens.Welrator.Lang.Online.DomainModel;
using LangGroup::Siemens.Welrator.Lang.Online.QuickCompare.DOLInternal;
using LangGroup::Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Online.FingerprintData;
using Siemens.Automation.ObjectFrame;
using Start.Entries;
using IConnectionService = LangGroup::Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

namespace Start.Jobs
{
    static class LangOnline
    {
        [Job("online-connect", "[--project] ADDRESS [LEVEL] - goes online to the controller at ADDRESS (the stand-in controller stands at the setting START_CONTROLLER_ADDRESS, else at this machine's name) through 030's connection service with the access LEVEL (a NeededProtectionLevel, default Read), prints the result, the connection and the quick compare's fingerprint data read through it, and closes it; --project makes the target in the project's context instead of the online one (a mistake the connection service refuses)")]
        static string OnlineConnect(string[] args)
        {
            bool inProject = args.Length > 0 && args[0] == "--project";
            args = inProject ? args.Skip(1).ToArray() : args;
            if (args.Length < 1 || args.Length > 2)
            {
                throw new ArgumentException("usage: online-connect [--project] ADDRESS [LEVEL]");
            }
            var level = args.Length > 1 ? (NeededProtectionLevel)Enum.Parse(typeof(NeededProtectionLevel), args[1]) : NeededProtectionLevel.Read;
            var lines = new List<string>();
            using (var online = new OnlineWorkingContext())
            {
                var objects = (ICoreContext)(inProject ? Dlc.Load("Siemens.Automation.ObjectFrame.CoreContext") : online.Load("Siemens.Automation.ObjectFrame.CoreContext"));
                ICoreObject targetObject = objects.CreateObject(OnlineControllerTargetData.TypeId, null, null);
                try
                {
                    Siemens.Automation.DomainServices.ConnectionServiceDlc.SetAddress(targetObject, args[0]);
                    var provider = (IRequiredServiceProvider)online.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider");
                    if (!provider.GetBrowsableConverter().TryConvertToOnlineTarget(targetObject, out ISwControllerTarget target))
                    {
                        return "no online controller target";
                    }
                    var connections = online.Load("Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService") as IConnectionService;
                    if (connections == null)
                    {
                        return "no connection service: " + string.Join("; ", online.Failed.Values);
                    }
                    ConnectResult result;
                    IConnectionSurrogate connection;
                    try
                    {
                        result = connections.TryConnect(target, level, out connection);
                    }
                    catch (WorkingContextException e)
                    {
                        return $"{target.GetType().Name} at {args[0]}, {level}: refused: {e.Message}";
                    }
                    lines.Add($"{target.GetType().Name} at {args[0]}, {level}: {result.ErrorState}");
                    if (result.MessageCell != null)
                    {
                        lines.Add($"  message {result.MessageCell.Id.ServiceId}/{result.MessageCell.Id.MessageId}");
                    }
                    if (connection is IPeConnectionSurrogate surrogate && surrogate.Connection is OnlineConnection open)
                    {
                        lines.Add($"  connection {open.ConnectionType} to {open.Address}: {open.State}");
                        // The quick compare's online fingerprint data, as 030's provider reads it through the connection.
                        var fingerprints = (IFingerprintDataProvider)online.Load(typeof(FingerprintDataProviderDlc).FullName);
                        IList<IFingerprintDataItem> items = fingerprints.GetFingerprintData(open);
                        lines.Add("  fingerprint data: " + (items.Count == 0 ? "none" : string.Join(", ", items)));
                        connection.Dispose();
                        lines.Add(open.State == Siemens.Automation.OnlineAccess.OnlineInterface.OamConnectionState.Closed ? "  closed" : "  left open");
                    }
                }
                finally
                {
                    targetObject.Delete();
                }
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
