/*
 * Holds a fixed, case-insensitive lookup table that maps instruction names to
 * InstructionParameters objects, and hands it out through one shared instance. Each
 * InstructionParameters is built from an ordered list of ParameterName pairs such as ("IN", "in")
 * or ("Top", "operand"). The private constructor fills the table once, while the static m_Instance
 * field is being initialized, so any read through Instance sees the fully built table.
 * GetInstructionParameters first checks a feature toggle and returns null when it is off.
 * Otherwise it looks the name up and returns the stored object, or null when the name has no
 * entry.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
	using System;
	using System.Collections.Generic;
	using Siemens.Automation.Utilities.Utilities;
	using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

	/// <summary>
	/// Singleton. The only constructor is private and the one instance lives in m_Instance, so
	/// outside code reaches the table only through Instance.GetInstructionParameters. Both fields
	/// are static, so the instance carries no state of its own and only serves as the single access
	/// point. The class is internal, so it is visible only inside its own assembly. Nothing in the
	/// class ever writes to the table after the constructor returns.
	/// </summary>
	internal class InstructionParametersMapper
	{
		/// <summary>
		/// Static field initializers run in textual order during type initialization, so this one
		/// runs first and calls the private constructor, which fills m_InstructionParametersMap.
		/// The map field below has no initializer of its own. If one were added, even "= null", it
		/// would run after this line and replace the table the constructor had just built. Lookups
		/// would then see an empty map or hit a null reference. Keep this initializer as the only
		/// place the constructor is invoked.
		/// </summary>
		private static readonly InstructionParametersMapper m_Instance = new InstructionParametersMapper();

		/// <summary>
		/// Static, but assigned inside the instance constructor, which runs once through the
		/// m_Instance initializer. Keys are instruction names compared with
		/// StringComparer.InvariantCultureIgnoreCase. Values are the InstructionParameters objects
		/// built in the constructor, one per key. After construction the code here only reads it,
		/// through TryGetValue in GetInstructionParameters.
		/// </summary>
		private static IDictionary<string, InstructionParameters> m_InstructionParametersMap;

		/// <summary>
		/// Sole public entry point to the table. The class has no static constructor, so the
		/// runtime may initialize the type at or before the first static field access. Either way,
		/// initialization finishes before m_Instance is read, so the constructor has run and the
		/// table is built before the instance is handed out.
		/// </summary>
		public static InstructionParametersMapper Instance
		{
			get
			{
				// m_Instance is readonly, so every call returns the same object created during
				// type initialization.
				return m_Instance;
			}
		}

		/// <summary>
		/// Runs once, from the m_Instance initializer, and does all the building work of the class:
		/// it creates a new dictionary and stores it in the static map field. Each entry gets its
		/// own new List&lt;ParameterName&gt; and its own InstructionParameters, so no two names
		/// share a list object even when their contents match, as with the many IN/ENO/OUT entries.
		/// If any step here throws, the exception escapes type initialization and surfaces as
		/// TypeInitializationException on access to Instance. The class then stays unusable for the
		/// rest of the application domain, because a failed type initializer is not retried.
		/// </summary>
		private InstructionParametersMapper()
		{
			// The collection initializer calls Dictionary.Add for each pair, so a repeated key
			// throws ArgumentException. Under the case-insensitive comparer, "Contact" and
			// "contact" count as one key, so a new name must differ from every existing one by
			// more than letter case. Each list holds its pairs in the order written. A first
			// string such as "IN", "Top", "Bottom" or "ENO" is paired with a lower- or camel-case
			// second string. "Top" pairs with "operand" for plain contacts and coils, "timer" for
			// timers, "counter" for counters, "in" for comparison contacts and "label" for Label
			// and the jump coils. For example, "P_Trig" gets four pairs (CLK, Top, Bottom, Q),
			// while "R_Trig" gets three, with no Top.
			m_InstructionParametersMap = new Dictionary<string, InstructionParameters>(StringComparer.InvariantCultureIgnoreCase)
			{
				{"Contact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"I_Contact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") }) },
				{"P_Contact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("Bottom", "bit"), new ParameterName("OUT", "out") })},
				{"N_Contact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("Bottom", "bit"), new ParameterName("OUT", "out") })},
				{"Not", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"A", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"O", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"X", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"BR_FlagContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"OS_FlagContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"OV_FlagContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"UO_FlagContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"EQ_FlagsContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"NE_FlagsContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"GE_FlagsContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"LE_FlagsContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"GT_FlagsContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"LT_FlagsContact", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"BR_I_Flag_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"OS_I_Flag_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"OV_I_Flag_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"UO_I_Flag_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"EQ_I_Flags_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"NE_I_Flags_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"GE_I_Flags_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"LE_I_Flags_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"GT_I_Flags_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"LT_I_Flags_Contract", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"Coil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"I_Coil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"R_Coil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"S_Coil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"RS", new InstructionParameters(new List<ParameterName>() { new ParameterName("R", "r"), new ParameterName("S", "s"), new ParameterName("Top", "operand"), new ParameterName("Q", "q") })},
				{"SR", new InstructionParameters(new List<ParameterName>() { new ParameterName("S", "s"), new ParameterName("R", "r"), new ParameterName("Top", "operand"), new ParameterName("Q", "q") })},
				{"S_SR", new InstructionParameters(new List<ParameterName>() { new ParameterName("S", "s"), new ParameterName("Top", "operand"), new ParameterName("R", "r"), new ParameterName("Q", "q") })},
				{"S_RS", new InstructionParameters(new List<ParameterName>() { new ParameterName("R", "r"), new ParameterName("Top", "operand"), new ParameterName("S", "s"), new ParameterName("Q", "q") })},
				{"R_BitfieldCoil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("N", "n") })},
				{"S_BitfieldCoil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("N", "n") })},
				{"SaveCoil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in") })},
				{"McrOpenCoil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in") })},
				{"McrCloseCoil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in") })},
				{"McrActivateCoil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in") })},
				{"McrDeactivateCoil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in") })},
				{"P_Coil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("Bottom", "bit"), new ParameterName("OUT", "out") })},
				{"N_Coil", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("Bottom", "bit"), new ParameterName("OUT", "out") })},
				{"P_Trig", new InstructionParameters(new List<ParameterName>() { new ParameterName("CLK", "clk"), new ParameterName("Top", "operand"), new ParameterName("Bottom", "bit"), new ParameterName("Q", "q") })},
				{"N_Trig", new InstructionParameters(new List<ParameterName>() { new ParameterName("CLK", "clk"), new ParameterName("Top", "operand"), new ParameterName("Bottom", "bit"), new ParameterName("Q", "q") })},
				{"R_Trig", new InstructionParameters(new List<ParameterName>() { new ParameterName("CLK", "clk"), new ParameterName("Bottom", "bit"), new ParameterName("Q", "q") })},
				{"F_Trig", new InstructionParameters(new List<ParameterName>() { new ParameterName("CLK", "clk"), new ParameterName("Bottom", "bit"), new ParameterName("Q", "q") })},
				{"TP_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"TOn_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"TOf_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"TOnr_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"TP", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("PT", "pt"), new ParameterName("Q", "q"), new ParameterName("ET", "et") })},										
				{"TOn", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("PT", "pt"), new ParameterName("Q", "q"), new ParameterName("ET", "et") })},										
				{"TOf", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("PT", "pt"), new ParameterName("Q", "q"), new ParameterName("ET", "et") })},										
				{"TOnr", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("PT", "pt"), new ParameterName("Q", "q"), new ParameterName("ET", "et"), new ParameterName("R", "r") })},
				{"RT_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("OUT", "out") })},
				{"PT_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"SP_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"SE_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"SD_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"SS_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"SF_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("OUT", "out") })},
				{"S_Pulse", new InstructionParameters( new List<ParameterName>() { new ParameterName("S", "s"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("BI", "bi"), new ParameterName("BCD", "bcd") })},
				{"S_PulseExt", new InstructionParameters( new List<ParameterName>() { new ParameterName("S", "s"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("BI", "bi"), new ParameterName("BCD", "bcd") })},
				{"S_OnDelay", new InstructionParameters( new List<ParameterName>() { new ParameterName("S", "s"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("BI", "bi"), new ParameterName("BCD", "bcd") })},
				{"S_OnDelayStay", new InstructionParameters( new List<ParameterName>() { new ParameterName("S", "s"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("BI", "bi"), new ParameterName("BCD", "bcd") })},
				{"S_OffDelay", new InstructionParameters( new List<ParameterName>() { new ParameterName("S", "s"), new ParameterName("Top", "timer"), new ParameterName("VALUE", "pt"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("BI", "bi"), new ParameterName("BCD", "bcd") })},
				{"Ctu", new InstructionParameters( new List<ParameterName>() { new ParameterName("CU", "cu"), new ParameterName("CU", "cu"), new ParameterName("Top", "counter"), new ParameterName("R", "r"), new ParameterName("PV", "pv"), new ParameterName("Q", "q"), new ParameterName("CV", "cv") })},
				{"Ctd", new InstructionParameters( new List<ParameterName>() { new ParameterName("CD", "cd"), new ParameterName("CD", "cd"), new ParameterName("Top", "counter"), new ParameterName("R", "r"), new ParameterName("LD", "ld"), new ParameterName("PV", "pv"), new ParameterName("Q", "q"), new ParameterName("CV", "cv") })},
				{"Ctud", new InstructionParameters( new List<ParameterName>() { new ParameterName("CU", "cu"), new ParameterName("CU", "cu"), new ParameterName("Top", "counter"), new ParameterName("CD", "cd"), new ParameterName("R", "r"), new ParameterName("LD", "ld"), new ParameterName("PV", "pv"), new ParameterName("QU", "qu"), new ParameterName("QD", "qd"), new ParameterName("CV", "cv") })},
				{"SC_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "counter"), new ParameterName("VALUE", "pv"), new ParameterName("OUT", "out") })},
				{"CU_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "counter"), new ParameterName("OUT", "out") })},
				{"CD_Coil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "counter"), new ParameterName("OUT", "out") })},
				{"S_Cu", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "counter"), new ParameterName("S", "s"), new ParameterName("PV", "pv"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("CV", "cv"), new ParameterName("CV_BCD", "cv_bcd") })},
				{"S_Cd", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "counter"), new ParameterName("S", "s"), new ParameterName("PV", "pv"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("CV", "cv"), new ParameterName("CV_BCD", "cv_bcd") })},
				{"S_Cud", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "counter"), new ParameterName("CD", "cd"), new ParameterName("S", "s"), new ParameterName("PV", "pv"), new ParameterName("R", "r"), new ParameterName("Q", "q"), new ParameterName("CV", "cv"), new ParameterName("CV_BCD", "cv_bcd") })},
				{"EQ_Contact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"NE_Contact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"LT_Contact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"GT_Contact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"LE_Contact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"GE_Contact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"InRange", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("MIN", "min"), new ParameterName("VALUE", "value"), new ParameterName("MAX", "max"), new ParameterName("OUT", "out") })},
				{"OutRange", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("MIN", "min"), new ParameterName("VALUE", "value"), new ParameterName("MAX", "max"), new ParameterName("OUT", "out") })},
				{"TypeOf", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out") })},
				{"EQ_TypeContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"NE_TypeContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"TypeOfElements", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"EQ_ElemTypeContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"NE_ElemTypeContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"TypeOfDB", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"EQ_TypeOfDBContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"NE_TypeOfDBContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "in"), new ParameterName("Bottom", "in"), new ParameterName("OUT", "out") })},
				{"IsValid", new InstructionParameters( new List<ParameterName>() { new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsValidContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsNotValidContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsNull", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsNullContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsNotNullContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsArray", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsArrayContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"IsNotArrayContact", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand"), new ParameterName("OUT", "out") })},
				{"Add", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Sub", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Mul", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Div", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Expt", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Inc", new InstructionParameters( new List<ParameterName>() { new ParameterName("INOUT", "inout"), new ParameterName("ENO", "eno") })},
				{"Dec", new InstructionParameters( new List<ParameterName>() { new ParameterName("INOUT", "inout"), new ParameterName("ENO", "eno") })},
				{"Mod", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Abs", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Sqr", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Sqrt", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Ln", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Exp", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Sin", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Cos", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Tan", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Asin", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Acos", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Atan", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Frac", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Min", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Max", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Calculate", new InstructionParameters( new List<ParameterName>() { new ParameterName("EXPRESSION", "expression"), new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Move", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"MoveBlock", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("COUNT", "count"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"U_MoveBlock", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("COUNT", "count"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"AssignAttempt", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"FillBlock", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("COUNT", "count"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"U_FillBlock", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("COUNT", "count"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Scatter", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out")})},
				{"ScatterBlock", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("COUNT_IN", "countIn"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Gather", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"GatherBlock", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("COUNT_OUT", "countOut"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"ReadFromArrayDB", new InstructionParameters( new List<ParameterName>() { new ParameterName("DB", "db"), new ParameterName("INDEX", "index"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("VALUE", "value"), new ParameterName("Ret_Val", "ret_val") })},
				{"WriteToArrayDB", new InstructionParameters( new List<ParameterName>() { new ParameterName("DB", "db"), new ParameterName("INDEX", "index"), new ParameterName("VALUE", "value"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("Ret_Val", "ret_val") })},
				{"ReadFromArrayDBL", new InstructionParameters(new List<ParameterName>() { new ParameterName("REQ", "req"), new ParameterName("DB", "db"), new ParameterName("INDEX", "index"), new ParameterName("ENO", "eno"), new ParameterName("BUSY", "busy"), new ParameterName("DONE", "done"), new ParameterName("STATUS", "status"), new ParameterName("VALUE", "value"), new ParameterName("Error", "error") })},
				{"WriteToArrayDBL", new InstructionParameters(new List<ParameterName>() { new ParameterName("REQ", "req"), new ParameterName("DB", "db"), new ParameterName("INDEX", "index"), new ParameterName("VALUE", "value"), new ParameterName("ENO", "eno"), new ParameterName("BUSY", "busy"), new ParameterName("DONE", "done"), new ParameterName("STATUS", "status"), new ParameterName("Error", "error") })},
				{"Peek", new InstructionParameters( new List<ParameterName>() { new ParameterName("AREA", "area"), new ParameterName("dbNumber", "db"), new ParameterName("byteOffset", "byteOffset"), new ParameterName("ENO", "eno"), new ParameterName("VALUE", "value"), new ParameterName("Ret_Val", "ret_val") })},
				{"Peek_Bool", new InstructionParameters( new List<ParameterName>() { new ParameterName("AREA", "area"), new ParameterName("dbNumber", "db"), new ParameterName("byteOffset", "byteOffset"), new ParameterName("bitOffset", "bitOffset"), new ParameterName("ENO", "eno"), new ParameterName("VALUE", "value"), new ParameterName("Ret_Val", "ret_val") })},
				{"Poke", new InstructionParameters( new List<ParameterName>() { new ParameterName("AREA", "area"), new ParameterName("dbNumber", "db"), new ParameterName("byteOffset", "byteOffset"), new ParameterName("VALUE", "value"), new ParameterName("ENO", "eno") })},
				{"PokeBool", new InstructionParameters( new List<ParameterName>() { new ParameterName("AREA", "area"), new ParameterName("dbNumber", "db"), new ParameterName("byteOffset", "byteOffset"), new ParameterName("bitOffset", "bitOffset"), new ParameterName("VALUE", "value"), new ParameterName("ENO", "eno") })},
				{"PokeBlock", new InstructionParameters( new List<ParameterName>() { new ParameterName("area_src", "srcArea"), new ParameterName("dbNumber_src", "srcDB"), new ParameterName("byteOffset_src", "srcByteOffset"), new ParameterName("area_dest", "dstArea"), new ParameterName("dbNumber_dest", "dstDB"), new ParameterName("byteOffset_dest", "dstByteOffset"), new ParameterName("COUNT", "count"), new ParameterName("ENO", "eno") })},
				{"Read_Little", new InstructionParameters( new List<ParameterName>() { new ParameterName("src_array", "srcArray"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("dest_Variable", "dstVariable") })},
				{"Write_Little", new InstructionParameters( new List<ParameterName>() { new ParameterName("src_variable", "srcVariable"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("dest_array", "dstArray") })}, 
				{"Read_Big", new InstructionParameters( new List<ParameterName>() { new ParameterName("src_array", "srcArray"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("dest_Variable", "dstVariable") })},
				{"Write_Big", new InstructionParameters( new List<ParameterName>() { new ParameterName("src_variable", "srcVariable"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("dest_array", "dstArray") })}, 
				{"VariantGet", new InstructionParameters( new List<ParameterName>() { new ParameterName("SRC", "src"), new ParameterName("DST", "dst"), new ParameterName("ENO", "eno") })},
				{"VariantPut", new InstructionParameters( new List<ParameterName>() { new ParameterName("SRC", "src"), new ParameterName("DST", "dst"), new ParameterName("ENO", "eno") })},
				{"CountOfElements", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("Ret_Val", "ret_val") })},
				{"Lower_Bound", new InstructionParameters( new List<ParameterName>() { new ParameterName("ARR", "arr"), new ParameterName("DIM", "dim"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Upper_Bound", new InstructionParameters( new List<ParameterName>() { new ParameterName("ARR", "arr"), new ParameterName("DIM", "dim"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"FieldRead", new InstructionParameters( new List<ParameterName>() { new ParameterName("INDEX", "index"), new ParameterName("MEMBER", "member"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("VALUE", "value") })},
				{"FieldWrite", new InstructionParameters( new List<ParameterName>() { new ParameterName("INDEX", "index"), new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("MEMBER", "member"), new ParameterName("VALUE", "value") })},
				{"S_BlockMove", new InstructionParameters( new List<ParameterName>() { new ParameterName("SRCBLK", "srcBlock"), new ParameterName("ENO", "eno"), new ParameterName("DSTBLK", "dstBlock"), new ParameterName("Ret_Val", "ret_val") })},
				{"SU_BlockMove", new InstructionParameters( new List<ParameterName>() { new ParameterName("SRCBLK", "srcBlock"), new ParameterName("ENO", "eno"), new ParameterName("DSTBLK", "dstBlock"), new ParameterName("Ret_Val", "ret_val") })},
				{"S_Fill", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("DSTBLOCK", "dstBlock") })}, 
				{"Swap", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Inv", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Neg", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Convert", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Round", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Ceil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Floor", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Trunc", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Ref", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"VariantToDBAny", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("STATUS", "status") })},
				{"DBAnyToVariant", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("STATUS", "status") })},
				{"Label", new InstructionParameters( new List<ParameterName>() { new ParameterName("Top", "label") })},
				{"JumpCoil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "label") })},
				{"I_JumpCoil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "label") })},
				{"JumpList", new InstructionParameters( new List<ParameterName>() { new ParameterName("K", "k"), new ParameterName("DEST", "dst") })},
				{"Switch", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("K", "k"), new ParameterName("REL", "rel"), new ParameterName("DEST", "dst"), new ParameterName("ELSE", "else"), new ParameterName("CASE", "case") })},
				{"OpenDBCoil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand") })},
				{"OpenDICoil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand") })},
				{"ReturnCoil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand") })},
				{"Return", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in") })},
				{"CallCoil", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("Top", "operand") })},
				{"GetError", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out"), new ParameterName("ERROR", "error") })},
				{"GetErrorId", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("OUT", "out"), new ParameterName("ID", "error") })},
				{"Runtime", new InstructionParameters( new List<ParameterName>() { new ParameterName("MEM", "mem"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("Ret_Val", "ret_val") })},
				{"And", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Or", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Xor", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Deco", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Enco", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Sel", new InstructionParameters( new List<ParameterName>() { new ParameterName("G", "g"), new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Mux", new InstructionParameters( new List<ParameterName>() { new ParameterName("K", "k"), new ParameterName("IN", "in"), new ParameterName("ELSE", "else"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Demux", new InstructionParameters( new List<ParameterName>() { new ParameterName("K", "k"), new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("ELSE", "else") })},
				{"Shl", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("N", "n"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Shr", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("N", "n"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Ror", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("N", "n"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Rol", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("N", "n"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"T_Comp", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"T_Conv", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"T_Add", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"T_Sub", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"T_Diff", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"T_Combine", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"S_Move", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"S_Comp", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"S_Conv", new InstructionParameters( new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"StringToValue", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("FORMAT", "format"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"ValueToString", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("SIZE", "size"), new ParameterName("PREC", "prec"), new ParameterName("FORMAT", "format"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"StringToChars", new InstructionParameters(new List<ParameterName>() { new ParameterName("Strg", "string"), new ParameterName("pChars", "arrayPos"), new ParameterName("Chars", "charArray"), new ParameterName("ENO", "eno"), new ParameterName("Cnt", "count") })},
				{"CharsToString", new InstructionParameters(new List<ParameterName>() { new ParameterName("Chars", "charArray"), new ParameterName("pChars", "arrayPos"),new ParameterName("Cnt", "count"),new ParameterName("ENO", "eno"),new ParameterName("Strg", "string")})},
				{"MaxLen", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Join", new InstructionParameters(new List<ParameterName>() { new ParameterName("MODE", "mode"), new ParameterName("RecSeparator", "recSeparator"), new ParameterName("EndSeparator", "endSeparator"), new ParameterName("SRCSTRUCT", "srcStruct"), new ParameterName("DSTARRAY", "dstArray"), new ParameterName("POSITION", "position"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("COUNT", "count"), new ParameterName("Ret_Val", "ret_val") })},
				{"Split", new InstructionParameters(new List<ParameterName>() { new ParameterName("MODE", "mode"), new ParameterName("RecSeparator", "recSeparator"), new ParameterName("EndSeparator", "endSeparator"), new ParameterName("SRCARRAY", "srcArray"), new ParameterName("DSTSTRUCT", "dstStruct"), new ParameterName("POSITION", "position"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("COUNT", "count"), new ParameterName("Ret_Val", "ret_val") })},
				{"AsciiToHex", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("N", "n"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("OUT", "out"), new ParameterName("Ret_Val", "ret_val") })},
				{"HexToAscii", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("N", "n"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("OUT", "out"), new ParameterName("Ret_Val", "ret_val") })},
				{"Len", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Concat", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Left", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("L", "l"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Right", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("L", "l"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Mid", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("L", "l"), new ParameterName("P", "p"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Delete", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("L", "l"), new ParameterName("P", "p"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Insert", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("P", "p"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"Replace", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("L", "l"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("P", "p") })},
				{"Find", new InstructionParameters(new List<ParameterName>() { new ParameterName("IN", "in"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"GetSymbolName", new InstructionParameters(new List<ParameterName>() { new ParameterName("VARIABLE", "variable"), new ParameterName("SIZE", "size"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"GetSymbolPath", new InstructionParameters(new List<ParameterName>() { new ParameterName("VARIABLE", "variable"), new ParameterName("SIZE", "size"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"GetInstanceName", new InstructionParameters(new List<ParameterName>() { new ParameterName("SIZE", "size"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"GetInstancePath", new InstructionParameters(new List<ParameterName>() { new ParameterName("SIZE", "size"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out") })},
				{"GetBlockName", new InstructionParameters(new List<ParameterName>() { new ParameterName("ENO", "eno"), new ParameterName("Ret_Val", "ret_val") })},
				{"Limit", new InstructionParameters(new List<ParameterName>() { new ParameterName("MN", "min"), new ParameterName("VALUE", "value"), new ParameterName("MX", "max"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("IN", "in") })},
				{"Scale", new InstructionParameters(new List<ParameterName>() { new ParameterName("MIN", "min"), new ParameterName("VALUE", "value"), new ParameterName("MAX", "max"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("IN", "in") })},
				{"Normalize", new InstructionParameters(new List<ParameterName>() { new ParameterName("MIN", "min"), new ParameterName("VALUE", "value"), new ParameterName("MAX", "max"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("IN", "in") })},
				{"S_Scale", new InstructionParameters(new List<ParameterName>() { new ParameterName("HI_LIM", "hiLim"), new ParameterName("LO_LIM", "loLim"), new ParameterName("BIPOLAR", "bipolar"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("IN", "in"), new ParameterName("STATUS", "status"), new ParameterName("Ret_Val", "ret_val") })},
				{"S_Normalize", new InstructionParameters(new List<ParameterName>() { new ParameterName("HI_LIM", "hiLim"), new ParameterName("LO_LIM", "loLim"), new ParameterName("BIPOLAR", "bipolar"), new ParameterName("ENO", "eno"), new ParameterName("OUT", "out"), new ParameterName("IN", "in"), new ParameterName("STATUS", "status"), new ParameterName("Ret_Val", "ret_val") })},
				{"MoveBlockVariant", new InstructionParameters(new List<ParameterName>() { new ParameterName("SRC", "src"), new ParameterName("COUNT", "count"), new ParameterName("SRC_INDEX", "srcIndex"), new ParameterName("DEST_INDEX", "dstIndex"), new ParameterName("ENO", "eno"), new ParameterName("IN", "in"), new ParameterName("STATUS", "status"), new ParameterName("DEST", "dst"), new ParameterName("Ret_Val", "ret_val") })},
				{"Deserialize", new InstructionParameters(new List<ParameterName>() { new ParameterName("SRC_ARRAY", "srcArray"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("DEST_VARIABLE", "dstVariable"), new ParameterName("Ret_Val", "ret_val") })},
				{"Serialize", new InstructionParameters(new List<ParameterName>() { new ParameterName("SRC_VARIABLE", "srcVariable"), new ParameterName("POS", "pos"), new ParameterName("ENO", "eno"), new ParameterName("STATUS", "status"), new ParameterName("DEST_ARRAY", "dstArray"), new ParameterName("Ret_Val", "ret_val") })},
			};
		}

		/// <summary>
		/// Returns the parameter-name description for one instruction name, or null. Null has two
		/// causes the caller cannot tell apart: the feature toggle is off, or the name is not a
		/// key. The result is the very instance stored in the table. Every caller asking for the
		/// same name, in any letter case, therefore gets the same reference, and any change made
		/// through it, if InstructionParameters permits one, is seen by later callers. Example:
		/// with the toggle on, "s_coil" matches "S_Coil" and yields the object built from IN/in,
		/// Top/operand, OUT/out.
		/// </summary>
		public InstructionParameters GetInstructionParameters(string instructionName)
		{
			// The toggle is read on every call rather than once at construction. The table is
			// therefore always built, but each answer depends on the toggle's value at the moment
			// of the call. This check comes before the lookup, so while the toggle is off, known
			// names also return null. instructionName is then never examined, so a null name does
			// not throw on this path.
			if (FeatureInstructionParameterNames.IsFeatureEnabled() == false)
			{
				// Disabled path: callers receive the same null as for a name with no entry, so
				// they must not read null as "unknown instruction" alone.
				return null;
			}

			// Matching goes through the comparer given at construction, so "MOVE", "move" and
			// "Move" all find the Move entry. Dictionary.TryGetValue throws ArgumentNullException
			// for a null key, so with the toggle on, a null instructionName fails here instead of
			// returning null. Apart from case, a name must match a key exactly. "MoveBlock" and
			// "U_MoveBlock" are distinct keys, and "Peek_Bool" and "PokeBool" must be spelled with
			// or without the underscore exactly as in the table.
			if (m_InstructionParametersMap.TryGetValue(instructionName, out var instructionParameters))
			{
				// Hands back the stored object itself, not a copy, so repeated calls for one name
				// return the same reference.
				return instructionParameters;
			}
			// Reached for any non-null name with no entry, such as a misspelling, extra whitespace
			// or an instruction not listed. The result looks the same as the disabled case, a
			// plain null.
			return null;
		}
	}
}
