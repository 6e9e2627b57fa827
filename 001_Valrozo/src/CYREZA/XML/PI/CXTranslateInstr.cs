/*
 * Implements the "translate" processing instruction, which writes translated text into the output.
 * On execution it reads the dict-id attribute and passes it to the project globalizer, which
 * returns the translation with its sort prefix removed. The result is written as text through the
 * event args' writer. The instruction must have no content, and dict-id is both its only required
 * attribute and its only allowed one. Validation otherwise relies on the base class.
 */
using System;
using System.Xml;

using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Main;

namespace Valrozo.CYREZA.XML.PI
{
	public class CXTranslateInstr : CXGenInstruction
	{
		//--
		//==============  CONST  ===========
		//--
		public const string		STN_INSTR_TYPENAME = "translate";
		private const string	ATT_TRANSL_ID = "dict-id";


		//--
		//==============  PUBLIC  ===========
		//--

		#region Constructor / Destructor

		public CXTranslateInstr() 
            :	base()
		{
		}

		public override void L_Dispose()
		{
			if (!IsDisposed)
			{
				base.L_Dispose();
			}
		}

		#endregion

		public override string InstructionTypeName
		{
			get { return STN_INSTR_TYPENAME; }
		}

		#region Validate

		public override bool Validate(CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader)
		{
			bool res = base.Validate(anExecEnv, isOnOriNode, anXmlReader);
            
			return res;
		}

		//--
		//  Interface
		//--

		public override bool EndValidate(bool isOnOriNode, XmlReader anXmlReader)
		{
			bool res = base.EndValidate(isOnOriNode, anXmlReader);

			return res;
		}

		#endregion

		#region Execute

		public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
		{
			string dictId = GetAttributeValue(ATT_TRANSL_ID);
			// A missing attribute writes nothing, and so does a lookup that returns null or empty
			// text, because WriteString is reached only with a non-empty value.
			if (dictId != null)
            {
                dictId = ProjHandler.Inst.ProjectGlobalizer.GetTranslationWithRemovedSortPrefix(dictId);
				if (!String.IsNullOrEmpty(dictId))
				{
					ea.Writer.WriteString(dictId);
				}
			}
        }

		public override void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
		{
			//--
			//  Should do nothing here
			//--
		}

		#endregion
		//--
		//==============  PROTECTED  ===========
		//--

		#region Virtual

		//--
		//  For the Stream Processing
		//--
		public override void CheckEmptyState(bool anEmptyState)
		{
			// Any content inside the instruction is rejected by throwing.
			if (!anEmptyState)
			{
				ThrowInstrIsNotEmptyExc();
			}
		}

		#endregion

		#region Virtual Content Check Support

		protected override string[] GetRequiredAttributes()
		{
			string[] res = new string[1];
			res[0] = ATT_TRANSL_ID;

			return res;
		}

		protected override string[] GetPossibleAttributes()
		{
			string[] res = new string[1];
			res[0] = ATT_TRANSL_ID;

			return res;
		}

		#endregion
	}
}
