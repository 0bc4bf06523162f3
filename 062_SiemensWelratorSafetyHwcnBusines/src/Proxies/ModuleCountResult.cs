namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    /// <summary>
    /// This enum is used for online offline comparison to verify 
    /// if a configuration with multimodule is possible or not.
    /// </summary>
    public enum ModuleCountResult
    {
        /// <summary>
        /// In case, if the value is in expected range,
        /// the multimodule configuration can be done
        /// </summary>
        Sucess,

        /// <summary>
        /// In case, the number of actual ROCKSs are greater 
        /// than SubModules present in offline configuration,
        /// the multimodule configuration cannot be done
        /// </summary>
        HighInvalidModuleCount,
           
        /// <summary>
        /// In case, the number of actual ROCKSs are lesser 
        /// than SubModules present in offline configuration,
        /// we need to set the change the SubModule count by writing dataset;
        /// then the multimodule configuration can be done
        /// </summary>
        LowInvalidModuleCount,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Missing = 3,
        PlusLess = 4,
        RestartRequired = 5,
        TooMany = 6,
    }
}
