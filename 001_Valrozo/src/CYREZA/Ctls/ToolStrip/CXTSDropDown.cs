using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;
using System.Drawing.Drawing2D;

namespace Valrozo.CYREZA.Ctls.ToolStrip
{
  ///<summary>
  ///Das CYREZA-Tool Menu besteht aus CYREZA-Tool Items. Diese stellen einen Wrapper dar, 
  ///der je nach Platzierungsart eine CommandElement-Eigenschaft besitzt, bzw mehrere CommandElement-Eigenschaften in der Toolleiste.
  ///Eine wichtige Eigenschaft zeigt an, ob ein spezieller Fall existiert, wobei das Menu das zugehörige Element in der Toolleiste darstellt.
  ///Dies wird mit der Eigenschaft LinkedToToolBar dargestellt.
  ///
  ///Ein ToolStripMenuItem besteht aus folgenden Bestandteilen:
  ///   CommandElement-Eigenschaft, wobei der CYREZA-Typ abhängig von der Anwendung und
  ///   der An- und Abmeldeskripte ist.
  ///   Ein Windows Winforms Tool Menu/ToolMenuStrip-Item.
  ///   Der CommandElement-Dispatcher, auf dem die CYREZA-Tool Menu registriert ist.
  ///
  ///Das CYREZA-Tool Menu Verhalten wird mit dem CommandElement-Dispatcher zusammen mit dem Tool Item Order Manager realisiert.
  ///  
  ///Bei instanziierung wird das CommandElement, der ControlBundler, die CommandGroup und eine TSMenuItemList angegeben.
  ///Nach instanziierung wird die Eigenschaft OwnerDispatcher einmalig gesetzt.
  ///Ausstehend ist ein Auslöser (registrierter Kontext oder Aktion).
  ///Mit der Methode BuildItemsWithSubItems wird die MenuItemList gesetzt, analog BuildToolbarItem.
  ///Dies wird vom OwnerDispatcher so gerufen.
  ///</summary>
  public class CXTSDropDown : CXTSActiveItem
  {
    /// <summary>
    /// Die Untereintragskommandos, falls vorhanden.
    /// </summary>
    CXTSItemGroup m_subItems = null;

    public CXTSDropDown(CXTSItem aParentItem, CXCommandElement aCmdElement)
      : base(aParentItem, aCmdElement)
    {
    }

    /// <summary>
    /// Handler removals here mirror the additions in BuildItems and GetNewToolStripItem; each
    /// branch must match the branch taken there or handlers stay attached.
    /// </summary>
    internal override void L_Dispose()
    {
      if (!L_Disposed)
      {
        CXCompositeCommand vCompositeCmd = CmdElement as CXCompositeCommand;

        ToolStripMenuItem vMenuItem = WinToolStripItem as ToolStripMenuItem;
        if (vMenuItem != null && vMenuItem.DropDown != null)
        {
          // CmdGroup is null for a composite command, so the null check is needed before reading
          // its properties.
          if (CmdGroup != null && CmdGroup.MenuCheckMarginChangeable)
          {
            CXUITheme.SInst.ToolStripStyleChanged -= new EventHandler(OnToolStripStyleChanged_Theme);
          }
        }


        if (vCompositeCmd != null && vCompositeCmd.ToolStripDropDownWindow != null)
        {
          ToolStripSplitButton vSplitBtn = WinToolStripItem as ToolStripSplitButton;
          if (vSplitBtn != null)
            vSplitBtn.ButtonClick -= base.OnClick_ToolStripItem;

          ToolStripDropDownItem vDDItem = WinToolStripItem as ToolStripDropDownItem;
          if (vDDItem != null)
          {
            vDDItem.DropDownOpened -= OnDropDownOpened_tsDDItem;
          }
        }
        else
        {
          // This branch covers a plain command group or a composite without a drop-down window,
          // whose sub-command group is checked instead, as in BuildItems.
          if ((vCompositeCmd != null ? vCompositeCmd.SubCommands : CmdGroup).HasDynSubCommands)
          {
            WinToolStripDropDown.Opening -= new CancelEventHandler(OnOpening_TSDDown);
          }

          if (vCompositeCmd != null)
          {
            ToolStripSplitButton vSplitBtn = WinToolStripItem as ToolStripSplitButton;
            if (vSplitBtn != null)
              vSplitBtn.ButtonClick -= base.OnClick_ToolStripItem;
          } 
        }


        // Sub-items are disposed before the base so they can still reach this item while tearing
        // down.
        if (m_subItems != null)
          m_subItems.L_Dispose();
        m_subItems = null;

        base.L_Dispose();
      }
    }

    /// <summary>
    /// Null when the element is a composite command rather than a command group.
    /// </summary>
    internal CXCommandGroup CmdGroup
    {
      get { return CmdElement as CXCommandGroup; }
    }

    internal ToolStripDropDown WinToolStripDropDown
    {
      get
      {
        ToolStripDropDownItem vTSDropDownItem = WinToolStripItem as ToolStripDropDownItem;
        if (vTSDropDownItem != null)
          return vTSDropDownItem.DropDown;
        else
          return null;
      }
    }

