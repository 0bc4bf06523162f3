/*
 * Caches the default values of instance data block members. The key is the member after it has
 * been mapped back through the resolver's UnResolve, so repeated lookups read each member's value
 * only once.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
  internal class DefaultValueCache<T> : IDefaultValueCache<T>
  {
    private readonly Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IDataMemberResolverWithCache m_DataMemberResolver;
    private readonly Dictionary<IFDataMember, T> m_ValueCache = new Dictionary<IFDataMember, T>();

    public DefaultValueCache(
      Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IDataMemberResolverWithCache dataMemberResolver)
    {
      this.m_DataMemberResolver = dataMemberResolver;
    }

    public T GetDefaultValue(IFDataMember fdataMember)
    {
      T obj = default (T);
      // Null members and members of any other block kind skip the cache and return default(T), for
      // example 0 for int or null for a reference type.
      if (fdataMember != null && fdataMember.Block is IFInstanceDataBlock)
      {
        fdataMember = this.m_DataMemberResolver.UnResolve(fdataMember);
        // A cached value is returned even if the member's value changed after the first read.
        if (!this.m_ValueCache.TryGetValue(fdataMember, out obj))
        {
          obj = fdataMember.GetValue<T>();
          this.m_ValueCache[fdataMember] = obj;
        }
      }
      return obj;
    }
  }
}
