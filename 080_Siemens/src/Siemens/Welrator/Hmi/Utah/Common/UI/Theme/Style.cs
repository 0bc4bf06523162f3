namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
    /// <summary>
    /// Visual style used for drawing
    /// </summary>
    public enum Style { WindowsNative, Flat };
}
