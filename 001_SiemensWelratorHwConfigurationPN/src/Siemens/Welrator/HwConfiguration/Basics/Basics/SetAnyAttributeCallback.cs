namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Takes a new value of an attribute that an ACF added with callbacks; with <paramref name="checkOnly"/> it only checks it.</summary>
    public delegate void SetAnyAttributeCallback<T>(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, T newValue, bool checkOnly);
}
