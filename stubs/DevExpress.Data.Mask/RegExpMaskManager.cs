// Stands in for the DevExpress control library (no registry serves it): the input mask that accepts text
// matching a regular expression.
using System.Text.RegularExpressions;
namespace DevExpress.Data.Mask
{
    public class RegExpMaskManager
    {
        private readonly Regex regex;

        public RegExpMaskManager(string editMask)
        {
            regex = new Regex("^(?:" + editMask + ")$");
        }

        // Whether the whole text matches the mask.
        public bool IsMatch(string text)
        {
            return regex.IsMatch(text ?? "");
        }
    }
}
