namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Gives the value of an array attribute that an ACF added with callbacks.</summary>
    public delegate IArrayAccess<T> GetArrayAttributeCallback<T>(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, IArrayAccess<T> defaultValue);
}
