/*
 * Shows one linked image file in a picture panel and offers commands to acquire, save, copy,
 * paste, rotate, flip and rescale it, keeping per-window settings in a property store. User
 * actions go through the Perform overloads and the picture panel's events. Edits are recorded as
 * mementos in a CXMementoHolder between StartRecording and StopRecording. Edits also update an
 * ImageDirtyStatus whose change event adds or removes this window's step marker, so undo back to
 * the saved state clears the dirty flag. The panel must exist (AddControls) before InitCommands,
 * and the commands must exist before L_Init builds the toolbar tooltips.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.PicturePanel;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Utils.Screenshot;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Ctls.ImageDevice;
using Valrozo.Ctls.ImageDevice.Cmd;
using CmdType = Valrozo.Ctls.ImageDevice.Cmd.CmdType;
using Memento = Valrozo.Ctls.ImageDevice.Memento;

namespace Valrozo.Ctls.TWin
{
    /// <summary>
    /// Tool window for a single image link. It also acts as the step-marker request that the
    /// memento holder uses to find the saved state.
    /// </summary>
    [CXHelp("htTWinIDevice")]
  	public class ImageDevice : GenLinkWin,
                               ICXStepMarkerRequest
    {
        #region variables

        /// <summary>
        /// Slash-separated extension list, trailing slash included. IsSuitableFor reads it through
        /// SupportedFileTypes to accept or reject a link name by its extension.
        /// </summary>
        internal static string STN_IMAGE_FILETYPES = "bmp/jpg/jpeg/gif/png/tif/tiff/ico/";

        internal static string[] IMAGE_FORMATS = new string[] { "png", "jpg", "gif", "bmp", "tif" };

        /// <summary>
        /// Fallback for the screenshot "hide main window" option, used by restoreState when nothing
        /// was stored yet.
        /// </summary>
        private const bool STN_SCRSHOT_HIDEMWIN = true;

        /// <summary>
        /// Created in AddControls to own the toolbar tooltip, and disposed with this window in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Holds the unscaled image, the scaled view, the selection and any inset image. Most image
        /// properties here read from it, so it must be created before they are used.
        /// </summary>
        private CXPicturePanel m_ppnImage;
        private ToolTip m_ttpMainTb;
        /// <summary>
        /// Composite format with seven placeholders, built once in InitStatusBarTemplate and filled
        /// in GetStatusBarText.
        /// </summary>
        private String m_StatusBarTemplate;

        /// <summary>
        /// Command fields are assigned in InitCommands and read by the tooltip, state and sync
        /// code, so they are null before that runs.
        /// </summary>
        private ScreenshotCmd m_cmdScreenshot;
        private ScanCmd m_cmdScan;

        private SaveCmd m_cmdSave;
        private Undo m_cmdUndo;
        private Redo m_cmdRedo;
        private CopyCmd m_cmdCopyToClpb;
        private PasteCmd m_cmdPasteFromClpb;
        
        private RotFlipCmd m_cmdRotFlip;

        private ImageViewCmd m_cmdImgView;
        private CmdSimple m_cmdScalFunc;

        /// <summary>
        /// Controllers each receive this window and are created in L_Init. saveState and
        /// restoreState forward to three of them.
        /// </summary>
        private ScreenshotCtlr m_scsController;
        private ScanCtlr m_scanController;
        private ClipBoardCtlr m_clpbContoller;
        private GeneralSaveCtlr m_gensvController;

        /// <summary>
        /// Undo/redo history for image edits. CoreSetFile enables it only while an image is loaded,
        /// and most edit paths check Enabled before recording.
        /// </summary>
        private CXMementoHolder m_mementoHolder;
        /// <summary>
        /// Tracks whether the image differs from the file. Its change event drives both the step
        /// marker and the file label.
        /// </summary>
        private ImageDirtyStatus m_imgDirty;
        /// <summary>
        /// True only while Perform runs, so selection changes caused by a rotate or flip are not
        /// recorded as separate SelectionChange mementos.
        /// </summary>
        private bool m_preventSelectionMementos;

        #endregion variables

        #region constructor and such

        /// <summary>
        /// Delegates all setup to L_Init.
        /// </summary>
        public ImageDevice()
        {			
            // defaults
            L_Init();
        }

        /// <summary>
        /// Releases the tooltip container on explicit disposal, then lets the base class dispose
        /// the rest.
        /// </summary>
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
        /// init method
        /// </summary>
        private void L_Init()
        {
            // The resource keys fetched here give the window title and icon name.
            Name = "twImageDevice";
            Text = CXResMan.RM.GetString("tWinImDevTitle");
            ImageName = "imIcoTwinImage#it#";

            // adjustCtls only calls the base implementation here.
            adjustCtls();
            // Each controller is bound to this window so it can reach the image, selection and
            // memento holder through the internal accessors.
            m_scsController = new ScreenshotCtlr(this);
            m_scanController = new ScanCtlr(this);
            m_clpbContoller = new ClipBoardCtlr(this);
            m_gensvController = new GeneralSaveCtlr(this);

            // The status bar template must exist before GetStatusBarText is first used.
            InitStatusBarTemplate();
            // Reads command names and MainToolBar items, so it needs InitCommands to have run and
            // the toolbar to be populated.
            InitVarTooltipTSButtons();

            m_imgDirty = new ImageDirtyStatus();
            // Dirty-state changes keep the memento step marker and the file label in sync.
            m_imgDirty.DirtyStatusChanged += new System.EventHandler(ImgDirty_DirtyStatusChanged);
            m_mementoHolder = new CXMementoHolder();
            // Any change in the history re-evaluates whether Undo and Redo are enabled.
            m_mementoHolder.MementosChangedEvent += new CXMementosChangedEventHandler(MementoHolder_MementosChangedEvent);
            // Selection mementos are allowed by default.
            m_preventSelectionMementos = false;
        }

        /// <summary>
        /// Builds the toolbar item names "ts_" + command name for the commands that have a
        /// selectable mode. It takes the first matching item in MainToolBar for each name and hooks
        /// hover and leave handlers to show the current mode. Names with no matching item are
        /// skipped. Undo, Redo and the scale command get no mode tooltip.
        /// </summary>
        private void InitVarTooltipTSButtons()
        {
            List<ToolStripItem> tsitemsvar = new List<ToolStripItem>();
            List<String> nametsbvar = new List<string>();
            nametsbvar.Add("ts_" + m_cmdScreenshot.Name);
            nametsbvar.Add("ts_" + m_cmdScan.Name);
            nametsbvar.Add("ts_" + m_cmdSave.Name);
            nametsbvar.Add("ts_" + m_cmdCopyToClpb.Name);
            nametsbvar.Add("ts_" + m_cmdPasteFromClpb.Name);
            nametsbvar.Add("ts_" + m_cmdRotFlip.Name);
            nametsbvar.Add("ts_" + m_cmdImgView.Name);
            foreach(String s in nametsbvar)
            {
                // Inner search stops at the first item whose Name matches, so duplicate names
                // attach the handlers only once.
                foreach(ToolStripItem tsi in MainToolBar.Items)
                {
                    if (tsi.Name == s)
                    {
                        tsitemsvar.Add(tsi);
                        break;
                    }
                }
            }
            foreach(ToolStripItem item in tsitemsvar)
            {
                item.MouseHover += new System.EventHandler(TSItemMainToolBar_OnMouseHover);
                item.MouseLeave += new System.EventHandler(TSItemMainToolBar_OnMouseLeave);
            }
        }
        
        /// <summary>
        /// Fills the template with placeholders {0}/{1} for the original size, {2}/{3} for the
        /// scaled size, {4} for the scale factor as a percentage and {5} for the file size in KB.
        /// Placeholder {6} holds the last-write time. The percent format multiplies by 100, so a
        /// factor of 0.5 shows as 50.00%.
        /// </summary>
        private void InitStatusBarTemplate()
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(CXResMan.RM.GetString("ctlImDevOriSizeLbl"));
            strb.Append(" {0:###0} x {1:###0} px  ");
            strb.Append(CXResMan.RM.GetString("ctlImDevViewSizeLbl"));
            strb.Append(" {2:###0} x {3:###0} px ({4:##0.00%})  ");
            strb.Append(CXResMan.RM.GetString("ctlCxLnkFileSizeLbl"));
            strb.Append(" {5:###,###,##0} KB  ");
            strb.Append(CXResMan.RM.GetString("ctlCxLnkFileLChaLbl"));
            strb.Append(" {6}");
            m_StatusBarTemplate = strb.ToString();
        }

        /// <summary>
        /// Creates the picture panel and the tooltip and wires the panel's scale, selection and
        /// inset events. It then places the panel in MainPanel and applies the theme color.
        /// </summary>
        protected override void AddControls()
        {
            components = new System.ComponentModel.Container();
            m_ppnImage = new CXPicturePanel();
            m_ttpMainTb = new System.Windows.Forms.ToolTip(components);
            m_ppnImage.Name = "imgPicPnl";
            // Starts at a minimal size.
            m_ppnImage.Size = new System.Drawing.Size(1, 1);
            m_ppnImage.ScaleFactorChanged	+= new System.EventHandler(PpnImage_ScaleFactorChanged);
            m_ppnImage.SelectionChanged += new SelectionChangedEventHandler(PpnImage_SelectionChanged);
            m_ppnImage.SelectionStatusChanged += new System.EventHandler(PpnImage_SelectionStatusChanged);
            m_ppnImage.InsetImageActionDone += new InsetImageActionDoneEventHandler(PpnImage_InsetImageActionDone);
            // Fading is off so the tooltip shows right away on hover.
            m_ttpMainTb.UseFading = false;
      
            MainPanel.Controls.AddRange(new Control[] { m_ppnImage } );
            SetUIColors();
            Panel pnl = MainPanel as Panel;
            // AutoScroll is switched off only when MainPanel is actually a Panel. Otherwise it
            // stays as it was.
            if (pnl != null)
            {
                pnl.AutoScroll = false;
            }
        }

        /// <summary>
        /// Colors MainPanel from the current theme. It is skipped while MainPanel does not exist
        /// yet.
        /// </summary>
        private void SetUIColors()
        {
            if (null != MainPanel)
            {
                MainPanel.BackColor = CXUITheme.Colors.ImageDevice.Value;
            }
        }

        /// <summary>
        /// Passes the menu font change on to the panel's own menus once the panel exists.
        /// </summary>
        protected override void SetMenuFont()
        {
            base.SetMenuFont();
            if (m_ppnImage != null)
            {
                m_ppnImage.SetMenuFont();
            }
        }

        /// <summary>
        /// Builds four command groups nested in one "mainCmds" group. The same group feeds the main
        /// menu, the toolbar and the panel's context menu, so every command appears in all three.
        /// The panel must already exist here because it receives the context menu.
        /// </summary>
        protected override void InitCommands()
        {
            // Command group
            CXCommandGroup cmds = new CXCommandGroup("mainCmds", false, false);

            CXCommandGroup grp = new CXCommandGroup("imgGenCmds", false, false);
            m_cmdScreenshot = new ScreenshotCmd(this);
            grp.add(m_cmdScreenshot);
            m_cmdScan = new ScanCmd(this);
            grp.add(m_cmdScan);
            cmds.add(grp);

            grp = new CXCommandGroup("storeCmds", false, false);
            m_cmdSave = new SaveCmd(this);
            grp.add(m_cmdSave);
            m_cmdUndo = new Valrozo.Ctls.ImageDevice.Cmd.Undo(this);
            grp.add(m_cmdUndo);
            m_cmdRedo = new Valrozo.Ctls.ImageDevice.Cmd.Redo(this);
            grp.add(m_cmdRedo);
            m_cmdCopyToClpb = new CopyCmd(this);
            grp.add(m_cmdCopyToClpb);
            m_cmdPasteFromClpb = new PasteCmd(this);
            grp.add(m_cmdPasteFromClpb);
            cmds.add(grp);

            grp = new CXCommandGroup("editCmds", false, false);
            grp.AutomaticSeparators = false;
            m_cmdRotFlip = new RotFlipCmd(this);
            grp.add(m_cmdRotFlip);
            cmds.add(grp);

            grp = new CXCommandGroup("divCmds", false, false);
            m_cmdImgView = new ImageViewCmd(this);
            grp.add(m_cmdImgView);
            m_cmdScalFunc = new CmdSimple(this, CmdType.ScalFunc);
            grp.add(m_cmdScalFunc);
            cmds.add(grp);

            MainCmdCtlGroup.add(cmds);
            ToolBarCmdCtlGroup.add(cmds);

            // build context menu and assign it to picturepanel
            System.Windows.Forms.ContextMenuStrip ctxmnu = new ContextMenuStrip();
            // Generates the context menu items from the same command group used for the menu and
            // toolbar.
            CXTSStripItemGroup ctxgrp = new CXTSStripItemGroup(ctxmnu, null, cmds, CXToolStripWinType.None);            
            ctxgrp.BuildToolStrip(null);
            m_ppnImage.InitExtContextMenuStrip(ctxmnu);

            // initial sync image depending commands
            SyncImageCommands();
            // Acquisition, paste, undo and redo start disabled. SyncCommands, PrepareForNewLink
            // and AdjustUndoRedoCmd enable them later.
            m_cmdScreenshot.setEnabled(false);
            m_cmdScan.setEnabled(false);
            m_cmdPasteFromClpb.setEnabled(false);            
            m_cmdUndo.setEnabled(false);
            m_cmdRedo.setEnabled(false);
        }

        /// <summary>
        /// Toolbar item names follow the "ts_" + command name pattern, plus separators. Each
        /// carries a one-character prefix in front of the name.
        /// </summary>
        protected override string[] StnVisToolBarItems
        {
            get 
            {
                return new string[] {
                    "nts_cmdImDevScreenshot",
                    "+ts_cmdImDevScan",
                    "+ts_sepGenCtl",
                    "+ts_cmdImDevSave",
                    "+ts_cmdImgUndo",
                    "-ts_cmdImgRedo",
                    "+ts_cmdImDevCopyToClpb",
                    "+ts_cmdImDevPasteFromClpb",
                    "-ts_sepEdit",
                    "-ts_cmdImDevRotFlip",
                    "-ts_sepGen",
                    "-ts_cmdImDevImageView",
                    "-ts_cmdImDevScalFunc",
                    "-ts_sepStatBar",
                    "-ts_cmdSB"
                };
            }
        }

        /// <summary>
        /// Copies the caller's key path and appends Name, so this window's values live under their
        /// own sub-key without changing the caller's list. Enum settings are stored as their names.
        /// </summary>
        public override void saveState(ArrayList al, ICXPropStorage propStore)
        {
            base.saveState(al, propStore);
            ArrayList al2 = new ArrayList(al);
            al2.Add(Name);
            propStore.setPropertyValue(al2, "ImSize", RealSizedImage);
            propStore.setPropertyValue(al2, "ImAlign", CenteredImage);
            propStore.setPropertyValue(al2, "IPolMode", ImDevInterpolationMode.ToString());
            propStore.setPropertyValue(al2, "PixOffMode", ImDevPixelOffsetMode.ToString());
            propStore.setPropertyValue(al2, "SmoothMode", ImDevSmoothingMode.ToString());

            propStore.setPropertyValue(al2, "ScsHideMainWin", m_cmdScreenshot.HideMainWin);
            propStore.setPropertyValue(al2, "LastScsMode", m_cmdScreenshot.CurrentScsMode.ToString());
            // The controllers store their own settings under the same sub-key after this window's
            // values.
            m_scsController.saveState(al2, propStore);
                       
            propStore.setPropertyValue(al2, "LastScanMode", m_cmdScan.CurrentScanMode.ToString());
            m_scanController.saveState(al2, propStore);

            propStore.setPropertyValue(al2, "LastPasteMode", m_cmdPasteFromClpb.CurrentPasteMode.ToString());
            m_clpbContoller.saveState(al2, propStore);

            propStore.setPropertyValue(al2, "LastSaveMode", m_cmdSave.CurrentSaveMode.ToString());
            propStore.setPropertyValue(al2, "LastCopyMode", m_cmdCopyToClpb.CurrentCopyMode.ToString());
            propStore.setPropertyValue(al2, "LastRotFlipMode", m_cmdRotFlip.CurrentMode.ToString());
            propStore.setPropertyValue(al2, "LastImgViewGrp", m_cmdImgView.CurrentGroup.ToString());
        }

        /// <summary>
        /// Reads back the keys written by saveState. Each enum is parsed with a fallback, so a
        /// missing or unrecognised stored name yields the default given next to it.
        /// </summary>
        public override void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            base.restoreState(al, propStore);
            ArrayList al2 = new ArrayList(al);
            al2.Add(Name);
            RealSizedImage = propStore.getPropertyValue(al2, "ImSize", false);
            CenteredImage = propStore.getPropertyValue(al2, "ImAlign", true);

            string strval = propStore.getPropertyValue(al2, "IPolMode", InterpolationMode.HighQualityBicubic.ToString());
            InterpolationMode intpol = CXStringUtil.StringToEnum<InterpolationMode>(strval, InterpolationMode.HighQualityBicubic);
            strval = propStore.getPropertyValue(al2, "PixOffMode", PixelOffsetMode.HighQuality.ToString());
            PixelOffsetMode pixoff = CXStringUtil.StringToEnum<PixelOffsetMode>(strval, PixelOffsetMode.HighQuality);
            strval = propStore.getPropertyValue(al2, "SmoothMode", SmoothingMode.HighQuality.ToString());
            SmoothingMode smooth = CXStringUtil.StringToEnum<SmoothingMode>(strval, SmoothingMode.HighQuality);
            // Image quality is applied to the panel as one triple. The context menu is then
            // resynchronised with toolbar visibility.
            m_ppnImage.SetImageQuality(intpol, pixoff, smooth);
            SyncContextMenu();
            
            m_cmdScreenshot.HideMainWin = propStore.getPropertyValue(al2, "ScsHideMainWin", STN_SCRSHOT_HIDEMWIN);
            strval = propStore.getPropertyValue(al2, "LastScsMode", ScreenshotMode.Area.ToString());
            m_cmdScreenshot.CurrentScsMode = CXStringUtil.StringToEnum<ScreenshotMode>(strval, ScreenshotMode.Area);
            m_scsController.restoreState(al2, propStore);

            strval = propStore.getPropertyValue(al2, "LastScanMode", ScannerCallType.StnDialog.ToString());
            m_cmdScan.CurrentScanMode = CXStringUtil.StringToEnum<ScannerCallType>(strval, ScannerCallType.StnDialog);
            m_scanController.restoreState(al2, propStore);

            strval = propStore.getPropertyValue(al2, "LastPasteMode", PasteType.NewImage.ToString());
            m_cmdPasteFromClpb.CurrentPasteMode = CXStringUtil.StringToEnum<PasteType>(strval, PasteType.NewImage);
            m_clpbContoller.restoreState(al2, propStore);

            strval = propStore.getPropertyValue(al2, "LastSaveMode", SaveType.Replace.ToString());
            m_cmdSave.CurrentSaveMode = CXStringUtil.StringToEnum<SaveType>(strval, SaveType.Replace);
            strval = propStore.getPropertyValue(al2, "LastCopyMode", CopyType.Unscaled.ToString());
            m_cmdCopyToClpb.CurrentCopyMode = CXStringUtil.StringToEnum<CopyType>(strval, CopyType.Unscaled);

            strval = propStore.getPropertyValue(al2, "LastRotFlipMode", CmdType.RotRight.ToString());
            m_cmdRotFlip.CurrentMode = CXStringUtil.StringToEnum<CmdType>(strval, CmdType.RotRight);

            strval = propStore.getPropertyValue(al2, "LastImgViewGrp", ImageViewCmd.ToggleGroup.Size.ToString());
            m_cmdImgView.CurrentGroup = CXStringUtil.StringToEnum<ImageViewCmd.ToggleGroup>(strval, ImageViewCmd.ToggleGroup.Size);
        }

        /// <summary>
        /// When focus is already inside this window nothing changes. Otherwise the panel gets first
        /// try, and the base class is used only if the panel refuses focus.
        /// </summary>
        public override void setInnerFocus()
        {
            if (!ContainsFocus)
            {
                if (!m_ppnImage.SetFocused())
                {
                    base.setInnerFocus();
                }
            }
        }

        public override bool ToolBarVisible
        {
            get { return base.ToolBarVisible; }
            // Keeping the context menu in sync means the commands stay reachable when the toolbar
            // is hidden.
            set
            {
                base.ToolBarVisible = value;
                SyncContextMenu();
            }
        }
               
        /// <summary>
        /// Has an empty body.
        /// </summary>
        public void L_Dispose() { ; }
   
        #endregion constructor and such
        #region ICXStepMarkerRequest members
        
        /// <summary>
        /// Matches by reference, so only this window's own marker counts in AddStepMarkerEqual and
        /// RemoveStepMarkerExact.
        /// </summary>
        public bool EqualsRequest(ICXStepMarkerRequest aStepMarkerRequest)
        {
            return aStepMarkerRequest == this;
        }

        /// <summary>
        /// Resets the dirty tracker when the holder reports this window's marker position, so
        /// undoing or redoing back to the saved step marks the image clean.
        /// </summary>
        public void OnGotMarkerPosition_memHolder(CXMementoHolder aMemHolder, StepDoingMode aStepDoingMode)
        {
            this.m_imgDirty.Reset();
        }
        
        #endregion ICXStepMarkerRequest members

        /// <summary>
        /// Returns the "no file" text without an image. Otherwise it fills the template from the
        /// unscaled image, the panel's scaled image and scale factor, and the file data.
        /// </summary>
        protected override string GetStatusBarText()
        {
            Image imOri = CurrentImage;
            if (imOri == null)
            {
                return CXResMan.RM.GetString("ctlCxLnkNoFileLbl");
            }
            else
            {
                Image imCpy = m_ppnImage.ScaledImage;
                
                // Converts the stored UTC last-write time to local time before formatting it for
                // the current culture.
                string sFormattedDateTime = CXDateTime.FormatDateTimeForCurrCulture(CXWAUtil.GetLocalTimeFromUtc(CurrFileLastWrite));

                // The size argument divides by 1024 before adding 0.5, so for 3,500 bytes the
                // value is 3 + 0.5 = 3.5, which the KB field prints with no decimals.
                return string.Format(m_StatusBarTemplate
                    , imOri.Width
                    , imOri.Height
                    , imCpy.Width
                    , imCpy.Height
                    , m_ppnImage.ScaleFactor
                    , (CurrFileLength / 1024L) + 0.5
                    , sFormattedDateTime
                    );
            }
        }

        protected override void adjustCtls()
        {
            base.adjustCtls();
        }

        /// <summary>
        /// Reapplies the themed background after the base class handles the theme change.
        /// </summary>
        protected override void OnThemeColorsChanged()
        {
            base.OnThemeColorsChanged();
            SetUIColors();
        }

        protected override bool StnToolBarVisibility
        {
            // Always true.
            get { return true; }
        }

        /// <summary>
        /// The second value carries the panel's selection text, or an empty string while the panel
        /// is not yet created.
        /// </summary>
        public override CXStatusInfo StatusInfo
        {
            get
            {
                string hasSelInfo = m_ppnImage == null
                                  ? ""
                                  : m_ppnImage.SelectionStatusInfo;
                return new CXStatusInfo(null, hasSelInfo);
            }
        }

        /// <summary>
        /// The extension check runs only after the base class accepts the name. A null or empty
        /// name keeps the base result. A name like "photo.png" passes its extension ".png" to
        /// ContainsFileType against SupportedFileTypes.
        /// </summary>
        protected override bool IsSuitableFor(string aFullLinkName)
        {
            bool retval = base.IsSuitableFor(aFullLinkName);
            if (retval)
            {
                if (!string.IsNullOrEmpty(aFullLinkName))
                {
                    FileInfo fiProp = new FileInfo(aFullLinkName);
                    string fileExt = fiProp.Extension;
                    retval = CXIOUtils.ContainsFileType(SupportedFileTypes, fileExt);
                }
            }
            return retval;
        }

        /// <summary>
        /// Loads the file, or clears the image when the name is null or empty. History and dirty
        /// state are reset only when an image existed before or exists now. The memento holder is
        /// enabled exactly when an image is loaded.
        /// </summary>
        protected override void CoreSetFile( string aFileName )
        {
            // Captured before loading, so the reset also happens when a loaded image is replaced
            // by nothing.
            bool fileWasLoaded = HasCurrentImage;
            if (string.IsNullOrEmpty(aFileName))
            {
                SetImage(null);
            }
            else
            {
                try
                {
                    // The second argument asks GDI+ to use embedded color management from the
                    // file.
                    Image imFile = Image.FromFile(aFileName, true);
                    SetImage(imFile);
                }
                catch (FileNotFoundException fnfex)
                {
                    SetImage(null);
                    RefreshStatusBar();

                    if (fileWasLoaded || HasCurrentImage)
                    {
                        m_imgDirty.Reset();
                        m_mementoHolder.Reset();
                    }
                    m_mementoHolder.Enabled = HasCurrentImage;

                    throw fnfex;
                }
            }
            RefreshStatusBar();
            if (fileWasLoaded || HasCurrentImage)
            {
                m_imgDirty.Reset();
                m_mementoHolder.Reset();
            }
            m_mementoHolder.Enabled = HasCurrentImage;
        }

        /// <summary>
        /// After the base preparation, screenshot, scan and paste follow NewLinkAllowed alone.
        /// </summary>
        protected override void PrepareForNewLink()
        {
            base.PrepareForNewLink();
            m_cmdScreenshot.setEnabled(NewLinkAllowed);
            m_cmdScan.setEnabled(NewLinkAllowed);
            m_cmdPasteFromClpb.setEnabled(NewLinkAllowed);
        }
        
        /// <summary>
        /// Acquisition and paste need NewLinkAllowed, a connection and a current component. Saving
        /// also needs a writable project, and a missing project counts as read-only.
        /// </summary>
        protected override void SyncCommands()
        {
            base.SyncCommands();
            bool bEnable = (NewLinkAllowed && Connected && CurrentComponent != null);
            m_cmdScreenshot.setEnabled(bEnable);
            m_cmdScan.setEnabled(bEnable);
            m_cmdPasteFromClpb.setEnabled(bEnable);
            
            Project currProj = Valrozo.Main.ProjHandler.Inst.CurrentProject;
            bool isReadOnlyProject = (currProj == null) || (currProj.IsReadOnly);
            m_cmdSave.EnableCommands(!isReadOnlyProject && Connected && CurrentComponent != null);
        }

        /// <summary>
        /// Reflects only the dirty tracker. View settings such as size or position never set it.
        /// </summary>
        public override bool FileIsDirty
        {
            get
            {
                return m_imgDirty.Dirty;
            }
        }

        /// <summary>
        /// Shows the window and asks whether to save the changed image. Yes commits any inset image
        /// via Deselect, then saves over the original. No with resetToCurrFile reloads the file,
        /// which discards edits and resets history.
        /// </summary>
        protected override void LinkedDirtyFileHandling(bool resetToCurrFile)
        {
            Visible = true;
            string defMsg = CXResMan.RM.GetString("dlgImDevSaveDirtyTxt");
            string msgTxt = CXResMan.RM.GetString("dlgImDevSaveDirtyTxtHnt") + "\n\n" + CurrentLinkName;
            Valrozo.CYREZA.Dialog.MessageBox.CXDialogResult res = Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowMessage(Valrozo.CYREZA.Dialog.MessageBox.CXIconType.Warning,
                                                                                                                            defMsg, msgTxt,
                                                                                                                            Valrozo.CYREZA.Dialog.MessageBox.CXMessageType.YesNo,
                                                                                                                            (ICXHelpTopic)null);
            if (res.DlgResult == DialogResult.Yes)
            {
                Deselect();
                this.m_gensvController.Perform(SaveType.SaveAsOri);
            }
            else if (resetToCurrFile)
            {
                CoreSetFile(CurrentLinkName);
            }
        }

        /// <summary>
        /// Without an image both commands are off whatever the history holds. Otherwise each
        /// follows whether the holder has steps in that direction.
        /// </summary>
        private void AdjustUndoRedoCmd()
        {
            if (!HasCurrentImage)
            {
                m_cmdUndo.setEnabled(false);
                m_cmdRedo.setEnabled(false);
            }
            else
            {
                m_cmdUndo.setEnabled(m_mementoHolder.hasBackwardSteps());
                m_cmdRedo.setEnabled(m_mementoHolder.hasForwardSteps());
            }
        }

        /// <summary>
        /// Syncs the dirty state with memento holder.
        /// </summary>
        private void SyncDirtyStateAndMemHld(bool aState)
        {
            // Dirty adds a marker for this window at the current step. Clean removes exactly this
            // window's marker, found by EqualsRequest.
            if (aState)
            {
                m_mementoHolder.AddStepMarkerEqual(this);
            }
            else
            {
                m_mementoHolder.RemoveStepMarkerExact(this);
            }
        }

        /// <summary>
        /// Gets the supported image file types, like bmp/jpg/gif/png
        /// </summary>
        internal string SupportedFileTypes
        {
            get { return STN_IMAGE_FILETYPES; }
        }

	    /// <summary>
	    /// These three properties read the panel's resize quality settings, which saveState
	    /// persists as names.
	    /// </summary>
	    internal InterpolationMode ImDevInterpolationMode
	    {
		    get { return m_ppnImage.ImDevInterpolationMode; }
	    }

	    internal PixelOffsetMode ImDevPixelOffsetMode
	    {
		    get { return m_ppnImage.ImDevPixelOffsetMode; }
	    }

	    internal SmoothingMode ImDevSmoothingMode
	    {
		    get { return m_ppnImage.ImDevSmoothingMode; }
	    }

       /// <summary>
        /// Sets computational parameters that are to be used for resizing images
        /// </summary>
        internal void SetImageQuality(InterpolationMode anInterpolationMode, PixelOffsetMode aPixelOffsetMode, SmoothingMode aSmoothingMode)
        {
            m_ppnImage.SetImageQuality(anInterpolationMode, aPixelOffsetMode, aSmoothingMode);
        }

        /// <summary>
        /// Reads the panel's inset image at original scale.
        /// </summary>
        public Image UnscaledInsetImage
        {
            get { return m_ppnImage.UnscaledInsetImage; }
        }
        /// <summary>
        /// Wraps the panel call in a recording, so mementos produced while inserting form one step.
        /// The finally block stops the recording even if the insert throws. Both calls are skipped
        /// while the holder is disabled.
        /// </summary>
        public void SetUnscaledInsetImage(Image anImage, bool fitInSelection)
        {
            try
            {
                if (this.m_mementoHolder.Enabled)
                {
                    this.m_mementoHolder.StartRecording(this);
                }
                m_ppnImage.SetUnscaledInsetImage(anImage, fitInSelection);
            }
            finally
            {
                if (this.m_mementoHolder.Enabled)
                {
                    this.m_mementoHolder.StopRecording(this);
                }
            }
        }

        internal ScreenshotCtlr ScreenshotController
        {
            get { return m_scsController; }
        }

        internal ScreenshotCmd ScreenshotCmd
        {
            get { return m_cmdScreenshot; }
        }

        internal ScanCtlr ScanController
        {
            get { return m_scanController; }
        }

        internal ClipBoardCtlr ClipboardController
        {
            get { return m_clpbContoller; }
        }

        internal GeneralSaveCtlr GeneralSaveController
        {
            get { return m_gensvController; }
        }
        
        /// <summary>
        /// Gets or sets the current image
        /// </summary>
        internal Image CurrentImage
        {
            // Null before AddControls has created the panel. The setter goes through SetImage so
            // commands are resynchronised.
            get { return m_ppnImage != null
                         ? m_ppnImage.UnscaledImage
                         : null; }
            set { SetImage(value); }
        }

        /// <summary>
        /// Returns true, when the ImageDevice has a current image
        /// </summary>
        internal bool HasCurrentImage
        {
            get { return !(CurrentImage == null); }
        }

        /// <summary>
        /// Selection in unscaled image coordinates. It is Rectangle.Empty without a panel, and the
        /// setter does nothing then.
        /// </summary>
        internal Rectangle CurrentSelection
        {
            get
            {
				return (m_ppnImage != null)
					? m_ppnImage.UnscaledSelection
					: Rectangle.Empty;
            }
            set
            {
                if (null != m_ppnImage)
                {
                    m_ppnImage.SetUnscaledSelection(value);
                }
            }
        }

        internal CXMementoHolder MementoHolder
        {
            get { return m_mementoHolder; }
        }

        /// <summary>
        /// Deselect merges a pending inset image into the image first, so the returned image
        /// includes it.
        /// </summary>
        internal Image GetCurrentImageWithPendingChanges()
        {
            Deselect();
            return CurrentImage;
        }

        internal void HideImageControl(bool doHide)
        {
            m_ppnImage.Visible = !doHide;
        }

        internal void CancelInsertImage()
        {
            m_ppnImage.CancelInsertImage();
        }

        /// <summary>
        /// Deselects the potential inset image, that is made permanent in the image itself.
        /// </summary>
        internal void Deselect()
        {
            m_ppnImage.Deselect();
        }

        #region Commands

        /// <summary>
        /// Selection mementos are suppressed and recording is started, so each edit forms one undo
        /// step. Rotations and flips change pixels, mark dirty and add a SimpleEdit memento. Size
        /// and position commands only change view settings and record nothing. The finally block
        /// always lifts the suppression and stops recording.
        /// </summary>
        public void Perform(CmdType aCmdType)
        {
            try
            {
                m_preventSelectionMementos = true;
                if (m_mementoHolder.Enabled)
                {
                    m_mementoHolder.StartRecording(this);
                }

                switch (aCmdType)
                {
                    case CmdType.RotRight:
                        m_ppnImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        // Rotation swaps width and height, for example 800x600 becomes 600x800, so
                        // the status bar sizes are refreshed. Flips keep the size and skip this.
                        RefreshStatusBar();
                        m_imgDirty.DoRotRight();
                        m_mementoHolder.Add(new Memento.SimpleEdit(this, aCmdType));
                        break;

                    case CmdType.RotLeft:
                        m_ppnImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        RefreshStatusBar();
                        m_imgDirty.DoRotLeft();
                        m_mementoHolder.Add(new Memento.SimpleEdit(this, aCmdType));
                        break;

                    case CmdType.HorFlip:
                        m_ppnImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        m_imgDirty.DoFlipHorizontal();
                        m_mementoHolder.Add(new Memento.SimpleEdit(this, aCmdType));
                        break;

                    case CmdType.VerFlip:
                        m_ppnImage.RotateFlip(RotateFlipType.RotateNoneFlipY);
                        m_imgDirty.DoFlipVertical();
                        m_mementoHolder.Add(new Memento.SimpleEdit(this, aCmdType));
                        break;

                    // sizing is view settings
                    case CmdType.OptSize:
                        RealSizedImage = false;
                        break;

                    case CmdType.OriSize:
                        RealSizedImage = true;
                        break;

                    // centered or TopLeft
                    case CmdType.PosTopLeft:
                        CenteredImage = false;
                        break;

                    case CmdType.PosCent:
                        CenteredImage = true;
                        break;

                    case CmdType.ScalFunc:
                        ScaleFunction();
                        break;

                    // Command types not listed here are ignored.
                    default:
                        break;
                }
            }
            finally
            {
                m_preventSelectionMementos = false;
                if (m_mementoHolder.Enabled)
                {
                    m_mementoHolder.StopRecording(this);
                }
            }
        }

        /// <summary>
        /// Copies the image to the sys clip board ... can be pasted, afterwards
        /// </summary>
        public void Perform(CopyType aCopyType)
        {
            System.Windows.Forms.Form startWin = CXWinApplication.CurrentApplication.StartWindow;
            startWin.Cursor = Cursors.WaitCursor;
            Image imClip = null;
            try
            {
                switch (aCopyType)
                {
                    case CopyType.Scaled:
                        imClip = m_ppnImage.GetScaledImageCopy();
                        break;
                    case CopyType.Unscaled:
                        imClip = m_ppnImage.GetUnscaledImageCopy();
                        break;
                }
                if (imClip != null)
                {
                    Clipboard.SetImage(imClip);
                    CXImageUtil.PutImageToClipboard(imClip);
                }
            }
            catch (Exception ex)
            {
                Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowSysExceptionError(ex);
            }
            finally
            {
                if (imClip != null)
                {
                    imClip.Dispose();
                }
                startWin.Cursor = Cursors.Default;
            }
        }



        #endregion Commands
        /// <summary>
        /// Updates the view command's shown size mode before the panel, so menu state and display
        /// agree.
        /// </summary>
        private bool RealSizedImage
        {
            get { return m_ppnImage.RealSizedImage; }
            set
            {
                m_cmdImgView.CurrentSizeMode = (value
                                               ? CmdType.OriSize
                                               : CmdType.OptSize);
                m_ppnImage.RealSizedImage = value;
            }
        }

        /// <summary>
        /// Same pattern as RealSizedImage, for centered versus top-left placement.
        /// </summary>
        private bool CenteredImage
        {
            get { return m_ppnImage.CenteredImage; }
            set
            {
                m_cmdImgView.CurrentPosMode = (value
                                              ? CmdType.PosCent
                                              : CmdType.PosTopLeft);
                m_ppnImage.CenteredImage = value;
            }
        }

        /// <summary>
        /// Shows the scaling dialog modally over the start window, then releases it through
        /// L_Dispose and Dispose whatever the result.
        /// </summary>
        private void ScaleFunction()
        {
            DlgImDevScalePars dlg = new DlgImDevScalePars(this);
            if (dlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow) == DialogResult.OK)
            {                
            }
            dlg.L_Dispose();
            dlg.Dispose();
        }

        /// <summary>
        /// Save, rotate/flip and copy follow whether an image exists. The save subcommands are
        /// re-evaluated against project and connection only when there is one. Undo and redo are
        /// then adjusted from the history.
        /// </summary>
        private void SyncImageCommands()
        {
            bool hasImage = HasCurrentImage;
            m_cmdSave.setEnabled(hasImage);
            if (hasImage)
            {
                Project currProj = Valrozo.Main.ProjHandler.Inst.CurrentProject;
                bool isReadOnlyProject = (currProj == null) || (currProj.IsReadOnly);
                m_cmdSave.EnableCommands(!isReadOnlyProject && Connected && CurrentComponent != null);
            }
            m_cmdRotFlip.setEnabled(hasImage);
            m_cmdCopyToClpb.setEnabled(hasImage);
            AdjustUndoRedoCmd();
        }

        /// <summary>
        /// Compares by reference, so assigning the image already shown does nothing and does not
        /// resync commands.
        /// </summary>
        private void SetImage(Image anImage)
        {
            if (anImage != m_ppnImage.UnscaledImage)
            {
                m_ppnImage.UnscaledImage = anImage;
                this.SyncImageCommands();
            }
        }

        /// <summary>
        /// The panel's extended context menu is used only while the toolbar is hidden.
        /// </summary>
        private void SyncContextMenu()
        {
            m_ppnImage.ExtContextMenuStrip = !ToolBarVisible;
        }

        /// <summary>
        /// Builds a tooltip from the item text, with line breaks turned into spaces, plus the
        /// matching command's current mode text with '&amp;' removed. It shows the tooltip 30
        /// pixels below the cursor in toolbar client coordinates. An item with empty text gets an
        /// empty mode as well.
        /// </summary>
        private void TSItemMainToolBar_OnMouseHover(object sender, EventArgs e)
        {
            if(sender is ToolStripItem)
            {   
                ToolStripItem tsitem = sender as ToolStripItem;
                Point tsitempoint = MainToolBar.PointToClient(Control.MousePosition);
                tsitempoint.Y += 30;
                string idCmdScreenshot = "ts_"+m_cmdScreenshot.Name;
                string idCmdScan = "ts_"+m_cmdScan.Name; 
                string idCmdSave = "ts_"+m_cmdSave.Name;                
                string idCmdCopyToClpb = "ts_"+m_cmdCopyToClpb.Name;
                string idCmdPasteFromClpb = "ts_"+m_cmdPasteFromClpb.Name;
                string idCmdTrans = "ts_"+m_cmdRotFlip.Name;
                string idCmdImgView = "ts_"+m_cmdImgView.Name;
                string mode = "";
                if(tsitem.Name == idCmdScreenshot)
                {
                    mode = m_cmdScreenshot.GetCurrentScsModeText();
                }
                else if(tsitem.Name == idCmdScan)
                {
                    mode = m_cmdScan.GetCurrentScanModeText();
                }
                else if(tsitem.Name == idCmdSave)
                {
                    mode = m_cmdSave.GetCurrentSaveModeText();
                }
                else if(tsitem.Name == idCmdCopyToClpb)
                {
                    mode = m_cmdCopyToClpb.GetCurrentCopyModeText();
                }
                else if(tsitem.Name == idCmdPasteFromClpb)
                {
                    mode = m_cmdPasteFromClpb.GetCurrentPasteModeText();
                }
                else if(tsitem.Name == idCmdTrans)
                {
                    mode = m_cmdRotFlip.GetCurrentModeText();
                }
                else if(tsitem.Name == idCmdImgView)
                {
                    mode = m_cmdImgView.GetCurrentModeText();
                }
                // For text "Save\nImage" the tooltip reads "Save Image:" followed on the next line
                // by the mode.
                mode = string.IsNullOrEmpty(tsitem.Text) ? "" : mode.Replace("&","");;
                string tipstr = string.IsNullOrEmpty(tsitem.Text) ? "": tsitem.Text.Replace('\n', ' ');
                StringBuilder strb = new StringBuilder(tipstr);
                strb.Append(":\n");
                strb.Append(mode);
                m_ttpMainTb.Show(strb.ToString(), MainToolBar, tsitempoint);
            }   
        }
        private void TSItemMainToolBar_OnMouseLeave(object sender, EventArgs e)
        {
            m_ttpMainTb.Hide(MainToolBar);
        }
        /// <summary>
        /// Scaling changes the view size and percentage, so the status bar is rebuilt.
        /// </summary>
        private void PpnImage_ScaleFactorChanged(object sender, EventArgs e)
        {
            RefreshStatusBar();
        }

        /// <summary>
        /// Records a selection change as an undoable step, except during Perform or when the cause
        /// is an inset image, which is recorded as an InsetImageAction instead.
        /// </summary>
        private void PpnImage_SelectionChanged(object sender, Valrozo.CYREZA.Ctls.PicturePanel.SelectionChangedEventArgs e)
        {
            if (!m_preventSelectionMementos && e.Cause != SelectionCause.InsetImage)
            {
                m_mementoHolder.Add( new Memento.SelectionChange(this, e.OldSelection, e.NewSelection));
            }
        }

        private void PpnImage_SelectionStatusChanged(object sender, EventArgs e)
        {
            SetStatusInfo();
        }

        /// <summary>
        /// Any inset action marks the image dirty even while the history is disabled. Only then
        /// does the memento get skipped.
        /// </summary>
        private void PpnImage_InsetImageActionDone(object sender, InsetImageActionDoneEventArgs e)
        {
            m_imgDirty.SetBaseDirty(true);
            if (m_mementoHolder.Enabled)
            {
                m_mementoHolder.Add(new Memento.InsetImageAction(this, e));
            }
        }
        /// <summary>
        /// Adds or removes this window's step marker to match the new dirty state, then updates the
        /// file label.
        /// </summary>
        private void ImgDirty_DirtyStatusChanged(object sender, EventArgs e)
        {
            this.SyncDirtyStateAndMemHld(FileIsDirty);
            this.RefreshFileLabelLayout();
        }

        /// <summary>
        /// Keeps Undo and Redo enabled in line with the holder's available steps.
        /// </summary>
        private void MementoHolder_MementosChangedEvent(object sender, EventArgs e)
        {
            AdjustUndoRedoCmd();
        }
    }
}
