namespace Valrozo.Ctls.DesPage
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Valrozo.Ctls.TWin;

	using Valrozo.CYREZA;
	using Valrozo.CYREZA.Cmd;


	/// <summary>
	/// Base panel that fills its parent with the component box from getCompBoxCtl and shows that
	/// box's field help when it is clicked.
	/// </summary>
	public class GenCompBox : GenTool
	{
		private GenCompBoxCtl	l_CmpBoxCtl;

		#region [ "Windows Form Designer generated code" ]
		private System.ComponentModel.IContainer components = null;

		public GenCompBox(Valrozo.Ctls.TWin.Design aDesWin) : base(aDesWin)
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

		#region [ "Initialization" ]

		private void L_Init()
		{
			this.Dock = DockStyle.Fill;

			// getCompBoxCtl returns null in this class, so a subclass must override it; otherwise
			// the Click hookup below throws.
			l_CmpBoxCtl = getCompBoxCtl();
			l_CmpBoxCtl.Click += new EventHandler(OnClick_CompBoxCtl);

			// The box is sized to the client area before it is added, so it never appears at its
			// default bounds.
			adjustCtls();

			Controls.Add(l_CmpBoxCtl);
		}
		#endregion [ "Initialization" ]

		#region [ "Data" ]
		// == ABSTRACT
		protected virtual CXCommandGroup getCommands()
		{
			return null;
		}
		// == ABSTRACT
		protected virtual GenCompBoxCtl getCompBoxCtl()
		{
			return null;
		}
		// == ABSTRACT
		protected virtual void setToolBarHelp()
		{
		}
		// == ABSTRACT
		protected virtual void setCompBoxCtlHelp()
		{
		}
		#endregion [ "Data" ]

		#region [ "Layout Management" ]
		private void adjustCtls()
		{
			// OnResize calls this too, so the box always covers the whole client area.
			l_CmpBoxCtl.Bounds = ClientRectangle;
		}
		#endregion [ "Layout Management" ]

		#region [ "public logic" ]
		#endregion [ "public logic" ]

		#region [ "Change handling / Event handling" ]
		protected override void OnResize(EventArgs e)
		{
			// Bounds are set before base.OnResize so that handlers of the resize event see the box
			// already sized.
			adjustCtls();
			base.OnResize (e);
		}

		private void OnClick_CompBoxCtl(object sender, EventArgs ea)
		{
			setCompBoxCtlHelp();
		}
		#endregion [ "Change handling / Event handling" ]
	}
}
