/*
 * Moves the last-compile data of an F-CPU's fail-safe program from expando entries into the
 * modeled attributes of its compilation info core object. Two kinds of data are handled in turn:
 * used objects related to block numbers, written as a string array, and used library GUIDs,
 * written as a map. Each kind is converted before its expando entries are cleared by setting them
 * to null. CPUs without a fail-safe program or without compilation info are skipped.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   internal class FailsafeCompilationInfoExpandoToFailsafeCompilationInfoTask : BaseConvertTask<MainConvertContext>
   {
      private const string ExpandoAttributeNameUsedLibraryGuids = "UsedLibraryGuidsExpando";

      private const string ExpandoAttributeNameUsedObjectsBlockNumberRelated = "UsedObjectsBlockNumberRelatedExpando";

      /// <summary>
      /// Reads through Context.FCpu on each access, so it is only touched after Run has checked
      /// IsFCpu.
      /// </summary>
      private IFProgram FProgram
      {
         get
         {
            return Context.FCpu.FailsafeProgram;
         }
      }

      public override void Run()
      {
         if (Context.IsFCpu && FProgram.HasCompilationInfo)
         {
            var compilationInfoAsCoreObject = FProgram.CompilationInfo.ExtractEncapsulatedCoreObject();

            ConvertUsedObjectsBlockNumberRelatedExpandoIntoModeledAttribute(compilationInfoAsCoreObject);
            DeleteObsoleteExpandoEntries(compilationInfoAsCoreObject, new[] { ExpandoAttributeNameUsedObjectsBlockNumberRelated });

            ConvertUsedLibraryGuidsExpandoIntoModeledAttribute(compilationInfoAsCoreObject);
            // Library entries are stored one per library, named by the prefix followed by the
            // library GUID in default string format, so only names derived from the current keys
            // are cleared.
            DeleteObsoleteExpandoEntries(compilationInfoAsCoreObject,
                                         FProgram.UsedLibraryGuidsFromLastCompile.Keys.Select(t => string.Format("{0}{1}", ExpandoAttributeNameUsedLibraryGuids, t)));
         }
      }

      private void ConvertUsedObjectsBlockNumberRelatedExpandoIntoModeledAttribute(ICoreObject failsafeCompilationInfo)
      {
         IEnumerable<ObjectId> objectIds = FProgram.UsedObjectsBlockNumberRelatedFromLastCompile;

         // Each ObjectId is stored in its ToString form; an empty collection gives an empty array.
         failsafeCompilationInfo.GetAttributeSet<IFailsafeCompilationInfo>().UsedObjectsBlockNumberRelated = new CoreArrayString(objectIds.Select(x => x.ToString()).ToArray());
      }

      private void ConvertUsedLibraryGuidsExpandoIntoModeledAttribute(ICoreObject failsafeCompilationInfo)
      {
         Dictionary<System.Guid, HashSet<System.Guid>> libraryVersionHashMap = FProgram.UsedLibraryGuidsFromLastCompile;
         var libraryGuidMap = new CoreMap();
         foreach (KeyValuePair<System.Guid, HashSet<System.Guid>> kvp in libraryVersionHashMap)
         {
            // Example: a library GUID with a set of two version GUIDs becomes one map entry, keyed
            // by the library GUID string, holding a two-element GUID array.
            libraryGuidMap.Add(kvp.Key.ToString(), new CoreArrayGuid(kvp.Value.ToArray()));
         }
         failsafeCompilationInfo.GetAttributeSet<IFailsafeCompilationInfo>().UsedLibraryGuids = libraryGuidMap;
      }

      private void DeleteObsoleteExpandoEntries(ICoreObject failsafeCompilationInfo, IEnumerable<string> entryNames)
      {
         IGenericAttributeSet expando = failsafeCompilationInfo.GetGenericAttributeSet<IFailsafeCompilationInfoExpando>(true);

         foreach (string name in entryNames)
         {
            expando.SetAttribute(name, null);
         }
      }
   }
}
