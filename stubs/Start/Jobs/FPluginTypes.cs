// Jobs of the safety plug-in's XML generator types (part 061): the menu description and the settings
// that the plug-in's menu offers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Welrator.Safety.FPlugin.XmlGenerator.Types;

namespace Start.Jobs
{
    static class FPluginTypes
    {
        [Job("fplugin-menu", "[MPK] - reads the menu description from the package MPK (default: the one shipped beside the start) and prints its entries")]
        static string Menu(string[] args)
        {
            string mpk = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, XmlDescriptionReader.MpkFileName);
            Dictionary<string, MethodDescription> menu = XmlDescriptionReader.GetXmlMenuDescription(mpk, out List<string> subMenuItems);
            return string.Join(Environment.NewLine, new[] { "submenus: " + string.Join(", ", subMenuItems) }
                .Concat(menu.Select(m => $"{m.Key} -> {m.Value}, Undo:{m.Value.UndoBehavior}, CommandObjects:{m.Value.RequiresCommandObjects}")));
        }

        [Job("fplugin-settings", "ASSEMBLY ENUMNAME - prints the settings command ids of the enum ENUMNAME in ASSEMBLY and its members by category")]
        static string Settings(string[] args)
        {
            var settings = new SettingsConfiguration(args[1], args[0], null, null, false, null);
            SortedDictionary<string, List<string>> structure = settings.GetSettingsStructure(out List<string> withoutCategory);
            return string.Join(Environment.NewLine, new[] { "commands: " + string.Join(", ", settings.GetSettingsCommandIds()) }
                .Concat(structure.Select(c => $"{c.Key}: {string.Join(", ", c.Value)}"))
                .Concat(new[] { "without category: " + string.Join(", ", withoutCategory) }));
        }
    }
}
