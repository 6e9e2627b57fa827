/*
 * Validates a help reference typed into an editing control. An optional trailing anchor is split
 * off and checked against a name pattern. The remaining file part defaults to index.html or gets
 * .html appended, and its extension must be .htm or .html; the resulting path then goes to
 * CXIOUtils.CheckFileRef. Each failure throws with a resource message and help topic, and
 * IsValidInput shows a caught CXStnException in an input error box and reports false.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
//
using System.Text.RegularExpressions;
using System.IO;
//
using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	public class CxHelpRefEditor : DefaultEditor
	{

		/////////////////////////////////////////////////////////////////////////////////
		// MEMBER VARIABLES
		/////////////////////////////////////////////////////////////////////////////////
		private System.ComponentModel.IContainer components = null;
		
		
		/////////////////////////////////////////////////////////////////////////////////
		// CONSTRUCTORS
		/////////////////////////////////////////////////////////////////////////////////
		
		public CxHelpRefEditor(Type aReferredType)
		: base(aReferredType)
		{
			L_Init();
		}

		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on explicit disposal, not on the finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		public override void L_Dispose()
		{
			// Forwards to the base only once; later calls do nothing.
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}


		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		private void L_Init()
		{
			components = new System.ComponentModel.Container();
		}
		
		
		/////////////////////////////////////////////////////////////////////////////////
		// INSTANCE METHODS :: Inhalt
		/////////////////////////////////////////////////////////////////////////////////
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		public override Boolean IsValidInput()
		{
			Boolean result;
		
			// An exception type other than CXStnException propagates out of this method.
			try
			{
				this.IsValidHelpRef(EditingControl.Text);
				result = true;
			}
			catch (CXStnException exc)
			{
				ShowInputErrorMessageBox(exc);
				result = false;
			}
			
			return result;
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		private void IsValidHelpRef(String aHelpRefString)
		{
            // For example, "guide#intro" yields "guide", while "#top" yields an empty string,
            // which becomes index.html.
            String filePath = this.RemoveAndTestAnchor(aHelpRefString);
            if (filePath.Length == 0)
                filePath = "index.html";
            
            // Endung herauslösen und notfalls belegen
            String extension = null;
			try 
            {
                // An ArgumentException from the path API is reported as an invalid file name.
                extension = Path.GetExtension(filePath);
            }
            catch (ArgumentException exc)
            {
                CXWAUtil.L_Ignore(exc);
				throw new StnException(
                    CXResMan.RM.GetString("msgEdHelpRefInvalidM"), 
                    CXResMan.RM.GetString("msgEdHelpRefInvalidFNameH"),
                    new CXHelpAttribute("hdlgErrEdHelpRefInvalid")
                    );
            }
            if (extension == null || extension.Length == 0)
            {
                // With no extension, .html is appended (guide becomes guide.html) and extension is
                // set, so the check below passes.
                extension = ".html";
				try 
                {
                    filePath = Path.ChangeExtension(filePath, extension);
                }
                catch (ArgumentException exc)
                {
                    CXWAUtil.L_Ignore(exc);
				    throw new StnException(
                        CXResMan.RM.GetString("msgEdHelpRefInvalidM"), 
                        CXResMan.RM.GetString("msgEdHelpRefInvalidFNameH"),
                        new CXHelpAttribute("hdlgErrEdHelpRefInvalid")
                        );
                }
            }
            
            // Extension testen
            if (! extension.Equals(".htm") 
                && ! extension.Equals(".html") )
            {
                // String.Equals is case-sensitive here, so extensions such as .HTM or .Html are
                // rejected.
                throw new StnException(
                    CXResMan.RM.GetString("msgEdHelpRefInvalidM"), 
                    CXResMan.RM.GetString("msgEdHelpRefInvalidFExtH"),
                    new CXHelpAttribute("hdlgErrEdHelpRefInvalid")
                    );
            }
            
            // Dateipfad testen
            CXIOUtils.CheckFileRef(filePath, true);
		}

		
        ////------------+--------------+--------------+--------------+--------------+--------------
		private String RemoveAndTestAnchor(String aString)
		{
            // The anchor must be # followed by a letter and then letters, digits, underscores,
            // hyphens or dots; a bare # or #1a fails.
            const String anchorPattern = "^#[a-zA-Z][a-zA-Z0-9_\\-\\.]*$";
			String resultStr = aString;
            
            // Null is treated as an empty string, which has no anchor and becomes index.html in
            // the caller.
            if (resultStr == null)
                resultStr = "";
            
            // Anker herauslösen
			int anchorBeginIdx = resultStr.LastIndexOf('#');
            // The last # splits the string, so a#b#c keeps a#b as the file part and checks #c as
            // the anchor.
            if (anchorBeginIdx >= 0)
            {
                resultStr = resultStr.Substring(0, anchorBeginIdx);
				// aString cannot be null here, because a non-negative index comes only from a
				// non-empty input.
				String anchorStr = aString.Substring(anchorBeginIdx);
                
                Boolean anchorTest = Regex.IsMatch(anchorStr, anchorPattern);
                if (anchorTest == false)
                {
                    throw new StnException(
                        CXResMan.RM.GetString("msgEdHelpRefInvalidM"), 
                        CXResMan.RM.GetString("msgEdHelpRefInvalidAncNameH"),
                        new CXHelpAttribute("hdlgErrEdHelpRefInvalid")
                        );
                }
            }

            return resultStr;
		}

	}
}
