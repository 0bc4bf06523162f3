// Stands in for the DevExpress control library (no registry serves it): how the text of an appearance is
// laid out.
namespace DevExpress.Utils
{
    public class TextOptions
    {
        public Trimming Trimming { get; set; }
    }
}
