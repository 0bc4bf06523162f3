namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Takes a new value of an array attribute that an ACF added with callbacks.</summary>
    public delegate void SetArrayAttributeCallback<T>(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, IArrayAccess<T> newValue, bool checkOnly);
}
