namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram
{
    /// <summary>
    /// Pin name symbols.
    /// </summary>
    public enum PinNames
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undef,
        /// <summary>
        /// Input
        /// </summary>
        pn_in,
        /// <summary>
        /// Output
        /// </summary>
        pn_out,
        /// <summary>
        /// Enable input
        /// </summary>
        pn_en,
        /// <summary>
        /// Enable output
        /// </summary>
        pn_eno,
        /// <summary>
        /// Preset value or seconds clock pulse
        /// </summary>
        pn_pre,
        /// <summary>
        /// Operand
        /// </summary>
        pn_operand,
        /// <summary>
        /// Gate
        /// </summary>
        pn_gate,
        /// <summary>
        /// State of an operand which is connected to the output
        /// </summary>
        pn_q,
        /// <summary>
        /// Timer
        /// </summary>
        pn_timer,
        /// <summary>
        /// Counter
        /// </summary>
        pn_counter,
        /// <summary>
        /// Set dominant flip flop
        /// </summary>
        pn_s,
        /// <summary>
        /// Reset dominant flip flop
        /// </summary>
        pn_r,
        /// <summary>
        /// Count value in bcd binary coded format
        /// </summary>
        pn_cvbcd,
        /// <summary>
        /// value to be converted
        /// </summary>
        pn_value,
        /// <summary>
        /// Count up
        /// </summary>
        pn_cu,
        /// <summary>
        /// Count down
        /// </summary>
        pn_cd,
        /// <summary>
        /// Pre-set value of counter
        /// </summary>
        pn_pv,
        /// <summary>
        /// Current count value
        /// </summary>
        pn_cv,
        /// <summary>
        /// Remaining time value in bcd format
        /// </summary>
        pn_rtbcd,
        /// <summary>
        /// Bit connection
        /// </summary>
        pn_bit,
        /// <summary>
        /// Remaining time value
        /// </summary>
        pn_rt,
        /// <summary>
        /// Time value
        /// </summary>
        pn_tv,
        /// <summary>
        /// Time remaining
        /// </summary>
        pn_tr,
        /// <summary>
        /// Constant integer
        /// </summary>
        pn_k,
        /// <summary>
        /// Constant timer
        /// </summary>
        pn_g,
        /// <summary>
        /// ELSE signal
        /// </summary>
        pn_else,
        /// <summary>
        /// Greatest value
        /// </summary>
        pn_max,
        /// <summary>
        /// Smallest value
        /// </summary>
        pn_min,
        /// <summary>
        /// Selection bit
        /// </summary>
        pn_sel,
        /// <summary>
        /// Label
        /// </summary>
        pn_label,
        /// <summary>
        /// Block name
        /// </summary>
        pn_block,
        /// <summary>
        /// Element to be ignored
        /// </summary>
        pn_ignore,
        /// <summary>
        /// Intra-block field
        /// </summary>
        pn_field,
        /// <summary>
        /// Member of structure
        /// </summary>
        pn_member,
        /// <summary>
        /// Element number
        /// </summary>
        pn_index,
        /// <summary>
        /// Value of count 0
        /// </summary>
        pn_a,
        /// <summary>
        /// Value of count 1
        /// </summary>
        pn_b,
        /// <summary>
        /// Value of count 2
        /// </summary>
        pn_c,
        /// <summary>
        /// Value of count 3
        /// </summary>
        pn_d,
        /// <summary>
        /// Parameter of the exponent
        /// </summary>
        pn_count,
        /// <summary>
        /// Parameter of the multiplier
        /// </summary>
        pn_n,
        /// <summary>
        /// Pulse length
        /// </summary>
        pn_pt,
        /// <summary>
        /// Elapsed time
        /// </summary>
        pn_et,
        /// <summary>
        /// Count up output
        /// </summary>
        pn_qu,
        /// <summary>
        /// Count down output
        /// </summary>
        pn_qd,
        /// <summary>
        /// Loading value
        /// </summary>
        pn_ld,
        /// <summary>
        /// Main branch input error(s)
        /// </summary>
        pn_error,
        /// <summary>
        /// Register
        /// </summary>
        pn_mem,
        /// <summary>
        /// Identifier
        /// </summary>
        pn_id,
        /// <summary>
        /// Open branch
        /// </summary>
        pn_Openbranch,
        /// <summary>
        /// May help to distinguish between local and global FC pins
        /// </summary>
        pn_ret_val,
        /// <summary>
        /// Size of destination area
        /// </summary>
        pn_size,
        /// <summary>
        /// Destination of one branch
        /// </summary>
        pn_datatype,
        /// <summary>
        /// Source if one branch
        /// </summary>
        pn_var1,
        /// <summary>
        /// Comperator
        /// </summary>
        pn_var2,
        /// <summary>
        /// Variable
        /// </summary>
        pn_var,
        /// <summary>
        /// Opened contact source
        /// </summary>
        pn_src,
        /// <summary>
        /// Opened contact destination
        /// </summary>
        pn_dst,
        /// <summary>
        /// Destination number
        /// </summary>
        pn_dest,
        /// <summary>
        /// Number of branches
        /// </summary>
        pn_case,
        /// <summary>
        /// start address register
        /// </summary>
        pn_arr,
        /// <summary>
        /// Number of bitrows
        /// </summary>
        pn_dim,
        /// <summary>
        /// Max enum
        /// </summary>
        pn_MaxEnum,
        /// <summary>
        /// No pin name (Undef)
        /// </summary>
        None = Undef
    }
}
