/*
 * Pairs a target's name with its software-target id; Id holds the array that was passed in.
 */
namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
    internal class TargetData
    {
        internal string Name { get; }

        internal byte[] Id { get; }

        internal TargetData(string name, byte[] id)
        {
            Name = name;
            Id = id;
        }
    }
}
