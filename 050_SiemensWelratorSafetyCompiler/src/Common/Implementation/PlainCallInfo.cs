using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Compiler.Common.Implementation
{
  /// <summary>
  /// Represents a Plain text call Safety call.
  /// </summary>
  internal class PlainCallInfo : IPlainCallInfo
  {
    /// <summary>
    /// Ctor of PlainTextCall.
    /// </summary>
    /// <param name="calledInstanceInfo">The ICalledInstanceInfo to process.</param>
    public PlainCallInfo(ICalledInstanceInfo calledInstanceInfo) 
    {
      if (null == calledInstanceInfo)
      {
        throw new System.ArgumentNullException("calledInstanceInfo");
      }

      // Resolve everything early (compiletime instead of runime) to prevent hard to find bugs
      Resolve(calledInstanceInfo);
    }

    /// <summary>
    /// Ctor of PlainTextCall.
    /// </summary>
    /// <param name="instanceDataBlock">The IFInstanceDataBlock to process.</param>
    public PlainCallInfo(IFInstanceDataBlock instanceDataBlock)
    {
      if (null == instanceDataBlock)
      {
        throw new System.ArgumentNullException("instanceDataBlock");
      }

      Resolve(instanceDataBlock);
    }

    /// <summary>
    /// Gets if the called Safety function block is a multi instance.
    /// </summary>
    public bool IsMultiInstance
    {
      get; private set;
    }

    /// <summary>
    /// Gets the called multi instance data member. If "m_InstanceDataBlock" is not a multi instance this property is invalid.
    /// </summary>
    /// <returns>
    /// The multi instance datamember.
    /// </returns>
    public IFDataMember CalledMultiInstance
    {
      get
      {
        if (false == IsMultiInstance)
        {
          throw new System.InvalidOperationException("The PlainCallInfo is no multi instance.");
        }
        return m_MultiInstance;
      }
    }

    /// <summary>
    /// Gets the called single instance datablock. If "m_InstanceDataBlock" is a multi instance this property is invalid.
    /// </summary>
    /// <returns>
    /// The single instance datablock.
    /// </returns>
    public IFInstanceDataBlock CalledSingleInstance
    {
      get
      {
        if (true == IsMultiInstance)
        {
          throw new System.InvalidOperationException("The PlainCallInfo is a multi instance. No single instance datablock available!");
        }
        return m_InstanceDataBlock;
      }
    }

    /// <summary>
    /// Resolve the internal member for every property, based on a given ICalledInstanceInfo.
    /// </summary> 
    /// <param name="calledInstanceInfo">The ICalledInstanceInfo to process.</param>
    private void Resolve(ICalledInstanceInfo calledInstanceInfo)
    {
      // IsMultiInstance is set first because the getters of CalledMultiInstance and
      // CalledSingleInstance check it, and exactly one of the two fields is filled depending on
      // it.
      IsMultiInstance = calledInstanceInfo.IsMultiInstance;

      if (true == IsMultiInstance)
      {
        ResolveMutliInstance(calledInstanceInfo);
      }
      else
      {
        m_InstanceDataBlock = calledInstanceInfo.InstanceDataBlock;
      }
    }

    /// <summary>
    /// Resolve the internal member for every property, based on a given IFInstanceDataBlock.
    /// </summary> 
    /// <param name="instanceDataBlock">The IFInstanceDataBlock to process.</param>
    private void Resolve(IFInstanceDataBlock instanceDataBlock)
    {
      // A data block passed in directly is always treated as a single instance, so
      // CalledMultiInstance throws for objects built this way.
      m_InstanceDataBlock = instanceDataBlock;
      IsMultiInstance = false;
    }

    /// <summary>
    /// Resolve the multi instance datamember.
    /// </summary>
    /// <param name="calledInstanceInfo">The ICalledInstanceInfo to resolve the multi instance of.</param>
    private void ResolveMutliInstance(ICalledInstanceInfo calledInstanceInfo)
    {
      // Casts throw InvalidCastException when the info, its access or its member does not
      // implement these interfaces; this surfaces at construction, not at first use.
      var instanceDb = calledInstanceInfo.BlockParent;
      ISimaticStorage simStorage = (ISimaticStorage)calledInstanceInfo.MultiInstanceAccess;

      IMemberBase identMember = (IMemberBase)simStorage.GetMember();
      string name = identMember.Name;

      // The multi instance is found by name among the children of the parent block's interface; if
      // no child has that name, the member may be null and CalledMultiInstance would return it.
      IFDataMember member = ((IContainedMembersBase<IFDataMember>)instanceDb.BlockInterface).GetChildByName(name);
      m_MultiInstance = member;
    }

    /// <summary>
    /// The single instance data block of this instance.
    /// </summary>
    private IFInstanceDataBlock m_InstanceDataBlock;

    /// <summary>
    /// The multi instance of this instance.
    /// </summary>
    private IFDataMember m_MultiInstance;
  }
}
