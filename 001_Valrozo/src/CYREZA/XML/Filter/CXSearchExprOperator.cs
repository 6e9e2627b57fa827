using System.Text;

using Valrozo.CYREZA;

namespace Valrozo.CYREZA.XML.Filter
{
	// ========================================================================================================
	//		Class:	CXSearchExprOperator
	/// <summary>
	///	Implements the operators AND, OR, NOT, '(' and ')' for <see cref="CXSearchFilter"/>'s map search.
	/// </summary>
	// ========================================================================================================
	public class CXSearchExprOperator	: ICXSearchExprPart
	{
		//----	types
		//----    enums
		/// <summary>
		///	The valid values of operators.
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public enum OpType
		{
			/// <summary>
			/// The order matters only by name; comparisons below use the values, not their numbers.
			/// </summary>
			AND, OR, NOT, BraceOpen, BraceClose
		}//enum
		//------------------------------------------------------------------------------------------------


		//----	members
		internal const	string	STN_EXPRTYPE_NAME = "Operator";

		/// <summary>
		/// Shown to the user inside error messages listing the operators.
		/// </summary>
		internal static	string	STN_OPERATORS	= "AND  OR  NOT  (  )";

		OpType		m_opType;


		//==========----    constructors/destructors    ==============================================
		//------------------------------------------------------------------------------------------------
		/// <summary>
		///	Initialises this object.
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public CXSearchExprOperator(OpType anOpType)
		{
			m_opType = anOpType;
		}//constructor
		//------------------------------------------------------------------------------------------------

		
		//==========----    ICXSearchExprPart    ===================================================

		/// <summary>
		///	Returns the type of operator, as a value of the enum <see cref="OpType"/>.
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public OpType	OperatorType
		{
			get
			{
				return	m_opType;
			}
		}//prop

		//------------------------------------------------------------------------------------------------
		/// <summary>
		///	Returns the name of the type of this object as a search expression part: this will
		///	always be <c>Operator</c>.
		///	<seealso cref="ICXSearchExprPart.ExprType"/>
		///	<seealso cref="STN_EXPRTYPE_NAME"/>
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public string	ExprType
		{
			get
			{
				return STN_EXPRTYPE_NAME;
			}
		}//prop
		//------------------------------------------------------------------------------------------------
		
		//------------------------------------------------------------------------------------------------
		/// <summary>
		///	Builds this part of the search expression.
		///	<seealso cref="ICXSearchExprPart.BuildXPExpr"/>
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public string	BuildXPExpr(string anXPExpr, bool caseSens)
		{
			string result = null;

			switch(m_opType)
			{
				case OpType.AND:
					result = " and ";
					break;
				case OpType.OR:
					result = " or ";
					break;
				case OpType.NOT:
					// No trailing space, so the following part must bring its own separation.
					result = " not";
					break;
				case OpType.BraceOpen:
					result = " ( ";
					break;
				case OpType.BraceClose:
					result = " ) ";
					break;
			}//switch

			return result;
		}//method
		//------------------------------------------------------------------------------------------------
		
		//------------------------------------------------------------------------------------------------
		/// <summary>
		///	Checks if this part can be the first in a search expression.
		///	<br>There are limitations: this operator cannot be the first one in the
		///	search expression if it's 'AND', 'OR' or ')'.</br>
		///	<seealso cref="ICXSearchExprPart.CanBeFirstPart"/>
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public string	CanBeFirstPart()
		{
			// Only NOT and an opening brace may start an expression; any other operator yields the
			// formatted error text.
			if(OperatorType == OpType.BraceOpen || OperatorType == OpType.NOT)
			{
				return null;
			}

			// The list of operators is wrapped in blank lines before it is substituted into the
			// message.
			string	msg = CXResMan.RM.GetString("msgErrSearchExprOpStart");
			string	opStr = "\n\n" + STN_OPERATORS + "\n\n";

			return	string.Format(msg, opStr);
		}//method
		//------------------------------------------------------------------------------------------------

