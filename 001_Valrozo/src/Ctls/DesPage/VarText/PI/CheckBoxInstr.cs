using System;
using System.Windows.Forms;
using Valrozo.CYREZA.XML;
using Valrozo.Ctls.DesPage.VarText.Comp;

namespace Valrozo.Ctls.DesPage.VarText.PI
{
    /// <summary>
    /// ProcessingInstruction class for the checkbox instruction 
    /// </summary>
    public class CheckBoxInstr : GenVarTextInstr
    {
        #region Statics

        /// <summary>
        /// Static Constant holding the type name of this instruction 
        /// </summary>
        public const string STN_INSTR_TYPENAME = "checkbox";

        static string[] sm_textAlignAttVals = new string[] { "left", "right" };

        // Attribute names
        private const string ATT_TEXTALIGN_NAME = "label-align";

        #endregion // Statics

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckBoxInstr()
        {
        }

        #region IInstruction Members

        /// <summary>
        /// Checkbox instruction is always of type 'checkbox'
        /// </summary>
        public override string InstructionTypeName
        {
            get { return STN_INSTR_TYPENAME; }
        }

        /// <summary>
        /// Executes this instruction
        /// </summary>
        /// <param name="anExecEnv">The execution environment</param>
        /// <param name="ea">The namespace detection event args</param>
        public override void Execute( CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea )
        {
            // An execution controller is required; the exception names the controller, not the
            // parameter.
            if( anExecEnv.ExecController == null )
            {
                throw new ArgumentNullException( "InstrExecController" );
            }
            VarTextRoot l_evc = anExecEnv.ExecController as VarTextRoot;
            if( l_evc == null )
            {
                // Not in VarText context, then do the default execute for every other
                // processing instruction.
                base.Execute( anExecEnv, ea );
            }
            else
            {
                // We are in the proper execute environment
                string l_checkBoxValue = l_evc.GetVariableValue( ID );
                // An empty element is replaced by the variable's value; otherwise the enclosed
                // content is kept only when the value is exactly "true".
                if( ea.Reader.IsEmptyElement )
                {
                    // stay on empty element
                    ea.Writer.WriteString( l_checkBoxValue );
                }
                else
                {
                    // not an empty element
                    if( l_checkBoxValue != "true" )
                    {
                        // skip pi
                        ea.Reader.Skip();
                        // After Skip the reader is past the original node, so the caller must not
                        // treat it as still positioned there.
                        ea.IsOnOriNode = false;
                    }
                    // or keep pi
                }
            }
        }

        #endregion // IInstruction Members

        /// <summary>
        /// Not appliccable for this Checkbox
        /// </summary>
        public override void CheckEmptyState( bool anEmptyState )
        {
        }

        /// <summary>
        /// Gets the possible attributes of the checkbox instruction 
        /// </summary>
        protected override string[] GetPossibleAttributes()
        {
            // Only these attributes are accepted on a checkbox instruction.
            string[] l_att = new string[] { 
                ATT_ID_NAME, ATT_LABEL_NAME, ATT_DEFVAL_NAME, 
                ATT_TEXTALIGN_NAME  };
                
            return l_att;
        }

        /// <summary>
        /// Check all attribute values.
        /// </summary>
        protected override void CheckAllAttributeValues()
        {
            base.CheckAllAttributeValues();

            CheckAttRestrictedVals( ATT_TEXTALIGN_NAME, sm_textAlignAttVals );
            // The default value has to be exactly "true" or "false", which matches the "true" test
            // in Execute.
            CheckAttRestrictedVals( ATT_DEFVAL_NAME, new string[] { "true", "false" } );
        }

        /// <summary>
        /// Gets a new checkbox session control
        /// </summary>
        protected override VarTextControl GetNewControl()
        {
            VarTextCheckBox l_cb = new VarTextCheckBox( ID, InstructionTypeName );
            l_cb.LabelText = Label;
            l_cb.DefaultValue = DefaultValue;
            string l_labelAlign = GetAttributeValue( ATT_TEXTALIGN_NAME );
            if( !String.IsNullOrEmpty( l_labelAlign ) )
            {
                // Any other non-empty value gives right alignment; CheckAllAttributeValues limits
                // the value to "left" or "right".
                if( l_labelAlign == "left" )
                {
                    l_cb.LabelAlign = LabelAlign.Left;
                }
                else
                {
                    l_cb.LabelAlign = LabelAlign.Right;
                }
            }

            return l_cb;
        }
    }
}
