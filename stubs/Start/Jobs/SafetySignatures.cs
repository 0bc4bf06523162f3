// Jobs of the safety signatures on an F-CPU: the safety hardware signature of an F-CPU with F-modules, and the
// interface signature and CRC of F-blocks, asked of 054's signature service as the F-compiler asks it. The service stays
// behind its assemblies' signature check (it does not attach from the start), so each job builds its input through the
// program's own objects (the FOM's F-CPU, F-modules and F-blocks), prints it, and stops there plainly.
extern alias SafetyGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using SafetyGroup::Siemens.Welrator.Safety.Interface;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM;
using SafetyGroup::Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Model;
using Start.Entries;
using DeviceItem = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Start.Jobs
{
    static class SafetySignatures
    {
        static ICoreContext Project => ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;

        /// <summary>The signature service as the F-compiler resolves it, or why it is not there.</summary>
        static IFailsafeSignatureService Service()
        {
            var service = (IFailsafeSignatureService)Dlc.Load(Dlcs.FailsafeSignatureService);
            Exception refusal = null;
            if (service == null && Dlc.Failed.TryGetValue(Dlcs.FailsafeSignatureService, out refusal))
            {
                while (refusal.InnerException != null)
                {
                    refusal = refusal.InnerException;
                }
            }
            return service ?? throw new InvalidOperationException("refused, the safety signature service does not attach: its assemblies' signature check stays in force"
                + (refusal == null ? "" : $" ({refusal.GetType().Name})"));
        }

        [Job("safety-shs", "NAME=on|off MODULE... - the controller NAME (F-capable or not) with the modules in its hardware, each F-MODULE (a name that starts with F-) "
            + "a failsafe module with its F-module info, as the F-activation leaves them; prints the F-CPU the FOM makes and its F-modules, then the safety hardware "
            + "signature (054's ShsCalculator) asked of the signature service")]
        static string Shs(string[] args)
        {
            ICoreContext context = Project;
            string[] f = args[0].Split('=');
            ICoreObject controller = SafetyFCpu.Controller(context, f[0], f.Length > 1 && f[1] == "on");
            ICoreObject info = controller.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
            foreach (string module in args.Skip(1))
            {
                ICoreObject item = HwConfigurationPN.NewObject(context, DeviceItem.TypeId, controller, "Module", module);
                bool failsafe = module.StartsWith("F-", StringComparison.Ordinal);
                // The failsafe capable bit of the device item's features, as the safety-faa job's hardware sets it.
                Siemens.Welrator.HwConfiguration.Basics.Basics.CoreAttributeAccess.SetAttribute(item, "DeviceItemFeatures", typeof(Siemens.Welrator.HwConfiguration.Model.IDeviceItemData).FullName, failsafe ? 8L : 0L);
                if (failsafe && info != null)
                {
                    ICoreObject moduleInfo = FModuleInfo.CreateInstance(context, info);
                    info.AddLink(FailsafeInfo.FailsafeInfoToFModuleInfos, moduleInfo);
                    moduleInfo.AddLink(FModuleInfo.FModuleInfoToDeviceItemData, item);
                    item.AddLink(FModuleInfo.InRelations.DeviceItemDataToFModuleInfo, moduleInfo);
                }
            }
            IFCpu fCpu = null;
            var lines = new List<string> { SafetyFCpu.Step($"{f[0]} F-CPU", () => (fCpu = SafetyFCpu.FCpu(controller)).Name) };
            if (fCpu != null)
            {
                lines.Add("F-modules: " + string.Join(", ", fCpu.FModules.Select(m => m.Name)));
                lines.Add(SafetyFCpu.Step("SHS", () =>
                {
                    Service();
                    // The SHS the compile's signature calculation stores in the F-program settings.
                    return $"0x{fCpu.SystemHardwareSignatureActual:X8}";
                }));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("safety-block-signatures", "BLOCK... - BLOCK is [F-]KIND NUMBER=NAME (KIND: FB, FC or DB; F- a failsafe block, its subtype marked .Safety) in the program blocks of the "
            + "F-CPU PLC_1; for each the F-block the FOM makes (a standard block none), then its interface signature (054's interface checksum calculators) "
            + "and its CRC (054's CRC calculators) asked of the signature service as the F-compiler asks them")]
        static string BlockSignatures(string[] args)
        {
            ICoreContext context = Project;
            ICoreObject controller = SafetyFCpu.Controller(context, "PLC_1", true);
            var lines = new List<string>();
            var blocks = new List<(string Arg, bool Failsafe, string Block)>();
            foreach (string arg in args)
            {
                Match match = Regex.Match(arg, @"^(F-)?((?:FB|FC|DB)\d+=[^,=]+)$");
                if (match.Success)
                {
                    blocks.Add((arg, match.Groups[1].Success, match.Groups[2].Value));
                }
                else
                {
                    lines.Add($"{arg}: refused, a block is [F-]KIND NUMBER=NAME (KIND: FB, FC or DB)");
                }
            }
            ICoreObject folder = LangBlocks.Blocks(context, controller, string.Join(",", blocks.Select(b => b.Block)));
            foreach (var (arg, failsafe, block) in blocks.Zip(folder.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>(), (b, o) => (b.Arg, b.Failsafe, o)))
            {
                if (failsafe)
                {
                    // As the safety subtype switcher marks a block failsafe.
                    block.GetCoreAttributes(true).Subtype += ".Safety";
                }
                IFBlock fBlock = null;
                lines.Add(SafetyFCpu.Step($"{arg} F-block", () => SafetyFCpu.Fom.TryCreate(block, out fBlock) ? $"{fBlock.GetType().Name} '{fBlock.Name}'" : "none, the FOM makes no F-block of it"));
                if (fBlock != null)
                {
                    lines.Add(SafetyFCpu.Step($"{arg} interface signature", () =>
                    {
                        Service().CalculateInterfaceSignature(fBlock);
                        return $"0x{fBlock.BlockInterface.Signature:X8}";
                    }));
                    lines.Add(SafetyFCpu.Step($"{arg} CRC", () =>
                    {
                        Service().CalculateBlockSignature(fBlock);
                        return $"0x{fBlock.BlockCrc.Crc:X8}";
                    }));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
