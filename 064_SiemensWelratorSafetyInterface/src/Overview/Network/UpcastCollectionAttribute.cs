/*
 * An attribute whose only state is the settable Supported flag, which stays false unless set where
 * applied.
 */
namespace Siemens.Welrator.Safety.Interface.Overview.Network
{
    public class UpcastCollectionAttribute : System.Attribute
    {
        public bool Supported { get; set; }
    }
}
