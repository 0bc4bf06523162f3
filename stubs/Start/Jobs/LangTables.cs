// Jobs of the PLC languages' tables: 042 (the tag tables' fingerprints). The tag table and its tags are made through the
// object-frame stand-in, each tag with the stand-in of its business logic (BLRootTag); the fingerprint sink comes from
// 019's sink factory, loaded as the framework loads it.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using LangGroup::Siemens.Welrator.PlcLanguages.TagTable;
using LangGroup::Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources;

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
                var logic = new BLRootTag(f[0], f[1], f[2], f.Length > 3 ? long.Parse(f[3], NumberStyles.HexNumber, CultureInfo.InvariantCulture) : 0)
                {
                    CoreObject = tag,
                    LocalIdentifier = ++localId,
                    LocalIdentifierIsValid = true,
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
