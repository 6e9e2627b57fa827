/*
 * Builds the security preferences page and moves its settings between the controls and
 * MainApp.SecurityController. One group box chooses by radio button whether the admitted or the
 * prohibited file-type list applies, each list in a text box enabled only while its radio button
 * is checked, with two further check boxes. A second group box offers the transformation
 * add-command mode in a combo box and a trusted-XSLT check box. AddControls builds the controls,
 * loads current values and hooks the radio handlers that L_Dispose unhooks. CheckValues validates
 * both lists, AcceptValues writes back each changed setting, and SetStandardValues resets the
 * controls to AppSecurityController's STN_ defaults and fixed lists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Valrozo;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.Utils;
using Valrozo.CYREZA.IO;

namespace Valrozo.Dialog.Preferences
{
	/// <summary>
	/// Summary description for CXPrefPageSecurity.
	/// </summary>
	public class PrefPageSecurity : PreferencesPage
	{
		private System.Windows.Forms.GroupBox m_gbxLinkPermission;
		private System.Windows.Forms.RadioButton m_rbtAdmittedFileTypesActive;
		private System.Windows.Forms.RadioButton m_rbtProhibitedFileTypesActive;
		/// <summary>
		/// Two-by-two grid: the labels in row 0 sit over their text boxes in row 1, with the
		/// admitted list in column 0 and the prohibited list in column 1.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel m_tblFileTypes;
		private System.Windows.Forms.Label m_lblAdmittedFileTypes;
		private System.Windows.Forms.Label m_lblProhibitedFileTypes;
		private System.Windows.Forms.TextBox m_txbAdmittedFileTypes;
		private System.Windows.Forms.TextBox m_txbProhibitedFileTypes;
		private System.Windows.Forms.CheckBox m_ckbxSimpleEditAdmFTypes;
		private System.Windows.Forms.CheckBox m_ckbxAllowStartExternalRefs;
		private System.Windows.Forms.GroupBox m_gbxTransformation;
		private System.Windows.Forms.Label m_lblTransformAddCmdMode;
		/// <summary>
		/// Each item is a TaggedString whose Tag holds the TransformAddCmdMode it names;
		/// SetCbxTransformAddCmdMode and GetCbxTransformAddCmdMode rely on that.
		/// </summary>
		private System.Windows.Forms.ComboBox m_cbxTransformAddCmdMode;
		private System.Windows.Forms.CheckBox m_ckbxTrustedXslt;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PrefPageSecurity()
			: base(false)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region L_Dispose()

		public override void L_Dispose() 
		{
			// Unhooks the two CheckedChanged handlers added in AddControls, then runs the base
			// cleanup; skipped once the page is marked disposed.
			if (!this.L_Disposed) 
			{	
				m_rbtAdmittedFileTypesActive.CheckedChanged -= new EventHandler(this.OnCheckedChanged_rbtAdmittedFileTypesActive);
				m_rbtProhibitedFileTypesActive.CheckedChanged -= new EventHandler(this.OnCheckedChanged_rbtProhibitedFileTypesActive);

				base.L_Dispose();
			}
		}

		#endregion


		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		private void L_Init()
		{
		}

		#region FillTransformAddCmdModeList(), AddTransformAddCmdMode(Valrozo.Main.AppSecurityController.TransformAddCmdMode, Valrozo.Main.AppSecurityController.TransformAddCmdMode), GetTransformAddCmdModeName(Valrozo.Main.AppSecurityController.TransformAddCmdMode)

		/// <summary>
		/// Adds the modes in the order Block, Demand, Execute and selects the one the controller
		/// currently uses. If the current mode matches none, nothing is selected and
		/// GetCbxTransformAddCmdMode later falls back to the default.
		/// </summary>
		private void FillTransformAddCmdModeList() 
		{
			Valrozo.Main.AppSecurityController.TransformAddCmdMode currTransformAddCmdMode = MainApp.SecurityController.TransformAddCmd;

			this.AddTransformAddCmdMode(Valrozo.Main.AppSecurityController.TransformAddCmdMode.Block, currTransformAddCmdMode);
			this.AddTransformAddCmdMode(Valrozo.Main.AppSecurityController.TransformAddCmdMode.Demand, currTransformAddCmdMode);
			this.AddTransformAddCmdMode(Valrozo.Main.AppSecurityController.TransformAddCmdMode.Execute, currTransformAddCmdMode);
		}

		private void AddTransformAddCmdMode(Valrozo.Main.AppSecurityController.TransformAddCmdMode transformAddCmdMode, Valrozo.Main.AppSecurityController.TransformAddCmdMode currTransformAddCmdMode) 
		{
			// The item shows the localized name while carrying the enum value as its tag.
			Valrozo.Utils.TaggedString curr = new Valrozo.Utils.TaggedString(this.GetTransformAddCmdModeName(transformAddCmdMode), transformAddCmdMode);
			this.m_cbxTransformAddCmdMode.Items.Add(curr);
			if (currTransformAddCmdMode == transformAddCmdMode)
				this.m_cbxTransformAddCmdMode.SelectedItem = curr;
		}

		private string GetTransformAddCmdModeName(Valrozo.Main.AppSecurityController.TransformAddCmdMode transformAddCmdMode) 
		{
			// The resource key is built from the enum member name, e.g. Demand gives
			// "dlgPrefSecTrAddCmdDemand", so each mode needs a matching resource string.
			string resourceID = "dlgPrefSecTrAddCmd" + transformAddCmdMode.ToString();
			return CXResMan.RM.GetString(resourceID);
		}

		#endregion


		#region Add Controls, accept(d), apply(d) and standard values

		protected override void AddControls() 
		{
			//m_gbxLinkPermission
			this.m_gbxLinkPermission = new GroupBox();
			this.m_rbtAdmittedFileTypesActive = new RadioButton();
			this.m_rbtProhibitedFileTypesActive = new RadioButton();
			this.m_tblFileTypes = new TableLayoutPanel();
			this.m_lblAdmittedFileTypes = new Label();
			this.m_lblProhibitedFileTypes = new Label();
			this.m_txbAdmittedFileTypes = new TextBox();
			this.m_txbProhibitedFileTypes = new TextBox();
			this.m_ckbxSimpleEditAdmFTypes = new CheckBox();
			this.m_ckbxAllowStartExternalRefs = new CheckBox();
			// m_gbxTransformation
			this.m_gbxTransformation = new GroupBox();
			this.m_lblTransformAddCmdMode = new Label();
			this.m_cbxTransformAddCmdMode = new ComboBox();
			this.m_ckbxTrustedXslt = new CheckBox();

			// Suspender on Tabellenlayoutpanel, um PerformLayout-Aufrufe zu unterdrücken ...
			this.m_tblFileTypes.SuspendLayout();
			this.SuspendLayout();	

			// Erzeuge & Stelle Steuerelemente des Bereichs 'Verknüpfungsberechtigung' zusammen
			// m_rbtAdmittedFileTypesActive
			this.m_rbtAdmittedFileTypesActive.Text =  CXResMan.RM.GetString("dlgPrefSecAdmFTypesAct");	 
			// Full client width minus the group box's left and right spacing, as for the other
			// controls inside the group boxes.
			this.m_rbtAdmittedFileTypesActive.Size = new System.Drawing.Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 17);
			this.m_rbtAdmittedFileTypesActive.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			this.m_rbtAdmittedFileTypesActive.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;			
			this.m_rbtAdmittedFileTypesActive.TabIndex = 1;
			// The handler is hooked before the initial Checked value is set further down, so that
			// setting raises CheckedChanged and enables the matching text box.
			this.m_rbtAdmittedFileTypesActive.CheckedChanged += new EventHandler(this.OnCheckedChanged_rbtAdmittedFileTypesActive);

			// m_rbtProhibitedFileTypesActive
			this.m_rbtProhibitedFileTypesActive.Text =  CXResMan.RM.GetString("dlgPrefSecPrhFTypesAct");	 
			this.m_rbtProhibitedFileTypesActive.Size = new System.Drawing.Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 17);
			this.m_rbtProhibitedFileTypesActive.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, this.m_rbtAdmittedFileTypesActive.Bottom);
			this.m_rbtProhibitedFileTypesActive.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;			
			this.m_rbtProhibitedFileTypesActive.TabIndex = 2;
			this.m_rbtProhibitedFileTypesActive.CheckedChanged += new EventHandler(this.OnCheckedChanged_rbtProhibitedFileTypesActive);

			// TableLayoutPanel für Dateitypenliste
			int innerSpacing = (int) Math.Ceiling((double)(Stn_GrpBxSpacing_Left / 2));
			// m_lblAdmittedFileTypes
			this.m_lblAdmittedFileTypes.Text =  CXResMan.RM.GetString("dlgPrefSecAdmFTypesLbl");	 
			this.m_lblAdmittedFileTypes.TextAlign = ContentAlignment.MiddleLeft;
			this.m_lblAdmittedFileTypes.Padding   = new Padding(0,0,0,0);
			this.m_lblAdmittedFileTypes.Margin    = new Padding(0, 0, innerSpacing, 0);
			this.m_lblAdmittedFileTypes.Dock = DockStyle.Fill;
			this.m_lblAdmittedFileTypes.TabIndex = 5;
			// m_lblProhibitedFileTypes
			this.m_lblProhibitedFileTypes.Text =  CXResMan.RM.GetString("dlgPrefSecPrhFTypesLbl");	 
			this.m_lblProhibitedFileTypes.TextAlign = ContentAlignment.MiddleLeft;
			this.m_lblProhibitedFileTypes.Padding   = new Padding(0,0,0,0);
			this.m_lblProhibitedFileTypes.Margin    = new Padding(innerSpacing, 0, 0, 0);
			this.m_lblProhibitedFileTypes.Dock = DockStyle.Fill;
			this.m_lblProhibitedFileTypes.TabIndex = 6;			
			// m_txbAdmittedFileTypes
			this.m_txbAdmittedFileTypes.Multiline = true;
			this.m_txbAdmittedFileTypes.Padding = new Padding(0,0,0,0);
			this.m_txbAdmittedFileTypes.Margin = new Padding(0, 0, innerSpacing, 0);
			this.m_txbAdmittedFileTypes.Dock = DockStyle.Fill;
			this.m_txbAdmittedFileTypes.ScrollBars = ScrollBars.Vertical;			
			this.m_txbAdmittedFileTypes.Text = MainApp.SecurityController.AdmittedFileTypes;
			// Starts disabled; the radio button handler enables it when its list becomes the
			// active one.
			this.m_txbAdmittedFileTypes.Enabled = false;
			this.m_txbAdmittedFileTypes.TabIndex = 7;			
			// m_txbProhibitedFileTypes
			this.m_txbProhibitedFileTypes.Multiline = true;
			this.m_txbProhibitedFileTypes.Padding = new Padding(0,0,0,0);
			this.m_txbProhibitedFileTypes.Margin = new Padding(innerSpacing, 0, 0, 0);
			this.m_txbProhibitedFileTypes.Dock = DockStyle.Fill;
			this.m_txbProhibitedFileTypes.ScrollBars = ScrollBars.Vertical;			
			// Like the admitted box, it stays disabled until its radio button is checked.
			this.m_txbProhibitedFileTypes.Text = MainApp.SecurityController.ProhibitedFileTypes;
			this.m_txbProhibitedFileTypes.Enabled = false;
			this.m_txbProhibitedFileTypes.TabIndex = 8;

			// m_tblFileTypes
			this.m_tblFileTypes.AutoSize = true;
			this.m_tblFileTypes.Padding = new Padding(0,0,0,0);
			this.m_tblFileTypes.Margin  = new Padding(0,0,0,0);
			// Two equal 50% columns; the two absolute rows of 15 and 45 add up to the panel height
			// of 60 set below.
			this.m_tblFileTypes.ColumnCount = 2;
			this.m_tblFileTypes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,50F));
			this.m_tblFileTypes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,50F));
			this.m_tblFileTypes.RowCount = 2;
			this.m_tblFileTypes.RowStyles.Add(new RowStyle(SizeType.Absolute,15F));
			this.m_tblFileTypes.RowStyles.Add(new RowStyle(SizeType.Absolute,45F));
			this.m_tblFileTypes.Controls.Add(this.m_lblAdmittedFileTypes, 0, 0);
			this.m_tblFileTypes.Controls.Add(this.m_lblProhibitedFileTypes, 1, 0);
			this.m_tblFileTypes.Controls.Add(this.m_txbAdmittedFileTypes, 0, 1);
			this.m_tblFileTypes.Controls.Add(this.m_txbProhibitedFileTypes, 1, 1);
			// Placed 12 below the prohibited-list radio button, in the group box's coordinates.
			this.m_tblFileTypes.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, this.m_rbtProhibitedFileTypesActive.Bottom + 12);
			this.m_tblFileTypes.Name = "tableLayoutPanel1";
			this.m_tblFileTypes.Size = new System.Drawing.Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 60);
			this.m_tblFileTypes.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_tblFileTypes.TabIndex = 3;

			// m_ckbxSimpleEditAdmFTypes
			this.m_ckbxSimpleEditAdmFTypes.Text =  CXResMan.RM.GetString("dlgPrefSecAdmFTypesSimEd");	 
			this.m_ckbxSimpleEditAdmFTypes.Size = new System.Drawing.Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			// Each check box in this group sits 5 below the control above it.
			this.m_ckbxSimpleEditAdmFTypes.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, this.m_tblFileTypes.Bottom+5);
			this.m_ckbxSimpleEditAdmFTypes.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			// Starts from the controller's IntActFTypeGen value.
			this.m_ckbxSimpleEditAdmFTypes.Checked = MainApp.SecurityController.IntActFTypeGen;			
			this.m_ckbxSimpleEditAdmFTypes.TabIndex = 4;

			// m_ckbxAllowStartExternalRefs
			this.m_ckbxAllowStartExternalRefs.Text =  CXResMan.RM.GetString("dlgPrefSecAllowStartExtRefs");	 
			this.m_ckbxAllowStartExternalRefs.Size = new System.Drawing.Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			this.m_ckbxAllowStartExternalRefs.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, this.m_ckbxSimpleEditAdmFTypes.Bottom+5);
			this.m_ckbxAllowStartExternalRefs.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			// Starts from the controller's AllowExternalRefs value.
			this.m_ckbxAllowStartExternalRefs.Checked = MainApp.SecurityController.AllowExternalRefs;			
			this.m_ckbxAllowStartExternalRefs.TabIndex = 5;

			// m_gbxLinkPermission
			this.m_gbxLinkPermission.ForeColor = this.ForeColor;
			this.m_gbxLinkPermission.Text = CXResMan.RM.GetString("dlgPrefSecLnkPerm");
			// The group box is as tall as the Bottom of its last child plus the bottom spacing, so
			// its children must be positioned before this line runs.
			this.m_gbxLinkPermission.Size = new System.Drawing.Size(this.ClientRectangle.Width, this.m_ckbxAllowStartExternalRefs.Bottom + Stn_GrpBxSpacing_Bottom);
			this.m_gbxLinkPermission.Location = new System.Drawing.Point(0, 0);
			this.m_gbxLinkPermission.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_gbxLinkPermission.TabIndex = 0;
			this.m_gbxLinkPermission.Controls.AddRange(new System.Windows.Forms.Control[] {
							this.m_ckbxAllowStartExternalRefs,
							this.m_ckbxSimpleEditAdmFTypes,
							this.m_tblFileTypes,
							this.m_rbtProhibitedFileTypesActive,
							this.m_rbtAdmittedFileTypesActive
																});

			// The radio buttons are already in the same group box, so checking one unchecks the
			// other, and both handlers then set which text box is enabled.
			if (MainApp.SecurityController.ApplyProhibitedTypes) 
			{
				this.m_rbtProhibitedFileTypesActive.Checked = true; 
			} 
			else 
			{
				this.m_rbtAdmittedFileTypesActive.Checked = true; 
			}
 

			//
			// m_lblTransformAddCmdMode
			//
			this.m_lblTransformAddCmdMode.Text = CXResMan.RM.GetString("dlgPrefSecTrAddCmdMode");		
			this.m_lblTransformAddCmdMode.Size = new System.Drawing.Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 15);
			this.m_lblTransformAddCmdMode.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			this.m_lblTransformAddCmdMode.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_lblTransformAddCmdMode.TabIndex = 0;
			//
			// m_cbxTransformAddCmdMode
			//
			this.m_cbxTransformAddCmdMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.m_cbxTransformAddCmdMode.DropDownWidth = 200;
			this.m_cbxTransformAddCmdMode.Margin = new Padding(0, 2, 2, 2); 
			this.m_cbxTransformAddCmdMode.Size = new System.Drawing.Size(200, 21);
			// The combo box sits 2 below its label; it keeps a fixed width of 200 and anchors left
			// only, so it does not stretch with the page.
			this.m_cbxTransformAddCmdMode.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, this.m_lblTransformAddCmdMode.Bottom + 2);
			this.m_cbxTransformAddCmdMode.Anchor = AnchorStyles.Top|AnchorStyles.Left;
			this.m_cbxTransformAddCmdMode.TabIndex = 1;
			
			// Filled after the combo box is configured; the item for the controller's current mode
			// becomes selected.
			this.FillTransformAddCmdModeList();

			//
			// m_ckbxTrustedXslt
			//
			this.m_ckbxTrustedXslt.Text = CXResMan.RM.GetString("dlgPrefSecTrustedXslt");		
			this.m_ckbxTrustedXslt.Size  = new System.Drawing.Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			this.m_ckbxTrustedXslt.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, this.m_cbxTransformAddCmdMode.Bottom+5);
			this.m_ckbxTrustedXslt.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_ckbxTrustedXslt.Checked = MainApp.SecurityController.TrustedXSLT;			
			this.m_ckbxTrustedXslt.TabIndex = 2;

			// m_gbxTransformation
			this.m_gbxTransformation.ForeColor = this.ForeColor;
			this.m_gbxTransformation.Text = CXResMan.RM.GetString("dlgPrefSecTranfGrp");
			// Sized like the first group box, from its last child's Bottom plus the bottom
			// spacing.
			this.m_gbxTransformation.Size = new System.Drawing.Size(this.ClientRectangle.Width, this.m_ckbxTrustedXslt.Bottom + Stn_GrpBxSpacing_Bottom);
			// The second group box starts 12 below the first one's Bottom, whose height was fixed
			// above.
			this.m_gbxTransformation.Location = new System.Drawing.Point(0, this.m_gbxLinkPermission.Bottom + 12);
			this.m_gbxTransformation.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_gbxTransformation.TabIndex = 1;
			this.m_gbxTransformation.Controls.AddRange(new System.Windows.Forms.Control[] {
							this.m_ckbxTrustedXslt,
							this.m_cbxTransformAddCmdMode,
							this.m_lblTransformAddCmdMode
																});


			// Only the two group boxes are direct children of the page.
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
							  this.m_gbxTransformation,
							  this.m_gbxLinkPermission
													  });
			
			// The inner table is resumed before the page, undoing the suspensions in reverse
			// order.
			this.m_tblFileTypes.ResumeLayout(false);
			this.m_tblFileTypes.PerformLayout();
			this.ResumeLayout(false);	
			this.PerformLayout();
		}

		/// <summary>
		/// Both lists are checked whichever radio button is active, each under its own error header
		/// and the same help key, before the base checks run.
		/// </summary>
		internal override void CheckValues()
		{
			string errHeader;

			errHeader = CXResMan.RM.GetString("dlgErrPrefSecLnkTypeAdm"); 
			// Auf korrekte Syntax dieses 'Listen'-Strings untersuchen ...
			CXIOUtils.CheckFileTypesDefinition(this.m_txbAdmittedFileTypes.Text, errHeader, "hdlgLnkFileTypeListErr"); 

			errHeader = CXResMan.RM.GetString("dlgErrPrefSecLnkTypePrh"); 
			// Auf korrekte Syntax dieses 'Listen'-Strings untersuchen ...
			CXIOUtils.CheckFileTypesDefinition(this.m_txbProhibitedFileTypes.Text, errHeader, "hdlgLnkFileTypeListErr"); 

			base.CheckValues();
		}

		internal override void AcceptValues()
		{
			// ApplyProhibitedTypes is true exactly when the prohibited-list radio button is
			// checked; the admitted radio button is not read. Like the checks below, the setter
			// runs only when the value differs.
			if (MainApp.SecurityController.ApplyProhibitedTypes != this.m_rbtProhibitedFileTypesActive.Checked)
			{
				MainApp.SecurityController.ApplyProhibitedTypes = this.m_rbtProhibitedFileTypesActive.Checked;
			}

			// The text is compared as entered, and equal strings leave the controller untouched.
			if (this.m_txbAdmittedFileTypes.Text != MainApp.SecurityController.AdmittedFileTypes)
			{
				MainApp.SecurityController.AdmittedFileTypes = this.m_txbAdmittedFileTypes.Text;
			}

			if (this.m_txbProhibitedFileTypes.Text != MainApp.SecurityController.ProhibitedFileTypes)
			{
				MainApp.SecurityController.ProhibitedFileTypes = this.m_txbProhibitedFileTypes.Text;
			}

			if ( MainApp.SecurityController.IntActFTypeGen != this.m_ckbxSimpleEditAdmFTypes.Checked)
			{
				MainApp.SecurityController.IntActFTypeGen = this.m_ckbxSimpleEditAdmFTypes.Checked;
			}

			if ( MainApp.SecurityController.AllowExternalRefs != this.m_ckbxAllowStartExternalRefs.Checked)
			{
				MainApp.SecurityController.AllowExternalRefs = this.m_ckbxAllowStartExternalRefs.Checked;
			}

			// Behandlung der Steuerelemente zur XSLT-Behandlung
			Valrozo.Main.AppSecurityController.TransformAddCmdMode transformAddCmdMode = this.GetCbxTransformAddCmdMode();
			if (MainApp.SecurityController.TransformAddCmd != transformAddCmdMode)
			{
				MainApp.SecurityController.SetTransformAddCmdMode(transformAddCmdMode);
			}

			if ( MainApp.SecurityController.TrustedXSLT != this.m_ckbxTrustedXslt.Checked)
			{
				MainApp.SecurityController.TrustedXSLT = this.m_ckbxTrustedXslt.Checked;
			}

		}

		/// <summary>
		/// Resets only the controls; the controller keeps its values until AcceptValues copies them
		/// back.
		/// </summary>
		protected override void SetStandardValues()
		{
			// Setting either radio button raises CheckedChanged, so which text box is enabled
			// follows the chosen default.
			if (AppSecurityController.STN_APPLY_PRHFTYPES) 
			{
				this.m_rbtProhibitedFileTypesActive.Checked = true; 
			} 
			else 
			{
				this.m_rbtAdmittedFileTypesActive.Checked = true; 
			}

			// Fixed default lists in which each extension ends with a slash; CheckValues validates
			// them like typed text.
			this.m_txbAdmittedFileTypes.Text = "htm/html/pdf/";
			this.m_txbProhibitedFileTypes.Text = "exe/bat/com/";

			// Behandlung der Steuerelemente zu allg. OPS, die mit Dateityp/Medientyplisten arbeiten.
			this.m_ckbxSimpleEditAdmFTypes.Checked = AppSecurityController.STN_INTACT_FTYPE_GEN;

			// Behandlung der Steuerelemente zu externen Verknüpfungen ...
			this.m_ckbxAllowStartExternalRefs.Checked = AppSecurityController.STN_ALLOW_EXTREFS;

			// Behandlung der Steuerelemente zur Addressierung externer Ressourcen
			// via transformation
			this.SetCbxTransformAddCmdMode(AppSecurityController.STN_TRANSF_ADDCMD_MODE);
			this.m_ckbxTrustedXslt.Checked = AppSecurityController.STN_TRUSTED_XSLT;

		}
		#endregion

		#region OnForeColorChanged(System.EventArgs)
		/// <summary>
		/// The group boxes take the page's ForeColor explicitly; the null checks cover a change
		/// before AddControls has created them.
		/// </summary>
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged (e);

			if (this.m_gbxLinkPermission != null)
				this.m_gbxLinkPermission.ForeColor = this.ForeColor;

			if (this.m_gbxTransformation != null)
				this.m_gbxTransformation.ForeColor = this.ForeColor;
		}
		#endregion

		#region Eigene Methoden

		/// <summary>
		/// Linear search by Tag: the first matching item is selected, and with no match the current
		/// selection stays.
		/// </summary>
		private void SetCbxTransformAddCmdMode(Valrozo.Main.AppSecurityController.TransformAddCmdMode transformAddCmdMode)
		{
			for (int i = 0; i < this.m_cbxTransformAddCmdMode.Items.Count; i++)
			{
				TaggedString curr = this.m_cbxTransformAddCmdMode.Items[i] as TaggedString;
				if (curr != null)
				{
					// Tag is unboxed to the enum before comparing, so it has to hold a
					// TransformAddCmdMode.
					if (((Valrozo.Main.AppSecurityController.TransformAddCmdMode) curr.Tag) == transformAddCmdMode)
					{
						this.m_cbxTransformAddCmdMode.SelectedIndex = i;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Starts from the STN default and takes the selected item's Tag only when a TaggedString
		/// is selected.
		/// </summary>
		private Valrozo.Main.AppSecurityController.TransformAddCmdMode GetCbxTransformAddCmdMode() 
		{
			Valrozo.Main.AppSecurityController.TransformAddCmdMode res = AppSecurityController.STN_TRANSF_ADDCMD_MODE;
			TaggedString curr = this.m_cbxTransformAddCmdMode.SelectedItem as TaggedString;
			if (curr != null)
				res = (Valrozo.Main.AppSecurityController.TransformAddCmdMode) curr.Tag;

			return res;
		}

		#endregion

		#region Event-Handler
		
		/// <summary>
		/// Each handler toggles only its own text box. Checking one radio button unchecks the other
		/// and raises both events, so only the active list stays editable.
		/// </summary>
		private void OnCheckedChanged_rbtAdmittedFileTypesActive(object sender, EventArgs e)
		{
			this.m_txbAdmittedFileTypes.Enabled = this.m_rbtAdmittedFileTypesActive.Checked;
		}

		private void OnCheckedChanged_rbtProhibitedFileTypesActive(object sender, EventArgs e)
		{
			this.m_txbProhibitedFileTypes.Enabled = this.m_rbtProhibitedFileTypesActive.Checked;
		}
		#endregion


	}
}
