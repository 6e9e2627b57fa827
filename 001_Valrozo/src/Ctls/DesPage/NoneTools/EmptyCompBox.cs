namespace Valrozo.Ctls.DesPage.NoneTools
{
	using Valrozo.CYREZA;
	using Valrozo.CYREZA.Help;

	public class EmptyCompBox : GenCompBox
	{
		#region [ "Windows Form Designer generated code" ]
		/// <summary>
		/// These fields hold no data; they exist only so the CXHelp attribute gives setFieldHelp a
		/// field name to look up.
		/// </summary>
		[CXHelp("hfTWinCmpBEmptyTb")]		private bool bHelpDummyTb;
		[CXHelp("hfTWinCmpBEmptyCB")]		private bool bHelpDummyCB;

		private System.ComponentModel.IContainer components = null;

		public EmptyCompBox(Valrozo.Ctls.TWin.Design aDesWin) : base(aDesWin)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">if true disposes managed and unmanaged resources. if false disposes only unmanaged resources </param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		private void L_Init()
		{
			bHelpDummyTb = false;
			bHelpDummyCB = false;

			// This reads both fields so they count as used; with both set to false above, the call
			// never runs.
			if (bHelpDummyTb && bHelpDummyCB) CXWAUtil.L_Ignore(null);
		}

		// == ABSTRACT
		protected override GenCompBoxCtl getCompBoxCtl()
		{
			return new EmptyCompBoxCtl();
		}

		protected override void setToolBarHelp()
		{
			// The field name string must match the field declared above, or no help is found.
			CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(GetType(), "bHelpDummyTb");
		}

		protected override void setCompBoxCtlHelp()
		{
			CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(GetType(), "bHelpDummyCB");
		}
	}
}
