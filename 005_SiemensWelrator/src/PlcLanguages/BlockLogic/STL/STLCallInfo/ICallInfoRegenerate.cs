using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// interface for updating the call information in case a parameter type is auto in an API V4 netowrk 
    /// </summary>
    public interface ICallInfoRegenerate : ICallInfo
    {
        /// <summary>
        /// Sets the default template operand with POINTER variables.
        /// </summary>
        void SetDefaultTemplateParameters();

        /// <summary>
        /// Sets the template parameters according to the pk interface of the called block with respect to the pk interface of the findings of the actTypeInfo. 
        /// </summary>
        /// <returns></returns>
        bool SetTemplateParameterWithCheckParameterType();
    }
}
