/*
 * Holds fixed lookup tables of type classes for the nested TypeFitterV11 as static readonly
 * arrays, grouped in three regions by the suffixes Classic, S71200 and S71500. Each array starts
 * with the type class its name carries, then lists further type classes in a fixed order, so
 * membership and order are all the data they hold. The arrays are built once when the type
 * initializes and are shared by every instance; readonly stops the fields from being reassigned
 * but not their elements from being overwritten. S71200 adds the unsigned classes and LReal, which
 * no Classic table names, and S71500 adds the L-prefixed classes, DT, DTL, WCHAR and WSTRING.
 */
using System;
using DOLTypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
namespace  Siemens.Welrator.PlcLanguages.BlockLogic
{
	public abstract partial class TypeFitter : ITypeFitter
	{
		#region Implementation of ITypeFitter

		private sealed partial class TypeFitterV11 : TypeFitter
		{
			#region Sequence Constants CPU 300, S7 400 [-v05.02.00]

			// we need the integers as low numbered as possible, so there 
			//  won't be ANY -> DINT/DWORD ? conversion in a DINT comparison
			//  -> nevertheless, this is allowed
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DIntSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.DInt,				
																DOLTypeSystem.TypeClass.Time,	
															};

			/// <summary>
			/// Lists DInt, then Real, after Int itself; no Classic table names LReal or LInt, so
			/// the Int tables of the later groups are the ones that grow.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_IntSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.Int,	
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.Real,	
															};

