/*
 * Exposes RSE metadata as placeholder mappings keyed by string, alarm categories keyed by integer,
 * and lists of alarm text and send-and-acknowledge template defaults.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public interface IRseMetaDataService
    {
        void Init(IServiceProvider serviceProvider);

        IDictionary<string, IPlaceholderMapping> Placeholders { get; }
        IDictionary<int, IAlarmCategory> AlarmCategories { get; }
        IList<IAlarmDataTemplateDefaults> AlarmTextTemplates { get; }
        IList<IAlarmDataTemplateDefaults> AlarmSendAndAckTemplates { get; }
    }
}
