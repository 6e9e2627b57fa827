/*
 * Serves as the shared base for variable-text processing instructions. It declares the attributes
 * such an instruction accepts, checks the two width attributes during validation, and exposes all
 * five attribute values as properties. Execute and EndExecute open and close one control
 * definition on the GenVarTextProcessor, passing whatever a subclass returns from GetNewControl.
 * When the exec controller is not a GenVarTextProcessor, both do nothing. The attribute lists, the
 * width checks and the getters all read the same name constants, so a rename only needs to change
 * the constants.
 */
using System;
using System.Text;
using System.Xml;
using Valrozo.Ctls.DesPage.VarText.Comp;
using Valrozo.Exc;
using Valrozo.Model.Text;
using Valrozo.CYREZA;
using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.XML.PI;

namespace Valrozo.Ctls.DesPage.VarText.PI
{
    public class GenVarTextInstr : CXGenInstruction
    {
        #region Constants and Variables

        /// <summary>
        /// Attribute names are shared with subclasses and with the property getters below; id is
        /// the only required one.
        /// </summary>
        protected const string ATT_ID_NAME = "id";
        protected const string ATT_LABEL_NAME = "label";
        protected const string ATT_DEFVAL_NAME = "default-value";

        protected const string ATT_MINWIDTH_NAME = "min-width";
        protected const string ATT_MAXWIDTH_NAME = "max-width";
        
        #endregion // Constants and Variables

        public GenVarTextInstr()
            : base()
        {
            
        }

        #region Inherited from CXGenInstruction Methods

        /// <summary>
        /// The IsDisposed check makes a repeated call a no-op at this level.
        /// </summary>
        public override void L_Dispose()
        {
            if (!IsDisposed)
            {
                base.L_Dispose();
            }
        }

        public override bool Validate(CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader)
        {
            return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
        }

        public override bool EndValidate(bool isOnOriNode, XmlReader anXmlReader)
        {
            return base.EndValidate(isOnOriNode, anXmlReader);
        }

        /// <summary>
        /// Opens a control definition on the processor with the control built by GetNewControl;
        /// EndExecute closes it, so the two run as a pair for the same element.
        /// </summary>
        public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            GenVarTextProcessor executer = anExecEnv.ExecController as GenVarTextProcessor;
            
            if ( executer != null )
            {
                // new control processing starts
                executer.StartAddNewControlDef( GetNewControl() );
            }
        }

        public override void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            GenVarTextProcessor executer = anExecEnv.ExecController as GenVarTextProcessor;

            if (executer != null)
            {
                // control processing finished
                executer.EndAddNewControlDef();
            }
        }

        /// <summary>
        /// Overridden empty, so no empty-state check is applied at this level.
        /// </summary>
        public override void CheckEmptyState(bool anEmptyState)
        {
        }

        protected override string[] GetRequiredAttributes()
        {
            return new string[] { ATT_ID_NAME };
        }

        protected override string[] GetPossibleAttributes()
        {
            return new string[] { ATT_ID_NAME, ATT_LABEL_NAME, ATT_DEFVAL_NAME, ATT_MINWIDTH_NAME, ATT_MAXWIDTH_NAME };
        }

        /// <summary>
        /// Only the width attributes have value rules here; id, label and default-value are
        /// accepted as any string.
        /// </summary>
        protected override void CheckAllAttributeValues()
        {
            CheckWidthAttribute(ATT_MINWIDTH_NAME);
            CheckWidthAttribute(ATT_MAXWIDTH_NAME);
        }

        /// <summary>
        /// Returns null here; subclasses that create a control override it to supply the instance
        /// passed to StartAddNewControlDef.
        /// </summary>
        protected virtual VarTextControl GetNewControl()
        {
            return null;
        }

        #endregion // Inherited from CXGenInstruction Methods

        #region Public Properties

        public string ID
        {
            get { return GetAttributeValue(GenVarTextInstr.ATT_ID_NAME); }
        }

        public string Label
        {
            get { return GetAttributeValue(GenVarTextInstr.ATT_LABEL_NAME); }
        }

        public string DefaultValue
        {
            get { return GetAttributeValue(GenVarTextInstr.ATT_DEFVAL_NAME); }
        }

        /// <summary>
        /// Returns -1 when the attribute is missing, empty or not an integer: "120" gives 120,
        /// while "12px" gives -1.
        /// </summary>
        public int MinWidth
        {
            get
            {
                int retval = -1;
                string attVal = GetAttributeValue(GenVarTextInstr.ATT_MINWIDTH_NAME);
                if ( ! String.IsNullOrEmpty( attVal ) )
                {
                    try
                    {
                        retval = Int32.Parse(attVal);
                    }
                    catch
                    {
                    }
                }
                return retval;
            }
        }

        /// <summary>
        /// Same parsing as MinWidth: -1 stands for an absent or unparsable max-width.
        /// </summary>
        public int MaxWidth
        {
            get
            {
                int retval = -1;
                string attVal = GetAttributeValue(GenVarTextInstr.ATT_MAXWIDTH_NAME);
                if (!String.IsNullOrEmpty(attVal))
                {
                    try
                    {
                        retval = Int32.Parse(attVal);
                    }
                    catch
                    {
                    }
                }
                return retval;
            }
        }

        #endregion // Public Properties

        #region Subroutines

        /// <summary>
        /// An absent or empty attribute passes. "abc" is reported with the format message, and "0"
        /// or "-5" parse but are reported with the not-positive message.
        /// </summary>
        private void CheckWidthAttribute(string anAttName)
        {
            string attVal = GetAttributeValue(anAttName);
            if (!String.IsNullOrEmpty(attVal))
            {
                int width = 0;
                try
                {
                    width = Int32.Parse(attVal);
                }
                catch ( Exception ex )
                {
                    // The parse exception is dropped in favour of an attribute-value error naming
                    // the attribute and its text.
                    CXWAUtil.L_Ignore(ex);
                    ThrowAttValExc(anAttName, attVal, CXResMan.RM.GetString("msgProcInstrAttWidthFmtErr"));
                }

                if (width <= 0)
                {
                    ThrowAttValExc(anAttName, attVal, CXResMan.RM.GetString("msgProcInstrAttWidthNotPosErr"));
                }
            }
        }

        #endregion // Subroutines
    }
}
