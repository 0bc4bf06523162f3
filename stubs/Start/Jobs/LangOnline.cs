// Jobs of the online side of the PLC languages (part 030, with 027): going online to the stand-in controller
// (stubs/Devices/Controller.cs, at the address the setting START_CONTROLLER_ADDRESS gives, else this machine's name).
// The job opens an online working context below the project's, as the framework does when going online, makes the
// online controller target in that context's object frame, gives it the address the user enters, and connects through
// the connection service DLC 030 registers (its legitimation, reference count and connection layers), over the
// framework's connection and legitimation services. The online context is closed and the target deleted afterwards.
// With --project the target is made in the project's context, which the online connection service refuses. An open
// connection's fingerprint data for the quick compare is read by 030's FingerprintDataProviderDlc.
// online-browse loads the blocks it is given to the stand-in controller and browses them as an accessible device (an
// online context of the scope LifeList): 030's object browser asks its object provider to update the target's online
// objects, which 027's target cache (made by TargetCacheFactory) reads from the controller's block list through the
// connection, and the blocks of the target's program block folder are listed; where the path stops, the stop is printed.
extern alias LangGroup;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LangGroup::Siemens.Welrator.Lang.Online.Adapters.Connectivity;
using LangGroup::Siemens.Welrator.Lang.Online.OfferedServices;
using LangGroup::Siemens.Welrator.Lang.Online.DomainModel;
using LangGroup::Siemens.Welrator.Lang.Online.QuickCompare.DOLInternal;
using LangGroup::Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Online.FingerprintData;
using Siemens.Automation.ObjectFrame;
using Start.Entries;
using Stubs.Devices;
using IConnectionService = LangGroup::Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;
using IOnlineObjectProvider = LangGroup::Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider;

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

        [Job("online-browse", "ADDRESS BLOCK... - loads the BLOCKs (KINDNUMBER=NAME[:HEX], KIND one of OB FB FC DB, HEX the block's code or data; e.g. OB1=Main:0A0B) to the stand-in controller (at the setting START_CONTROLLER_ADDRESS, else this machine's name), goes online to ADDRESS as an accessible device and prints the blocks 030's object browser lists in the target's program block folder, or where the path stops")]
        static string OnlineBrowse(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: online-browse ADDRESS BLOCK...");
            }
            Controller controller = Controller.At(Controller.Address);
            controller.Clear();
            foreach (string block in args.Skip(1))
            {
                controller.Load(ParseBlock(block));
            }
            var lines = new List<string> { $"controller at {Controller.Address}: {string.Join(", ", controller.Blocks)}" };
            using (var online = new OnlineWorkingContext("LifeList"))
            {
                var objects = (ICoreContext)online.Load("Siemens.Automation.ObjectFrame.CoreContext");
                // The online target of the controller it goes online to (the stand-in S7-1500), described as the offline one.
                ICoreObject targetObject = objects.CreateObject(Siemens.Welrator.HwConfiguration.Online.Model.S7ControllerOnlineTargetData.TypeId, null, null);
                try
                {
                    Siemens.Automation.DomainServices.ConnectionServiceDlc.SetAddress(targetObject, args[0]);
                    Trace1500Configuration.Describe(targetObject);
                    var provider = (IRequiredServiceProvider)online.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider");
                    if (!provider.GetBrowsableConverter().TryConvertToOnlineTarget(targetObject, out ISwControllerTarget target))
                    {
                        return "no online controller target";
                    }
                    var browser = online.Load("Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectBrowser") as IOnlineObjectBrowser;
                    var objectProvider = online.Load("Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider") as IOnlineObjectProvider;
                    if (browser == null || objectProvider == null)
                    {
                        lines.Add("stops: no object browser or object provider: " + string.Join("; ", online.Failed.Select(f => $"{f.Key}: {f.Value.GetType().Name}: {f.Value.Message}")));
                        return string.Join(Environment.NewLine, lines);
                    }
                    browser.RequestOnlineBlocksUpdate(target, null);
                    // The browser's update runs in the target cache's background; a second update waits until it is done.
                    lines.Add($"{target.GetType().Name} at {args[0]}: update {objectProvider.UpdateDependantOnlineObjects(target)}");
                    IReadOnlyCollection<IBrowsable> blocks = provider.LoadFolderService(target).GetChildrenOfProgramBlockFolder();
                    lines.Add("program blocks: " + (blocks.Count == 0 ? "none" : string.Join(", ", blocks.OfType<ICoreObject>().Select(b => b.GetName()))));
                }
                catch (Exception e) when (!(e is ArgumentException))
                {
                    lines.Add(Stop(e));
                }
                finally
                {
                    targetObject.Delete();
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("online-compare", "ADDRESS OFFLINE... -- ONLINE... - makes the OFFLINE blocks (KINDNUMBER=NAME) in PLC_1's program blocks and loads the ONLINE blocks (KINDNUMBER=NAME[:HEX]) to the stand-in controller, goes online from PLC_1 to ADDRESS and prints the quick compare's result per block (same, different, only offline, only online) as the online target's cache matches them, or where the path stops")]
        static string OnlineCompare(string[] args)
        {
            int separator = Array.IndexOf(args, "--");
            if (args.Length < 2 || separator < 1)
            {
                throw new ArgumentException("usage: online-compare ADDRESS OFFLINE... -- ONLINE...");
            }
            Controller controller = Controller.At(Controller.Address);
            controller.Clear();
            foreach (string block in args.Skip(separator + 1))
            {
                controller.Load(ParseBlock(block));
            }
            ICoreContext project = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            // A controller target as the other jobs make it (an S7-1500, its block logic's subtype set).
            ICoreObject plc = LangEditors.NewTarget(project);
            var lines = new List<string>();
            try
            {
                if (separator > 1)
                {
                    LangBlocks.Blocks(project, plc, string.Join(",", args.Skip(1).Take(separator - 1)));
                }
                lines.Add($"PLC_1: {string.Join(", ", args.Skip(1).Take(separator - 1).DefaultIfEmpty("no blocks"))}; controller at {Controller.Address}: {string.Join(", ", controller.Blocks.Select(b => $"{b.Kind}{b.Number} {b.Name}").DefaultIfEmpty("no blocks"))}");
                var onlineService = (Siemens.Automation.DomainServices.OnlineService)Dlc.Load("Siemens.Automation.DomainServices.OnlineService");
                using (var online = new OnlineWorkingContext())
                {
                    var objects = (ICoreContext)online.Load("Siemens.Automation.ObjectFrame.CoreContext");
                    // PLC_1's online target (the stand-in S7-1500's), described as the offline one.
                    ICoreObject targetObject = objects.CreateObject(Siemens.Welrator.HwConfiguration.Online.Model.S7ControllerOnlineTargetData.TypeId, null, null);
                    try
                    {
                        Siemens.Automation.DomainServices.ConnectionServiceDlc.SetAddress(targetObject, args[0]);
                        Trace1500Configuration.Describe(targetObject);
                        onlineService.AddOffline2OnlineLink(plc, targetObject);
                        onlineService.GoOnline(plc);
                        lines.Add($"PLC_1 to {args[0]}: {onlineService.GetOnlineState(plc)}");
                        var provider = (IRequiredServiceProvider)online.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider");
                        if (!provider.GetBrowsableConverter().TryConvertToOnlineTarget(targetObject, out ISwControllerTarget target))
                        {
                            return "no online controller target";
                        }
                        var objectProvider = online.Load("Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider") as IOnlineObjectProvider;
                        if (objectProvider == null)
                        {
                            lines.Add("stops: no object provider: " + string.Join("; ", online.Failed.Select(f => $"{f.Key}: {f.Value.GetType().Name}: {f.Value.Message}")));
                            return string.Join(Environment.NewLine, lines);
                        }
                        lines.Add($"update {objectProvider.UpdateDependantOnlineObjects(target)}");
                        IReadOnlyCollection<IBrowsable> blocks = provider.LoadFolderService(target).GetChildrenOfProgramBlockFolder();
                        lines.Add("online program blocks: " + (blocks.Count == 0 ? "none" : string.Join(", ", blocks.OfType<ICoreObject>().Select(b => b.GetName()))));
                    }
                    catch (Exception e) when (!(e is ArgumentException))
                    {
                        lines.Add(Stop(e));
                    }
                    finally
                    {
                        onlineService.GoOffline(plc);
                        onlineService.RemoveOffline2OnlineLink(plc, targetObject);
                        targetObject.Delete();
                    }
                }
            }
            finally
            {
                project.DeleteObjects(new[] { plc });
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>A block as the jobs give it: KINDNUMBER=NAME[:HEX], changed now.</summary>
        static Controller.Block ParseBlock(string text)
        {
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, @"^([A-Za-z]+)(\d+)=([^:]+)(?::((?:[0-9A-Fa-f]{2})*))?$");
            if (!match.Success)
            {
                throw new ArgumentException($"not a block: '{text}' (KINDNUMBER=NAME[:HEX], e.g. OB1=Main:0A0B)");
            }
            string hex = match.Groups[4].Value;
            byte[] payload = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
            return new Controller.Block(match.Groups[1].Value.ToUpperInvariant(), int.Parse(match.Groups[2].Value), match.Groups[3].Value, payload, DateTime.UtcNow);
        }

        /// <summary>Where a job's path stops: the program's method that threw, and what.</summary>
        static string Stop(Exception e)
        {
            Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            var frame = new System.Diagnostics.StackTrace(inner).GetFrames()?.Select(f => f.GetMethod()).FirstOrDefault(m => m?.DeclaringType?.Assembly.GetName().Name == "LangGroup");
            return $"stops{(frame == null ? "" : $" in {frame.DeclaringType.Name}.{frame.Name}")}: {inner.GetType().Name}: {inner.Message}";
        }
    }
}
