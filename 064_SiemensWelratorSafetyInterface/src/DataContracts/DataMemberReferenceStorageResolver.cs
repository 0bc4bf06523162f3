/*
 * Resolves a stored data-member reference, which is a block name plus a chain of qualifiers, to a
 * live interface member through double visitor dispatch. ResolveDataMemberReference sends the
 * storage into the reference dispatcher together with a Handlers pair. The block visit looks up
 * the block, then walks the qualifiers in order, giving each one the current container through
 * DataMemberDispatchData and using its result as the container for the next. Name qualifiers look
 * up a child by name and array qualifiers by index, and either one falls back to the caller's
 * not-found handler.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  internal class DataMemberReferenceStorageResolver
    : IDataMemberReferenceStorageResolver,
      IDataMemberReferenceDispatcher<DataMemberReferenceStorageResolver.Handlers, IInterfaceMember>,
      IDataMemberDispatcher<DataMemberReferenceStorageResolver.DataMemberDispatchData, IInterfaceMember>
  {

    /// <summary>
    /// Erases the generic member type so that one non-generic dispatcher implementation can serve
    /// every TMemberType.
    /// </summary>
    private class Handlers
    {
      public Handlers(Func<String, IContainedMembersBase<IInterfaceMember>> blockResolver, Func<String, IInterfaceMember> notFoundHandler)
      {
        this.BlockResolver = blockResolver;
        this.NotFoundHandler = notFoundHandler;
      }

      public Func<String, IContainedMembersBase<IInterfaceMember>> BlockResolver { get; }
      public Func<String, IInterfaceMember> NotFoundHandler { get; }
    }


    public TMemberType ResolveDataMemberReference<TMemberType>(DataMemberReferenceStorageBase storage, Func<String, IContainedMembersBase<TMemberType>> blockResolver, Func<String, TMemberType> notFoundHandler)
      where TMemberType : IInterfaceMember
    {
      if(storage == null)
      {
        throw new ArgumentNullException("storage");
      }
      if(blockResolver == null)
      {
        throw new ArgumentNullException("blockResolver");
      }
      // The lambdas adapt the typed callbacks to IInterfaceMember. The result is then cast back to
      // TMemberType, which throws InvalidCastException if the resolved member is of another type.
      return (TMemberType)storage.Accept<DataMemberReferenceStorageResolver.Handlers, IInterfaceMember>(this, new DataMemberReferenceStorageResolver.Handlers((string z) => (IContainedMembersBase<IInterfaceMember>)blockResolver(z), (string s) => notFoundHandler(s)));
    }

    IInterfaceMember IDataMemberReferenceDispatcher<Handlers, IInterfaceMember>.Visit(DataMemberOnBlockStorage datamemberonblockstorage, Handlers data)
    {
      if(datamemberonblockstorage == null)
      {
        throw new ArgumentNullException("datamemberonblockstorage");
      }

      if(data == null)
      {
        throw new ArgumentNullException("data");
      }

      var searchBase = data.BlockResolver(datamemberonblockstorage.BlockName);
      IInterfaceMember member = null;
      // Example: for block B with qualifiers a and b, a is resolved among B's children and then b
      // among a's children. A block with no qualifiers returns null, not the block.
      foreach(var memberReference in datamemberonblockstorage.Qualifiers)
      {
        member = memberReference.Accept<DataMemberDispatchData, IInterfaceMember>(this, new DataMemberDispatchData(data.NotFoundHandler, searchBase));
        if(member == null)
        {
          // A null from a qualifier, even after the not-found handler has run, ends the walk and
          // becomes the overall result.
          break;
        }
        // Every member except the last must itself be a container, otherwise this cast throws.
        searchBase = (IContainedMembersBase<IInterfaceMember>)member;
      }
      return member;
    }


    IInterfaceMember IDataMemberDispatcher<DataMemberReferenceStorageResolver.DataMemberDispatchData, IInterfaceMember>.Visit(QualifierNameIdentifierStorage qualifiernameidentifierstorage, DataMemberReferenceStorageResolver.DataMemberDispatchData data)
    {
      if(qualifiernameidentifierstorage == null)
      {
        throw new ArgumentNullException("qualifiernameidentifierstorage");
      }
      if(data == null)
      {
        throw new ArgumentNullException("data");
      }
      var result = data.SearchBase.GetChildByNameOrDefault(qualifiernameidentifierstorage.Name);
      if(result == null)
      {
        // The handler's return value is used as is, so the handler decides whether a miss yields a
        // substitute member or null.
        result = data.NotFoundHandler(qualifiernameidentifierstorage.Name);
      }
      return result;
    }


    IInterfaceMember IDataMemberDispatcher<DataMemberReferenceStorageResolver.DataMemberDispatchData, IInterfaceMember>.Visit(QualifierArrayIdentifierStorage qualifierarrayidentifierstorage, DataMemberReferenceStorageResolver.DataMemberDispatchData data)
    {
      if(qualifierarrayidentifierstorage == null)
      {
        throw new ArgumentNullException("qualifierarrayidentifierstorage");
      }
      if(data == null)
      {
        throw new ArgumentNullException("data");
      }
      // Only the index values select the child; the qualifier's name is compared afterwards.
      var result = data.SearchBase.GetChildByArrayIndexOrDefault(qualifierarrayidentifierstorage.ArrayAccess.ToArray());
      if(result == null)
      {
        result = data.NotFoundHandler(qualifierarrayidentifierstorage.Name);
      }
      // A found or substituted member whose name differs from the qualifier's name throws, so the
      // index and the name must agree.
      if(result != null && qualifierarrayidentifierstorage.Name != result.Name)
      {
        throw new System.InvalidOperationException("Member missmatch: " + qualifierarrayidentifierstorage.Name + " vs " + result.Name);
      }
      return result;
    }


    /// <summary>
    /// Created fresh for each qualifier, so each visit sees the container reached so far.
    /// </summary>
    private class DataMemberDispatchData
    {
      public DataMemberDispatchData(Func<string, IInterfaceMember> notFoundHandler, IContainedMembersBase<IInterfaceMember> searchBase)
      {
        this.NotFoundHandler = notFoundHandler;
        this.SearchBase = searchBase;
      }

      public IContainedMembersBase<IInterfaceMember> SearchBase { get; }
      public Func<String, IInterfaceMember> NotFoundHandler { get; }
    }

  }
}
