using System.Xml.Serialization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// IAddressRange represents an input/output address range<br/>
    /// to control a failsafe peripheral element by f-blocks or other objects an application needs an address to read
    /// and write signals of a specified channel in input/output (peripheral) area:<br/>
    /// as an example:<br/>
    /// F_DI_1oo1 requires its externals in its 'pv' parameter a valid input address referenced by an address range<br/>
    /// if the application places instance F_DI_1oo1 into 'i' region of DB23 by setting pv@I0.0,ModuleSize:=BYTE#1<br/>
    /// the address range for pv will be i0.0-i0.7<br/>
    /// an pv address range always covers an input address range
    /// </summary>
    public interface IFailsafeAddressRange
    {
        IFailsafeAddress StartAdress { get; }

        /// <summary>
        /// Last address, inclusive. In the same example it is I0.7.
        /// </summary>
        IFailsafeAddress EndAdress { get; }
        
        /// <summary>
        /// Number of bits from start to end inclusive. I0.0 to I0.7 gives 8.
        /// </summary>
        int IncludedBitCount { get; }

        /// <summary>
        /// Input or output area that the range lies in.
        /// </summary>
        OperandRange OperandRange { get; }

        /// <summary>
        /// True when the two ranges share at least one address. Used to detect address clashes.
        /// </summary>
        bool Overlapping(IFailsafeAddressRange adressRange);
    }
}
