using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>Keeps computed data by object and key, so that it is not computed again.</summary>
    public interface ICacheService
    {
        bool Contains(ObjectId objectId, string key);

        bool Contains(ObjectId objectId, CacheScope scope, string key);

        CacheAccessCode LoadData<T>(ObjectId objectId, string key, out T value);

        CacheAccessCode LoadData<T>(ObjectId objectId, CacheScope scope, string key, out T value);

        void SaveData<T>(ObjectId objectId, string key, T value);

        void SaveData<T>(ObjectId objectId, CacheScope scope, string key, T value);
    }
}
