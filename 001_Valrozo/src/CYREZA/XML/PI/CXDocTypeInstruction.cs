using System;
using System.Xml;

using Valrozo.TextEdit.Highlight;

namespace Valrozo.CYREZA.XML.PI
{
	// ================================================================================================
	//		Class:	CXDocTypeInstruction
	//
	/// <summary>
	///	An <see cref="ICXInstruction"/> implementor for instructions of type "doctype".
	/// </summary>
	// ================================================================================================
	public class CXDocTypeInstruction : CXGenInstruction
	{
		//----	members
		/// <summary>
		///	Type name of this instruction.
		/// </summary>
		public const	string	STN_INSTR_TYPENAME = "doctype";

		//----    attributes
		const string	ATT_DOCT_NAME   = "name";
		const string	ATT_DOCT_PUBID  = "pubid";
		const string	ATT_DOCT_SYSID  = "sysid";
		const string	ATT_DOCT_SUBSET = "subset";

		//----    methods
		//####################################################################
		//----    constructors
		public CXDocTypeInstruction()
		{
			// intentionally left empty
		}

		//#####################################################################3
		//	interface ICXInstruction
		/// <summary>
		///	Disposes of this instruction.
		///	<seealso cref="ICXInstruction.L_Dispose"/>
		/// </summary>
		public override void L_Dispose()
		{
			// Guards against a second disposal reaching the base class.
			if(!IsDisposed)
			{
				base.L_Dispose();
			}
		}

		//####################################################################3
		//	Overridden from <see cref="CXGenInstruction"/>
		/// <summary>
		///	Returns a value indicationg the instruction's type.
		///	<seealso cref="CXGenInstruction.InstructionTypeName"/>
		///	<seealso cref="STN_INSTR_TYPENAME"/>
		/// </summary>
		public override string InstructionTypeName
		{
			get
			{
				return STN_INSTR_TYPENAME;
			}
		}
		/// <summary>
		///	Validates the node for which this instruction should be executed.
		///	<seealso cref="CXGenInstruction.Validate"/>
		///	<seealso cref="CXGenInstruction.EndValidate"/>
		/// </summary>
		public override bool Validate(	CXExecEnvironment	anExecEnv,
										bool				isOnOriNode,
										XmlReader			anXmlReader)
		{
			return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
		}
		public override bool EndValidate(bool			isOnOriNode,
										 XmlReader		anXmlReader)
		{
			return	base.EndValidate(isOnOriNode, anXmlReader);
		}

		/// <summary>
		///	Writes a document type declaration to the current processed document.
		///	<seealso cref="CXGenInstruction.Execute"/>
		/// </summary>
		public override void Execute(	CXExecEnvironment		anExecEnv,
										CXNamespaceDetectedEventArgs	ea)
		{
			// The name is a required attribute, so it is always present here.
			string	name = GetAttributeValue(ATT_DOCT_NAME);
			string	pubId = null;
			string	sysId = null;
			string	subset = null;

			// Empty optional attributes are passed on as null, so an empty pubid, sysid or subset
			// never appears in the output declaration.
			string	attVal = GetAttributeValue(ATT_DOCT_PUBID);
			if(!string.IsNullOrEmpty(attVal))
			{
				pubId = attVal;
			}
			attVal = GetAttributeValue(ATT_DOCT_SYSID);
			if(!string.IsNullOrEmpty(attVal))
			{
				sysId = attVal;
			}
			attVal = GetAttributeValue(ATT_DOCT_SUBSET);
			if(!string.IsNullOrEmpty(attVal))
			{
				subset = attVal;
			}

			// The writer receives nulls for every optional part that was left out.
			ea.Writer.WriteDocType(name, pubId, sysId, subset);
		}

		/// <summary>
		///	Nothing to do at the end of this instruction.
		///	<seealso cref="CXGenInstruction.EndExecute"/>
		/// </summary>
		public override void EndExecute(	CXExecEnvironment		anExecEnv,
											CXNamespaceDetectedEventArgs	ea)
		{
		}

		/// <summary>
		///	Checks the empty state of this instruction: if it is not set, this will throw
		///	an <see cref="Exception"/>, as <c>doctype</c> instructions MUST be empty.
		///	<seealso cref="CXGenInstruction.CheckEmptyState"/>
		/// </summary>
		/// <param name="anEmptyState">
		///	Value indicating if the empty state is set for this instruction.
		///	</param>
		public override void CheckEmptyState(bool anEmptyState)
		{
			// A doctype instruction must be empty; any content makes it fail here.
			if(!anEmptyState)
			{
				ThrowInstrIsNotEmptyExc();
			}
		}

		/// <summary>
		///	Returns the array containing the required attributes for doctype instructions.
		/// </summary>
		protected override string[] GetRequiredAttributes()
		{
			// Only the name must be given; the other three attributes are optional.
			return new string[]{	ATT_DOCT_NAME   };
		}
		/// <summary>
		///	Returns the array containing all possible attributes for doctype instructions.
		/// </summary>
		protected override string[] GetPossibleAttributes()
		{
			return new string[]{	ATT_DOCT_NAME,
									ATT_DOCT_PUBID,
									ATT_DOCT_SYSID,
									ATT_DOCT_SUBSET	};
		}

		/// <summary>
		///	Performs the attribute checks.
		/// </summary>
		protected override void CheckAllAttributeValues()
		{
		}
	}
}
