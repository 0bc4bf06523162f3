/*
 * Declares a callback type that takes a property value as an object and returns a bool.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret
{
    public delegate bool PreValidationValueCallback(object propertyValue);
}