    /// <summary>
    /// A composite command with its own drop-down window shows that window instead of sub-commands;
    /// otherwise the sub-command group is built into the drop-down.
    /// </summary>
    internal override void BuildItems(ArrayList anExceptedCmdElList, bool doInsert)
    {
      base.BuildItems(anExceptedCmdElList, doInsert);

      CXCommandGroup vCmdGrp = null;
      CXCompositeCommand vCompositeCmd = CmdElement as CXCompositeCommand;
      if (vCompositeCmd != null && vCompositeCmd.ToolStripDropDownWindow != null)
      { //keine SubCommands, dafür mit Window
        ToolStripSplitButton vSplitBtn = WinToolStripItem as ToolStripSplitButton;
        if (vSplitBtn != null)
        {
          vSplitBtn.ButtonClick += base.OnClick_ToolStripItem;
        }        

        ToolStripDropDownItem vDDItem = WinToolStripItem as ToolStripDropDownItem;
        if (vDDItem != null)
        {
          // Replaces the item's drop-down with the command's window, so it is shown when the item
          // opens.
          vDDItem.DropDown = vCompositeCmd.ToolStripDropDownWindow;          
          vDDItem.DropDownOpened += new EventHandler(OnDropDownOpened_tsDDItem);
        }

      }
      else
      {
        if (vCompositeCmd != null)
        {
          vCmdGrp = vCompositeCmd.SubCommands;
          
          ToolStripSplitButton vSplitBtn = WinToolStripItem as ToolStripSplitButton;
          if (vSplitBtn != null)
          {
            vSplitBtn.ButtonClick += base.OnClick_ToolStripItem;
          }          
        }
        else
        {
          vCmdGrp = CmdGroup;
        }

        // Dynamic groups are refilled each time the drop-down opens, so the Opening handler is
        // attached only for them.
        if (vCmdGrp.HasDynSubCommands)
        {
          WinToolStripDropDown.Opening += new CancelEventHandler(OnOpening_TSDDown);
        }

        CXTSStripItemGroup vSubItemGrp = new CXTSStripItemGroup(WinToolStripDropDown, this, vCmdGrp, CXToolStripWinType.None);
        m_subItems = vSubItemGrp;
        vSubItemGrp.BuildToolStrip(anExceptedCmdElList);

        //Sollte der Eintrag Untereinträge nachladen, soll query enabled auf true stehen
        //bleiben.
        if (!vCmdGrp.HasDynSubCommands && m_subItems.Count == 0)
        {
          //Befehle mit Untereinträgen in Toolleiste nur anzeigen, wenn ein Eintrag vorhanden ist
          WinToolStripItem.Enabled = false;
        }
      }
    }

    /// <summary>
    /// On a toolbar, a composite command that can itself run becomes a split button (click runs,
    /// arrow opens); one that cannot becomes a plain drop-down button.
    /// </summary>
    protected override ToolStripItem GetNewToolStripItem()
    {      
      //Falls zu füllende Items zulässig sind oder komplexe Items vorliegen
      ToolStripItem vTSItem = null;

      if (TSType == CXTSType.Toolbar)
      {
        CXCompositeCommand vCompositeCmd = CmdElement as CXCompositeCommand;
        if (vCompositeCmd != null)
        {
          //Hier Dropdown-Button links da, wo auch ein Befehl wäre, sonst wäre es ein rechter Pfeil
          if (vCompositeCmd.CanDoPerform)
          {
            vTSItem = new CXToolStripCheckSplitButton();
          }
          else
          {
            vTSItem = new ToolStripDropDownButton();
          }
        }
      }

      if (vTSItem == null)
      {
        //Als Defaultaktion soll das Item vom Type ToolStripMenuItem herstellt werden
        //Genau diese Klasse passt sowohl als ToolStripMenuItem in das ToolStrip
        // als auch in das ToolStripMenuItem, das zu einem ToolStripMenuItem ein Popup zulässt.
        vTSItem = base.GetNewToolStripItem();

        ToolStripMenuItem vMenuItem = vTSItem as ToolStripMenuItem;
        if (vMenuItem != null && vMenuItem.DropDown != null && CmdGroup != null)
        {

          //Das Item kann schon hier die linksBündigen Haeckchenspalten-Attribute bekommen.
          if (CmdGroup.MenuCheckMarginChangeable)
          {
            // Subscribed only when the check margin can change, so the theme can switch margins
            // later; L_Dispose unsubscribes under the same condition.
            CXUITheme.SInst.ToolStripStyleChanged += OnToolStripStyleChanged_Theme;
          }

          SyncMenuMargins(vTSItem);
        }
      }
     

      return vTSItem;
    }

