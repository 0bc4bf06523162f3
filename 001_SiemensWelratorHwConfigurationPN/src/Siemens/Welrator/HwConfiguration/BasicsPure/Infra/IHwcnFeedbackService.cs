using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BasicsPure.Infra
{
    /// <summary>
    /// A service a property adapter offers: the feedback messages its last write raised, by message id (e.g.
    /// "PropertySetFail_ReadOnly" when the property could not be set), with their texts.
    /// </summary>
    public interface IHwcnFeedbackService
    {
        IDictionary<string, string> FeedbackMessages { get; }
    }
}
