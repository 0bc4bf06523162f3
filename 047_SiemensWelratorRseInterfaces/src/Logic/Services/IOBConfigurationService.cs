using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Init must run before the checks, since they read controller data through the given services.
    /// </summary>
    public interface IOBConfigurationService
    {
        void Init(System.IServiceProvider serviceProvider);

        /// <summary>
        /// Checks a list of OBs for existens of RSECall and if one
        /// of the following rules are violated
        /// 1. No RSECall if block type BRIVOBEX or LAD and not loaded after compile
        /// 2. Not supported BRIVOBEX OBs are loadable
        /// If any rule is violated the returning ErrorInfo object contains some precious information
        /// </summary>
        IErrorInfo CheckOBRules(IRSECoreObject plcCoreObject,
                                                      System.Collections.Generic.IList<int> plcSupportedObs,
                                                      string rseDBName, int rseDBNumber, string rseFBName, int rseFBNumber,
                                                      System.Collections.Generic.List<int> tmpOBNumbersToDeleteRSECall,
                                                      System.Collections.Generic.List<int> tmpOBNumbersToInsertRSECall);

        /// <summary>
        /// Tells whether setting the RSE-call flag of one OB to newValue breaks a rule; details go
        /// into the errorInfo that is passed in.
        /// </summary>
        bool IsInsertRSECallInOBRuleViolated(int obNumber, bool newValue,
            IRseInstanceData instanceData, System.Collections.Generic.IList<int> supportedOBs, IErrorInfo errorInfo);

        /// <summary>
        /// Returns true, if a RSE call shall be inserted in the given OB.
        /// </summary>
        bool GetInsertRSECall(int obNumber,
                                    System.Collections.Generic.List<int> obNumbersToDeleteRSECall, 
                                    System.Collections.Generic.List<int> obNumbersToInsertRSECall,
                                     IRSECoreObject cpuCoreObject);

        /// <summary>
        /// Looks the OB up by number in the given CPU through the facade.
        /// </summary>
        bool ExistsOB(int obNumber, IRSECoreObject cpuCoreObject, IRSEIecplFacade rseIecplFacade);

        /// <summary>
        /// add true marks the OB to get an RSE call and false marks it to lose one; only the
        /// instance data is changed.
        /// </summary>
        void SetInsertRSECall(int obNumber, bool add, IRseInstanceData instanceData);

        /// <summary>
        /// Aligns the OB configuration in the instance data with the OBs that exist.
        /// </summary>
        void UpdatedOBConfigurationDataBasedOnExistingOBs(IRseInstanceData instanceData);

        /// <summary>
        /// CheckForCompile for OBNumbers
        /// </summary>
        /// <returns>true if controller need a compile for obnumbers</returns>
        bool CheckForNeedCompile(IRseInstanceData instanceData, System.Collections.Generic.List<int> plcAndRseSupportedObNumbers);
    }
}
