namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    /// <summary>
    /// The class Interface of the AS object model, version 1 (the data interface of a block or of a controller area):
    /// the ids of its attributes the upload reads. The model's numbers are not in this tree; the ones here are free in
    /// it (after those of the upload's Constants).
    /// </summary>
    internal static class Interface
    {
        internal enum eAttribute : uint
        {
            /// <summary>The sparse array of the line comments (IFR), one element per part.</summary>
            LineComments = 9108u
        }
    }
}
