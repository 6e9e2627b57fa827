/*
 * Implements the "combobox" instruction of the VarText language. Validate creates a fresh list of
 * allowed values, AddToValidationList fills it from list-item children, and EndValidate checks the
 * default attribute against it. That order is required, because the list exists only between
 * Validate and the end of ValidateDefaultValue. GetNewControl turns the instruction's attributes
 * into a VarTextComboBox.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using Valrozo.CYREZA;
using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.XML.PI;
using Valrozo.Ctls;
using Valrozo.Main;
using Valrozo.Ctls.DesPage.VarText.Comp;
using Valrozo.Exc;

namespace Valrozo.Ctls.DesPage.VarText.PI
{
	/// <summary>
	/// Description of ComboBoxInstr.
	/// </summary>
	public class ComboBoxInstr : GenVarTextInstr
	{
		
		/** String constant for this instruction's name: <code>combobox</code> */
    	public const String STN_INSTR_TYPENAME = "combobox";

    	/// <summary>
    	/// Static and so shared by every instance; it is built once, lazily, on the first access to
    	/// PossibleChildren.
    	/// </summary>
    	private static Dictionary <String, CXInstrOccurence> sm_possChildren;
    	
    	/// <summary>
    	/// Lives from Validate until ValidateDefaultValue finishes; L_Dispose releases it if a
    	/// failed check left it behind.
    	/// </summary>
    	private List<String> m_possValuesValidationList;
    	
		public ComboBoxInstr()
		{
		}
		
		#region dispose-methods		
		public override void L_Dispose()
		{
			if (!IsDisposed)
			{
				if (m_possValuesValidationList != null)
				{
					m_possValuesValidationList.Clear();
					m_possValuesValidationList = null;
				}
	
				base.L_Dispose ();

			}
		}

		#endregion	
		#region General-Information
		/**
     	 * Gets the instruction type as a string.
     	 */
    	public override String InstructionTypeName 
		{
        	get { return STN_INSTR_TYPENAME; }
    	}
    	#endregion

    	#region Publics
    	public override Boolean Validate (CXExecEnvironment anExecEnv, Boolean isOnOriNode, 
    	                                  XmlReader anXmlReader)
    	{
    		// A new list on each pass keeps values from an earlier validation from counting.
    		m_possValuesValidationList = new List<String>();
    		return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
    	}
    	
    	public override Boolean EndValidate(Boolean isOnOriNode, XmlReader anXmlReader)
    	{
    		// The default is checked before the base end-validation; a mismatch throws, so the
    		// base call is then skipped.
    		ValidateDefaultValue ();
    		return base.EndValidate (isOnOriNode, anXmlReader);
    	}
    	
    	public override void Execute (CXExecEnvironment anExecEnv, 
    	                              CXNamespaceDetectedEventArgs ea)
    	{
    		
    		if (anExecEnv.ExecController == null)
    		{
    			throw new ArgumentNullException("InstrExecController");	
    		}
    		VarTextRoot tcntr = anExecEnv.ExecController as VarTextRoot;
    		if (tcntr == null)
    		{
    			// Any controller other than a VarTextRoot gets the inherited behaviour.
    			base.Execute (anExecEnv, ea);
    			return;
    		}
    		
    		
    		
    	}
    	
    	public override void CheckEmptyState (Boolean anEmptyState) 
    	{
    		if (anEmptyState)
    		{
    			// A combobox instruction with no content is rejected.
    			ThrowInstrIsEmptyExc();	
    		}

    	}
    	#endregion
    	
    	#region Protected-Methods
    	//
    	// Protected
    	//
    	protected override Dictionary<String, CXInstrOccurence> PossibleChildren 
		{
			get 
			{ 			
				if (sm_possChildren == null)
				{
					sm_possChildren = new Dictionary<String, CXInstrOccurence>();
					AddPossibleChildren (sm_possChildren, "list-item", 1, 0);	             
				}
				return sm_possChildren;
			}	
		}
    	
 		protected override VarTextControl GetNewControl () 
 		{
 			// The control receives "combobox" as its build-by instruction type.
 			VarTextComboBox combo = new VarTextComboBox (ID, InstructionTypeName);
 			combo.LabelText = Label;
 			combo.DefaultValue = DefaultValue;
 			combo.MinWidth = MinWidth;
 			combo.MaxWidth = MaxWidth;
			return combo;
 		}
 		
     	#endregion

		
		#region Internal-Methods
		// Internal
    	/// <summary>
    	/// Fuegt einen Wert als moeglichen Wert des Kombinationsfelds hinzu
    	/// </summary>
    	/// <returns><code>true</code>, falls der Wert zur Appzen-Liste aller moeglichen Werte
    	///          im Kontext des aktuellen combobox-Instruction-Objekts neu war und daher erfolgreich
    	///          appended werden konnte, <code>false</code>, falls der Wert schon in der Liste war.</returns>
    	internal Boolean AddToValidationList (String aVal)
    	{
    		Boolean isAppended = false;
    		// Duplicates are detected by ordinal, case-sensitive string equality: "A" then "a"
    		// both return true, and a second "A" returns false.
    		if (!m_possValuesValidationList.Contains(aVal))
    		{
    			m_possValuesValidationList.Add (aVal);
    			isAppended = true;
    		}

    		return isAppended;
    	}
    	
		#endregion
		
		#region Private-Methods
    	//
    	// Private
    	//
    	/// <summary>
    	/// Prueft, ob der in einem <code>default</code>-Attribut vorhandene Wert des Kombinationsfelds
    	/// mit einem der <code>value</code>-Attributwerte einer Vergleichsliste <code>list-item</code>-Kind-Instruktionen
    	/// vorhanden ist.
    	/// </summary>
    	private void ValidateDefaultValue ()
    	{
    		String defVal = DefaultValue;
    		// A null or empty default skips the check and goes straight to releasing the list.
    		if (!string.IsNullOrEmpty(defVal))
    		{
    			if (!m_possValuesValidationList.Contains(defVal))
    			{
    				// The error message is the formatted resource text (type name, ID, default), a
    				// blank line, then the permitted values joined by ", ", e.g. "red, blue".
    				String sb = CXResMan.RM.GetString ("msgProcInstrDefValError");
    				sb = String.Format (sb.ToString(), InstructionTypeName, ID, defVal);
    				StringBuilder sb2 = new StringBuilder();
    				sb2.Append (sb);
    				sb2.Append ("\n\n");
    				sb2.Append (CXResMan.RM.GetString ("msgProcInstrChildPermitted"));
    				Int32 cnt = 0;
    				foreach (String strVal in m_possValuesValidationList) 
    				{
    					if (cnt > 0) 
    					{
    						sb2.Append (", ");
    					}
    					sb2.Append (strVal);
    					cnt++;
    				}
    				
    				sb = sb2.ToString();

    				
    				throw new CXStnException (sb.ToString());
    			}
    		}
    		
    		// This is reached only on success; the throwing path leaves the list for L_Dispose.
    		m_possValuesValidationList.Clear();
    		m_possValuesValidationList = null;

    	}
    	#endregion

	}
}
