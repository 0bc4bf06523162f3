using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// <see cref="IRseAlarmTemplateService"/> defines the service to create a dictionary of all alarm-templates.
    /// The Type of template is the key of the dictionary, the value is the alarm-template.
    /// </summary>
    public interface IRseAlarmTemplateService
    {
        /// <summary>
        /// Init method for the service
        /// </summary>
        /// <param name="serviceProvider">the serviceprovider</param>
        void Init(System.IServiceProvider serviceProvider);

        /// <summary>
        /// Returns all alarm text templates in a dictionary.
        /// The key is the AlarmTextTemplateType, the value is the IAlarmDataTemplate itself. 
        /// </summary>
        /// <param name="instanceData">rseInstance</param>
        /// <returns>Dictionary of IAlarmTemplates</returns>
        IDictionary<string, IAlarmDataTemplate> GetAlarmTextTemplates(IRseInstanceData instanceData);

        /// <summary>
        /// Returns all alarm/send and alarm/sendack templates in a dictionary.
        /// The key is the AlarmTextTemplateType, the value is the IAlarmDataTemplate itself.
        /// </summary>
        /// <param name="instanceData">rseInstance</param>
        /// <returns>Dictionary of IAlarmTemplates</returns>
        IDictionary<string, IAlarmDataTemplate> GetAlarmSendAndAckTemplates(IRseInstanceData instanceData);
    }
}
