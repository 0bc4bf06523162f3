namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Gives the value of an attribute that an ACF added with callbacks.</summary>
    public delegate T GetAnyAttributeCallback<T>(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, T defaultValue);
}
