using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Reads FB parameter data and creates user FBs; call Init before use.
    /// </summary>
    public interface IUserBlockServiceProvider
    {
        void Init(System.IServiceProvider serviceProvider);
        /// <summary>
        /// Load all FBParameter Info Data from USB or OPP database file
        /// </summary>
        /// <param name="parent">Parent PLC object</param>
        /// <returns>List of all FBParameter Info Data</returns>
        List<SingleUserBlockParameterData> GetFBParameterInfoDataInformation(IRSECoreObject parent, int fbNumber);

        /// <summary>
        /// Create a new user block FB
        /// </summary>
        ICodeBlock CreateFB(IRSECoreObject parent,
                            List<SingleUserBlockParameterData> singleUserBlockParameterDatas,
                            string fbName,
                            int fbNumber,
                            NameObjectCollection initialValues);

        /// <summary>
        /// Tells whether the DB is an instance DB of the given FB.
        /// </summary>
        bool IsDBInstanceDBOfFB(IRSECoreObject dbBlock, IRSECoreObject fbBlock);
    }
}
