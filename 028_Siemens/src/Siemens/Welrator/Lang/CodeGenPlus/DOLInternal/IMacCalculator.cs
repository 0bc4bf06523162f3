namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal
{
    /// <summary>
    /// Calculates MACs of the code generator's output.
    /// </summary>
    public interface IMacCalculator
    {
        /// <summary>The MAC of the data for the PLC's security target (its target info: target id, public id, CSI mode).</summary>
        byte[] CalcMac(object targetInfo, byte[] data);
    }
}