    private void SyncMenuMargins(ToolStripItem aTSItem)
    {
      ToolStripDropDownItem vTSMItem = aTSItem as ToolStripDropDownItem;
      if (vTSMItem != null && vTSMItem.DropDown != null)
      {
        ToolStripDropDownMenu vTSMenu = vTSMItem.DropDown as ToolStripDropDownMenu;
        if (vTSMenu != null)
        {
          // The check margin is shown only when the group allows changing it and the theme turns
          // it on.
          vTSMenu.ShowCheckMargin = CmdGroup.MenuCheckMarginChangeable && CXUITheme.ToolStrips.TSMenu.ShowCheckMargin;

          //Sonderbehandlung, falls CBMarge geändert werden kann und sie aus ist, dann auch die
          //Image-Margin des Items, zu einem rein Text-Menu-Eintrag auch wieder aus schalten, damit
          //ES nicht linkslastig wird.
          vTSMenu.ShowImageMargin = CmdGroup.ShowMenuImgageMargin ||
            (CmdGroup.MenuCheckMarginChangeable && !vTSMenu.ShowCheckMargin);
        }
      }
    }

    private void OnToolStripStyleChanged_Theme(object sender, EventArgs e)
    {
      SyncMenuMargins(WinToolStripItem);
    }

    /// <summary>
    /// Hier wird ein "get"-Event innerhalb des ToolStripDropDown-Containers abgefeuert.
    /// </summary>
    private void OnOpening_TSDDown(object sender, CancelEventArgs e)
    {
      // For dynamic groups, sub-commands are fetched on every open; if the group returns itself,
      // no new entries were found and it is disposed.
      CXCommandGroup vCmdGrp = CmdGroup;
      if (vCmdGrp != null && vCmdGrp.HasDynSubCommands)
      {
        CXCommandGroup vSubCmds = vCmdGrp.GetSubCommands();
        if (vSubCmds != vCmdGrp) //.. wird aufgerufen, wenn ein neuer Untereintrag gesucht worden ist.
        {
          m_subItems.SetSubCmdGroup(vSubCmds);
        }
        else
        {
          vCmdGrp.L_Dispose();
        }          
      }
      else
      {//CommandGroup wird durch SubCommands ersetzt
        CXCompositeCommand vCompCmd = CmdElement as CXCompositeCommand;
        if (vCompCmd != null)
        {
          CXCommandGroup vSubCmdGrp = vCompCmd.SubCommands;
          if (vSubCmdGrp != null)
          {
            CXCommandGroup vSubCmds = vSubCmdGrp.GetSubCommands();
            // Replaces the sub-items only when the composite's sub-command group returns a
            // different group than the one currently shown.
            if (vSubCmds != m_subItems.CmdGroup) //.. wird aufgerufen, wenn ein neuer Untereintrag gesucht worden ist.
            {
              m_subItems.SetSubCmdGroup(vSubCmds);
            }
          }
        }
      }
    }

    /// <summary>
    /// Tritt z.B. popupmäßig auf einem DateTimePicker auf.
    /// </summary>    
    private void OnDropDownOpened_tsDDItem(object sender, EventArgs e)
    {
      ToolStripDropDownItem vTSDropDownItem = sender as ToolStripDropDownItem;
      // The graphics object is created from the owning strip and disposed after the command's open
      // actions run.
      using (Graphics aGraphics = vTSDropDownItem.Owner.CreateGraphics())
      {
        CXCompositeCommand vCompositeCmd = CmdElement as CXCompositeCommand;
        if (vCompositeCmd != null && vCompositeCmd.ToolStripDropDownWindow != null)
        {
          vCompositeCmd.DoOpenedDropDownActions(aGraphics);
        }
      }
    }

    /// <summary>
    /// For dynamic groups, disabling clears the shown sub-items before the base applies the state,
    /// so stale entries are not kept.
    /// </summary>
    protected override void OnCommandPropertyChanged_CmdElement(object sender, CXCommandPropertyChangedEventArgs cea)
    {
      bool vCallBase = false;

      if (cea.Key.Equals("Enabled"))
      {
        CXCommandGroup vCmdGrp = null;
        CXCompositeCommand vCompElem = CmdElement as CXCompositeCommand;
        // Composites with their own window or static sub-commands pass Enabled straight to the
        // base.
        if (vCompElem != null && (vCompElem.ToolStripDropDownWindow != null || !vCompElem.SubCommands.HasDynSubCommands))
        {
          vCallBase = true;
        }
        else
        {
          if (vCompElem != null)
          {   
            vCmdGrp = vCompElem.SubCommands;
          }
          else
          {
            vCmdGrp = CmdGroup;
          }

          if (vCmdGrp.HasDynSubCommands)
          {
            if (!((bool)cea.NewValue))
              m_subItems.SetEmptyGroup();

            vCallBase = true;
          }
        }
      }
      else
      {
        vCallBase = true;
      }

      if (vCallBase)
        base.OnCommandPropertyChanged_CmdElement(sender, cea);
    }

    /// <summary>
    /// For a composite command that can run, clicks arrive through the split button's ButtonClick,
    /// so the base handler is skipped here to avoid running twice.
    /// </summary>
    protected override void OnClick_ToolStripItem(object sender, EventArgs e)
    {
      CXCompositeCommand vCompositeCmd = CmdElement as CXCompositeCommand;
      if (vCompositeCmd == null || !vCompositeCmd.CanDoPerform)
        base.OnClick_ToolStripItem(sender, e);
    }
  }
}
