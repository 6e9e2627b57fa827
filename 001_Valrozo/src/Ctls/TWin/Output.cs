/*
 * Implements the output tool window as a single shared instance that shows messages from named
 * senders in a one-column table, filtered by per-sender categories. Senders call AddMessage or
 * AddMessageID; the sender ID is looked up in the category dictionary, and only active categories
 * reach the table model, while inactive categories marked as forced can raise a message box
 * instead. The same dictionary backs the preferences interface (entries, descriptions, active and
 * default states) and is saved and restored as a semicolon-separated list of active sender IDs
 * together with the auto-display flag. A coordinator object can claim the window, which clears it
 * first, and can release it only with the same object and ID.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Runtime.CompilerServices;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Dialog.SecMessages;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Help;
using Valrozo.Ctls.Output;

namespace Valrozo.Ctls.TWin{
	[CXHelp("htTWinOutput")]
	public class Output : CXGenTileWin, ICXSecMessageController{
		#region Private Constanst
			/// <summary>
			/// Name of the tile window group this window asks to be docked in, returned by
			/// preferredMultiTileWinName.
			/// </summary>
			private static String PREFERRED_MULTITILEWIN_NAME = "L_NF";
			/// <summary>
			/// The window starts hidden; it becomes visible through AddMessage when auto-display or
			/// a forced message applies.
			/// </summary>
			private static bool PREFERRED_VISIBLE_STATE = false;
		#endregion
		#region Singleton
			private static Output sInstance = null;
			/// <summary>
			/// Creates the window on first access, so the first caller pays for building the
			/// controls and categories.
			/// </summary>
			public static Output Inst{
				get{
					if (sInstance == null) sInstance = new Output();
					return sInstance;
				}
			}
		#endregion
		#region Singleton Constructor
			/// <summary> This constructor is private to make sure the singleton pattern is respected.</summary>
			private Output(): base(){
				InitializeComponent();
				L_Init();
			}
		#endregion
		#region Internal Event Dispatching
			internal const string STN_OUTID_SCHEMAVERIFY = "SchemaVerify";
			internal const string STN_OUTID_SCHEMAAPPLY  = "SchemaApply";
			internal const string STN_OUTID_SFVALIDATE   = "SFileValidate";
			internal const string STN_OUTID_SFALTER      = "SFileAlter";
			internal const string STN_OUTID_BACKUPEXEC   = "BackupExec";
			internal const string STN_OUTID_RESTOREEXEC  = "RestoreExec";
			internal const string STN_OUTID_XPEXEC       = "XPathExec";
			internal const string STN_OUTID_TRFEXEC      = "TransfExec";

			/// <summary>
			/// Keyed by sender ID; each value holds the active, default and forced flags that
			/// AddMessage, the preferences methods and saved state all read.
			/// </summary>
			private Dictionary<string, OutputMessageCat> m_messageCategories;
			private CXSecMessageChangedEventHandler cp;
			public event CXSecMessageChangedEventHandler SecMessageChangedEvent{
				[MethodImpl(MethodImplOptions.Synchronized)]
				add{
					cp += value;
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				remove{
					cp -= value;
				}
			}
		#endregion
		#region member variables
			private System.ComponentModel.IContainer components = null;
			private CXScrollableTableView  m_stvMessages;
			private MessagesTableModel     m_tableModel;
 			/// <summary>
 			/// Object that has claimed the window through SetMessageCoordinator; null while
 			/// unclaimed.
 			/// </summary>
 			private Object                 m_msgCoordinator;
			private String                 m_msgCoordID;
			/// <summary>
			/// Stays false until restoreState runs, which reads it with a default of true.
			/// </summary>
			private bool                   m_autoDisplay;
		#endregion
		#region Implementation of IDisposable
			/// <summary> Clean up any resources being used.</summary>
			protected override void Dispose( bool disposing ){
				if( disposing ){
					if(components != null){
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}
		#endregion
		#region Component Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent(){
				components = new System.ComponentModel.Container();
			}
		#endregion
		#region Private Member Functions
			/// <summary>
			/// Categories are built before the table so the dictionary exists for any later message
			/// or state restore.
			/// </summary>
			private void L_Init(){
				m_msgCoordinator = null;
				m_msgCoordID = null;
				InitMessageCategories();
			
				// Initialize the table view for the messages

				this.m_tableModel                           = new MessagesTableModel();
				this.m_stvMessages                          = new CXScrollableTableView(null);
				this.m_stvMessages.BasicDataView.TableModel = this.m_tableModel;
				this.m_stvMessages.BasicDataView.CellViewController = new MessagesTableViewController();
				
				// Layout whole UI
				// Suspend layout
				this.SuspendLayout();

				// Layout Message table
				SetTableLayout();
				
				// Explicit positioning of controls

				this.m_stvMessages.Location = new System.Drawing.Point(1, 1);

				// Set window title an possibly the icon
				this.Name = "twOutput";
				// The title comes from the resource manager, so it follows the application's
				// resource language.
				this.Text = CXResMan.RM.GetString("tWinOutputTitle");
				this.ImageName = "imIcoTwinOutput#it#";
				
				// Add the controls to the window and perform final initializations

				// Add message table
				adjustCtls();
				this.Controls.AddRange(new Control[] {
					this.m_stvMessages
				});

				// Set UI Colors
				SetUIColors();
				
				// Resume Layout again, suspended above
				this.ResumeLayout();
			}

			/// <summary>
			/// Selected-cell colors are set equal to the normal colors, so a selected message row
			/// looks the same as the others.
			/// </summary>
			private void SetUIColors(){
				BackColor = CXUITheme.Colors.SuppWindow.Value;
				ForeColor = CXUITheme.Colors.SuppWindowText.Value;
				if (m_stvMessages != null && m_stvMessages.BasicDataView != null){
					m_stvMessages.BasicDataView.BackColor = this.BackColor;
					m_stvMessages.BasicDataView.ForeColor = this.ForeColor;
					m_stvMessages.BasicDataView.CellSelectedBackground = this.BackColor;
					m_stvMessages.BasicDataView.CellSelectedForeground = this.ForeColor;
				}
			}

			/// <summary>
			/// The second flag marks a category as forced: its messages can still reach the user
			/// through a dialog while the category is switched off.
			/// </summary>
			private void InitMessageCategories(){
				m_messageCategories = new Dictionary<string, OutputMessageCat>(8);
				// schema messages are inactive by default
				AddMessageCategory(STN_OUTID_SCHEMAVERIFY, false, true);
				AddMessageCategory(STN_OUTID_SCHEMAAPPLY, false, true);
				// structured file messages are inactive by default
				AddMessageCategory(STN_OUTID_SFVALIDATE, false, false);
				AddMessageCategory(STN_OUTID_SFALTER, false, false);
				// executions are active by default
				AddMessageCategory(STN_OUTID_BACKUPEXEC, true, false);
				AddMessageCategory(STN_OUTID_RESTOREEXEC, true, true); // restore is critical!
				AddMessageCategory(STN_OUTID_XPEXEC, true, false);
				AddMessageCategory(STN_OUTID_TRFEXEC, true, false);
			}

			private void AddMessageCategory(string aMsgCat, bool isActiveStateDefault, bool isForcedState){
				// The same default flag is passed for two constructor arguments.
				OutputMessageCat msgCat = new OutputMessageCat(aMsgCat, isActiveStateDefault, isActiveStateDefault, isForcedState);
				m_messageCategories.Add(aMsgCat, msgCat);
			}

			private void SetTableLayout(){
				CXSimpleTableColsModel aSimpleTableColsModel = new CXSimpleTableColsModel();
				CXTableColumn tableColumn;
				// One column (index 0, width 100) holds the whole message, drawn by
				// MessageRenderer.
				tableColumn                    = new CXTableColumn(0, 100);
				tableColumn.CellRenderer       = new MessageRenderer(typeof(MessagesTableRow)); 
				aSimpleTableColsModel.addColumn(tableColumn);
				m_stvMessages.BasicDataView.ColsModel = aSimpleTableColsModel;
				// Some initial layout values for the table:
				this.m_stvMessages.BasicDataView.GridLineWidth = 0;
				this.m_stvMessages.BasicDataView.HCellSpacing  = 4;
				this.m_stvMessages.BasicDataView.VCellSpacing  = 2;
				this.m_stvMessages.BasicDataView.ShowColHeaderGridLine = false;
				this.m_stvMessages.BasicDataView.EnsureBottomMarginGridLine = false;
				this.m_stvMessages.BasicDataView.RowSelectionModel.SelectionMode = CXListSelectionMode.Single;
				this.m_stvMessages.BasicDataView.InitAsQuickEditTable();
				
			}
		#endregion
		#region Overrides of ICXPropertyManager
			public override String preferredMultiTileWinName(){
				return PREFERRED_MULTITILEWIN_NAME;
			}
  
			public override bool preferredVisibleState(){
				return PREFERRED_VISIBLE_STATE;
			}
			
			public override void saveState(ArrayList al, Valrozo.CYREZA.PropStore.ICXPropStorage propStore){
				base.saveState(al, propStore);
				ArrayList l_al = new ArrayList(al);
				l_al.Add(Name);
				StringBuilder activeSends = new StringBuilder();
				// Stored under the window's Name appended to the caller's path, so each window's
				// settings sit in their own branch.
				propStore.setPropertyValue(l_al, "ActiveSends", GetActiveSendersString());
				propStore.setPropertyValue(l_al, "AutoDisplay", m_autoDisplay);
			}

			/// <summary>
			/// Joins the IDs of active categories in dictionary order with ';', for example
			/// "BackupExec;XPathExec"; with no active category the result is empty.
			/// </summary>
			private String GetActiveSendersString(){
				StringBuilder activeSends = new StringBuilder();
				bool nonFirst = false;
				foreach (OutputMessageCat activeSend in m_messageCategories.Values){
					if (activeSend.IsActive){
						if (nonFirst) activeSends.Append(';');
						activeSends.Append(activeSend.MessageID);
						nonFirst = true;
					}
				}
				return activeSends.ToString();
			}

			/// <summary>
			/// Restores categories before the auto-display flag; a missing AutoDisplay value gives
			/// true.
			/// </summary>
			public override void restoreState(ArrayList al, Valrozo.CYREZA.PropStore.ICXPropStorage propStore){
				base.restoreState(al, propStore);
				ArrayList l_al = new ArrayList(al);
				l_al.Add(Name);
				String activeSends = propStore.getPropertyValue(l_al, "ActiveSends", "");
				RestoreActiveSenders(activeSends);
				m_autoDisplay = propStore.getPropertyValue(l_al, "AutoDisplay", true);
			}
			
			/// <summary>
			/// An empty or missing string leaves every category at its current state, so saving
			/// with all categories off restores them unchanged rather than all off. Otherwise each
			/// category is switched on only if its ID appears in the list: "BackupExec;XPathExec"
			/// turns those two on and every other category off; unknown IDs and empty segments are
			/// ignored.
			/// </summary>
			private void RestoreActiveSenders(String aSendersString){
				if (!String.IsNullOrEmpty(aSendersString)){
					String[] activeSenders = aSendersString.Split(';');
					foreach (OutputMessageCat cat in m_messageCategories.Values){
						bool findIt = false;
						foreach (String activeSender in activeSenders){
							if (!String.IsNullOrEmpty(activeSender) && activeSender.Equals(cat.MessageID)){
								findIt = true;
								break;
							}
						}
						cat.IsActive = findIt;
					}
				}
			}
		#endregion
		#region Implementation of ICXSecMessageController
			/// <summary>
			/// Returns one entry per category, in dictionary key order, each pointing back to this
			/// controller.
			/// </summary>
			public CXSecMessageEntry[] GetSecMessageEntries(){
				int length = m_messageCategories.Count;
				CXSecMessageEntry[] retArr = new CXSecMessageEntry[length];
				int i = 0;
				foreach (String activeSend in m_messageCategories.Keys){
					retArr[i] = new CXSecMessageEntry(this, activeSend);
					i++;
				}
				return retArr;
			}

			public bool GetSecMessageActiveState(String aMsgID){
				OutputMessageCat cat = null;
				if (m_messageCategories.TryGetValue(aMsgID, out cat)){
					return cat.IsActive;
				}
				return false;
			}

			public void SetSecMessageActiveState(String aMsgID, bool aState){
				OutputMessageCat cat = null;
				if (m_messageCategories.TryGetValue(aMsgID, out cat)){
					cat.IsActive = aState;
				}
			}

			/// <summary>
			/// The label resource key is "dlgPrefOutputMsgCat" plus the ID; for "RestoreExec", a
			/// forced category, the text becomes "* " followed by that resource string. Unknown IDs
			/// get the resource lookup without the prefix.
			/// </summary>
			public String GetSecMessageDescription(String aMsgID){
				String suggestedLabelResource = "dlgPrefOutputMsgCat" + aMsgID;
				String description = CXResMan.RM.GetString(suggestedLabelResource);
				OutputMessageCat cat = null;
				if (m_messageCategories.TryGetValue(aMsgID, out cat)){
					if (cat.IsForced){
						description = "* " + description;
					}
				}
				return description;
			}

			/// <summary>
			/// Unknown IDs report false, the same as an inactive default.
			/// </summary>
			public bool GetMessageActiveStateDefault(String aMsgID){
				OutputMessageCat cat = null;
				if (m_messageCategories.TryGetValue(aMsgID, out cat)){
					return cat.IsActiveDefault;
				}
				return false;
			}
		#endregion
		#region CXGenTileWin Overrides
			protected override void adjustCtls(){
				this.SuspendLayout();
				// Leaves a one-pixel border on each side, matching the table's location of (1, 1).
				m_stvMessages.Size = new Size(ClientRectangle.Width - 2, ClientRectangle.Height - 2);
				this.ResumeLayout();
			}

			protected override void OnFontChanged(EventArgs e){
				base.OnFontChanged(e);
    		}

			protected override void OnThemeColorsChanged(){
				base.OnThemeColorsChanged();
				SetUIColors();
    		}
		#endregion
		#region Message Interface
			public bool AutoDisplay{
				get{
					return m_autoDisplay;
				}
				set{
					// Only stores the flag; it takes effect on the next AddMessage while the
					// window is hidden.
					if (m_autoDisplay != value) m_autoDisplay = value;
				}
			}

			public bool AddMessageID(String aSenderID, String aMessageID){
				return AddMessageID(aSenderID, aMessageID, false);
			}

			public bool AddMessage(String aSenderID, String aMessage){
				return AddMessage(aSenderID, aMessage, false);
			}

			public bool AddMessageID(String aSenderID, String aMessageID, bool forcedDisplay){
				// The message ID is a resource key, translated before it is handed to AddMessage.
				String txtMsg = CXResMan.RM.GetString(aMessageID);
				return AddMessage(aSenderID, txtMsg, forcedDisplay);
			}
			
			public bool AddMessage(String aSenderID, String aMessage, bool forcedDisplay){
				return AddMessage(aSenderID, aMessage, MessagesTableModel.MessageType.None, forcedDisplay);
			}

			/// <summary>
			/// Returns true only when the sender's category is active and the message was added.
			/// Because &amp;&amp; binds tighter than ||, a hidden window is shown if auto-display
			/// is on, or if the caller asks for forced display and the category is forced. Example:
			/// AddMessage("RestoreExec", text, t, true) with auto-display off still shows the
			/// window, since RestoreExec is active and forced.
			/// </summary>
			public bool AddMessage(String aSenderID, String aMessage, MessagesTableModel.MessageType aMsgType, bool forcedDisplay){
				if (IsOutputMessage(aSenderID, aMsgType)){
					m_tableModel.AddMessage(aMessage, aMsgType);
					if (!Visible && (m_autoDisplay || forcedDisplay && IsForcedMessage(aSenderID, aMsgType))){
						Visible = true;
					}
					// Scrolls to the last row so the newest message is visible.
					m_stvMessages.BasicDataView.EnsureCellVisibility(m_stvMessages.BasicDataView.RowCount - 1, 0);
					return true;
				}else{
					// For an inactive but forced category, such as SchemaVerify by default, the
					// text goes to a message box; if the dialog reports UserReqState, the category
					// is switched on so later messages land in the table instead.
					if (forcedDisplay && IsForcedMessage(aSenderID, aMsgType)){
						String hint = CXResMan.RM.GetString("dlgOutputMsgForcedMsgHint");
						String dontshowagain = CXResMan.RM.GetString("dlgOutputLblForcedMsgHide");
						CXDialogResult dlgRes = CXMessageBox.ShowMessage(CXIconType.None, aMessage, hint, CXMessageType.Close, true, dontshowagain, null);
						if (dlgRes.UserReqState){
							SetSecMessageActiveState(aSenderID, true);   // send again! ;-)
						}
					}
					return false;
				}
			}

			/// <summary>
			/// Only the first claimant takes over; while a coordinator is set, further calls do
			/// nothing. The table is cleared before the new owner is recorded.
			/// </summary>
			public void SetMessageCoordinator(Object aCoord, String aSenderID){
				if (m_msgCoordinator == null){
					// clear before ownership is taken
					this.Clear();
					m_msgCoordinator = aCoord;
					m_msgCoordID = aSenderID;
				}
			}
			
			public void ResetMessageCoordinator(Object aCoord, String aSenderID){
				// Releases only when both the same object reference and an equal sender ID are
				// passed; aSenderID must not be null.
				if (aCoord == m_msgCoordinator && aSenderID.Equals(m_msgCoordID)){
					m_msgCoordID = null;
					m_msgCoordinator = null;
				}
			}

			internal void Clear(){
				m_tableModel.Clear();
			}

			/// <summary>
			/// Senders with no category are treated as inactive, so their messages are dropped; the
			/// message type is not used in the decision.
			/// </summary>
			private bool IsOutputMessage(String aSenderID, MessagesTableModel.MessageType aMsgType){
				OutputMessageCat msgCat = null;
				if (m_messageCategories.TryGetValue(aSenderID, out msgCat)){
					return msgCat.IsActive;
				}
				return false;
			}
   
			internal bool IsForcedMessage(String aSenderID, MessagesTableModel.MessageType aMsgType){
				OutputMessageCat msgCat = null;
				if (m_messageCategories.TryGetValue(aSenderID, out msgCat)){
					return msgCat.IsForced;
				}
				return false;
			}
		#endregion
		#region Event dispatchers
			private void OnSecMessageChangedEvent(CXSecMessageChaEventArgs e){
				if (cp != null) cp(this, e);
			}
		#endregion
	}
}