			/// <summary>
			/// DWord is followed by TOD and Time, and the Classic tables for TOD and for Time both
			/// list DWord back, so this pairing holds in both directions.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DWordSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.DWord,	
																DOLTypeSystem.TypeClass.TOD,
																DOLTypeSystem.TypeClass.Time,	
															};

			/// <summary>
			/// Apart from s_S5TimeSequenceClassic, this is the only Classic table that names
			/// S5Time; s_DateSequenceClassic and s_S5TimeSequenceClassic both list Word back, while
			/// the DWord and DInt tables do not list Word.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_WordSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.Word,				
																DOLTypeSystem.TypeClass.DWord,
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.Date,
																DOLTypeSystem.TypeClass.S5Time,	
															};

			/// <summary>
			/// With seven entries this is the longest Classic table: Word and DWord come first,
			/// then Int, DInt and Real, and Char last, which pairs with s_CharSequenceClassic
			/// listing Byte.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_ByteSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.Byte,			
																DOLTypeSystem.TypeClass.Word,				
																DOLTypeSystem.TypeClass.DWord,		
																DOLTypeSystem.TypeClass.Int,			
																DOLTypeSystem.TypeClass.DInt,		
																DOLTypeSystem.TypeClass.Real,			
																DOLTypeSystem.TypeClass.Char,	
															};

			/// <summary>
			/// Time is followed by DInt and DWord, and s_DIntSequenceClassic and
			/// s_DWordSequenceClassic both list Time, so Time pairs both ways with each.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_TimeSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.Time,		
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.DWord,	
															};
									
			/// <summary>
			/// Only Word follows S5Time; no S71200 table names S5Time at all, while the S71500
			/// group has a table with these same two entries.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_S5TimeSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.S5Time,
																DOLTypeSystem.TypeClass.Word,	
															};

			/// <summary>
			/// Word is the only other entry here, since no Classic table names an unsigned class;
			/// the S71200 and S71500 Date tables insert UInt ahead of Word.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DateSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.Date,
																DOLTypeSystem.TypeClass.Word,	
															};

			/// <summary>
			/// TOD pairs only with DWord in this group; the S71200 table adds UDInt, and the S71500
			/// table also adds LTOD.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_TODSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.TOD,
																DOLTypeSystem.TypeClass.DWord,	
															};

			/// <summary>
			/// String appears in no table but the three Char tables, and there is no String table
			/// to list Char back; this table's content is the same in all three groups.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_CharSequenceClassic = new[] {	
																DOLTypeSystem.TypeClass.Char,
																DOLTypeSystem.TypeClass.String,
																DOLTypeSystem.TypeClass.Byte,
															};	

			#endregion

			#region Sequence Constants CPU 1200
			/// <summary>
			/// The Classic group has no Real table; both later groups use this same two-entry
			/// table, Real then LReal.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_RealSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.Real,				
																DOLTypeSystem.TypeClass.LReal,
															};

			/// <summary>
			/// LReal sits between DInt and Time, whereas the Classic table goes straight from DInt
			/// to Time; the S71500 table inserts LInt before LReal as well.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DIntSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.DInt,				
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.Time,		
															};

			/// <summary>
			/// The Classic Int table with LReal appended at the end.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_IntSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.Int,
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.Real,
																DOLTypeSystem.TypeClass.LReal,		
															};

			/// <summary>
			/// SInt has no Classic table; this one holds every entry of s_IntSequenceS71200 in the
			/// same order with SInt put in front.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_SIntSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.SInt,			
																DOLTypeSystem.TypeClass.Int,
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.Real,
																DOLTypeSystem.TypeClass.LReal,		
															};

			/// <summary>
			/// UDInt lists no signed integer and no Real, only LReal, then DWord and TOD;
			/// s_DWordSequenceS71200 and s_TODSequenceS71200 both list UDInt back.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_UDIntSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.UDInt,			
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.DWord,
																DOLTypeSystem.TypeClass.TOD,	
															};

			/// <summary>
			/// Eight entries, with UDInt before DInt, Real before LReal, then Word, DWord and Date;
			/// s_DateSequenceS71200 and s_WordSequenceS71200 list UInt back, s_DWordSequenceS71200
			/// does not.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_UIntSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.UInt,							
																DOLTypeSystem.TypeClass.UDInt,			
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.Real,
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.Word,			
																DOLTypeSystem.TypeClass.DWord,		
																DOLTypeSystem.TypeClass.Date,	
															};

			/// <summary>
			/// Ten entries; unlike s_UIntSequenceS71200 it names Int and Byte, ending with Byte,
			/// Word and DWord after LReal, and s_ByteSequenceS71200 lists USInt back.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_USIntSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.USInt,				
																DOLTypeSystem.TypeClass.UInt,			
																DOLTypeSystem.TypeClass.UDInt,			
																DOLTypeSystem.TypeClass.Int,				
																DOLTypeSystem.TypeClass.DInt,		
																DOLTypeSystem.TypeClass.Real,				
																DOLTypeSystem.TypeClass.LReal,	
																DOLTypeSystem.TypeClass.Byte,				
																DOLTypeSystem.TypeClass.Word,				
																DOLTypeSystem.TypeClass.DWord,		
															};

			/// <summary>
			/// Compared with s_DWordSequenceClassic, UDInt and LReal are inserted between DWord and
			/// TOD, and Time stays last.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DWordSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.DWord,					
																DOLTypeSystem.TypeClass.UDInt,
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.TOD,	
																DOLTypeSystem.TypeClass.Time,	
															};

			/// <summary>
			/// Unlike s_WordSequenceClassic it has no S5Time entry, in line with this group having
			/// no S5Time table, and it adds UInt, UDInt, Real and LReal.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_WordSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.Word,				
																DOLTypeSystem.TypeClass.DWord,
																DOLTypeSystem.TypeClass.UInt,
																DOLTypeSystem.TypeClass.UDInt,
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.Real,
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.Date,			
															};

			/// <summary>
			/// Eleven entries in the layout of the Classic Byte table: Byte, Word, DWord first,
			/// then USInt, UInt and UDInt inserted ahead of Int, DInt and Real, LReal after Real,
			/// and Char last.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_ByteSequenceS71200 = new[] 
															{	
																DOLTypeSystem.TypeClass.Byte,			
																DOLTypeSystem.TypeClass.Word,				
																DOLTypeSystem.TypeClass.DWord,		
																DOLTypeSystem.TypeClass.USInt,			
																DOLTypeSystem.TypeClass.UInt,			
																DOLTypeSystem.TypeClass.UDInt,			
																DOLTypeSystem.TypeClass.Int,		
																DOLTypeSystem.TypeClass.DInt,				
																DOLTypeSystem.TypeClass.Real,			
																DOLTypeSystem.TypeClass.LReal,			
																DOLTypeSystem.TypeClass.Char,		
															};

			/// <summary>
			/// Identical to s_TimeSequenceClassic; s_DIntSequenceS71200 and s_DWordSequenceS71200
			/// both list Time back.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_TimeSequenceS71200 = new[] {	
																DOLTypeSystem.TypeClass.Time,		
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.DWord,	
															};
			
			/// <summary>
			/// UInt is placed before Word, and both s_UIntSequenceS71200 and s_WordSequenceS71200
			/// list Date back.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DateSequenceS71200 = new[] {	
																DOLTypeSystem.TypeClass.Date,
																DOLTypeSystem.TypeClass.UInt,
																DOLTypeSystem.TypeClass.Word,	
															};

			/// <summary>
			/// UDInt is placed before DWord, and the S71200 tables for UDInt and for DWord both
			/// list TOD.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_TODSequenceS71200 = new[] {	
																DOLTypeSystem.TypeClass.TOD,
																DOLTypeSystem.TypeClass.UDInt,
																DOLTypeSystem.TypeClass.DWord,	
															};

			/// <summary>
			/// Apart from this table, only s_ByteSequenceS71200 names Char in this group.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_CharSequenceS71200 = new[] {	
																DOLTypeSystem.TypeClass.Char,
																DOLTypeSystem.TypeClass.String,
																DOLTypeSystem.TypeClass.Byte,
															};	
			#endregion

			#region Sequence Constants CPU 1500
			/// <summary>
			/// Same entries as s_RealSequenceS71200; the deeper indentation of the LReal line has
			/// no effect on the array.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_RealSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.Real,				
																	DOLTypeSystem.TypeClass.LReal,
															};

			/// <summary>
			/// LInt is followed only by LTime and LDT, with no LReal, while the DInt, Int and SInt
			/// tables of this group list LReal right after LInt; s_LTimeSequenceS71500 and
			/// s_LDTSequenceS71500 both list LInt back.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_LIntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.LInt,			
																DOLTypeSystem.TypeClass.LTime,
																DOLTypeSystem.TypeClass.LDT,
															};

			/// <summary>
			/// LInt is inserted right after DInt, ahead of LReal and Time; s_TimeSequenceS71500
			/// lists DInt back, but s_LIntSequenceS71500 does not.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DIntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.DInt,		
																DOLTypeSystem.TypeClass.LInt,			
																DOLTypeSystem.TypeClass.LReal,		
																DOLTypeSystem.TypeClass.Time,			
															};

			/// <summary>
			/// s_IntSequenceS71200 with LInt inserted after DInt, so Real still comes before LReal.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_IntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.Int,			
																DOLTypeSystem.TypeClass.DInt,		
																DOLTypeSystem.TypeClass.LInt,			
																DOLTypeSystem.TypeClass.Real,				
																DOLTypeSystem.TypeClass.LReal,	
															};

			/// <summary>
			/// As in S71200, this is the Int table of its group with SInt put in front.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_SIntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.SInt,			
																DOLTypeSystem.TypeClass.Int,				
																DOLTypeSystem.TypeClass.DInt,		
																DOLTypeSystem.TypeClass.LInt,			
																DOLTypeSystem.TypeClass.Real,				
																DOLTypeSystem.TypeClass.LReal,		
															};

			/// <summary>
			/// ULInt lists no other integer class and no LReal, only LWord and LTOD;
			/// s_LWordSequenceS71500 and s_LTODSequenceS71500 both list ULInt back.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_ULIntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.ULInt,		
																DOLTypeSystem.TypeClass.LWord,			
																DOLTypeSystem.TypeClass.LTOD,		
															};

			/// <summary>
			/// Seven entries; relative to s_UDIntSequenceS71200, ULInt and LInt are inserted after
			/// UDInt, and LWord between DWord and TOD.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_UDIntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.UDInt,					
																DOLTypeSystem.TypeClass.ULInt,			
																DOLTypeSystem.TypeClass.LInt,			
																DOLTypeSystem.TypeClass.LReal,		
																DOLTypeSystem.TypeClass.DWord,		
																DOLTypeSystem.TypeClass.LWord,			
																DOLTypeSystem.TypeClass.TOD,			
															};

			/// <summary>
			/// Eleven entries; relative to s_UIntSequenceS71200, ULInt follows UDInt, LInt follows
			/// DInt and LWord follows DWord, and Date is still last.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_UIntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.UInt,					
																DOLTypeSystem.TypeClass.UDInt,
																DOLTypeSystem.TypeClass.ULInt,
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.LInt,
																DOLTypeSystem.TypeClass.Real,
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.Word,
																DOLTypeSystem.TypeClass.DWord,
																DOLTypeSystem.TypeClass.LWord,
																DOLTypeSystem.TypeClass.Date,	
															};

			/// <summary>
			/// Thirteen entries: the S71200 table with ULInt, LInt and LWord added at the same
			/// relative positions as in s_UIntSequenceS71500, ending with Byte, Word, DWord and
			/// LWord.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_USIntSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.USInt,					
																DOLTypeSystem.TypeClass.UInt,
																DOLTypeSystem.TypeClass.UDInt,
																DOLTypeSystem.TypeClass.ULInt,
																DOLTypeSystem.TypeClass.Int,				
																DOLTypeSystem.TypeClass.DInt,		
																DOLTypeSystem.TypeClass.LInt,			
																DOLTypeSystem.TypeClass.Real,				
																DOLTypeSystem.TypeClass.LReal,		
																DOLTypeSystem.TypeClass.Byte,				
																DOLTypeSystem.TypeClass.Word,				
																DOLTypeSystem.TypeClass.DWord,	
																DOLTypeSystem.TypeClass.LWord,			
															};

			/// <summary>
			/// Each class listed after LWord here, ULInt, LTOD, LTime and LDT, has an S71500 table
			/// that lists LWord back.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_LWordSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.LWord,					
																DOLTypeSystem.TypeClass.ULInt,
																DOLTypeSystem.TypeClass.LTOD,
																DOLTypeSystem.TypeClass.LTime,
																DOLTypeSystem.TypeClass.LDT,
															};

			/// <summary>
			/// Eight entries: LWord right after DWord, then UDInt, ULInt and LInt, then LReal, with
			/// TOD and Time last as in the earlier groups.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DWordSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.DWord,					
																DOLTypeSystem.TypeClass.LWord,
																DOLTypeSystem.TypeClass.UDInt,
																DOLTypeSystem.TypeClass.ULInt,
																DOLTypeSystem.TypeClass.LInt,
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.TOD,		
																DOLTypeSystem.TypeClass.Time,	
															};

			/// <summary>
			/// Twelve entries, and apart from s_WCharSequenceS71500, which lists Word last, the
			/// only table naming WCHAR; as in S71200 it has no S5Time entry, while
			/// s_S5TimeSequenceS71500 lists Word.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_WordSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.Word,						
																DOLTypeSystem.TypeClass.DWord,					
																DOLTypeSystem.TypeClass.LWord,
																DOLTypeSystem.TypeClass.UInt,
																DOLTypeSystem.TypeClass.UDInt,
																DOLTypeSystem.TypeClass.ULInt,
																DOLTypeSystem.TypeClass.DInt,
																DOLTypeSystem.TypeClass.LInt,
																DOLTypeSystem.TypeClass.Real,
																DOLTypeSystem.TypeClass.LReal,
																DOLTypeSystem.TypeClass.WCHAR,
																DOLTypeSystem.TypeClass.Date,			
															};

			/// <summary>
			/// Fourteen entries make this the longest table here; it ends with Char and has no
			/// WCHAR entry.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_ByteSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.Byte,					
																DOLTypeSystem.TypeClass.Word,						
																DOLTypeSystem.TypeClass.DWord,					
																DOLTypeSystem.TypeClass.LWord,				
																DOLTypeSystem.TypeClass.USInt,					
																DOLTypeSystem.TypeClass.UInt,				
																DOLTypeSystem.TypeClass.UDInt,				
																DOLTypeSystem.TypeClass.ULInt,			
																DOLTypeSystem.TypeClass.Int,			
																DOLTypeSystem.TypeClass.DInt,				
																DOLTypeSystem.TypeClass.LInt,			
																DOLTypeSystem.TypeClass.Real,					
																DOLTypeSystem.TypeClass.LReal,				
																DOLTypeSystem.TypeClass.Char,		
															};

			/// <summary>
			/// LTime is followed by LInt and LWord; s_TimeSequenceS71500 lists LTime second, but
			/// this table does not list Time.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_LTimeSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.LTime,					
																DOLTypeSystem.TypeClass.LInt,				
																DOLTypeSystem.TypeClass.LWord,				
															};

			/// <summary>
			/// The Classic and S71200 Time table with LTime inserted right after Time.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_TimeSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.Time,			
																DOLTypeSystem.TypeClass.LTime,				
																DOLTypeSystem.TypeClass.DInt,			
																DOLTypeSystem.TypeClass.DWord,			
															};

			/// <summary>
			/// Same two entries as s_S5TimeSequenceClassic; no other S71500 table names S5Time.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_S5TimeSequenceS71500 = new[] {	
																DOLTypeSystem.TypeClass.S5Time,				
																DOLTypeSystem.TypeClass.Word,			
															};

			/// <summary>
			/// DTL comes right after LDT, and s_DTLSequenceS71500 lists LDT back; LInt and LWord
			/// follow.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_LDTSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.LDT,			
																DOLTypeSystem.TypeClass.DTL,
																DOLTypeSystem.TypeClass.LInt,				
																DOLTypeSystem.TypeClass.LWord,			
															};

			/// <summary>
			/// Only LDT follows DTL, and DTL appears in no table but this one and
			/// s_LDTSequenceS71500.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DTLSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.DTL,
																DOLTypeSystem.TypeClass.LDT,		
															};

			/// <summary>
			/// DT appears in no table but this one and pairs only with LDT, while
			/// s_LDTSequenceS71500 does not list DT.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DTSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.DT,				
																DOLTypeSystem.TypeClass.LDT,			
															};

			/// <summary>
			/// Identical to s_DateSequenceS71200.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_DateSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.Date,					
																DOLTypeSystem.TypeClass.UInt,				
																DOLTypeSystem.TypeClass.Word,			
															};

			/// <summary>
			/// ULInt is listed before LWord, the same order s_TODSequenceS71500 uses for UDInt
			/// before DWord.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_LTODSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.LTOD,					
																DOLTypeSystem.TypeClass.ULInt,			
																DOLTypeSystem.TypeClass.LWord,			
															};

			/// <summary>
			/// s_TODSequenceS71200 with LTOD inserted after TOD; the deeper indentation of the last
			/// three lines has no effect.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_TODSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.TOD,					
																	DOLTypeSystem.TypeClass.LTOD,			
																	DOLTypeSystem.TypeClass.UDInt,			
																	DOLTypeSystem.TypeClass.DWord,			
															};

			/// <summary>
			/// WCHAR, WSTRING and Word follow the pattern of the Char tables' Char, String and
			/// Byte; WSTRING appears in no other table.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_WCharSequenceS71500 = new[] 
															{	
																DOLTypeSystem.TypeClass.WCHAR,				
																DOLTypeSystem.TypeClass.WSTRING,
																DOLTypeSystem.TypeClass.Word,		
															};	

			/// <summary>
			/// Unchanged from the Classic and S71200 Char tables; in this group only this table and
			/// s_ByteSequenceS71500 name Char.
			/// </summary>
			private readonly static Lang.Types.DOLExternal.TypeSystem.TypeClass[]
								s_CharSequenceS71500 = new[] {	
																DOLTypeSystem.TypeClass.Char,
																DOLTypeSystem.TypeClass.String,				
																DOLTypeSystem.TypeClass.Byte,				
															};	
			#endregion
		}

		#endregion
	}
}
