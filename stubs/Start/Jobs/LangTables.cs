// Jobs of the PLC languages' tables: 042 (the tag tables' fingerprints) and 046 (the watch tables' storage). The tables
// are made through the object-frame stand-in: a tag table's tags each with the stand-in of its business logic
// (BLTag), a watch table's line storage by 046's core object factory; the fingerprint sink comes from 019's sink
// factory, loaded as the framework loads it.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using LangGroup::Siemens.Welrator.PlcLanguages.TagTable;
using LangGroup::Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources;
using LangGroup::Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using LangGroup::Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using LangGroup::Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Start.Jobs
{
    static class LangTables
    {
        [Job("tagtable-fingerprint", "NAME:ADDRESS:TYPE[:ERRORSTATE]... - makes a tag table with the tags (ERRORSTATE: the error state of the tag's last check, hex, 0 by default), lists them as the table's tag container cache reads them (name, type, address bytes as text, RID/LID path, valid: no error above the low byte) and prints the table's fingerprints of the valid, the invalid and all tags (each ordered by name)")]
        static string TagTableFingerprint(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: tagtable-fingerprint NAME:ADDRESS:TYPE[:ERRORSTATE]...");
            }
            var context = new CoreContext();
            ICoreObject table = context.CreateObject(EAMTZTagTableData.TypeId, null, null);
            uint localId = 0;
            foreach (string text in args)
            {
                string[] f = text.Split(':');
                if (f.Length < 3 || f.Length > 4)
                {
                    throw new ArgumentException($"a tag is NAME:ADDRESS:TYPE[:ERRORSTATE]: {text}");
                }
                ICoreObject tag = context.CreateObject(EAMTZTagData.TypeId, table, null);
                var logic = new BLTag(f[0], f[1], new BLDataType(f[2]), ++localId, Accessiblity.None)
                {
                    CoreObject = tag,
                    ErrorState = f.Length > 3 ? long.Parse(f[3], NumberStyles.HexNumber, CultureInfo.InvariantCulture) : 0,
                };
                ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector)tag).SetBusinessLogic(0, logic);
                table.AddLink(TagTableData.Content, tag);
            }

            // The stand-in tags have no address descriptor, so the cache takes their address text and never normalizes; the
            // table is one of a current (not a classic S7-300/400) controller, as the factory asks the target.
            using (var cache = new TagTableTagContainerCache(table, null, false))
            {
                IEnumerable<ITagFingerprintData> all = ((ITagTableTagContainerCache)cache).EAMTZTags;
                var lines = all.Select(t => $"{t.Name} {t.DataType.Name} {System.Text.Encoding.UTF8.GetString(t.Address)} rid/lid {BitConverter.ToString(t.RidLidPathIdentifier)} "
                    + (((IDataValid)t).IsValid ? "valid" : "invalid")).ToList();
                var sinks = (IFingerprintDataSinkFactory)Entries.Dlc.Load("Siemens.Welrator.PlcLanguages.FingerprintService.DataSink.FingerprintDataSinkFactory");
                lines.Add(Fingerprint(sinks, table, TagTableFingerprintIds.ValidContentFingerprintId, new ContentFingerprintDataSource(all.Where(t => ((IDataValid)t).IsValid))));
                lines.Add(Fingerprint(sinks, table, TagTableFingerprintIds.InvalidContentFingerprintId,
                    new InvalidContentFingerprintDataSource(all.Where(t => !((IDataValid)t).IsValid), Enumerable.Empty<IUserConstantFingerprintData>())));
                lines.Add(Fingerprint(sinks, table, TagTableFingerprintIds.CompleteContentFingerprintId, new ContentFingerprintDataSource(all)));
                return string.Join(Environment.NewLine, lines);
            }
        }

        [Job("vat-table", "[version=V] ADDRESS[=SYMBOL][:FORMAT[:VALUE]]... - makes a watch table (its line storage as the watch service's core object factory makes it; version=V: stamped with the storage version V, as a table of another version is), writes a line for each argument (the address or symbol as typed, its display format, e.g. Hex, DecSigned, Bool, and a modify value) into the table's stored lines, then opens the table anew and prints the lines as it reads them back")]
        static string VatTable(string[] args)
        {
            string version = args.Length > 0 && args[0].StartsWith("version=", StringComparison.Ordinal) ? args[0].Substring("version=".Length) : null;
            string[] lines = args.Skip(version == null ? 0 : 1).ToArray();
            if (lines.Length == 0)
            {
                throw new ArgumentException("usage: vat-table [version=V] ADDRESS[=SYMBOL][:FORMAT[:VALUE]]...");
            }
            // The table's attributes as the watch service's core object factory first gives them (PrepareInitialData): its
            // line ids start above the band of ids the common id provider reserves (the object-frame stand-in takes no initial
            // values, so it is set after; the factory's name service, project language and layout are the framework's, not here).
            var context = new CoreContext();
            ICoreObject table = VarTableData.CreateInstance(context);
            ((IVarTableAttributeData)table.GetAttributeSet(typeof(IVarTableAttributeData))).PositionCurrentId =
                new VatIdManager(new LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic.CommonUIdProvider()).ReservedIdMax + 1;
            VatCoreObjectFactory.CreateVarItemContainerDataStorageIfNotExists(table);
            // The new line item's data is the model's default, an empty blob (the object-frame stand-in keeps no model defaults).
            ICoreObject container = table.GetLinkedObject(VarTableData.AggregatedVarItemContainer);
            foreach (ICoreObject item in container.GetLinkedObjects(VarItemContainerData.AggregatedVarItems))
            {
                ((IVarItemAttributes)item.GetAttributeSet(typeof(IVarItemAttributes))).ItemData = new CoreXmlBlob();
            }
            if (version != null)
            {
                ((IVarItemContainerAttributes)container.GetAttributeSet(typeof(IVarItemContainerAttributes))).Version = version;
            }
            var storage = new VarTableStorage(table, null);
            IVarLineCollectionStorage lineStorages = storage.GetVarLineCollectionStorage();
            for (int i = 0; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(':');
                string[] operand = f[0].Split('=');
                IVarLineStorage line = lineStorages.InsertNewItemAt(i, storage.GetNextFreeId());
                line.DisplayAddressString = operand[0].Length > 0 ? operand[0] : null;
                line.DisplayTagString = operand.Length > 1 ? operand[1] : null;
                line.ForceCreationOfUnderlayingObjects();
                if (f.Length > 1)
                {
                    line.Format = (Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format)Enum.Parse(
                        typeof(Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format), f[1], true);
                }
                if (f.Length > 2)
                {
                    line.UserValueStorage.InputString = f[2];
                }
            }
            storage.Flush();

            var reopened = new VarTableStorage(table, null);
            return string.Join(Environment.NewLine, reopened.GetVarLineCollectionStorage().GetAllLineStorages().Select(line =>
                $"{line.UId}: {line.DisplayAddressString ?? "-"} {line.DisplayTagString ?? "-"} {line.Format} modify {line.UserValueStorage?.InputString ?? "-"} ({line.UserValueStorage?.Job})"));
        }

        static string Fingerprint(IFingerprintDataSinkFactory sinks, ICoreObject table, FingerprintId id, IFingerprintDataSource source)
        {
            using (IFingerprintDataSinkWithResult sink = sinks.CreateDataSink(id, new ConfigurationData(default(ConfigurationLevels), table)))
            {
                FingerprintDataProviderResult result = source.ProvideData(sink);
                return $"{FingerprintId.GetConfigurationName(id)}: " + (result.IsDataValid ? BitConverter.ToString(sink.ComputeRawData()).Replace("-", "") : "data invalid");
            }
        }
    }
}
