// Stand-in for the host framework: Siemens.Automation.CommonServices.Printing.Content class FragmentedImage, an image of
// a printout split into fragments laid out in rows and columns (each fragment knows its neighbours).
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class FragmentedImage
    {
        public string Title { get; set; }

        public int FragmentColumns { get; set; }

        public int FragmentRows { get; set; }

        public IList<ImageFragment> ImageFragments { get; set; }
    }
}
