/*
 * Browse modes; no member is zero, so an unset BrowseModes value matches no name.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
    public enum BrowseModes
    {
        NoMode = -1,
        StandAlone = 1,
        History = 100,
    }
}
