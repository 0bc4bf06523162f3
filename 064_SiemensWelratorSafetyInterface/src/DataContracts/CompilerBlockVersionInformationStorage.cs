/*
 * Defines a data-contract type holding seven version and identity strings for a compiled block,
 * kept in private readonly fields and exposed through getters. Each field carries its own
 * DataMember name, so renaming a field or property in code leaves the serialized form unchanged.
 * Changing a Name, however, stops payloads written under the previous name from being read into
 * that field. Visitors and serialized references use the abstract base, and Accept dispatches to
 * the ICompilerBlockVersionDispatcher Visit overload.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  /// <summary>
  /// KnownType lets a member declared as this base type deserialize the concrete subclass.
  /// </summary>
  [DataContract(Name = "CompilerBlockVersion", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  [KnownType(typeof(CompilerBlockVersionInformationStorage))]
  public abstract class CompilerBlockVersionStorageBase
  {
    public abstract TOut Accept<TIn, TOut>(ICompilerBlockVersionDispatcher<TIn, TOut> dispatcher, TIn data);
  }

  [DataContract(Name = "CompilerBlockVersionInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class CompilerBlockVersionInformationStorage : CompilerBlockVersionStorageBase
  {
        /// <summary>
        /// All seven fields are filled only by the internal constructor or by the serializer, so
        /// code outside this assembly obtains instances only through deserialization or through
        /// code in this assembly.
        /// </summary>
        [DataMember(Name = "SafetyProductVersion")]
    private readonly String m_SafetyProductVersion;

    public String SafetyProductVersion
    {
      get { return this.m_SafetyProductVersion; }
    }

        [DataMember(Name = "Step7ProductVersion")]
    private readonly String m_Step7ProductVersion;

    public String Step7ProductVersion
    {
      get { return this.m_Step7ProductVersion; }
    }

        [DataMember(Name = "SafetySystemVersion")]
    private readonly String m_SafetySystemVersion;

    public String SafetySystemVersion
    {
      get { return this.m_SafetySystemVersion; }
    }

        [DataMember(Name = "TargetPlcFamily")]
    private readonly String m_TargetPlcFamily;

    public String TargetPlcFamily
    {
      get { return this.m_TargetPlcFamily; }
    }

        [DataMember(Name = "CompilerAssemblyVersion")]
    private readonly String m_CompilerAssemblyVersion;

    public String CompilerAssemblyVersion
    {
      get { return this.m_CompilerAssemblyVersion; }
    }

        [DataMember(Name = "CompilerAssemblyName")]
    private readonly String m_CompilerAssemblyName;

    public String CompilerAssemblyName
    {
      get { return this.m_CompilerAssemblyName; }
    }

        [DataMember(Name = "CompilerAssemblyDescription")]
    private readonly String m_CompilerAssemblyDescription;

    public String CompilerAssemblyDescription
    {
      get { return this.m_CompilerAssemblyDescription; }
    }

    /// <summary>
    /// No argument is checked, so any of the strings may be null. They are stored in the order
    /// given, which matches the property order above.
    /// </summary>
    internal CompilerBlockVersionInformationStorage(String safetyproductversion, String step7productversion, String safetysystemversion, String targetplcfamily, String compilerassemblyversion, String compilerassemblyname, String compilerassemblydescription)
      {
        this.m_SafetyProductVersion = safetyproductversion;
        this.m_Step7ProductVersion = step7productversion;
        this.m_SafetySystemVersion = safetysystemversion;
        this.m_TargetPlcFamily = targetplcfamily;
        this.m_CompilerAssemblyVersion = compilerassemblyversion;
        this.m_CompilerAssemblyName = compilerassemblyname;
        this.m_CompilerAssemblyDescription = compilerassemblydescription;
      }
    /// <summary>
    /// Throws before visiting if the dispatcher is null; the data argument is passed through
    /// unchecked.
    /// </summary>
    public override TOut Accept<TIn, TOut>(ICompilerBlockVersionDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
