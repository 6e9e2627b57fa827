/*
 * Defines text commands for a design window that act on whichever design page is active. Paste
 * goes to any page implementing I_TextEditingPage, and formatting goes to a SimpleTextEditPage; on
 * any other page, perform does nothing.
 */
namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
	using System;

	using Valrozo.CYREZA;
	using Valrozo.CYREZA.Cmd;

	using Valrozo.Ctls.TWin;
	using Valrozo.Ctls.DesPage.Cmd;


	public class PasteCmd : GenCmd
	{
		public PasteCmd(Design aDesWin) : base(aDesWin)
		{
			L_Init();
		}

		private void L_Init()
		{
			Name		= "cmdDPTxtEditPaste";
			this.Text	= CXResMan.RM.GetString("cmdEditPasteTxt");
			ImageName	= "imIcoPaste#it#";
		}

		public override void perform()
		{
			I_TextEditingPage tp = DesignWindow.ActiveDesPage as I_TextEditingPage;
			if (tp != null) tp.TextPaste();		
		}
	}

	public class SimpleTextFormatCmd : GenCmd
	{
		SimpleTextFormatType m_txtFmtType;
		public SimpleTextFormatCmd(Design aDesWin, SimpleTextFormatType aTxtFmtType) : base(aDesWin)
		{
			L_Init(aTxtFmtType);
		}

		private void L_Init(SimpleTextFormatType aTxtFmtType)
		{
			m_txtFmtType= aTxtFmtType;
			// The enum value's name completes the command name, e.g. Bold gives "cmdDPTxtFmtBold",
			// which is also the resource key for the caption.
			Name		= "cmdDPTxtFmt" + m_txtFmtType;
			this.Text	= CXResMan.RM.GetString(Name);
			// Substring(5) drops "cmdDP", so Bold yields "imIcoTxtFmtBold".
			String	strImgName	= "imIco" + Name.Substring(5);
			if	(
				m_txtFmtType == SimpleTextFormatType.Bold 
				|| m_txtFmtType == SimpleTextFormatType.Italic 
				|| m_txtFmtType == SimpleTextFormatType.Underline
				)
			{
				// For these three types that string is a resource key whose value is the image
				// name; the other types use it directly with "#it#" appended.
				ImageName = CXResMan.RM.GetString(strImgName);
			}else{
				ImageName = strImgName + "#it#";
			}
		}

		public override void perform()
		{
			SimpleTextEditPage stp = DesignWindow.ActiveDesPage as SimpleTextEditPage;
			if (stp != null) 
			{
				stp.ApplyTextFormatting(m_txtFmtType);
				// Alignment commands are checked through the parent group; the others mirror the
				// page's state after applying.
				if (m_txtFmtType == SimpleTextFormatType.LeftAlign || m_txtFmtType == SimpleTextFormatType.CenterAlign || m_txtFmtType == SimpleTextFormatType.RightAlign)
				{
					ParentGroup.check(this);
				}else{
					Checked		= stp.GetCurrentTextFormat(m_txtFmtType);
				}
			}		
		}
	}
}
