// Jobs of the PLC languages' compiled regular expressions (part 037).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.PlcLanguages;

namespace Start.Jobs
{
    static class PlcLanguages
    {
        [Job("regex", "CLASS TEXT - matches TEXT with a regex class of part 037 (e.g. Date_Year_Month_Day, GermanToken) and prints each match with its named groups")]
        static string Match(string[] args)
        {
            if (args.Length != 2)
            {
                throw new ArgumentException("usage: regex CLASS TEXT");
            }
            Type type = typeof(Date_Year_Month_Day).Assembly.GetExportedTypes()
                .FirstOrDefault(t => typeof(Regex).IsAssignableFrom(t) && t.Name == args[0]);
            if (type == null)
            {
                throw new ArgumentException($"no regex class '{args[0]}' in part 037");
            }
            var regex = (Regex)Activator.CreateInstance(type);
            string[] names = regex.GetGroupNames().Where(n => !char.IsDigit(n[0])).ToArray();
            string[] lines = regex.Matches(args[1]).Cast<Match>().Select(m => $"\"{m.Value}\" at {m.Index}"
                + string.Concat(names.Where(n => m.Groups[n].Success).Select(n => $" {n}={m.Groups[n].Value}"))).ToArray();
            return lines.Length == 0 ? "no match" : string.Join(Environment.NewLine, lines);
        }
    }
}
