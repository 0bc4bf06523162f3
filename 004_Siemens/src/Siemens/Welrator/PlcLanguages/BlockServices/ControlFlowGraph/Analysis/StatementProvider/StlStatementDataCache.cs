/*
 * Holds a snapshot of an STL statement for statement-based analysis. Create runs the private
 * constructor once, which copies the source's values into this object's own properties. After
 * that, reading them does not touch the source. CallInfo is wrapped in a CallInfoCache when
 * present. GetLeftOfOperand is worked out once with Mnemonic.Default and the same text is returned
 * for every mnemonic. Members that serialize, change operands or build operation strings throw
 * NotSupportedException.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
	using System;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using Siemens.Automation.DomainModel;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using Siemens.Welrator.PlcLanguages.PLInterface.Mnemonics;

	/// <summary>
	/// Statement implementation that contains all information that is required for statement based static analysis.
	/// </summary>
	internal class StlStatementDataCache : VelvoTroMigrationStlStatement, IAwlStatement
	{
		/// <summary>
		/// Holds GetLeftOfOperand(Mnemonic.Default) from the source, worked out once in the
		/// constructor.
		/// </summary>
		private readonly string m_GetLeftOfOperandResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="StlStatementDataCache"/> class.
		/// </summary>
		/// <param name="statement">VelvoTroMigrationStlStatement which should be used as a basis for this new statement.</param>
		private StlStatementDataCache( VelvoTroMigrationStlStatement statement )
		{
			UId = statement.UId;

			// When the source has no CallInfo, this one stays null and no cache is created.
			if( statement.CallInfo != null )
			{
				CallInfo = new CallInfoCache( statement.CallInfo );
			}

			// Arrays are assigned by reference, so Operands, NumBLs, NumCRs and Comments share the
			// source's arrays. Changing an element shows in both objects.
			Operands = statement.Operands;
			StatementCondition = statement.StatementCondition;
			NumBLs = statement.NumBLs;
			NumCRs = statement.NumCRs;
			OperandAccess = statement.OperandAccess;
			Width = statement.Width;
			Range = statement.Range;
			// Only the default mnemonic is evaluated here. Text for other mnemonics cannot be
			// rebuilt later.
			m_GetLeftOfOperandResult = statement.GetLeftOfOperand( Mnemonic.Default );
			// RightOfOperand, UserTokens and Type have no setters, so the constructor is the only
			// place they are assigned.
			RightOfOperand = statement.RightOfOperand;
			Label = statement.Label;
			Operation = statement.Operation;
			Comments = statement.Comments;
			UserTokens = statement.UserTokens;
			Type = statement.Type;
			IndirectIdent = statement.IndirectIdent;
			Access = statement.Access;
			NetID = statement.NetID;
		}

		/// <summary>
		/// The constructor is private, so this is the only way to build a cache.
		/// </summary>
		public static IAwlStatement Create( VelvoTroMigrationStlStatement statement )
		{
			return new StlStatementDataCache( statement );
		}

		#region IBaseStatement

		public int UId { get; set; }

		public ICallInfo CallInfo { get; set; }

		public IReference[] Operands { get; set; }

		public Condition StatementCondition { get; set; }

		/// <summary>
		/// Every XML read and write member throws NotSupportedException, so this object cannot take
		/// part in import or export.
		/// </summary>
		public bool GetXml( XmlWriter writer )
		{
			throw new NotSupportedException( );
		}

		public bool ExportXml( XmlWriter writer, CompileUnitExportFlags flags )
		{
			throw new NotSupportedException( );
		}

		public bool SetXml( XmlReader reader, IBaseIdentManager identManager, ICompileUnit unit, out bool setToNext )
		{
			throw new NotSupportedException( );
		}

		public bool ImportXml( XmlReader reader, IUIdProvider uIdProvider )
		{
			throw new NotSupportedException( );
		}

		public ICallInfo AddCallInfo( )
		{
			throw new NotSupportedException( );
		}

		public IReference CreateReference( int uid, IIdent operand )
		{
			throw new NotSupportedException( );
		}

		/// <summary>
		/// Changing operands, here and in SetOperand(IReference, ICompileUnit), throws
		/// NotSupportedException.
		/// </summary>
		public bool SetOperand( int operandNumber, int uid, IIdent ident )
		{
			throw new NotSupportedException( );
		}

		#endregion

		#region IStatement

		public int[] NumBLs { get; set; }

		public int[] NumCRs { get; set; }

		public AwlAccess OperandAccess { get; set; }

		public OperandWidth Width { get; set; }

		public OperandRange Range { get; set; }

		/// <summary>
		/// The mnemonic argument is ignored. Every call returns the text cached with
		/// Mnemonic.Default.
		/// </summary>
		public string GetLeftOfOperand( Mnemonic mnemonic )
		{
			return m_GetLeftOfOperandResult;
		}

		public string RightOfOperand { get; }

		public string Xml { get; }

		public string StatementLine { get; }

		#endregion

		#region IStatementBase

		public IReference Label { get; set; }

		public string LabelString { get; set; }

		public string GetOperationString( Mnemonic mnemonic )
		{
			// Throws NotSupportedException, unlike GetSyntacticalStatementLine, which still
			// returns text.
			throw new NotSupportedException( );
		}

		public AwlOperator Operation { get; set; }

		public ICommentItem[] Comments { get; set; }

		public string UserTokens { get; }

		#endregion

		#region IBlockLogicStatement

		public StatementType Type { get; }

		public TokenProperty Valid { get; set; }

		public string GetSyntacticalStatementLine( bool absoluteTags, Mnemonic mnemonic )
		{
			// Returns only the name of the Operation value, without operands, and ignores both
			// arguments.
			return Operation.ToString();
		}

		public void GetSyntacticalStatementLine( StringBuilder builder, bool absoluteTags, Mnemonic mnemonic )
		{
			// builder must not be null. It gets the same operation text as the overload above.
			builder.Append( GetSyntacticalStatementLine( absoluteTags, mnemonic ) );
		}

		#endregion

		#region ILanguageStatement

		public event ErrReportIncremental Err;

		public bool BreakpointEnabled { get; set; }

		#endregion

		#region VelvoTroMigrationStlStatement

		public IReference IndirectIdent { get; set; }

		public bool IsCompile { get; }

		public AwlAccess Access { get; set; }

		public int NetID { get; set; }

		public bool UpdateXRefLocations()
		{
			throw new NotSupportedException();
		}

		public bool SetOperand( IReference operand, ICompileUnit compileUnit )
		{
			throw new NotSupportedException();
		}

		#endregion

		protected virtual void OnErr( LanguageEventArgs e )
		{
			// Err is raised only through OnErr. With no subscribers, the null-conditional call
			// does nothing.
			Err?.Invoke( e );
		}
	}
}
