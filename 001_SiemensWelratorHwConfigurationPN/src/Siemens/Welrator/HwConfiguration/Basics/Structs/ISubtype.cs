namespace Siemens.Welrator.HwConfiguration.Basics.Structs
{
    public interface ISubtype
    {
        /// <summary>Whether the subtype names an interface module (IM).</summary>
        bool IM { get; }

        /// <summary>Whether the subtype names a submodule.</summary>
        bool Submodule { get; }
    }
}
