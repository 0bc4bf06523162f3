/*
 * Holds the meta description a subscription was created with, exposing it unchanged as
 * Description.
 */
namespace Siemens.Welrator.Lang.Common.Notification
{
    internal class MetaSubscription : IMetaSubscription
    {
        public MetaSubscription(IMetaDescription metaDescription)
        {
            Description = metaDescription;
        }

        public IMetaDescription Description { get; }
    }
}
