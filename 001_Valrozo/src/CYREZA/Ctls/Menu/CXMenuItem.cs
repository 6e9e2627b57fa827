/*
 * Owner-drawn menu item that takes its image, shortcut, checked state and click action from a
 * bound command element, and otherwise uses its own values. Binding a command group, or a
 * group-dependent composite command, fills a lazily created CXMenuItemGroup whose start and end
 * separators sit in MenuItems. Each add or remove, including groups expanded item by item, ends
 * with a separator check on that group. Drawing and measuring go through the shared CXMenuPainter,
 * with the translated shortcut text cached in shCutStr.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.Menu
{
	/// <summary>
	/// Summary description for CXMenuItem.
	/// </summary>
	public class CXMenuItem : CXGenMenuItem
	{
		/// <summary>
		/// Created on first read of L_MenuItems; disposed together with this item.
		/// </summary>
		private CXMenuItemGroup l_mnuItems;
		private Image image;
		/// <summary>
		/// Cached translation of Shortcut; null means it is retranslated on next use.
		/// </summary>
		private string shCutStr = null;
		
		
		/// <summary>
		/// Default cxmi
		/// </summary>
		public CXMenuItem()
		{
			L_Init();
		}


		internal override void L_Dispose()
		{
			if (!IsL_Disposed) {
				if (l_mnuItems != null) {
					l_mnuItems.L_Dispose();
				}
				base.L_Dispose();
			}
		}


		public CXMenuItem(string name, EventHandler evh):base(name, evh) 
		{
			L_Init();
		}


		private void L_Init()
		{
			OwnerDraw = true;
		}


		/// <summary>
		/// A group-dependent composite command yields the local image, any other generic command
		/// its SmallIcon, and anything else the local image. The setter stores only while no
		/// command is bound, so later assignments are ignored.
		/// </summary>
		public Image L_Image
		{
			get {
				CXGenericCommand gCmd = CmdElement as CXGenericCommand;
				if (gCmd != null) {
					if (gCmd.IsComposite) {
						CXCompositeCommand cCmd = CmdElement as CXCompositeCommand;
						if (cCmd != null && cCmd.IsGroupDepend)
							return image;
					}
					return gCmd.SmallIcon;
				}
				else
					return image;
			}
			set {
				if (CmdElement == null) {
					image = value;
				}
			}
		}


		public Image SmallIcon
		{
			get {
				return L_Image;
			}
			set {
				L_Image = value;
			}
		}

	
		public override CXCommandElement CmdElement
		{
			get {
				return base.CmdElement;
			}
			set {
				// Sub-items are bound before base.CmdElement is set. Other generic commands copy
				// Shortcut and Checked, and clear shCutStr so the new shortcut is retranslated.
				CXGenericCommand gCmd = value as CXGenericCommand;
				if (gCmd != null) {
					CXCompositeCommand cCmd = value as CXCompositeCommand;
					if (cCmd != null && cCmd.IsGroupDepend) {
						L_MenuItems.CmdElement = cCmd.SubCommands;
					}
					else {
						shCutStr = null;
						Shortcut = gCmd.Shortcut;
						Checked = gCmd.Checked;
					}
				}
				else {
					CXCommandGroup cGrp = value as CXCommandGroup;
					if (cGrp != null)
						L_MenuItems.CmdElement = cGrp;
				}

				base.CmdElement = value;
			}
		}


		public Shortcut Shortcut
		{
			get {
				CXGenericCommand gCmd = CmdElement as CXGenericCommand;
				if (gCmd != null)
					return gCmd.Shortcut;
				else
					return base.Shortcut;
			}
			set {
				base.Shortcut = value;
			}
		}


		private string ShortCutStr
		{
			get {
				CXGenericCommand gCmd = CmdElement as CXGenericCommand;
				if (gCmd != null) {
					if (gCmd.IsComposite) {
						CXCompositeCommand cCmd = CmdElement as CXCompositeCommand;
						if (cCmd != null && cCmd.IsGroupDepend)
							return getCoreShCutStr();
					}
					return gCmd.ShortCutStr;
				}
				else {
					return getCoreShCutStr();
				}
			}
		}

	
		private string getCoreShCutStr()
		{
			// Translated once, then reused until the CmdElement setter clears it.
			if (shCutStr == null)
				shCutStr = CXMenuPainter.Inst.TranslateShortCut(Shortcut);
			return shCutStr;
		}	
	

		public CXMenuItemGroup L_MenuItems
		{
			get {
				// The first read appends the group's two separators, which is why merely reading
				// this property changes MenuItems.
				if (l_mnuItems == null) {
					l_mnuItems = new CXMenuItemGroup(true, this);
					MenuItems.Add(l_mnuItems.StartSeparator);
					MenuItems.Add(l_mnuItems.EndSeparator);
				}
				return l_mnuItems;
			}
		}


		public override bool isSeparator()
		{
			return Text.Equals("-");
		}


		public override void genAddLItem(int anIndex, CXGenMenuItem anL_Item)
		{
			CXMenuItemGroup itmGrp = anL_Item as CXMenuItemGroup;
			if (itmGrp != null) {
				int ind = anIndex;
				foreach (CXGenMenuItem item in itmGrp) {
					int countBefore = MenuItems.Count;
					genAddLItem(ind, item);
					// Advances by the real count change, because a nested group may insert several
					// entries; a group of two plain items added at index 3 lands at 3 and 4.
					ind += MenuItems.Count - countBefore;
				}
			}
			else {			
				MenuItems.Add(anIndex, anL_Item);
			}
			checkSubItemSeparators();
		}


		public override void genRemoveLItem(CXGenMenuItem anL_Item)
		{
			CXMenuItemGroup itmGrp = anL_Item as CXMenuItemGroup;
			if (itmGrp != null) {
				foreach (CXGenMenuItem item in itmGrp)
					genRemoveLItem(item);
			}
			else			
				MenuItems.Remove(anL_Item);
			checkSubItemSeparators();
		}


		private void checkSubItemSeparators()
		{
			L_MenuItems.checkSeparators();
		}


		protected override void OnClick(EventArgs ea)
		{
			CXGenericCommand gCmd = CmdElement as CXGenericCommand;
			// A bound generic command runs its perform instead of raising the Click event.
			if (gCmd != null)
				gCmd.perform();
			else
				base.OnClick(ea);
		}


		protected override void OnPopup(EventArgs e)
		{			
			CXCommandGroup cGrp = CmdElement as CXCommandGroup;
			// Dynamic sub-commands are fetched again on every popup; the group is rebound only
			// when a different object comes back, so an unchanged list is not rebuilt.
			if (cGrp != null && cGrp.HasDynSubCommands) {
				CXCommandGroup cmds = cGrp.GetSubCommands();
				if (cmds != L_MenuItems.CmdElement)
					L_MenuItems.CmdElement = cmds;
			}
			else {
				CXCompositeCommand cCmd = CmdElement as CXCompositeCommand;
				if (cCmd != null) {
					CXCommandGroup cmds = cCmd.SubCommands;
					if (cmds != L_MenuItems.CmdElement)
						L_MenuItems.CmdElement = cmds;
				}
			}
			base.OnPopup(e);
		}


		private void drawSubItem(DrawItemEventArgs diea)
		{
			Graphics g = diea.Graphics;
			bool hl = (diea.State&DrawItemState.Selected) != DrawItemState.None;

			if (isSeparator()) {
				CXMenuPainter.Inst.DrawSeperator(g, diea.Bounds);
				return;
			}

			string sCutStr = ShortCutStr;
			// Hidden shortcuts become an empty string, so no shortcut text is drawn or measured.
			if (!ShowShortcut)
				sCutStr = "";

			// A non-separator item without a bound command is drawn with no image name.
			CXMenuPainter.Inst.DrawSubItem(
				g,
				diea.Bounds, hl, Enabled,
				Checked, CmdElement != null ? CmdElement.ImageName : null,
				Text, sCutStr, 
				false,
				false);
		}


		private void measureSubItem(MeasureItemEventArgs miea)
		{
			Size s = Size.Empty;
			if (isSeparator()) {
				s = CXMenuPainter.Inst.GetSeparatorPrefSize(); 
			}
			else {
				string sCutStr = ShortCutStr;
				if (!ShowShortcut)
					sCutStr = "";

				s = CXMenuPainter.Inst.GetSubItemPrefSize(
					miea.Graphics, 
					Text, sCutStr, false);
			}
			// The painter's preferred size sets both dimensions, for separators and normal items
			// alike.
			miea.ItemHeight = s.Height;
			miea.ItemWidth = s.Width;
		}


		protected override void OnDrawItem(DrawItemEventArgs diea)
		{
			base.OnDrawItem(diea);
			drawSubItem(diea);
		}


		protected override void OnMeasureItem(MeasureItemEventArgs miea)
		{
			base.OnMeasureItem(miea);
			measureSubItem(miea);
		}


	}
}
