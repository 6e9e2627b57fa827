/*
 * Handles the list-item instruction, one selectable entry inside a combobox instruction.
 * Validation registers the item's value with the parent combobox, so a value the parent rejects
 * fails the document. The exec controller picks one of two modes for execution. Under a
 * GenVarTextProcessor the item is added to the combobox control currently being defined. Under a
 * VarTextRoot only the item whose value equals the combobox variable's current value is kept in
 * the output; the other items are skipped.
 */
using System;
using System.Collections.Generic;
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
    public class ListItemInstr : GenVarTextInstr
    {
        #region Constants and Variables

        /// <summary>
        /// Name by which this instruction is recognised; InstructionTypeName also returns it.
        /// </summary>
        public const string STN_INSTR_TYPENAME = "list-item";

        private const string ATT_VAL_NAME = "value";
        private const string ATT_UIVAL_NAME = "ui-value";
        
        private static Dictionary<string, CXInstrOccurence> sm_possChildren;
        
        #endregion // Constants and Variables

        public ListItemInstr()
            : base()
        {
        }

        #region Inherited from GenVarTextInstr Methods

        public override string InstructionTypeName
        {
            get { return STN_INSTR_TYPENAME; }
        }

        /// <summary>
        /// Expects ParentInstr to be the enclosing ComboBoxInstr, matching the combobox parent
        /// named in GetPossibleParents; the value check runs before the base validation.
        /// </summary>
        public override bool Validate(CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader)
        {
            if (anExecEnv.ExecController == null)
            {
                throw new ArgumentNullException("InstrExecController");
            }

            ComboBoxInstr comboBoxInstr = ParentInstr as ComboBoxInstr;
            string itemValue = GetAttributeValue(ListItemInstr.ATT_VAL_NAME);

            // A false result from AddToValidationList rejects the value; the message names the
            // value, both instruction types and the combobox id.
            bool validated = comboBoxInstr.AddToValidationList(itemValue);
            if (!validated)
            {
                string msgListItemErr = CXResMan.RM.GetString("msgProcInstrChildLItemValErr");
                string msg = String.Format(msgListItemErr,
                    itemValue, InstructionTypeName,
                    comboBoxInstr.InstructionTypeName, comboBoxInstr.ID);
                throw new CXStnException(msg);
            }

            return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
        }


        public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {            
            if (anExecEnv.ExecController == null)
            {
                throw new ArgumentNullException("InstrExecController");
            }

            // The controller type selects the mode: a VarTextRoot means variable substitution, and
            // anything else is tried as a preview processor.
            VarTextRoot varTextRoot = anExecEnv.ExecController as VarTextRoot;
            if (varTextRoot == null)
            {
                // most likely we are on a preview
                GenVarTextProcessor executer = anExecEnv.ExecController as GenVarTextProcessor;
                if (executer != null)
                {
                    // The item is attached to the control currently being defined; if that is not
                    // a VarTextComboBox, the item is dropped.
                    VarTextComboBox vtc = executer.GetCurrentControlDef() as VarTextComboBox;
                    if (vtc != null)
                    {
                        vtc.AddItem(GetAttributeValue(ListItemInstr.ATT_VAL_NAME),
                            GetAttributeValue(ListItemInstr.ATT_UIVAL_NAME));
                    }
                }
            }
            else
            {
                // Looks up the variable named by the parent's id attribute; if that variable holds
                // "red" and the items are "red" and "green", only the "red" item is kept.
                string attVarIdVal = varTextRoot.GetVariableValue(ParentInstr.GetAttributeValue(GenVarTextInstr.ATT_ID_NAME));

                // only write out own substitution val
                if (attVarIdVal == GetAttributeValue(ListItemInstr.ATT_VAL_NAME))
                {
                    // An empty matching element writes the value itself; a matching element with
                    // content writes nothing here and leaves the reader on it.
                    if (ea.Reader.IsEmptyElement)
                    {
                        ea.Writer.WriteString(attVarIdVal);
                    }
                }
                else
                {
                    // A non-matching item with content is skipped as a whole, and IsOnOriNode is
                    // cleared because the reader no longer rests on this element; an empty
                    // non-matching item produces nothing.
                    if (!ea.Reader.IsEmptyElement)
                    {
                        ea.Reader.Skip();
                        ea.IsOnOriNode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Empty because Execute never opens a control definition for a list item, so there is
        /// nothing to close.
        /// </summary>
        public override void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            
        }

        public override void CheckEmptyState(bool anEmptyState)
        {
        }

        protected override string[] GetPossibleParents()
        {
            return new string[] { "combobox" };
        }

        /// <summary>
        /// The table is built once and held in a static field, so every list-item instance shares
        /// the single var-ref entry.
        /// </summary>
        protected override Dictionary<string, CXInstrOccurence> PossibleChildren
        {
            get
            {
                // Only Variable References are possible as children
                if (ListItemInstr.sm_possChildren == null)
                {
                    ListItemInstr.sm_possChildren = new Dictionary<string, CXInstrOccurence>();
                    AddPossibleChildren(ListItemInstr.sm_possChildren, "var-ref", 0, 0);
                }

                return sm_possChildren;
            }
        }

        protected override string[] GetRequiredAttributes()
        {
            return new string[] { ListItemInstr.ATT_VAL_NAME };
        }

        protected override string[] GetPossibleAttributes()
        {
            return new string[] { ListItemInstr.ATT_VAL_NAME, ListItemInstr.ATT_UIVAL_NAME };
        }

        /// <summary>
        /// List items create no control of their own; they feed values into the parent's combobox
        /// control instead.
        /// </summary>
        protected override VarTextControl GetNewControl()
        {
            return null;
        }
        
        #endregion // Inherited from GenVarTextInstr Methods
    }
}