		//------------------------------------------------------------------------------------------------
		/// <summary>
		///	Checks if this part can be the last in a search expression.
		///	<br>There are limitations: this operator cannot be the last one in the
		///	search expression if it's 'AND', 'NOT', 'OR' or '('.</br>
		///	<seealso cref="ICXSearchExprPart.CanBeLastPart"/>
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public string	CanBeLastPart()
		{
			// Only a closing brace may end an expression.
			if(OperatorType == OpType.BraceClose)
			{
				return null;
			}
			string	msg = CXResMan.RM.GetString("msgErrSearchExprOpEnd");
			string	opStr = "\n\n" + STN_OPERATORS + "\n\n";

			return	string.Format(msg, opStr);
		}//method
		//------------------------------------------------------------------------------------------------
		
		//------------------------------------------------------------------------------------------------
		/// <summary>
		///	Checks if this part can follow a passed in search part.
		///	<br>There are limitations:
		///	<ul>
		///		<li>'AND', 'OR' and ')' can only follow ')' among the operators</li>
		///		<li>'NOT' cannot be preceeded by 'NOT' or ')'</li>
		///		<li>'(' cannot be preceeded by ')'</li>
		///	</ul>
		///	</br>
		///	<seealso cref="ICXSearchExprPart.CanFollow"/>
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public string	CanFollow(ICXSearchExprPart aSearchPart)
		{
			// Null means the sequence is allowed; a null preceding part is always accepted.
			string result = null;

			if(aSearchPart != null)
			{
				string exprTypeName = aSearchPart.ExprType;
				switch(OperatorType)
				{
 					case OpType.AND:
					case OpType.OR:
						// AND and OR may follow any non-operator part, but among operators only a
						// closing brace.
						if(exprTypeName == ExprType)
						{
							CXSearchExprOperator	op = (CXSearchExprOperator)aSearchPart;
							if(op.OperatorType != OpType.BraceClose)
							{
								result = CXResMan.RM.GetString("msgErrSearchExprOnlyCBrc");
							}
						}//if
						break;
					case OpType.NOT:
						// NOT may follow AND, OR or an opening brace; it is rejected after NOT,
						// after a closing brace and after any non-operator part.
						if(exprTypeName == ExprType)
						{
							CXSearchExprOperator	op = (CXSearchExprOperator)aSearchPart;
							if(op.OperatorType == OpType.NOT)
							{
								result = CXResMan.RM.GetString("msgErrSearchExprNotNot");
							}
							else if(op.OperatorType == OpType.BraceClose)
							{
								result = CXResMan.RM.GetString("msgErrSearchExprOnlyAOBrcO");
							}
						}
						else
						{
							result = CXResMan.RM.GetString("msgErrSearchExprOnlyAOBrcO");
						}
						break;
					case OpType.BraceOpen:
						// An opening brace is rejected after a closing brace and after any
						// non-operator part.
						if(exprTypeName == ExprType)
						{
							CXSearchExprOperator	op = (CXSearchExprOperator)aSearchPart;
							if(op.OperatorType == OpType.BraceClose)
							{
								result = CXResMan.RM.GetString("msgErrSearchExprNoCBrcST");
							}
						}
						else
						{
							result = CXResMan.RM.GetString("msgErrSearchExprNoCBrcST");
						}
						break;
					case OpType.BraceClose:
						// A closing brace may follow any non-operator part, and among operators
						// only another closing brace.
						if(exprTypeName == ExprType)
						{
							CXSearchExprOperator	op = (CXSearchExprOperator)aSearchPart;
							if(op.OperatorType != OpType.BraceClose)
							{
								result = CXResMan.RM.GetString("msgErrSearchExprOnlyCBrcST");
							}
						}//if
						break;
				}//switch
			}//if

			return result;
		}//method
		//------------------------------------------------------------------------------------------------
	}
}
