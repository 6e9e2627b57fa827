using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.TabC;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Dialog;

namespace Valrozo.CYREZA
{
   /// <summary>
   /// Manager for <call>ICXWinTileControl</call> with split windows. It allows to handle different
   /// complex tile window layouts (positions of tiles) that result from drag&amp;drop of tile
   /// windows (tabs within windows)
   /// </summary>
   /// <remarks> This is an optional component. Without it, there is only the default
   /// <call>ICXWinTileControl</call> tile window which has default behaviour.
   /// <br>This component has one exclusive purpose: resetting split windows and tile window
   /// attachment so that the layout resets to default at application restart or at demand.
   /// In addition it provides layout configuration services that are handled by default in
   /// the <call>ICXWinTileControl</call> tile window. So if a custom layout configuaration
   /// for <call>ICXWinTileControl</call> is not available, it can be redirected to this
   /// component.</remarks>
   public class CXWinTileManager : ICXStatePersistComp, ICXPageDragController
   {
      private ICXWinTileControl mainControl;
      private String name;
      private ArrayList splitWinList;
      private CXCommandGroup cmdViewGrp;
      private CXSubWinDistCmd cmdSubWinDist;
      private Boolean extendedGrpsForMTWins;
      private Boolean countableTWinCmds;
      private ArrayList lastVisibleTileWins;
      private Boolean recordLastVisWins;
      private Boolean m_focusOnSpltWinVisCha;
      private ICXTileWin tileWinInMove;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="aName">name to identify <call>ICXWinTileControl</call> component that is managed. The same name must be used that is passed
      /// to component to manage.</param>
      /// <param name="aWinTCtl">the tile window component that is managed. Will be set by component if
      /// not passed to this constructor</param>
      /// <param name="extendedGrps">whether extended <call>CXCommandGroup</call>s should be used or normal ones (extended groups include
      /// all tile winows of related split windows).</param>
      public CXWinTileManager(String aName, ICXWinTileControl aWinTCtl, Boolean extendedGrps)
      {
         name = aName;
         mainControl = aWinTCtl;
         extendedGrpsForMTWins = extendedGrps;
         // The order of this list is the order of registration; it sets each split window's
         // TabIndex and the order in which saved layouts are applied.
         splitWinList = new ArrayList(10);
         cmdViewGrp = new CXCommandGroup("View" + name, false, false);
         cmdSubWinDist = new CXSubWinDistCmd(this);
         countableTWinCmds = false;
         lastVisibleTileWins = new ArrayList(10);
         recordLastVisWins = true;
         tileWinInMove = null;
         m_focusOnSpltWinVisCha = true;
      }

      /// <summary>
      /// List of available split windows
      /// </summary>
      public ArrayList SplitWindows
      {
         // Returns a copy, so callers cannot add or remove entries in the managed list.
         get { return (ArrayList)splitWinList.Clone(); }
      }

      /// <summary>
      /// Whether extended <call>CXCommandGroup</call>s should be used or normal ones (extended
      /// groups include all tile winows of related split windows)
      /// </summary>
      public Boolean ExtendedGrpsForMTWins
      {
         get { return extendedGrpsForMTWins; }
      }

      /// <summary>
      /// Count commands instead of group element at view commands or not
      /// </summary>
      public Boolean CountableTWinCmds
      {
         get { return countableTWinCmds; }
         set { countableTWinCmds = value; }
      }

      /// <summary>
      /// Enables visibility recording of last visible windows
      /// </summary>
      public Boolean RecordLastVisWins
      {
         get { return recordLastVisWins; }
         set { recordLastVisWins = value; }
      }

      /// <summary>
      /// Get the <call>CXCommandGroup</call> that contains all view commands like 'Next' or
      /// 'Previous' tile window or 'All Windows'
      /// </summary>
      public CXCommandGroup CmdViewGroup
      {
         get { return cmdViewGrp; }
      }

