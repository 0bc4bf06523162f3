namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
        public enum SubslotDataCreator
    {
        ISubslotDataCreatorHelper
    }
}
