/*
 * Hands out the flag service that matches a CPU's kind: plus CPUs get a PlusCompilerFlagService
 * and all others get a ClassicCompilerFlagService.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using ICompilerFlagFactory = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals.ICompilerFlagFactory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
    /// <summary>
    /// A factory the provide CompilerFlagServices.
    /// </summary>
    internal class CompilerFlagFactory : AbstractFactory, ICompilerFlagFactory
    {
        /// <summary>
        /// Created on first request and then reused for every plus CPU, so its registered-block set
        /// is shared by all of them.
        /// </summary>
        private ICompilerFlagServiceInternal m_PlusCompilerFlagService;

        /// <summary>
        /// The same lazy single instance as the plus field, shared by every non-plus CPU that is
        /// served through this factory.
        /// </summary>
        private ICompilerFlagServiceInternal m_ClassicCompilerFlagService;

        public CompilerFlagFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        /// <summary>Gets a instance of <c>ICompilerFlagServiceInternal</c>.</summary>
        /// <param name="fCpu">The failsafe CPU.</param>
        /// <returns>
        /// A instance of <c>PlusCompilerFlagService</c> if the <paramref name="fCpu"/>
        /// isPlus=true, otherwise a instance of <c>ClassicCompilerFlagService</c>.
        /// </returns>
        public ICompilerFlagServiceInternal GetCompilerFlagService(ICpuBase fCpu)
        {
            // The choice rests only on IsPlus. Repeated calls for the same kind return the same
            // instance, which lets registrations made in one call be executed in a later one.
            if (fCpu.TypeInformation.IsPlus)
            {
                if (m_PlusCompilerFlagService == null)
                {
                    m_PlusCompilerFlagService = new PlusCompilerFlagService();
                }
                return m_PlusCompilerFlagService;
            }
            else
            {
                if (m_ClassicCompilerFlagService == null)
                {
                    m_ClassicCompilerFlagService = new ClassicCompilerFlagService();
                }
                return m_ClassicCompilerFlagService;
            }
        }
    }
}
