// Job of the hardware configuration's system data (part 002 over part 001's facade): the XDB file of a PC station, as
// its compile writes it. The station gets the ACF AcfXdbGeneration; its modules are targets whose loadable hardware
// configurations hold their system data blocks (as the compile stores them), which the XDB manager reads through 001's
// SystemDataBlockFactory; a version 3 XDB of a protected project is encrypted through 001's OpenSslManager
// (BouncyCastle) under the station's XDB password (none: the NCM user management, UmService, that keeps it encrypted is
// not in the tree, so the job sets none). The start runs the station's consistency check and, where it finds no error,
// its method PostGenerate, as a compile does, and prints what the file holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Models;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.Lang.Model.Blocks;
using Start.Entries;

namespace Start.Jobs
{
    static class HwSystemData
    {
        const string StationType = "PcStation";
        static readonly ProjectProtectionService s_ProjectProtection = new ProjectProtectionService();
        static bool s_ProtectionAdded;

        [Job("hw-xdb", "FILE [station=NAME] [project=NAME] [author=NAME] [protected] MODULE:SLOT:CONTAINER:VERSION[:NUMBER=HEX...]... - a PC station "
            + "(its XDB file FILE) with the modules: each is a target in the slot, added to the XDB's container CONTAINER (0 leaves it out), needing "
            + "XDB version VERSION (1, 2, 3 encrypted where the project is protected, else left empty), with system data blocks NUMBER whose section 1 holds the bytes HEX (a block from 1000 up starts "
            + "with its parameter block: length (4 bytes), module type, content). The station's consistency check runs, then its PostGenerate; prints the "
            + "check's and the generation's messages and what the file holds. A station, project or author name too long for the XDB header gives the check a warning and is cut to fit")]
        static string Xdb(string[] args)
        {
            if (args.Length < 2)
            {
                return "usage: hw-xdb FILE [station=NAME] [project=NAME] [author=NAME] [protected] MODULE:SLOT:CONTAINER:VERSION[:NUMBER=HEX...]...";
            }
            var options = args.Skip(1).Where(a => !a.Contains(':') && a.Contains('=')).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a[1]);
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            lock (s_ProjectProtection)
            {
                if (!s_ProtectionAdded)
                {
                    Dlc.AddService(s_ProjectProtection);
                    s_ProtectionAdded = true;
                }
            }
            facade.RegisterAcfs(StationType, "AcfXdbGeneration");
            // The project is protected for this run only.
            s_ProjectProtection.IsProjectProtected = args.Contains("protected");
            try
            {
                return Generate(args, options, facade, context);
            }
            finally
            {
                s_ProjectProtection.IsProjectProtected = false;
            }
        }

