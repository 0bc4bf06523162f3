namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// An operand in the controller that can be read and written online.
    /// </summary>
    /// <typeparam name="T1">Has an <c>out</c> variance.</typeparam>
    /// <typeparam name="T2">Has an <c>in</c> variance.</typeparam>
    public interface IOnlineOperand<out T1, in T2>
    {
        /// <summary>
        /// Reads a value.
        /// </summary>
        T1 Read();

        /// <summary>
        /// Writes a value.
        /// </summary>
        bool Write(T2 value);
    }
}
