// Stand-in for the host framework: when a grid shows its scroll bars.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum ScrollMode
    {
        /// <summary>A scroll bar only where the rows or columns do not fit.</summary>
        Auto,

        /// <summary>Both scroll bars, always.</summary>
        All
    }
}
