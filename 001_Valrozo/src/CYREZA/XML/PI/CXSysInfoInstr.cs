/*
 * A processing instruction named "sys-info". On execution it writes one fact about the running
 * system into the output: the user name, the computer name or the current UI culture name. Its
 * required "type" attribute picks which one. That attribute is the only one allowed, and its value
 * must be one of the three listed. The instruction must also be empty. These rules are declared
 * through the base-class hooks for required attributes, allowed attributes, attribute values and
 * empty state.
 */
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using Valrozo.CYREZA.XML.PI;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.XML.PI
{
    public class CXSysInfoInstr : CXGenInstruction
	{
        /// <summary>
        /// The array is built from constants, so it is filled correctly even though the constants
        /// are declared after it.
        /// </summary>
        private static  string[]        sm_TypeAttVals = new string[]{ ATT_TYPE_USER, ATT_TYPE_SYS, ATT_TYPE_CULT};

        public const    string          STN_INSTR_TYPENAME = "sys-info";
        private const   string          ATT_TYPE_NAME      = "type";
        private const   string          ATT_TYPE_USER      = "username";
        private const   string          ATT_TYPE_SYS      = "sysname";
        private const   string          ATT_TYPE_CULT      = "culturename";

		public CXSysInfoInstr()
        {
		}

        public override void L_Dispose()
        {
            if( !IsDisposed)
            {
                base.L_Dispose();
            }
        }

		/// <summary> Get name of this kind of processing element </summary>
		public override string InstructionTypeName
		{
			get
			{
				return STN_INSTR_TYPENAME;
			}
		}

        public override bool Validate(CXExecEnvironment anExecEnv,  bool isOnOriNode,  XmlReader anXmlReader)
        {
            return base.Validate(  anExecEnv, isOnOriNode, anXmlReader);
        }

        public override bool EndValidate(  bool isOnOriNode,  XmlReader anXmlReader)
        {
            return base.EndValidate(  isOnOriNode, anXmlReader);
        }

        public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            // A missing attribute or an unlisted value writes nothing here; only validation
            // restricts the values.
            string   typeAttrVal = GetAttributeValue( ATT_TYPE_NAME);
            if( typeAttrVal != null)
            {
                switch( typeAttrVal)
                {
                    case ATT_TYPE_USER:
                        ea.Writer.WriteString( SystemInformation.UserName);
                        break;
                    case ATT_TYPE_SYS:
                        ea.Writer.WriteString( SystemInformation.ComputerName);
                        break;
                    case ATT_TYPE_CULT:
                        // Writes a name such as "de-DE"; the invariant culture gives an empty
                        // string.
                        ea.Writer.WriteString( CultureInfo.CurrentUICulture.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// Nothing is written at the end because the instruction has no content.
        /// </summary>
        public override void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            // no more executing
        }

        /// <summary>
        /// anEmptyState false means the instruction has content, which is rejected.
        /// </summary>
        public override void CheckEmptyState(bool anEmptyState)
        {
            if( !anEmptyState)
            {
                ThrowInstrIsNotEmptyExc();
            }
        }

        /// <summary> Attributes that have to be specified for this 
        /// instruction </summary>
        protected override string[]     GetRequiredAttributes()
        {
            return new string[]{ ATT_TYPE_NAME};
        }
        /// <summary> Attributes that may be specified with this 
        /// instruction </summary>
        protected override string[]     GetPossibleAttributes()
        {
            return new string[]{ATT_TYPE_NAME};
        }
        /// <summary> Check the values of all attributes </summary>
        protected override void         CheckAllAttributeValues()
        {
            CheckAttRestrictedVals( ATT_TYPE_NAME, sm_TypeAttVals);
        }
    }
}
