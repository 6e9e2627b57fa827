/*
 * Preferences page listing the security messages of two controllers, the project handler and the
 * application's help manager, in a checked list whose check marks mirror each entry's Active flag.
 * AddControls builds the label and the list, fills the list, and subscribes to each controller's
 * SecMessageChangedEvent so that outside changes update the check marks. AcceptValues writes the
 * check marks back to the entries while muting the change handler, and SetStandardValues checks
 * every item. L_Dispose unsubscribes from the controllers and disposes the listed entries.
 */
namespace Valrozo.Dialog.Preferences
{
  using Valrozo.CYREZA;
  using Valrozo.CYREZA.Help;

  using Valrozo.Main;

    using System.Windows.Forms;
    using System.Drawing;

    using Valrozo.CYREZA.Dialog.SecMessages;

	public class PrefPageSecMessages : PreferencesPage
	{
    #region *** private variables - ***
    private Label           m_lblActiveMsgs;
    private CheckedListBox  m_clbActiveMsgs;

    private ICXSecMessageController[]     m_msgCtlList;

    /// <summary>
    /// Guard read by OnSecMessageChangedEvent_MsgCtl; it is false while AcceptValues writes Active
    /// flags, so change events raised during that loop leave the list alone.
    /// </summary>
    private bool            m_doOnSecMsgCha;

    private System.ComponentModel.Container components = null;

    #endregion

    #region *** construction & destruction - ***
    public PrefPageSecMessages() : base(false)
		{
			InitializeComponent();
			L_Init();
		}

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    public override void L_Dispose()
    {
      if (!L_Disposed)
      {
        // Unsubscribes first so the controllers no longer call back into a disposed page.
        for (int i =0; i < m_msgCtlList.Length; i++)
        {
            m_msgCtlList[i].SecMessageChangedEvent -= OnSecMessageChangedEvent_MsgCtl;
            m_msgCtlList[i] = null;
        }

        // The entries came from the controllers in AddSecMessages and are disposed together with
        // the page.
        foreach (CXSecMessageEntry sme in m_clbActiveMsgs.Items)
        {
          sme.L_Dispose();
        }

        base.L_Dispose();
      }
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }

    private void L_Init()
    {
      m_doOnSecMsgCha = true;
    }

    private void AddSecMessages()
    {
        // Fixed set of two controllers; every entry in the list comes from one of them.
        m_msgCtlList = new ICXSecMessageController[]
        {
            ProjHandler.Inst,
            CXWinApplication.CurrentApplication.HelpManager
        };

        foreach (ICXSecMessageController c in m_msgCtlList)
        {
            AddSecMessages(c);
            c.SecMessageChangedEvent += OnSecMessageChangedEvent_MsgCtl;
        }
    }

    private void AddSecMessages(ICXSecMessageController aMsgController)
    {
      CXSecMessageEntry[] sm_e = aMsgController.GetSecMessageEntries();

      foreach (CXSecMessageEntry sme in sm_e)
      {
        // Each entry starts with its current Active flag as its check state.
        m_clbActiveMsgs.Items.Add(sme, sme.Active);
      }
    }

		protected override void AddControls()
		{
        this.m_lblActiveMsgs        = new System.Windows.Forms.Label();
        this.m_clbActiveMsgs        = new System.Windows.Forms.CheckedListBox();

        this.SuspendLayout();

        this.m_lblActiveMsgs.Size = new System.Drawing.Size(
            ClientRectangle.Width, 15);
        this.m_lblActiveMsgs.Anchor = System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left 
                | System.Windows.Forms.AnchorStyles.Right;
        this.m_lblActiveMsgs.Text = CXResMan.RM.GetString("dlgPrefActiveMsgs");

        this.m_lblActiveMsgs.TabIndex = 0;
        this.m_clbActiveMsgs.Size = new System.Drawing.Size(ClientRectangle.Width, 200);
        this.m_clbActiveMsgs.SelectionMode= System.Windows.Forms.SelectionMode.One;
        this.m_clbActiveMsgs.CheckOnClick= true;
        this.m_clbActiveMsgs.HorizontalScrollbar= true;
        this.m_clbActiveMsgs.Location = new System.Drawing.Point(0, m_lblActiveMsgs.Bottom);
        this.m_clbActiveMsgs.Anchor = System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left 
                | System.Windows.Forms.AnchorStyles.Right;
        this.m_clbActiveMsgs.TabIndex = 1;

        // Fills the list after it is configured and before it joins Controls; this step also
        // subscribes to the controllers.
        AddSecMessages();

        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                    this.m_clbActiveMsgs,
                                                    this.m_lblActiveMsgs});
        this.ResumeLayout(false);
        this.PerformLayout();
		}

    internal override void CheckValues()
    {
        base.CheckValues();
    }

    internal override void AcceptValues()
    {
        m_doOnSecMsgCha = false;
        try
        {
          for (int i = 0; i < m_clbActiveMsgs.Items.Count; i++)
          {
              bool b = m_clbActiveMsgs.GetItemChecked(i);

              CXSecMessageEntry sme = m_clbActiveMsgs.Items[i] as CXSecMessageEntry;
              // Only entries whose flag differs from the check mark are written; the others are
              // left untouched.
              if ((sme != null) && (sme.Active != b))
              {
                  sme.Active = b;
              }
          }
        }
        finally
        {
          // The finally block restores the guard even if setting Active throws.
          m_doOnSecMsgCha = true;
        }
    }

    protected override void SetStandardValues()
    {
        for (int i = 0; i < m_clbActiveMsgs.Items.Count; i++)
        {
            // Standard values mean every message is active; the entries themselves change only
            // when AcceptValues runs.
            m_clbActiveMsgs.SetItemChecked(i, true);
        }
    }

    #endregion

    /// <summary>
    /// Finds the first item from the sending controller with the event's MessageID and sets its
    /// check mark to the entry's current Active flag. Comparing controllers as well as IDs keeps
    /// equal IDs from different controllers apart.
    /// </summary>
    private void OnSecMessageChangedEvent_MsgCtl(
        object sender, CXSecMessageChaEventArgs e)
    {
        ICXSecMessageController msgCtl = sender as ICXSecMessageController;

        if (m_doOnSecMsgCha && (msgCtl != null))
        {
            for (int i = 0; i < m_clbActiveMsgs.Items.Count; i++)
            {
              CXSecMessageEntry sme = m_clbActiveMsgs.Items[i] as CXSecMessageEntry;

              if ((sme != null) && 
                  (sme.MessageController == msgCtl) && 
                  (sme.MessageID == e.MessageID))
              {
                  m_clbActiveMsgs.SetItemChecked(i, sme.Active);
                  break;
              }
            }
        }
    }
  }
}
