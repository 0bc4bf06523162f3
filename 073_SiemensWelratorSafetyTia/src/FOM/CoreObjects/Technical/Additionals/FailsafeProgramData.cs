/*
 * Groups the objects a failsafe program operation needs and converts the data recorded by the last
 * compile. That data lives in the compilation-info model as core arrays and maps of strings, and
 * here it becomes ObjectId, TypeId, Guid and string collections. The properties are filled by
 * setting them, and CheckRequired confirms that the essential ones are present.
 * StoreUsedObjectsInfo and StoreUsedFunctionVersions write the sets back for the next compile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Linq.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  class FailsafeProgramData : IFProgramData
  {
    /// <summary>
    /// Checks eight properties in a fixed order and throws an ArgumentException naming the first
    /// one that is null. ReleaseManagementService is not among them.
    /// </summary>
    public void CheckRequired()
    {
      if(Fcpu == null)
        throw new ArgumentException("Fcpu");
      if(FCpuModel == null)
        throw new ArgumentException("CpuModel");
      if(FailsafeObjectFactory == null)
        throw new ArgumentException("FailsafeObjectFactory");
      if(TechnicalCoreObjectsBlFactory == null)
        throw new ArgumentException("TechnicalCoreObjectsBlFactory");
      if(CompilationInfoModel == null)
        throw new ArgumentException("CompilationInfoModel");
      if(CpuCore == null)
        throw new ArgumentException("CPuCore");
      if(BlockQueries == null)
        throw new ArgumentException("BlockQueries");
      if(UdtQueries == null)
        throw new ArgumentException("UdtQueries");
    }

    #region properties
    public IFCpu Fcpu { get; set; }
    public ICoreObject CpuCore { get; set; }
    public IFCpuModel FCpuModel { get; set; }
    public IFailsafeObjectFactory FailsafeObjectFactory { get; set; }
    public IFomTechnicalCoreObjectsBlFactory TechnicalCoreObjectsBlFactory { get; set; }
    public IFailsafeCompilationInfoModel CompilationInfoModel { get; set; }
    public IBlockQueries BlockQueries { get; set; }
    public IUdtQueries UdtQueries { get; set; }

    /// <summary>
    /// Each read calls the factory again with the current Fcpu and FCpuModel, so both must be set
    /// first.
    /// </summary>
    public IPasswordReader PasswordReader
    {
      get
      {
        return TechnicalCoreObjectsBlFactory.CreatePasswordReader(Fcpu, FCpuModel);
      }
    }
    public IPasswordWriter PasswordWriter
    {
      get
      {
        return TechnicalCoreObjectsBlFactory.CreatePasswordWriter(Fcpu, FCpuModel);
      }
    }
    public IFailsafeReleaseManagementService ReleaseManagementService { get; set; }
    /// <summary>
    /// This is an iterator, so nothing is read or parsed until the sequence is enumerated. A
    /// malformed id only fails at that point, and every enumeration reads the stored array again.
    /// </summary>
    public IEnumerable<ObjectId> UsedObjectsFromLastCompile
    {
      get
      {
        // This reads FailsafeCompilationInfo without asking HasFailsafeCompilationInfo, so a
        // compilation info is expected to exist here, as it is in the other getters that lack that
        // check.
        if(CompilationInfoModel.FailsafeCompilationInfo.UsedObjects != null)
        {
          foreach(string value in CompilationInfoModel.FailsafeCompilationInfo.UsedObjects)
          {
            yield return ObjectId.Parse(value);
          }
        }
      }
    }
    public IEnumerable<ObjectId> UsedObjectsBlockNumberRelatedFromLastCompile
    {
      get
      {
        if(CompilationInfoModel.FailsafeCompilationInfo.UsedObjectsBlockNumberRelated.IsNullOrEmpty())
        {
          return Enumerable.Empty<ObjectId>();
        }
        // Select is deferred, so ObjectId.Parse runs as the caller enumerates, not when the
        // property is read.
        return CompilationInfoModel.FailsafeCompilationInfo.UsedObjectsBlockNumberRelated
          .Select(t => ObjectId.Parse(t));
      }
    }
    public IEnumerable<TypeId> UsedTypesFromLastCompile
    {
      get
      {
        if(!CompilationInfoModel.FailsafeCompilationInfo.UsedTypes.IsNullOrEmpty())
        {
          foreach(string value in CompilationInfoModel.FailsafeCompilationInfo.UsedTypes)
          {
            // Each stored string holds a number: "42" is converted to 42 and then cast to TypeId.
            yield return (TypeId)Convert.ToInt32(value);
          }
        }
      }
    }
    /// <summary>
    /// A new dictionary and new hash sets are built on every read, so changes the caller makes do
    /// not reach the stored map.
    /// </summary>
    public Dictionary<Guid, HashSet<Guid>> UsedLibraryGuidsFromLastCompile
    {
      get
      {
        var convertedResult = new Dictionary<Guid, HashSet<Guid>>();
        CoreMap resultFromCore = CompilationInfoModel.FailsafeCompilationInfo.UsedLibraryGuids;
        if(resultFromCore.IsNullOrEmpty())
        {
          return convertedResult;
        }
        foreach(string key in resultFromCore.Keys)
        {
          // Each map value is cast to CoreArrayGuid; a value of another type throws
          // InvalidCastException.
          var value = (CoreArrayGuid)resultFromCore[key];
          // Each key must parse as a Guid, and Dictionary.Add throws if two keys parse to the same
          // Guid.
          convertedResult.Add(Guid.Parse(key), value.ToHashSet());
        }
        return convertedResult;
      }
    }

    public string VersionOfUsedObjectsFromLastCompile
    {
      get
      {
        // Gives an empty string both when there is no compilation info and when the stored version
        // is null.
        return CompilationInfoModel.HasFailsafeCompilationInfo
          ? CompilationInfoModel.FailsafeCompilationInfo.VersionOfUsedObjects ?? String.Empty
          : String.Empty;
      }
    }

    public IEnumerable<string> UsedNvtsFromLastCompile
    {
#pragma warning disable S3242 // Method and property parameters should be declared with base types
      get
#pragma warning restore S3242 // Method and property parameters should be declared with base types
      {
        if(!CompilationInfoModel.HasFailsafeCompilationInfo
          || CompilationInfoModel.FailsafeCompilationInfo.UsedNamedValueTypes.IsNullOrEmpty())
        {
          return Enumerable.Empty<string>();
        }
        // ToArray copies the names, so the result does not change when the stored array is
        // replaced later.
        return CompilationInfoModel.FailsafeCompilationInfo.UsedNamedValueTypes.ToArray();
      }
    }
    #endregion

    /// <summary>
    /// Overwrites six compilation-info attributes on each call, and enumerates each argument
    /// sequence once. A null argument throws before all the attributes have been written.
    /// </summary>
    public void StoreUsedObjectsInfo(IEnumerable<ObjectId> usedObjects, IEnumerable<ObjectId> usedObjectsBlockNumberRelatedFromLastCompile, IEnumerable<TypeId> usedTypeIds, Dictionary<Guid, HashSet<Guid>> usedLibraryGuids, IEnumerable<string> usedNvts)
    {
      CompilationInfoModel.FailsafeCompilationInfo.UsedObjects = new CoreArrayString(usedObjects
        .Select(x => x.ToString()).ToArray());
      CompilationInfoModel.FailsafeCompilationInfo.UsedTypes = new CoreArrayString(usedTypeIds
        .Select(x => x.ToString()).ToArray());

      // The map is rebuilt from usedLibraryGuids, so entries from the last build are replaced.
      CoreMap convertedResult = new CoreMap();
      foreach(var keyValuePair in usedLibraryGuids)
      {
        convertedResult[keyValuePair.Key.ToString()] = new CoreArrayGuid(keyValuePair.Value.ToArray());
      }
      CompilationInfoModel.FailsafeCompilationInfo.UsedLibraryGuids = convertedResult;
      CompilationInfoModel.FailsafeCompilationInfo.UsedObjectsBlockNumberRelated = new CoreArrayString(
        usedObjectsBlockNumberRelatedFromLastCompile.Select(x => x.ToString()).ToArray());
      // The version is always written as "2.0", and this is the value
      // VersionOfUsedObjectsFromLastCompile returns afterwards.
      CompilationInfoModel.FailsafeCompilationInfo.VersionOfUsedObjects = "2.0";
      CompilationInfoModel.FailsafeCompilationInfo.UsedNamedValueTypes = new CoreArrayString(usedNvts.ToArray());
    }

    /// <summary>
    /// Reads and writes pass straight through to the compilation info without checking
    /// HasFailsafeCompilationInfo.
    /// </summary>
    public uint FunctionVersionIdentification
    {
      get
      {
        return CompilationInfoModel.FailsafeCompilationInfo.FunctionVersionId;
      }
      set
      {
        CompilationInfoModel.FailsafeCompilationInfo.FunctionVersionId = value;
      }
    }
    public IEnumerable<string> UsedFunctionVersionsFromLastCompile
    {
      get
      {
        if(!CompilationInfoModel.FailsafeCompilationInfo.UsedFunctionVersions.IsNullOrEmpty())
        {
          // ToList returns a copy; an empty new list is returned when nothing is stored.
          return CompilationInfoModel.FailsafeCompilationInfo.UsedFunctionVersions.ToList();
        }
        return new List<string>();
      }
    }
    public void StoreUsedFunctionVersions(IEnumerable<string> usedFunctionVersions)
    {
      // Replaces the stored list completely; ToString on each string returns it unchanged, and a
      // null element throws NullReferenceException.
      CompilationInfoModel.FailsafeCompilationInfo.UsedFunctionVersions = new CoreArrayString(usedFunctionVersions
        .Select(x => x.ToString()).ToArray());
    }
  }
}
