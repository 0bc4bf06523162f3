namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>How the tags of a module are rewired when its addresses change.</summary>
    public enum RewireTagsMode
    {
        Strict = 0,
        AlwaysCreate = 1,
        AdaptExistingTags = 2,
        CompleteRewire = 3,
        OnlyFixedTags = 4,
        OnlyMove = 5,
        RewireSilent = 6,
        Update = 7,
        UpdateLinks = 8,
        /// <summary>All tags of the module are rewired.</summary>
        All = 9
    }
}
