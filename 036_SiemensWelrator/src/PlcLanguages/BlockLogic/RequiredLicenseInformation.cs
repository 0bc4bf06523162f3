/*
 * Immutable carrier for a license's key, version and edition name, set only by the constructor and
 * read through getters.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public readonly struct RequiredLicenseInformation
    {
        public string Key { get; }
        public string Version { get; }
        public string EditionName { get; }
        public RequiredLicenseInformation(string key, string version, string editionName)
        {
            this.Key = key;
            this.Version = version;
            this.EditionName = editionName;
        }
    }
}