      /// <summary>
      /// Get <call>CXSubWinDistCmd</call> that allows to restore the original tile window
      /// layout or to hide all windows
      /// </summary>
      public CXSubWinDistCmd CmdSubWinDist
      {
         get { return cmdSubWinDist; }
      }

      internal Boolean FocusOnSpltWinVisCha
      {
         get { return m_focusOnSpltWinVisCha; }
         set { m_focusOnSpltWinVisCha = value; }
      }

      /// <summary>
      /// Add a split window to manager<br>
      /// The added tile windows at <call>CXMultiTileWin</call> are attached automatically. No need to add
      /// attach explicitly
      /// </summary>
      /// <param name="aSplitWin"></param>
      internal void addSplitWin(CXMultiTileWin aSplitWin)
      {
         splitWinList.Add(aSplitWin);
         aSplitWin.TabStop = true;
         // TabIndex is the split window's zero-based position in registration order.
         aSplitWin.TabIndex = (splitWinList.Count - 1);
         aSplitWin.ViewCommands.Extended = extendedGrpsForMTWins;
         aSplitWin.ViewCommands.CountElements = countableTWinCmds;
         cmdViewGrp.add(aSplitWin.ViewCommands);
      }

      /// <summary>
      /// Attach tile windows specified by the list<br>
      /// This attachment must always be done before showing the main window. Dynamic attachment
      /// must be excuted before adding main window. Of course only tile windows
      /// <call>CXWinTileCommand</call> that have been created at runtime.
      /// attachTileWinsDynamically
      /// </summary>
      /// <param name="aTWinArr">list of <call>ICXTileWin</call> that will be attached to split windows just
      /// registered to <call>CXWinTileManager</call>.
      /// </param>
      /// <seealso cref="CXAbstractMultiRootUIController.AttachTileWinsDynamically">
      /// <see cref="CXAbstractMultiRootUIController.AttachTileWinsDynamically(Array)"/></seealso>
      public void attachTileWins(ArrayList aTWinArr)
      {
         // Recording of last visible windows is switched off while attaching, because the
         // visibility changes made here would otherwise overwrite the recorded set.
         recordLastVisWins = false;
         attachTileWins(aTWinArr, true);
         recordLastVisWins = true;
      }

