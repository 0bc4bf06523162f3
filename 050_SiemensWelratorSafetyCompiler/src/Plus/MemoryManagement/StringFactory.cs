/*
 * Offers string interning through the service container factory base by forwarding Clear and
 * GetString to one private LocalStringFactory. Each StringFactory instance therefore keeps its own
 * cache, and RegisterServices adds nothing to the container.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.ServiceStore;

namespace Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement
{
   internal class StringFactory : AbstractFactory, IStringFactory
   {
      private readonly LocalStringFactory m_StringFactory = new LocalStringFactory();
      public StringFactory(IServiceContainer serviceContainer)
         : base(serviceContainer)
      {
      }

      protected override void RegisterServices()
      {
      }

      public void Clear()
      {
         m_StringFactory.Clear();
      }

      public string GetString(string input)
      {
         return m_StringFactory.GetString(input);
      }
   }
}
