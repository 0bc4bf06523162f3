using Siemens.Welrator.Safety.Convert.Interfaces;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    /// <summary>
    /// Performs a additional fail safe upgrade to a cpu object. 
    /// </summary>
    internal interface IConvertTask
    {
        /// <summary>
        /// Must be called before Run, which works on the context and source version given here.
        /// </summary>
        void SetDependencies(IConvertContext context, ConvertFromVersion fromVersion);

        void Run();
    }
}