      /// <summary>
      /// Internal implementation of public tile window attachment methods
      /// </summary>
      /// <param name="aTWinArr">list of <call>ICXTileWin</call> that will be attached to split windows just
      /// registered to <call>CXWinTileManager</call>.</param>
      /// <param name="fromScratch">whether tile windows are completly new and must be added without
      /// removing at origin split or whether they are moved and origin must be removed</param>
      private void attachTileWins(ArrayList aTWinArr, Boolean fromScratch)
      {
         // Saved per-split order comes first: "WinOrder" holds space-separated tile window names
         // under [main control name, "L_WTMAN", split window name], which is the same path that
         // saveState writes.
         ICXPropStorage store = CXWinApplication.CurrentApplication.AppPreferences;
         ArrayList wtPath = new ArrayList(3);
         wtPath.Add(mainControl.Name);
         wtPath.Add("L_WTMAN"); //NOT-LOCALIZABLE tile window manager key
         wtPath.Add("");
         // Windows placed from the saved order are removed from this copy; those left over fall
         // back to their preferred split window, and windows with no match stay unattached.
         ArrayList leftTileWins = new ArrayList(aTWinArr);
         foreach (CXMultiTileWin spltWin in splitWinList)
         {
            wtPath[2] = spltWin.Name;
            String lastWinOrder = store.getPropertyValue(wtPath, "WinOrder", "");
            if (lastWinOrder.Length > 0)
            {
               // Names are split on spaces, so a tile window name that contains a space cannot be
               // restored.
               String[] tWins = lastWinOrder.Split(' ');
               foreach (String tWinID in tWins)
               {
                  ICXTileWin foundTWin = null;
                  foreach (ICXTileWin aTWin in aTWinArr)
                  {
                     if (aTWin.Name.Equals(tWinID))
                     {
                        if (fromScratch)
                        {
                           spltWin.addTileWin(aTWin);
                        }
                        else
                        {
                           moveTileWin(aTWin, spltWin);
                        }
                        aTWin.Visible = true;
                        foundTWin = aTWin;
                        break;
                     }
                  }
                  if (foundTWin != null)
                  {
                     leftTileWins.Remove(foundTWin);
                  }
               }
            }
         }

         foreach (ICXTileWin aTWin in leftTileWins)
         {
            String preferredMTWinName = aTWin.preferredMultiTileWinName();
            if (preferredMTWinName != null && preferredMTWinName.Length > 0)
            {
               foreach (CXMultiTileWin spltWin in splitWinList)
               {
                  if (spltWin.Name.Equals(preferredMTWinName))
                  {
                     if (fromScratch)
                     {
                        spltWin.addTileWin(aTWin);
                     }
                     else
                     {
                        moveTileWin(aTWin, spltWin);
                     }
                     aTWin.Visible = true;
                     break;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Include all available tile windows again at original tile window location. Restore
      /// visibility state of tile windows.
      /// </summary>
      internal void resetTileWinAttachment()
      {
         // Windows are moved, not re-added, and then visibility and split states are restored from
         // preferences; recording stays off until the end so these changes are not recorded.
         recordLastVisWins = false;
         ArrayList tWinList = getAllTileWins();
         attachTileWins(tWinList, false);
         ICXPropStorage store = CXWinApplication.CurrentApplication.AppPreferences;
         ArrayList winIDsHier = new ArrayList(1);
         winIDsHier.Add(mainControl.Name);
         foreach (ICXTileWin aTWin in tWinList)
         {
            aTWin.restoreVisibleState(winIDsHier, store);
         }
         foreach (ICXStatePersistComp wt in mainControl.getSplittedWins())
         {
            wt.restoreState(winIDsHier, store);
         }
         // Reloads the saved last-visible list; the path argument is ignored by restoreState.
         restoreState(new ArrayList(), store);
         recordLastVisWins = true;
      }

      /// <summary>
      /// Change only attachment system attachment that her falls back to default tile window
      /// preferences at <call>ICXTileWin</call>
      /// </summary>
      internal void resetTileWinSysAttachment()
      {
         foreach (ICXTileWin aTWin in getAllTileWins())
         {
            String preferredMTWinName = aTWin.preferredMultiTileWinName();
            if (preferredMTWinName != null && preferredMTWinName.Length > 0)
            {
               foreach (CXMultiTileWin spltWin in splitWinList)
               {
                  if (spltWin.Name.Equals(preferredMTWinName))
                  {
                     // Only windows not already in their preferred split window are moved.
                     if (spltWin.getTabPage(aTWin) == null)
                     {
                        moveTileWin(aTWin, spltWin);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Show sub window dist dialog
      /// </summary>
      internal void ShowSubWinDistDialog()
      {
         // The dialog result is not used; any effect happens inside the dialog itself.
         CXSubWinDist dist = new CXSubWinDist(this);
         if (dist.ShowDialog(CXWinApplication.CurrentApplication.StartWindow) == DialogResult.OK)
         {
         }
         dist.L_Dispose();
         dist.Dispose();
      }

      /// <summary>
      /// Hide all tile windows managed by this component
      /// </summary>
      public void hideAllWins()
      {
         foreach (CXMultiTileWin spltWin in splitWinList)
         {
            spltWin.Visible = false;
            foreach (ICXTileWin tWin in spltWin.GetAllTileWins())
            {
               tWin.Visible = false;
            }
         }
      }

      /// <summary>
      /// Visibility of all tile windows managed by this component
      /// </summary>
      public void showAllWins()
      {
         foreach (CXMultiTileWin spltWin in splitWinList)
         {
            spltWin.Visible = true;
            foreach (ICXTileWin tWin in spltWin.GetAllTileWins())
            {
               tWin.Visible = true;
            }
         }
      }

      /// <summary>
      /// Get all tile windows of all split windows. This also contains not visible (hidden)
      /// tile windows
      /// </summary>
      /// <returns> </returns>
      public ArrayList getAllTileWins()
      {
         ArrayList ret = new ArrayList();
         foreach (CXMultiTileWin w in splitWinList)
         {
            ret.AddRange(w.GetAllTileWins());
         }
         return ret;
      }

      internal void maximizeSplitWin(CXMultiTileWin aSpltWin)
      {
         mainControl.SuspendLayout();
         // The current visible set is recorded before other split windows are hidden, so that
         // restoreLastSplitWins can bring them back.
         recordLastVisWins = false;
         recordLastVisibleTWins();
         foreach (CXMultiTileWin w in splitWinList)
         {
            if (w.L_Visible && w != aSpltWin)
            {
               w.Visible = false;
            }
         }
         recordLastVisWins = true;
         mainControl.ResumeLayout();
      }

      private void recordLastVisibleTWins()
      {
         lastVisibleTileWins.Clear();
         foreach (ICXTileWin tWin in getAllTileWins())
         {
            if (tWin.Visible)
            {
               lastVisibleTileWins.Add(tWin);
            }
         }
      }

      internal void restoreLastSplitWins()
      {
         // Tile windows of the split window that remains visible are excluded. If no split window
         // is visible this list stays null, and no recorded window is excluded.
         System.Collections.Generic.List<ICXTileWin> aTWinList = null;
         foreach (CXMultiTileWin w in splitWinList)
         {
            if (w.L_Visible)
            {
               aTWinList = w.GetAllTileWins();
               break;
            }
         }
         mainControl.SuspendLayout();
         foreach (ICXTileWin tWin in lastVisibleTileWins)
         {
            if (!tWin.Visible && (aTWinList == null || !aTWinList.Contains(tWin)))
            {
               tWin.Visible = true;
            }
         }
         mainControl.ResumeLayout();
      }

      internal void restoreLastSplitWinsExcept(CXMultiTileWin aSpltWin)
      {
         restoreLastSplitWins();
         aSpltWin.Visible = false;
      }

      /// <summary>
      /// When only one split window remains visible, it is shown maximized, and the visible set is
      /// recorded as long as recording is on. The split window that was just hidden contributes its
      /// current tile window so that it can be restored.
      /// </summary>
      internal void spltWin_VisibilityChanged(CXMultiTileWin aMTWin)
      {
         int visibleCount = 0;
         Boolean focused = false;
         foreach (CXMultiTileWin w in splitWinList)
         {
            if (w.L_Visible)
            {
               visibleCount++;
               if (w.ContainsFocus)
               {
                  focused = true;
               }
            }
         }
         Boolean lastOneVisible = (visibleCount == 1);
         if (recordLastVisWins && lastOneVisible)
         {
            recordLastVisibleTWins();
            if (!aMTWin.L_Visible && aMTWin.CurrentTileWin != null)
            {
               lastVisibleTileWins.Add(aMTWin.CurrentTileWin);
            }
         }
         CXMultiTileWin firstVisibleWin = null;
         foreach (CXMultiTileWin w in splitWinList)
         {
            if (w.L_Visible)
            {
               if (firstVisibleWin == null)
               {
                  firstVisibleWin = w;
               }
               w.SetMaximized(lastOneVisible);
               // Focus goes to the first visible split window that will take it, and only when
               // focus is not already inside a visible split window.
               if (m_focusOnSpltWinVisCha && !focused)
               {
                  w.setFocused();
                  focused = w.ContainsFocus;
               }
            }
         }
      }

      internal Boolean tileWinPageBeforeClose(ICXTileWin aTWin)
      {
         // A tile window that is being moved is removed from its source page, but this must not
         // trigger its close hooks.
         if (aTWin != tileWinInMove)
            return aTWin.l_beforeClose();
         else
            return true;
      }

      internal void tileWinPageClosed(ICXTileWin aTWin)
      {
         if (aTWin != tileWinInMove)
            aTWin.l_close();
      }

      internal void moveCurrentTileWin(CXMultiTileWin aSourceMTWin,
                                       CXMultiTileWin aTargetMTWin)
      {
         ICXTileWin tWin = aSourceMTWin.CurrentTileWin;
         coreMoveTWin(tWin, aSourceMTWin, aTargetMTWin, -1);
      }

      internal void moveTileWin(ICXTileWin aTWin, CXMultiTileWin aTargetMTWin)
      {
         CXMultiTileWin sourceMTWin = getMultiTWin(aTWin);
         if (sourceMTWin != aTargetMTWin)
         {
            coreMoveTWin(aTWin, sourceMTWin, aTargetMTWin, -1);
         }
      }

      internal void moveTileWin(ICXTileWin aTWin, CXMultiTileWin aTargetMTWin, int anIndex)
      {
         // Visibility is captured first because removing the window from its source can hide it.
         Boolean isTWinVisible = aTWin.Visible;
         CXMultiTileWin sourceMTWin = getMultiTWin(aTWin);
         if (sourceMTWin != aTargetMTWin)
         {
            coreMoveTWin(aTWin, sourceMTWin, aTargetMTWin, anIndex);
         }
         else
         {
            aTargetMTWin.moveTileWinTo(aTWin, anIndex);
         }
         // workaround for the situation that the closing of the source tile window closes the target window
         if (isTWinVisible && !aTWin.Visible)
         {
            // Performing the window's command shows it again; the Checked state is then synced
            // with the actual visibility.
            aTWin.WinTileCommand.perform();
         }
         if (aTWin.Visible != aTWin.WinTileCommand.Checked)
         {
            aTWin.WinTileCommand.Checked = aTWin.Visible;
         }
      }

      /// <summary>
      /// Get related <call>CXMultiTileWin</call>
      /// </summary>
      /// <param name="aTWin">tile window to get related multi tile window for</param>
      /// <returns></returns>
      public CXMultiTileWin getMultiTWin(ICXTileWin aTWin)
      {
         CXMultiTileWin related = null;
         foreach (CXMultiTileWin w in splitWinList)
         {
            if (w.getTabPage(aTWin) != null)
            {
               related = w;
               break;
            }
         }
         return related;
      }

      /// <summary>
      /// Remove a given tile windows from manager
      /// </summary>
      /// <param name="aTWin"></param>
      public void removeTileWin(ICXTileWin aTWin)
      {
         CXMultiTileWin relatedWin = getMultiTWin(aTWin);
         if (relatedWin != null)
            relatedWin.removeTileWin(aTWin);
      }

      /// <seealso cref="ICXPageDragController.movePageTo"/>
      public void movePageTo(CXTabPage aTabPage, CXTabbedPanel aTargetTabbedPanel, int anIndex)
      {
         CXMultiTileWin sourceMTWin = null;
         CXMultiTileWin targetMTWin = null;
         ICXTileWin tWin = null;
         foreach (CXMultiTileWin aMTWin in splitWinList)
         {
            if (sourceMTWin == null)
            {
               ICXTileWin aTWin = aMTWin.getTileWin(aTabPage);
               if (aTWin != null)
               {
                  sourceMTWin = aMTWin;
                  tWin = aTWin;
               }
            }
            if (targetMTWin == null)
            {
               if (aMTWin.containsTabbedPanel(aTargetTabbedPanel))
                  targetMTWin = aMTWin;
            }
         }
         if (sourceMTWin != null && targetMTWin != null && tWin != null)
         {
            Boolean hadFocus = sourceMTWin.ContainsFocus;
            coreMoveTWin(tWin, sourceMTWin, targetMTWin, anIndex);
            if (hadFocus)
            {
               targetMTWin.setFocused();
            }
         }
      }

      /// <summary>
      /// The tile window can veto the move. tileWinInMove is set around remove and add so that the
      /// close callbacks treat this step as a move; an exception in between would leave it set.
      /// </summary>
      private void coreMoveTWin(ICXTileWin aTWin, CXMultiTileWin aSourceMTWin, CXMultiTileWin aTargetMTWin, int anIndex)
      {
         if (aTWin.l_beforeMove(aTargetMTWin, anIndex))
         {
            tileWinInMove = aTWin;
            aSourceMTWin.removeTileWin(aTWin);
            // A negative index appends the window at the end.
            if (anIndex >= 0)
               aTargetMTWin.addTileWin(anIndex, aTWin);
            else
               aTargetMTWin.addTileWin(aTWin);
            tileWinInMove = null;
            aTWin.l_afterMove();
         }
      }

      /// <summary>
      /// Save state to properties objects that builds a configuration tree
      /// </summary>
      /// <param name="al"><call>ArrayList</call> of <call>String</call> object that describes the location of configuration hierarchically </param>
      /// <param name="propStore"><call>ICXPropStorage</call> to save the state at</param>
      /// <see cref="CXWinApplication.AppPreferences"/>
      /// <see cref="ICXPropStorage"/>
      public void saveState(ArrayList al, ICXPropStorage propStore)
      {
         // Writes one "WinOrder" per split window in its current tab order, plus "LVisWins" under
         // [main control name, "L_WTMAN"]. The al argument is not used.
         ArrayList l = new ArrayList(3);
         l.Add(mainControl.Name);
         l.Add("L_WTMAN"); //NOT-LOCALIZABLE tile window manager key
         l.Add("");
         foreach (CXMultiTileWin w in splitWinList)
         {
            l[2] = w.Name;
            StringBuilder winOrder = new StringBuilder();
            foreach (ICXTileWin tWin in w.GetAllTileWins())
            {
               if (winOrder.Length > 0)
               {
                  winOrder.Append(' ');
               }
               winOrder.Append(tWin.Name);
            }
            propStore.setPropertyValue(l, "WinOrder", winOrder.ToString());
         }
         StringBuilder bLastVisWins = new StringBuilder();
         foreach (ICXTileWin tWin in lastVisibleTileWins)
         {
            if (bLastVisWins.Length > 0)
            {
               bLastVisWins.Append(' ');
            }
            bLastVisWins.Append(tWin.Name);
         }
         l = new ArrayList(2);
         l.Add(mainControl.Name);
         l.Add("L_WTMAN"); //NOT-LOCALIZABLE tile window manager key
         propStore.setPropertyValue(l, "LVisWins", bLastVisWins.ToString());
      }

      /// <summary>
      /// Restore state according to the information in the properties
      /// </summary>
      /// <param name="al"> <call>ArrayList</call> of <call>String</call> object that describes the location of configuration hierarchically </param>
      /// <param name="propStore"> <call>ICXPropStorage</call> to read the state from</param>
      /// <see cref="ICXPropStorage"/>
      public void restoreState(ArrayList al, ICXPropStorage propStore)
      {
         ArrayList l = new ArrayList(2);
         l.Add(mainControl.Name);
         l.Add("L_WTMAN"); //NOT-LOCALIZABLE tile window manager key

         lastVisibleTileWins.Clear();
         ArrayList tWins = getAllTileWins();
         // Names that no longer match a tile window are dropped silently.
         String fState = propStore.getPropertyValue(l, "LVisWins", "");
         if (fState.Length > 0)
         {
            String[] winIDs = fState.Split(' ');
            foreach (String winID in winIDs)
            {
               foreach (ICXTileWin tWin in tWins)
                  if (tWin.Name.Equals(winID))
                  {
                     lastVisibleTileWins.Add(tWin);
                     break;
                  }
            }
         }
      }

   }
}
