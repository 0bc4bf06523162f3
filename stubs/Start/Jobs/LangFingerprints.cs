// Jobs of the PLC languages' fingerprints (019's fingerprint service with 011's data sources): a block's fingerprints as the
// program asks for them, through the fingerprint container its fingerprint business logic serves; the service takes the
// data sources from its configuration (019's Meta/FingerprintService), the container check of 019 compares them anew. The
// general data sources of code and data blocks ask for the controller's device description (MDD), which no part serves.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.Fingerprints;
using LangGroup::Siemens.Welrator.PlcLanguages.Fingerprints.Verification;
using LangGroup::Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Start.Entries;

namespace Start.Jobs
{
    static class LangFingerprints
    {
        [Job("block-fingerprint", "KINDNUMBER=NAME,... [fingerprints:ID+ID...] [rename:OLD=NEW]... - makes the blocks as block-find does under an S7-1500 of the project, gives each its "
            + "fingerprint business logic (019's ProgramInfoFingerprintBLFactory, connected as the framework connects business logic), computes through the fingerprint container it serves the fingerprints "
            + "asked for (default: all the container supports; the fingerprint service's configuration names them by the object type: General, from 011's general data sources) and prints them (or "
            + "not supported); then renames blocks through their name attribute and prints for each block what 019's fingerprint container check finds: each stored fingerprint changed or unchanged; "
            + "a block whose data source refuses is printed refused; the target is deleted again at the end")]
        static string BlockFingerprint(string[] args)
        {
            bool asked = args.Length > 1 && args[1].StartsWith("fingerprints:", StringComparison.Ordinal);
            if (args.Length == 0 || args.Skip(asked ? 2 : 1).Any(step => !step.StartsWith("rename:", StringComparison.Ordinal)))
            {
                throw new ArgumentException("usage: block-fingerprint KINDNUMBER=NAME,... [fingerprints:ID+ID...] [rename:OLD=NEW]...");
            }
            var check = ((IFingerprintContainerCheckFactory)Dlc.Load("Siemens.Welrator.PlcLanguages.FingerprintVerification.FingerprintContainerCheckFactoryDlc")).CreateInstance();
            var factory = (IBusinessLogicObjectFactory)Dlc.Load("Siemens.Welrator.PlcLanguages.FingerprintService.ProgramInfoFingerprintBLFactory");
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject controller = LangEditors.NewTarget(context);
            try
            {
                List<ICoreObject> blocks = LangBlocks.Blocks(context, controller, args[0]).GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().ToList();
                int cookie = CoreContext.BusinessLogicCookie(LangGroup::Siemens.Welrator.PlcLanguages.StringDefs.DlcServiceId.FingerprintBLFactory);
                var lines = new List<string>();
                foreach (ICoreObject block in blocks)
                {
                    ((IBusinessLogicConnector)block).SetBusinessLogic(cookie, factory.CreateBusinessLogicObject(block, cookie));
                    // As the framework after creating an object: the block logic's create hook (it registers the block's ident manager).
                    ((ICreateHook)block.GetIECPLObject()).OnCreate(block, null);
                    var container = block.GetService<IFingerprintContainer>();
                    IEnumerable<FingerprintId> ids = asked ? args[1].Substring("fingerprints:".Length).Split('+').Select(id => new FingerprintId(id))
                        : ((IFingerprintProvider)container).Fingerprints.Select(f => f.Id).ToList();
                    lines.Add($"{block.GetName()}: " + Refused(() => string.Join(", ", ids.Select(id => container.ComputeFingerprint(id) is IFingerprint f
                        ? $"{FingerprintId.GetConfigurationName(id)} " + (f.IsValid ? BitConverter.ToString(f.RawData).Replace("-", string.Empty) : "invalid")
                        : $"{FingerprintId.GetConfigurationName(id)} not supported"))));
                }
                foreach (string[] names in args.Skip(asked ? 2 : 1).Select(step => step.Substring("rename:".Length).Split('=')))
                {
                    ICoreObject block = blocks.FirstOrDefault(b => b.GetName() == names[0]) ?? throw new ArgumentException($"no block '{names[0]}' among {args[0]}");
                    ((ICoreAttributes)block.GetAttributeSet(typeof(ICoreAttributes))).Name = names[1];
                    lines.Add($"renamed {names[0]} to {names[1]}");
                }
                foreach (ICoreObject block in blocks)
                {
                    var stored = (IFingerprintProvider)block.GetService<IFingerprintContainer>();
                    lines.Add($"{block.GetName()}: " + Refused(() => string.Join(", ", check.Check(stored, stored.Fingerprints.Select(f => f.Id).ToList())
                        .Select(result => $"{FingerprintId.GetConfigurationName(result.Id)} {(result.HasCheckIssues ? "changed" : "unchanged")}"))));
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { controller });
            }
        }

        /// <summary>What <paramref name="compute"/> gives, else what refused it (the first line of its message).</summary>
        static string Refused(Func<string> compute)
        {
            try
            {
                return compute();
            }
            catch (Exception e)
            {
                return $"refused: {e.GetType().Name}: {e.Message.Split('\n')[0].Trim()}";
            }
        }
    }
}
