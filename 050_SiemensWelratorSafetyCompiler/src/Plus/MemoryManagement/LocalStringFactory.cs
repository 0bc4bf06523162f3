/*
 * Interns strings. The first instance seen of each value, compared ordinally, is cached and
 * returned for every later equal input, so equal strings share one object. Access is serialized on
 * one lock, and Dispose empties the cache.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.ServiceStore;

namespace Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement
{
   internal class LocalStringFactory : IStringFactory, IDisposable
   {
      private readonly Dictionary<string, string> m_Cache = new Dictionary<string, string>(StringComparer.Ordinal);
      private readonly object m_Lock = new object();

      public void Clear()
      {
         lock (m_Lock)
         {
            m_Cache.Clear();
         }
      }

      public string GetString(string input)
      {
         lock (m_Lock)
         {
            string result;
            // A null input makes the dictionary lookup throw ArgumentNullException.
            if (!m_Cache.TryGetValue(input, out result))
            {
               m_Cache[input] = input;
               result = input;
            }
            return result;
         }
      }

      public void Dispose()
      {
         Clear();
      }
   }
}