        static string Generate(string[] args, Dictionary<string, string> options, HwcnBasicsFacade facade, ICoreContext context)
        {
            string file = Path.GetFullPath(args[0]);
            ICoreObject project = HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "Project",
                options.TryGetValue("project", out string projectName) ? projectName : "Project_1");
            ICoreObject stationObject = HwConfigurationPN.NewObject(context, Siemens.Welrator.HwConfiguration.Model.DeviceData.TypeId, project, StationType,
                options.TryGetValue("station", out string stationName) ? stationName : "PC-System_1");
            IConfigObject station = facade.GetConfigObject(stationObject);
            station.AttributeAccess.SetAnyAttribute("PcXdbFilePath", file);
            station.AttributeAccess.SetAnyAttribute("PcXdbFileGenerate", 1U);
            // The project's and the station's author (empty where none is given).
            string author = options.TryGetValue("author", out string authorName) ? authorName : string.Empty;
            CoreAttributeAccess.SetAttribute(project, "Author", null, author);
            CoreAttributeAccess.SetAttribute(stationObject, "Author", null, author);
            IConfigObject rack = HwConfigurationXd.NewDeviceItem(facade, context, stationObject, "Rack", "Rack_0", HwConfigurationXd.Rack);
            foreach (string arg in args.Skip(1).Where(a => a.Contains(':')))
            {
                string[] parts = arg.Split(':');
                if (parts.Length < 4 || !int.TryParse(parts[1], out int slot) || !int.TryParse(parts[2], out int container) || !int.TryParse(parts[3], out int version))
                {
                    return $"{arg}: not MODULE:SLOT:CONTAINER:VERSION[:NUMBER=HEX...]";
                }
                ICoreObject moduleObject = context.CreateObject(Siemens.Automation.DomainModel.BaseTargetData.TypeId, rack.CoreObject,
                    new CreateParams { ChildRelationId = Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Elements });
                CoreAttributeAccess.SetAttribute(moduleObject, "ConfigObjectTypeName", null, "Module");
                CoreAttributeAccess.SetAttribute(moduleObject, "Name", null, parts[0]);
                IConfigObject module = facade.GetConfigObject(moduleObject);
                module.AttributeAccess.SetAnyAttribute("DeviceItemType", HwConfigurationXd.Module);
                module.AttributeAccess.SetAnyAttribute("PositionNumber", slot);
                module.AttributeAccess.SetAnyAttribute("PcAddToXdbWithID", container);
                module.AttributeAccess.SetAnyAttribute("PcXdbVersionRequired", version);
                foreach (string sdb in parts.Skip(4))
                {
                    string[] block = sdb.Split('=');
                    if (block.Length != 2 || !ushort.TryParse(block[0], out ushort number) || block[1].Length % 2 != 0 || !block[1].All(Uri.IsHexDigit))
                    {
                        return $"{sdb}: not NUMBER=HEX";
                    }
                    byte[] section1 = Enumerable.Range(0, block[1].Length / 2).Select(i => byte.Parse(block[1].Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
                    AddLoadable(context, moduleObject, number, section1);
                }
            }

            var lines = new List<string>();
            var check = new CheckConsistencyMethodData();
            check.InitializeReturnCode(station);
            station.BaseActions.CallMethod(check);
            ActionReturnCode outcome = check.GetReturnCode(station);
            lines.Add($"check: {(outcome >= ActionReturnCode.Error ? "error" : outcome == ActionReturnCode.Warning ? "warning" : "okay")}"
                + string.Concat(check.Messages.Select(m => ", " + m.MessageId)));
            if (outcome >= ActionReturnCode.Error)
            {
                lines.Add("not generated: the check found errors");
                return string.Join(Environment.NewLine, lines);
            }

            var log = (FeedbackLog)facade.FeedbackService.DefaultContext;
            int logged = log.Messages.Count;
            bool generated = facade.CallMethod("PostGenerate", station, new NameObjectCollection(), out object returnValue) && returnValue is bool done && done;
            lines.Add($"generated: {(generated ? "yes" : "no")}" + string.Concat(log.Messages.Skip(logged).Select(m => ", " + m)));
            if (generated)
            {
                lines.AddRange(Describe(File.ReadAllBytes(file)));
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// A loadable hardware configuration of the target, of load type SDB: the system data block as the compile stores
        /// it (sync mark, block type 11 of system data, number, lengths big-endian; no section 2 or 3; a blank trailer).
        /// </summary>
        static void AddLoadable(ICoreContext context, ICoreObject target, ushort number, byte[] section1)
        {
            var block = new List<byte> { 0x70, 0x70, 0, 0, 0, 11, (byte)(number >> 8), (byte)number };
            uint length = (uint)(36 + section1.Length + 36);
            block.AddRange(new[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length });
            block.AddRange(new byte[4 + 6 + 6 + 2 + 2 + 2]);
            block.AddRange(new[] { (byte)(section1.Length >> 8), (byte)section1.Length });
            block.AddRange(section1);
            block.AddRange(new byte[36]);
            ICoreObject loadable = context.CreateObject(LoadableHWConfigurationS7Data.TypeId, target, new CreateParams());
            CoreAttributeAccess.SetAttribute(loadable, "LoadType", null, "SDB");
            ((ILoadableObjectS7)loadable.GetAttributeSet(typeof(ILoadableObjectS7))).BinaryData = new CoreBlob(block.ToArray());
            target.AddLink(Siemens.Automation.DomainModel.TargetData.LoadableHWConfiguration, loadable);
        }

        /// <summary>What the XDB file holds, as 002's writers lay it out.</summary>
        static IEnumerable<string> Describe(byte[] xdb)
        {
            yield return $"file: {xdb.Length} bytes";
            if (xdb.Length == 0)
            {
                yield break;
            }
            if (xdb.Length >= 2 && xdb[0] == 0xFE && xdb[1] == 0xFE)
            {
                // Encrypted (XdbManagerEncrypted): big-endian blob.
                int at = 2;
                Func<int, uint> read = size => { uint value = 0; for (int i = 0; i < size; i++) value = value << 8 | xdb[at++]; return value; };
                Func<int, string> text = size => { string value = Encoding.ASCII.GetString(xdb, at, size).TrimEnd('\0'); at += size; return value; };
                Func<int, int> skip = size => { int length = (int)read(size); at += length; return length; };
                uint blobVersion = read(2), size = read(4);
                string digest = text(32), cipher = text(32);
                int iv = skip(2), salt = skip(2);
                uint iterations = read(4);
                int aad = skip(2), tag = skip(2);
                uint plain = read(4);
                int encrypted = skip(4);
                yield return $"encrypted XDB block 0xFEFE version {blobVersion}, size {size}: {digest}, {cipher}, IV {iv} bytes, salt {salt} bytes, {iterations} iterations, "
                    + $"authenticated data {aad} bytes, tag {tag} bytes, content {plain} bytes encrypted to {encrypted}";
                yield break;
            }
            int offset = 0;
            bool version2 = xdb[0] == 175;
            if (version2)
            {
                yield return $"header: tag {xdb[0]}, id {xdb[1]}, length {BitConverter.ToUInt16(xdb, 2)}, version 0x{BitConverter.ToUInt16(xdb, 70):X4}, "
                    + $"containers {BitConverter.ToUInt16(xdb, 72)}, station '{Encoding.ASCII.GetString(xdb, 80, BitConverter.ToUInt16(xdb, 78))}', "
                    + $"project '{Encoding.ASCII.GetString(xdb, 106, xdb[105])}', author '{Encoding.ASCII.GetString(xdb, 131, xdb[130])}'";
                offset = BitConverter.ToUInt16(xdb, 2);
            }
            while (offset < xdb.Length)
            {
                int start = offset;
                uint containerLength = BitConverter.ToUInt32(xdb, offset + 2);
                if (!version2)
                {
                    yield return $"container {xdb[offset + 1]} (tag {xdb[offset]}): {containerLength} bytes";
                    for (offset += 6; offset < start + containerLength;)
                    {
                        // Version 1 record (little-endian): block type, header length, length, number, module type, content, reference.
                        ushort recordLength = BitConverter.ToUInt16(xdb, offset + 4);
                        yield return $"  SDB {BitConverter.ToUInt16(xdb, offset + 6)}: type {BitConverter.ToUInt16(xdb, offset)}, {recordLength} bytes, "
                            + $"module type 0x{xdb[offset + 8]:X2}{xdb[offset + 9]:X2}, content 0x{BitConverter.ToUInt16(xdb, offset + 10):X4}, reference {xdb[offset + 12]}";
                        offset += recordLength;
                    }
                    continue;
                }
                uint entries = BitConverter.ToUInt32(xdb, offset + 8 + 6);
                yield return $"container {xdb[offset + 1]} (tag {xdb[offset]}): {containerLength} bytes, VMD {xdb[offset + 6]}, index of {entries} entries";
                for (int entry = 0; entry < entries; entry++)
                {
                    int at = offset + 8 + 14 + 16 * entry;
                    uint recordOffset = BitConverter.ToUInt32(xdb, at + 4), recordLength = BitConverter.ToUInt32(xdb, at + 8);
                    int record = start + (int)recordOffset;
                    // The record is the block (AG_DATA): sync mark, then its number and length big-endian.
                    yield return $"  SDB {BitConverter.ToUInt16(xdb, at)}: content 0x{BitConverter.ToUInt16(xdb, at + 2):X4}, at {recordOffset}, {recordLength} bytes; "
                        + $"record: sync 0x{xdb[record]:X2}{xdb[record + 1]:X2}, number {xdb[record + 6] << 8 | xdb[record + 7]}, length {(uint)(xdb[record + 8] << 24 | xdb[record + 9] << 16 | xdb[record + 10] << 8 | xdb[record + 11])}";
                }
                offset = start + (int)containerLength;
            }
        }
    }
}
