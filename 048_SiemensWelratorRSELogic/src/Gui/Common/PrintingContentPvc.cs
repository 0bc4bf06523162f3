namespace Siemens.Welrator.RSE.Gui.Common
{
    /// <summary>The priority with which a property of the RSE settings is printed (the order within its section).</summary>
    public enum PrintingContentPvc
    {
        Priority1 = 1
    }
}
