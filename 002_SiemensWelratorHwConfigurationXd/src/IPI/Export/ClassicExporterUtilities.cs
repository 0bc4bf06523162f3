/*
 * Maps an order number (mlfb) to a Subtype by prefix lookup in two fixed tables. It also derives
 * port and interface subtypes for submodules from their parent's subtype, counts CP entries in a
 * module attribute map, and decides whether a node's name places it directly under a given parent.
 * GetSubtype is the only instance member. It reads the regular table first and consults the
 * special table only when nothing matched there. The classic station export uses these helpers to
 * tag each node and to group children under their parent.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
   internal class ClassicExporterUtilities
   {
      //============================================================================
      // private data
      //============================================================================
      //Dictionary key -> mlfb value -> Subtype
      private readonly IDictionary<string, string> m_Subtypes = new Dictionary<string, string>
      {
         {"6ES7 31", "S7300.CPU"},
         { "6FC5 31", "S7300.CPU"},
         { "6ES7 41", "S7400.CPU"},
         { "6ES7 151", "ET200S.CPU"},
         {"_S7H_6ES7_314_ET200S","ET200S.CPU"},
         { "6ES7 154", "ET200Pro.CPU"},
         { "6ES7 61", "PC.CPU.WinLC"},
         { "6ES7 677", "PC.CPU.S7mEC"},
         { "6ES7 671", "PC.CPU.WinACMP"},
         { "6GK7 342", "S7300.CP.PB"},
         { "6GK7 343-5", "S7300.CP.PB"},
         { "6GK7 343-1", "S7300.CP.IE"},
         { "6GK7 443-1", "S7400.CP.IE"},
         { "6GK7 443-5", "S7400.CP.PB"}, //For CP443-5 with Product version 3 OrderNumber will be "6GK7 443-5". In the older
         //ones it was "6GK7 443-5EX02"
         { "6GK1 541", "PC.CP.PB"},
         { "6GK1 551", "PC.CP.PB"},
         { "6GK1 561", "PC.CP.PB"},
         { "6GK1 562", "PC.CP.PB"},
         { "6GK1 571", "PC.CP.PB"},
         { "6GK1 141", "PC.CP.IE"},
         { "6GK1 151", "PC.CP.IE"},
         { "6GK1 160", "PC.CP.IE"},
         { "6GK1 161", "PC.CP.IE"},
         { "6GK1 162", "PC.CP.IE"},
         { "CP 1616 onboard", "PC.CP.IE"},//This is needed as onboard CP have no mlfb
         { "IE_CP", "PC.CP.IE"},
         { "6AU1 2", "S7300.CPU.Simotion_C"},
         { "6AU1 4", "S7300.CPU.Simotion_D"},
         { "6AU1 3", "PC.CPU.Simotion_P"},
         
      };
      /// <summary>
      /// Consulted only when no key of m_Subtypes is a prefix of the order number, and then only
      /// for nodes whose invariant type name contains "CPU".
      /// </summary>
      private readonly IDictionary<string, string> m_SpecialSubtypes = new Dictionary<string, string>
      {
         { "_S7H_HSP_6ES7_151", "ET200S.CPU"},
         { "_S7H_HSP_6ES7_154", "ET200Pro.CPU"}
      };

      //============================================================================
      // public methods
      //============================================================================
      internal Subtype GetSubtype(string mlfb, string inVariantTypeName)
      {
         // A null or empty order number gives null, which the caller treats as a node without
         // subtype and skips.
         if (string.IsNullOrEmpty(mlfb))
         {
            return null;
         }
         string orderNumber = mlfb;
         Subtype subtype = null;
         foreach (var m_Subtype in m_Subtypes)
         {
            //To handle V prefix. Ex: "V_CPU 319F-3 PN/DP"
            if (orderNumber.Contains(":"))
            {
               // This runs on every pass of the loop, so each pass cuts through the next colon.
               // For example, "V:6ES7 315-2EH14" becomes "6ES7 315-2EH14" before the first key is
               // compared, and it then matches "6ES7 31".
               orderNumber = orderNumber.Substring(orderNumber.IndexOf(':') + 1);
            }
            if (orderNumber.StartsWith(m_Subtype.Key))
            {
               // A later matching key overwrites an earlier one, so the last match in enumeration
               // order is returned. StartsWith(string) compares case-sensitively and
               // culture-sensitively.
               subtype = Subtype.Get(m_Subtype.Value);
            }
         }
         if (subtype == null)
         {
            // The fallback runs only when the regular table gave nothing. The callers here pass
            // string.Empty rather than null when the invariant type name is missing.
            foreach (var specialSubtype in m_SpecialSubtypes)
            {
               //For CPU 6ES7 151-xxx or 6ES7 154-xxx in HSP.SI folder (Which doesn't have  valid mlfb),InVariantTypeName contains "_S7H_HSP_" string along with CPU's mlfb
               if (orderNumber.StartsWith(specialSubtype.Key) && inVariantTypeName.Contains("CPU"))
               {
                  subtype = Subtype.Get(specialSubtype.Value);
               }
            }
         }
         return subtype;
      }


      /// <summary>
      /// Builds a submodule subtype from part 0 of the parent subtype plus a fixed suffix, chosen
      /// by port or interface and by whether the parent is a CPU or a CP. For example, a CP parent
      /// whose part 0 is "S7300" gives "S7300.CP.Port" for a port.
      /// </summary>
      internal static string GetSubModulesSubtype(string parentSubtype, bool isPort)
      {
         Subtype subtype = Subtype.Get(parentSubtype);
         if (isPort)
         {
            if (subtype.CPU)
            {
               return subtype.GetPart(0) + "." + "CPU.Port";
            }
            else if (subtype.CP)
            {
               return subtype.GetPart(0) + "." + "CP.Port";
            }
         }
         else
         {
            if (subtype.CPU)
            {
               return subtype.GetPart(0) + "." + "CPU.Interface";
            }
            else if (subtype.CP)
            {
               return subtype.GetPart(0) + "." + "CP.Interface";
            }
         }
         // A parent that is neither CPU nor CP gives null for both ports and interfaces.
         return null;
      }

      internal static int GetCpCount(IDictionary<string, IDictionary<string, object>> allModuleAttributes)
      {
         int cpCount = 0;
         foreach (var moduleAttributes in allModuleAttributes)
         {
            object subtypeObject;
            // Entries without a "Subtype" attribute are skipped. The stored value is turned back
            // into a string and parsed again, so each entry whose subtype has the CP flag adds
            // exactly one.
            if (moduleAttributes.Value.TryGetValue("Subtype", out subtypeObject) && Subtype.Get(subtypeObject.ToString()).CP)
            {
               cpCount++;
            }
         }
         return cpCount;
      }

      /// <summary>
      /// True when the child's name, once its short name and the separating backslash are removed
      /// from the end, equals the parent's name exactly (ordinal, case-sensitive).
      /// </summary>
      internal static bool IsRequiredSubmodule(string parentAttributeName, string childAttributeName, string childShortName)
      {
         // TrimEnd treats the short name as a set of characters, so it strips every trailing
         // character that appears anywhere in it rather than removing the suffix once. For
         // example, "Rack\CPU\PN" with short name "PN" becomes "Rack\CPU\" and then "Rack\CPU"
         // once trailing backslashes are trimmed.
         var currFullAttributeName = childAttributeName.TrimEnd(childShortName.ToCharArray());
         currFullAttributeName = currFullAttributeName.TrimEnd('\\');
         return string.Equals(parentAttributeName, currFullAttributeName);
      }
   }
}
