// Stand-in for the host framework: Siemens.Automation.CommonServices.Printing.Content class ImageFragment, one fragment of
// a fragmented image: its image, its number (from 1, row by row) and the numbers of its neighbours (0: none).
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class ImageFragment
    {
        public IImageObject TheImage { get; set; }

        public int Number { get; set; }

        public int FragmentNumberLeft { get; set; }

        public int FragmentNumberRight { get; set; }

        public int FragmentNumberTop { get; set; }

        public int FragmentNumberBottom { get; set; }
    }
}
