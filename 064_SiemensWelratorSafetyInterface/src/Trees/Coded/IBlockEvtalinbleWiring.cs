namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Has no access modifier, so it is internal by default.
    /// </summary>
    interface IBlockEvtalinbleWiring
    {
        /// <summary>
        /// Manually wire a IBlockEvtalinble to another IBlockEvtalinble
        /// </summary>
        /// <center>
        /// ┌────────┐
        /// │        │
        /// │        │
        /// ├───X────┘
        /// │
        /// │
        /// </center>
        /// <param name="blockEvtalinble"></param>
        /// <returns></returns>
        IBlockEvtalinble WireTo(IBlockEvtalinble blockEvtalinble);
    }
}
