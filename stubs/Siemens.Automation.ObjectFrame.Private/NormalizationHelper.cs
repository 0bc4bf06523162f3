// Stands in for the host framework's object frame: brings the texts stored in the model to one Unicode
// form (composed, form C), so equal texts compare equal.
using System.Text;

namespace Siemens.Automation.ObjectFrame.Private
{
    public static class NormalizationHelper
    {
        public static string Normalize(string value)
        {
            return value?.Normalize(NormalizationForm.FormC);
        }
    }
}
