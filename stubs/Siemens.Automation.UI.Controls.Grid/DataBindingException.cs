// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.DataBindingException: a view data's
// rows and cells do not fit together (a key not found, a row twice ...).
using System;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class DataBindingException : Exception
    {
    }
}
