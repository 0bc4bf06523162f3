// Stand-in for the host framework: the five-part version (V.W.X.Y.Z) of a package container.
namespace Siemens.Automation.CommonModel.ReleaseManagement
{
    public struct PackageContainerVersionData
    {
        public PackageContainerVersionData(int v, int w, int x, int y, int z)
        {
            V = v;
            W = w;
            X = x;
            Y = y;
            Z = z;
        }

        public int V { get; }

        public int W { get; }

        public int X { get; }

        public int Y { get; }

        public int Z { get; }
    }
}
