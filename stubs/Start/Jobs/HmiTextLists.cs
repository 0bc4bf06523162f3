// Jobs of the HMI group's text lists (086-088): a text list made through the text list manager of the project's
// managers, its entries made through the range manager, each range typed as a user types it in the list's editor.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Start.Jobs
{
    static class HmiTextLists
    {
        [Job("hmi-textlist", "[image] KIND RANGE... - makes a text list (with image: a graphic list, through the image list manager) of the KIND (Dynamic: value ranges, Fixed: bit numbers 0-31, Free: 0 or 1) through the text list manager and one entry a RANGE (\"1 - 3\", \"5\", \"Default\") through the range manager: "
            + "a range the list's kind does not allow (from above to in a Dynamic list, a span or bit above 31 in a Fixed one, a default in a Free one) is refused as typed, and the entries whose ranges overlap are named by the list")]
        static string TextList(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: hmi-textlist [image] KIND RANGE...");
            }
            // A graphic list: the same list and entries (HmiTextImageList, HmiTextImageRange), made by the image lists' manager.
            bool image = args[0] == "image";
            args = args.Skip(image ? 1 : 0).ToArray();
            var kind = (ListRange)Enum.Parse(typeof(ListRange), args[0], true);
            // The project's manager context and its manager host with the text lists' managers.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(typeof(HmiTextList), new TextListManager());
            managers.Add(typeof(HmiImageList), new ImageListManager());
            managers.Add(TypeResolver.TextImageRange, new TextImageRangeManager());
            // The texts of the entries.
            managers.Add(TypeResolver.TextObject, new TextManager());
            var listManager = (HmiObjectManager)managers[image ? typeof(HmiImageList) : typeof(HmiTextList)];
            var rangeManager = (HmiObjectManager)managers[TypeResolver.TextImageRange];
            var list = (HmiTextImageList)listManager.CreateHmiObject(HmiObjectHandle.Empty, null).BaseHmiObject;
            list.ListRange = kind;
            var lines = new List<string> { $"{(image ? "graphic" : "text")} list {list.Name} ({list.ListRange}): made by the {listManager.GetType().Name}" };
            var entries = new List<HmiTextImageRange>();
            foreach (string typed in args.Skip(1))
            {
                // A new entry is the range manager's prototype for the list, instantiated in the list (as the list's editor adds a row).
                var entry = (HmiTextImageRange)rangeManager.CopyHmiObject(rangeManager.GetHmiPrototypeProxy(list.Handle), list.Handle, null, CopyOptions.Default, null, Guid.Empty, null).BaseHmiObject;
                IRangeCandidate candidate = entry.CreatesRangeCandidateFromString(typed, false);
                if (candidate == null || !entry.CheckRangeCandidate(candidate))
                {
                    lines.Add($"{typed}: refused, {(candidate == null ? "no range as typed" : "not a range of a " + kind + " list")}");
                    entry.Delete();
                    continue;
                }
                entry.RangeValue = entry.CreateRange(candidate.RangeType, candidate.From, candidate.To);
                entries.Add(entry);
                lines.Add($"{typed}: entry {entries.Count}, range {Shown(entry)}");
            }
            foreach (HmiTextImageRange entry in entries)
            {
                // The list's editor checks each entry's range as stored: one the list's kind allows, overlapping no other entry's.
                bool valid = entry.IsValid("RangeValue", false, true, out MultiLanguageStringData reason);
                lines.Add($"entry {entries.IndexOf(entry) + 1} ({Shown(entry)}): {(valid ? "valid" : "invalid, " + reason + (list.OverlappingRanges.ContainsKey(entry.Id) ? ", its range overlaps another" : ""))}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>An entry's range as the list's editor shows it: its values, or that it is the list's default.</summary>
        static string Shown(HmiTextImageRange entry)
        {
            return entry.Default ? "default" : entry.RangeValue.ToString();
        }
    }
}
