/*
 * Shows a dialog listing machine, user, version, folder and process memory facts in a grouped list
 * view. InitializeComponent gathers the values and builds the controls, and L_Init then sets the
 * localized title, font and button text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.Main;
using Valrozo.CYREZA.Theme;
using Microsoft.Win32;




namespace Valrozo.CYREZA.Dialog
{
/// <summary>
/// Class <c>CXSysEnvDialog</c> realizes a dialog box for showing information
/// about the application environment.
/// </summary>
public class CXSysEnvDialog : System.Windows.Forms.Form
{

Button m_btnOK;
ListView m_lvSysInfos;
ColumnHeader m_lvchdProp;
ColumnHeader m_lvchdVal;


private System.ComponentModel.Container components = null;


public CXSysEnvDialog()
{
   InitializeComponent();
   // Must follow InitializeComponent, since it overwrites the placeholder texts set there.
   L_Init();
}


protected override void Dispose(bool disposing)
{
   if (disposing)
   {
   if (components != null)
   {
      components.Dispose();
   }
   }
   base.Dispose(disposing);
}



/// <summary>
/// The memory group is added only if a performance counter read succeeded; counter exceptions are
/// swallowed.
/// </summary>
private void InitializeComponent()
{

BackColor = CXUITheme.Colors.Control.Value;
ForeColor = CXUITheme.Colors.ControlText.Value;

// create group entries
ListViewGroup grpIdent = new ListViewGroup(CXResMan.RTM.GetString("dlgSysIdent"),
                                           HorizontalAlignment.Left);
grpIdent.Name = "grpIdent";

ListViewGroup grpVersions = new ListViewGroup(CXResMan.RTM.GetString("dlgSysVersions"),
                                              HorizontalAlignment.Left);
grpVersions.Name = "grpVersions";

ListViewGroup grpPaths = new ListViewGroup(CXResMan.RTM.GetString("dlgSysStnFolders"),
                                           HorizontalAlignment.Left);
grpPaths.Name = "grpStnFolders";
  
ListViewGroup grpRamCpuUsage = new ListViewGroup(CXResMan.RTM.GetString("dlgSysRamCpuUsage"),
                                                 HorizontalAlignment.Left);
grpRamCpuUsage.Name = "grpRamCpuUsage";

   // fill list view
   List<ListViewItem> lstItems = new List<ListViewItem>();

   // user area
   lstItems.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysCompName"),
                                               Environment.MachineName },
                                 -1,
                                 grpIdent));

   lstItems.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysUserName"),
                                               Environment.UserName },
                                 -1,
                                 grpIdent));

   lstItems.Add(new ListViewItem(new string[] { CXWinApplication.CurrentApplication.Name,
                                               SplashScreen.ExtendedAppVersion },
                                 -1,
                                 grpVersions));

   lstItems.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysOSRel"),
                                               CXEnvironment.OSMainRelease.ToString() +
                                               " (" +
                                               Environment.OSVersion.VersionString +
                                               ")" },
                                 -1,
                                 grpVersions));

   lstItems.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysVwNVer"),
                                               Environment.Version.ToString() },
                                 -1,
                                 grpVersions));

   string ieInfo = "- - -";
   MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
   if (mainForm != null && mainForm.TWBrowser != null)
   {
       ieInfo = mainForm.TWBrowser.IEVersion + "  (" + mainForm.TWBrowser.CompMode + ")";
   }
    
   lstItems.Add(new ListViewItem(new string[] { "Internet Explorer",
                                               ieInfo },
                                 -1,
                                 grpVersions));

   lstItems.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysFoldSys"),
                                               Environment.SystemDirectory },
                                 -1,
                                 grpPaths));
   lstItems.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysFoldProg"),
                                               Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) },
                                 -1,
                                 grpPaths));
   lstItems.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysProgCall"),
                                               Environment.CommandLine },
                                 -1,
                                 grpPaths));

   List<ListViewItem> lstItemsRCU = new List<ListViewItem>(5);
   System.Diagnostics.PerformanceCounter cnt = null;
   try
   {
       // get resources use
       cnt = new System.Diagnostics.PerformanceCounter("Process",
                                                       "Working Set");
       cnt.InstanceName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
       float val = cnt.NextValue() / 1024; // in KB
       lstItemsRCU.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysRCUWorkSet"),
                                                       val.ToString("###,###,##0 KB") },
                                        -1,
                                        grpRamCpuUsage));
       cnt.Close();
       cnt = new System.Diagnostics.PerformanceCounter("Process",
                                                       "Page File Bytes");
       cnt.InstanceName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
       val = cnt.NextValue() / 1024; // in KB
       lstItemsRCU.Add(new ListViewItem(new string[] { CXResMan.RTM.GetString("dlgSysRCUBytes"),
                                                       val.ToString("###,###,##0 KB") },
                                        -1,
                                        grpRamCpuUsage));
       cnt.Close();
   }
   catch (Exception exc)
   {
       CXWAUtil.L_Ignore(exc);
   }
   finally
   {
       if (cnt != null)
           cnt.Close();
   }
   
   // lview
   m_lvSysInfos = new ListView();
   m_lvchdProp = new ColumnHeader();
   m_lvchdVal = new ColumnHeader();
   m_btnOK = new Button();
   this.SuspendLayout();

   this.m_lvSysInfos.Anchor =
       ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left))
       | AnchorStyles.Right);

   this.m_lvSysInfos.Columns.AddRange(new ColumnHeader[] { m_lvchdProp, m_lvchdVal });
   this.m_lvSysInfos.Groups.AddRange(new ListViewGroup[] { grpIdent, grpVersions, grpPaths });
   if (lstItemsRCU.Count > 0)
   {
       this.m_lvSysInfos.Groups.Add(grpRamCpuUsage);
   }
   this.m_lvSysInfos.HeaderStyle = ColumnHeaderStyle.Nonclickable;
   foreach (ListViewItem lvi in lstItems)
   {
       this.m_lvSysInfos.Items.Add(lvi);
   }
   if (lstItemsRCU.Count > 0)
   {
       foreach (ListViewItem lvi in lstItemsRCU)
       {
           this.m_lvSysInfos.Items.Add(lvi);
       }
   }
   
   this.m_lvSysInfos.Location = new System.Drawing.Point(14, 14);
   this.m_lvSysInfos.MultiSelect = false;
   this.m_lvSysInfos.Name = "lvSysInfos";
   this.m_lvSysInfos.Size = new System.Drawing.Size(480, 270);
   this.m_lvSysInfos.Sorting = System.Windows.Forms.SortOrder.None;
   this.m_lvSysInfos.TabIndex = 0;
   this.m_lvSysInfos.UseCompatibleStateImageBehavior = false;
   this.m_lvSysInfos.View = System.Windows.Forms.View.Details;

   this.m_lvchdProp.Text = CXResMan.RTM.GetString("dlgSysProp");
   this.m_lvchdProp.Width = 130;
   this.m_lvchdVal.Text = CXResMan.RTM.GetString("dlgSysVal");
   this.m_lvchdVal.Width = 400;

   // btnOK
   this.m_btnOK.Size = CXSystemDesign.StdDialogButtonSize;
   m_btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
   m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
   CXUITheme.StyledElements.SetWinStyle(m_btnOK);
   this.m_btnOK.Location = new System.Drawing.Point(m_lvSysInfos.Right - this.m_btnOK.Width,
                                                    m_lvSysInfos.Bottom + m_lvSysInfos.Top);
   this.m_btnOK.Name = "btnClose";
   this.m_btnOK.TabIndex = 1;
   this.m_btnOK.Text = "btnOK";

   // Frm        
   AcceptButton = m_btnOK;
   AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   ClientSize = new System.Drawing.Size(m_lvSysInfos.Width + 2 * m_lvSysInfos.Top,
                                        m_lvSysInfos.Height + 3 * m_lvSysInfos.Top + this.m_btnOK.Height);
   Controls.Add(this.m_btnOK);
   Controls.Add(this.m_lvSysInfos);
   ShowIcon = false;
   MaximizeBox = false;
   MinimizeBox = false;
   MinimumSize = new Size(ClientSize.Width + 8, ClientSize.Height + 33);

   Name = "SysInfos";
   ShowInTaskbar = false;
   StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
   Text = "frmSysEnvView";
   this.ResumeLayout(false);
}



private void L_Init()
{
   Font = CXUITheme.Fonts.StandardDialogFont;
   Text = CXResMan.RTM.GetString("dlgSysViewTitle");

   m_btnOK.Text = CXResMan.RTM.GetString("dlgBtnClose");
}

}   // public class CXSysEnvDialog : Form

}   // namespace Valrozo.STN.Dialog
