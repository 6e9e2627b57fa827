/*
 * A test form that places a calendar page, a time selector and a time editor side by side at x 10,
 * 250 and 500, then sizes each one from its preferred size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Ctls.Calendar;
using Valrozo.CYREZA.Ctls.TimeEditor;

namespace Valrozo.Main
{
	/// <summary>
	/// Testformular fuer Kalender- und Zeit-Controls.
	/// </summary>
	public class TestForm : CXForm
	{
    private System.ComponentModel.Container components = null;

		public TestForm()
		{
			InitializeComponent();
      L_Init();
		}
    
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }
    
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container ();
      this.Size = new System.Drawing.Size( 300, 300 );
      this.Text = "TestForm";
      this.WindowState = FormWindowState.Normal;
    }
    
    private void L_Init()
    {
      DateTime time = DateTime.Now;
      CXCalendarPage cp = new CXCalendarPage();
      cp.Location = new Point(10, 10);
      cp.Size = cp.L_PreferredSize;

      CXTimeSelector cs = new CXTimeSelector();
      cs.Location = new Point(250, 10);
      cs.Size = cs.L_PreferredSize;

      CXTimeEditor te = new CXTimeEditor();
      te.Location = new Point(500, 10);
      te.Size = te.L_PreferredSize;

      this.Controls.Add(cp);
      this.Controls.Add(cs);
      this.Controls.Add(te);

      // Setting the calendar count changes the preferred size, so Size is read again afterwards.
      cp.PreferredCalCount = 3;
      cp.Size = cp.L_PreferredSize;
      
      cs.Size = cs.L_PreferredSize;

      // The edit mode and start time are set before the size is read again, so the final size
      // matches the DateTime layout.
      te.EditMode = CXTimeEditor.TimeEditMode.DateTime;
      te.StartWithDateTimeNow();
      te.Size = te.L_PreferredSize;
    }
	}
}
