/*
 * Shows a modal scanner dialog where the user picks a device, its handling mode, color type and
 * resolution, can preview a flatbed scan and choose an area or paper size, and then scans into an
 * image. The constructor prepares the device-independent lists. The caller must then call
 * InitWith, which creates the scanner agent and fills the device-dependent lists in a fixed order:
 * scanner, then mode, then color type, then resolution. After InitWith the caller may call
 * InitAdfFormat, then shows the dialog and reads ScannedImage, SelectionArea and the other
 * properties before calling L_Dispose. The four m_handle... flags suppress the
 * SelectedIndexChanged and selection handlers while the code itself changes selections.
 * m_dpiPreview links preview pixel coordinates to the stored selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.PicturePanel;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.Utils;


namespace Valrozo.CYREZA.Imaging.CXWia
{
    public partial class CXWiaScanDialog : System.Windows.Forms.Form
    {

        #region Constructors and Destructors

        // Konstruktor:
        public CXWiaScanDialog()
        {
            // InitializeComponent must come first, because L_Init sets texts and fills lists on
            // the controls it creates.
            InitializeComponent();

            // Only the device-independent lists are filled here; the scanner, mode, color and
            // resolution lists stay empty until InitWith runs.
            L_Init();
        }


        // Löschroutine:
        public void L_Dispose()
        {
            // The agent exists only after InitWith, so a dialog that was never initialised skips
            // this block.
            if (m_cxScanner != null)
            {
                // Agent löschen:
                m_cxScanner.Dispose();
                m_cxScanner = null;
                // ScannedImage returns null from here on, so the caller has to take the image
                // before calling L_Dispose.
                m_scanedImage = null;
            }

            // Listen zurücksetzen:
            m_cbxAdfFmtAlign.Items.Clear();
            m_cbxAdfFormat.Items.Clear();
            m_cbxPaperSize.Items.Clear();
            m_cbxColor.Items.Clear();
            m_cbxResolution.Items.Clear();
            m_cbxScanner.Items.Clear();
            m_cbxScannerMode.Items.Clear();

            // Bildeditor löschen:
            m_cppPrevImg.SelectionSizeChanged -= new EventHandler(CppPrevImg_SelectionSizeChanged);
            m_cppPrevImg.SelectionHintCanceled -= new EventHandler(CppPrevImg_SelectionHintCanceled);

            // The two handlers were subscribed in L_Init and are detached above before the panel's
            // own L_Dispose runs.
            m_cppPrevImg.L_Dispose();

            // Global:
            m_selectionArea = null;
        }

        #endregion


        #region Initializations

        // Member initialisieren:
        private void L_Init()
        {
            // Default-Eigenschaften festlegen:
            this.Font = CXUITheme.Fonts.StandardDialogFont;
            this.BackColor = CXUITheme.Colors.Control.Value;
            this.ForeColor = CXUITheme.Colors.ControlText.Value;

            // Beschriftung holen:
            Text = CXResMan.RTM.GetString("dlgCXWiaStnScanTitle");
            // Every visible caption is looked up by resource key and overwrites the placeholder
            // text set by the designer.
            m_lblScanner.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanLblDevice");
            m_lblScannerMode.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanLblDevType");
            m_lblColor.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanLblColType");
            m_lblResolution.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanLblRes");

            m_lblAdfFormat.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanLblAdfFmt");
            m_lblAdfFmtAlign.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanLblAdfFmtAlg");
            m_ckbAdfFmtAlgDCha.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanCkbAdfFmtAlgDCha");

            m_lblScanSize.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanLblScSel");
            m_grbPreview.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanGrbPrev");
            m_btnScan.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanBtnScan");
            m_btnCancel.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanBtnCanc");
            m_btnHelp.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanBtnHelp");
            m_btnPreview.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanBtnPrev");
            m_ckbAutoPrev.Text = CXResMan.RTM.GetString("dlgCXWiaStnScanCkbAutoPrev");

            // The key is the prefix plus the enum name, the same scheme AddScannerModeToList uses,
            // so the hint names the flatbed mode with the same words as the mode list.
            string itemRsName = "dlgCXWiaStnScanScType" + ScannerSelect.Flatbed;
            // The resource text is a format string whose single placeholder receives the flatbed
            // mode caption.
            m_cppPrevImg.NoSelectionPossibleText =
                string.Format(CXResMan.RTM.GetString("dlgCXWiaStnScanNoSelPossTxt"),
                              CXResMan.RTM.GetString(itemRsName));

            // Bunte Buttons aufbereiten:
            CXUITheme.StyledElements.SetWinStyle(m_btnScan);
            CXUITheme.StyledElements.SetWinStyle(m_btnCancel);
            CXUITheme.StyledElements.SetWinStyle(m_btnHelp);
            CXUITheme.StyledElements.SetWinStyle(m_btnPreview);

            // Textfarbe explizit setzen:
            m_grbPreview.ForeColor = ForeColor;

            // Sonstiges:
            Image img = CXSystemDesign.GetStandardSizeImage("imIcoGenInfo#it#");
            // The button gets its own clone of the image rather than the instance returned by the
            // design helper.
            m_btnDevInfo.Image = (Image)img.Clone();

            // This empty area is the default. InitWith replaces it only when the preferred device
            // was found and the caller passed an area.
            m_selectionArea = new CXWiaSelectionArea();

            // Both flags are switched on here, but InitWith switches them off again while it fills
            // the device lists.
            m_handleScannerSelChaEvents = true;
            m_handleScannerTypeSelChaEvents = true;

            // Dokumentgrößenliste befüllen:
            FillSelectionSizeList();

            // Bildeditor entsprechend initialisieren:
            m_cppPrevImg.SelectionSizeChanged += new EventHandler(CppPrevImg_SelectionSizeChanged);
            m_cppPrevImg.SelectionHintCanceled += new EventHandler(CppPrevImg_SelectionHintCanceled);

            // FillSelectionSizeList ran while m_handleSelectedPaperFmtChaEvents still had its
            // default false, so selecting its first entry did not reach SyncPreviewSelection. From
            // here on, a selection change in the panel resets the paper size.
            m_handleSelectionSizeChaEvents = true;

            // Papierformat-Listen initialisieren und auf "Ungesetzt" setzen:
            m_handleSelectedPaperFmtChaEvents = true;
            // The feeder format and alignment combo boxes have no change handlers, so filling them
            // needs no suppression flag.
            FillAdfFormatList();
            FillAdfFormatAlignList();
        }

        #endregion


        #region Public Methods


        /// <summary>
        /// Returns true when a device is selected and its lists are filled. Returns false only when
        /// the preferred device is missing and the user declines the first one in the prompt.
        /// Throws CXWiaException with NoDeviceAvailable when the agent reports no device.
        /// aResolution, aScannerMode and aImageIntents act only as preferences and are used only
        /// when the device offers them.
        /// </summary>
        public bool InitWith(string aDeviceID, string aName,
                             ScannerSelect aScannerMode, ScannerImageIntents aImageIntents,
                             int aResolution, CXWiaSelectionArea aSelArea,
                             bool autoPreview)
        {
            bool retVal = false;

            // The checkbox is set before the dialog is shown because OnShown reads it to decide
            // whether to preview at once.
            AutoPreview = autoPreview;

            // Agenten erzeugen:
            m_cxScanner = new CXWiaScanner();

            // While FillScannerList selects a device, the scanner handler only records
            // m_currDevice and does not refill the dependent lists. This method fills them once
            // below with the caller's preferences.
            m_handleScannerSelChaEvents = false;
            m_handleScannerTypeSelChaEvents = false;

            try
            {
                // devFound is true when aDeviceID matched a listed device, and also when aDeviceID
                // was empty so that the first device was taken.
                bool devFound = FillScannerList(aDeviceID);

                if (m_cbxScanner.Items.Count > 0) // Alle Scanner gleichen Typs:
                {
                    // Success by default. Only the prompt below can turn it into false.
                    retVal = true;

                    if (!devFound)
                    {
                        // Nachfragen, ob erster Scanner zu nehmen ist:
                        retVal = ShowDevNotFoundSelFirstMsg(aName);
                    }

                    if (retVal)
                    {
                        // A stored selection belongs to one device, so it is reused only when that
                        // device was found. Otherwise the empty area from L_Init stays.
                        if (devFound && aSelArea != null)
                        {
                            m_selectionArea = aSelArea;
                        }

                        // The order matters: FillColorTypeList and FillResolutionList read
                        // ScannerMode to ask the agent what that mode supports, so the mode list
                        // must be filled first.
                        FillModeList(aScannerMode);
                        FillColorTypeList(aImageIntents);
                        FillResolutionList(aResolution);

                        // Dokumentgrößenliste synchronisieren:
                        SetSelectionFormat(m_selectionArea.SelectionFormat);
                        // The panel gets the stored full size and selection as a hint before any
                        // preview image exists.
                        m_cppPrevImg.SetSelectionHint(m_selectionArea.FullSize, m_selectionArea.Selection);

                        // This must run after the lists are filled, because CanPerformPreview
                        // reads the selected device, mode and resolution.
                        SyncPreviewControls();
                    }
                }
                else
                {
                    // The message text is empty, so only the error code carries the meaning for
                    // ShowCXWiaExceptionMessageBox.
                    throw new CXWiaException("",
                                             CXWiaError.NoDeviceAvailable);
                }
            }
            finally
            {
                // The flags are restored in finally so the handlers work again even after the
                // throw above.
                m_handleScannerSelChaEvents = true;
                m_handleScannerTypeSelChaEvents = true;
            }

            return retVal;
        }



        // Vorbelegung des Einzugselements:
        public void InitAdfFormat(CXPaperFormat.PaperSizeType anAdfFormatType,
                                  AdfFormatAlign anAdfFormatAlign,
                                  bool chaAlignForDuplex)
        {
            // Each setter falls back to a default entry when the requested value is not in its
            // list, so any input leaves a valid selection.
            SetAdfFormat(anAdfFormatType);
            SetAdfFormatAlign(anAdfFormatAlign);

            m_ckbAdfFmtAlgDCha.Checked = chaAlignForDuplex;
        }



        // Eine Meldung, daß der bevorzugte Scanner nicht gefunden wurde, anzeigen und, in
        // Abhängigkeit von dessen Name, Anwender nachfragen.

        // Ist der bevorzugte Scanner nicht gefunden worden, muß der Anwender einen anderen wählen.
        // OK wählt den ersten Scanner, Cancel bricht die Suche ab.
        //
        private bool ShowDevNotFoundSelFirstMsg(string aDevName)
        {
            // Builds a two-part text: a hint naming the missing device and, when one is already
            // selected, a second hint naming the scanner that OK would keep.
            string msgTitle = CXResMan.RTM.GetString("msgErrLastDeviceNotFound");

            string more = CXResMan.RTM.GetString("msgErrLastDeviceNotFoundHnt1");
            more = string.Format(more, aDevName);
            string msgMoreInfo = more;

            // When called from InitWith, FillScannerList has already selected the first device, so
            // this names the scanner that stays selected on OK.
            CXWiaScannerInfo sInfo = m_cbxScanner.SelectedItem as CXWiaScannerInfo;
            if (sInfo != null)
            {
                more = CXResMan.RTM.GetString("msgErrLastDeviceNotFoundHnt2");
                more = string.Format(more, sInfo.Name);
                msgMoreInfo = msgMoreInfo + "\n\n" + more;
            }

            CXDialogResult dlgRes =
                CXMessageBox.ShowMessage(CXIconType.Question, msgTitle,
                                         msgMoreInfo, CXMessageType.OKCancel,
                                         null);

            // OK means keep the first device. Every other result, including closing the box,
            // yields false, and InitWith then returns false.
            return (dlgRes.DlgResult == DialogResult.OK);
        }



        // Das angeforderte Papierformat der Liste anpassen:
        private void SetSelectionFormat(CXPaperFormat.PaperSizeType aSelFormat)
        {
            // Looks for the list entry whose PaperSize equals aSelFormat; if there is none, it
            // falls back to the first entry.
            bool formatIsFit = false;

            foreach (CXPaperFormat paFmt in m_cbxPaperSize.Items)
            {
                if (paFmt.PaperSize == aSelFormat)
                {
                    // While the flag is off, the paper-size handler does not call
                    // SyncPreviewSelection for this code-driven change.
                    m_handleSelectedPaperFmtChaEvents = false;

                    m_cbxPaperSize.SelectedItem = paFmt;
                    formatIsFit = true;

                    m_handleSelectedPaperFmtChaEvents = true;

                    break;
                }
            }

            if (!formatIsFit) // Es fehlt der Standardeintrag am Beginn der Liste:
            {
                // This fallback runs with the flag on, but the handler only acts when a preview
                // image exists; an unchanged index raises no event at all.
                m_cbxPaperSize.SelectedIndex = 0;
            }
        }


        // Fall zutreffend, Vorbelegung des Einzugformats korrigieren:
        private void SetAdfFormat(CXPaperFormat.PaperSizeType anAdfFormatType)
        {
            // Unlike SetSelectionFormat, no flag is needed here, because m_cbxAdfFormat has no
            // change handler.
            bool formatIsFit = false;

            foreach (CXPaperFormat paFmt in m_cbxAdfFormat.Items)
            {
                if (paFmt.PaperSize == anAdfFormatType)
                {
                    m_cbxAdfFormat.SelectedItem = paFmt;
                    formatIsFit = true;

                    break;
                }
            }

            if (!formatIsFit) // Es fehlt der Standardeintrag am Beginn der Liste:
            {
                // Index 0 is also the entry FillAdfFormatList selects by default.
                m_cbxAdfFormat.SelectedIndex = 0;
            }
        }




        // Vorbelegung der Alignmentmöglichkeiten für Einzugformat:
        private void SetAdfFormatAlign(AdfFormatAlign anAdfFormatAlign)
        {
            // The Tag of each entry holds the AdfFormatAlign value set in FillAdfFormatAlignList.
            bool formatIsFit = false;

            foreach (TaggedString tgs in m_cbxAdfFmtAlign.Items)
            {
                if (anAdfFormatAlign == (AdfFormatAlign)tgs.Tag)
                {
                    m_cbxAdfFmtAlign.SelectedItem = tgs;
                    formatIsFit = true;

                    break;
                }
            }

            if (!formatIsFit) // Es fehlt der Standardeintrag am Beginn der Liste:
            {
                // Index 1 is Center in the Left, Center, Right order of FillAdfFormatAlignList,
                // which matches the Center default of the AdfFormatAlign getter.
                m_cbxAdfFmtAlign.SelectedIndex = 1;
            }
        }





        // Anzeigen von Controls je nach Scantyp:
        private void SyncPreviewControls()
        {
            // The preview group and the feeder format controls exclude each other. For example,
            // with Duplex selected the feeder format, alignment and duplex checkbox show and the
            // preview panel hides. With Feed selected the duplex checkbox hides as well.
            bool ssFlat = CanPerformPreview;

            m_pnlPrevCtls.Visible = ssFlat;
            m_cppPrevImg.SelectionHintEnabled = ssFlat;
            // The image is shown only when a preview was actually scanned. A switch back to
            // flatbed therefore shows an earlier preview again, as long as it was not cleared.
            m_cppPrevImg.ImageVisible = ssFlat &&
                                        m_cppPrevImg.UnscaledImage != null;
            // A paper size can only be applied to a visible preview image, so the list is disabled
            // without one.
            m_cbxPaperSize.Enabled = m_cppPrevImg.ImageVisible;

            m_lblAdfFormat.Visible = !ssFlat;
            m_cbxAdfFormat.Visible = !ssFlat;
            m_lblAdfFmtAlign.Visible = !ssFlat;
            m_cbxAdfFmtAlign.Visible = !ssFlat;
            m_ckbAdfFmtAlgDCha.Visible = !ssFlat && ScannerMode == ScannerSelect.Duplex;
        }




        // Die CXWiaException mit einer MessageBox darstellen:
        public static void ShowCXWiaExceptionMessageBox(CXWiaException aWiaExc, string aTitle)
        {
            // A cancelled operation shows no message at all.
            if (aWiaExc.ErrorCode != CXWiaError.OperationCancelled)
            {
                string explain = aWiaExc.GetErrorMessage();
                CXIconType icoType = CXIconType.Warning;

                switch (aWiaExc.ErrorCode)
                {
                    // For undefined errors the raw code is appended, because the text alone cannot
                    // tell the cases apart.
                    case CXWiaError.Undefined:
                        explain = explain + "\n\n" + aWiaExc.GetErrorCode();
                        break;

                    // Paper problems keep the warning icon and the plain text.
                    case CXWiaError.PaperProblem:
                        break;

                    // These device states are shown without an icon, since the user can usually
                    // clear them and try again.
                    case CXWiaError.PaperJam:
                    case CXWiaError.PaperEmpty:
                    case CXWiaError.Offline:
                    case CXWiaError.DeviceBusy:
                    case CXWiaError.WarmingUp:
                    case CXWiaError.CoverOpen:

                        // Diese Ereignisse sind nicht episch:
                        icoType = CXIconType.None;
                        break;

                    case CXWiaError.NoDeviceAvailable:
                        
                        // This hint is read from CXResMan.RM, while the titles elsewhere in this
                        // dialog come from CXResMan.RTM.
                        explain = explain + "\n\n" + CXResMan.RM.GetString("msgErrScanNoWiaHnt2");

                        // Diese Ereignisse sind normalerweise nicht episch:
                        icoType = CXIconType.None;
                        break;
                }

                // A Close-only box with no help topic.
                CXMessageBox.ShowMessage(icoType, aTitle, explain,
                                         CXMessageType.Close,
                                         null);
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Null when nothing is selected or when the selected item is not a CXWiaScannerInfo.
        /// </summary>
        public CXWiaScannerInfo CurrentScanner
        {
            get { return m_cbxScanner.SelectedItem as CXWiaScannerInfo; }
        }



        /// <summary>
        /// Unspecified when nothing is selected. The disabled placeholder that FillModeList adds
        /// for devices without modes also carries Unspecified.
        /// </summary>
        public ScannerSelect ScannerMode
        {
            get
            {
                ScannerSelect retVal = ScannerSelect.Unspecified;
                TaggedString tg = m_cbxScannerMode.SelectedItem as TaggedString;
                if (tg != null)
                {
                    retVal = (ScannerSelect)tg.Tag;
                }

                return retVal;
            }
        }



        /// <summary>
        /// Same scheme as ScannerMode. The placeholder entry from FillColorTypeList yields
        /// Unspecified.
        /// </summary>
        public ScannerImageIntents ColorType
        {
            get
            {
                ScannerImageIntents retVal = ScannerImageIntents.Unspecified;
                TaggedString tg = m_cbxColor.SelectedItem as TaggedString;
                if (tg != null)
                {
                    retVal = (ScannerImageIntents)tg.Tag;
                }

                return retVal;
            }
        }



        /// <summary>
        /// Unboxes the selected item. FillResolutionList leaves an int selected in every path, 0
        /// when the device offers no resolutions, so this is read only after that method has run.
        /// </summary>
        public int Resolution
        {
            get { return (int)m_cbxResolution.SelectedItem; }
        }



        // Vorbelegung des Einzugselements:
        public CXPaperFormat.PaperSizeType AdfFormatType
        {
            // Unspecified when no CXPaperFormat is selected, otherwise the PaperSize of the
            // selected entry.
            get
            {
                CXPaperFormat.PaperSizeType retVal = CXPaperFormat.PaperSizeType.Unspecified;
                CXPaperFormat selPaFmt = m_cbxAdfFormat.SelectedItem as CXPaperFormat;
                if (selPaFmt != null)
                {
                    retVal = selPaFmt.PaperSize;
                }

                return retVal;
            }
        }


        /// <summary>
        /// The whole selected format object, or null, as passed to the agent in PerformScan.
        /// </summary>
        public CXPaperFormat AdfFormat
        { get { return m_cbxAdfFormat.SelectedItem as CXPaperFormat; } }




        /// <summary>
        /// Falls back to Center, the same default the list uses, when no tagged entry is selected.
        /// </summary>
        public AdfFormatAlign AdfFormatAlign
        {
            get
            {
                AdfFormatAlign retVal = AdfFormatAlign.Center;

                TaggedString tgs = m_cbxAdfFmtAlign.SelectedItem as TaggedString;
                if (tgs != null)
                {
                    retVal = (AdfFormatAlign)tgs.Tag;
                }

                return retVal;
            }
        }



        /// <summary>
        /// Passed to the agent in PerformScan together with AdfFormat and AdfFormatAlign.
        /// </summary>
        public bool AdfFormatAlignDuplexCha
        { get { return m_ckbAdfFmtAlgDCha.Checked; } }



        // Die Papiergröße der Ziel-Vorschau:
        public CXPaperFormat SelectionFormat
        { get { return m_cbxPaperSize.SelectedItem as CXPaperFormat; } }



        /// <summary>
        /// On input, the area taken from InitWith. After a successful flatbed scan with a preview,
        /// it is the area built by PrepareSelectionForScan.
        /// </summary>
        public CXWiaSelectionArea SelectionArea
        { get { return m_selectionArea; } }



        /// <summary>
        /// The setter is private; only InitWith presets the checkbox, and the user may change it
        /// afterwards.
        /// </summary>
        public bool AutoPreview
        {
            get { return m_ckbAutoPrev.Checked; }
            private set { m_ckbAutoPrev.Checked = value; }
        }



        /// <summary>
        /// Null until PerformScan receives an image from the agent, and null again after L_Dispose.
        /// </summary>
        public Image ScannedImage
        {
            get { return m_scanedImage; }
        }

        #endregion


        #region Private Auxiliary Methods

        // Die DeviceID des aktuell gewählten Agenten, oder NULL bei keinem:
        private string CurrentDeviceID
        {
            // An empty DeviceID is turned into null so that callers need only one null test. For
            // example, a selected scanner with "" yields null, just like no scanner at all.
            get
            {
                string retVal = null;
                if (CurrentScanner != null)
                {
                    retVal = CurrentScanner.DeviceID;
                    if (retVal == string.Empty)
                    {
                        retVal = null;
                    }
                }

                return retVal;
            }
        }



        // Eine Vorschau ist nur beim Flachbett mit gültiger Auflösung möglich:
        private bool CanPerformPreview
        {
            get
            {

                // Three checks in a row: a device ID, flatbed mode and a resolution above 0. For
                // example, a flatbed whose resolution list only holds the 0 placeholder cannot
                // preview.
                bool retVal = (!string.IsNullOrEmpty(CurrentDeviceID));
                if (retVal)
                {
                    retVal = (ScannerMode == ScannerSelect.Flatbed);
                    if (retVal)
                    {
                        retVal = (Resolution > 0);
                    }
                }

                return retVal;
            }
        }

        
        // Gerätestatus prüfen:
        private bool DeviceStatusCheck()
        {
            // The wait cursor is reset in finally. An exception from CheckDeviceStatus then
            // reaches the caller with the cursor already back to normal.
            bool retVal = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                retVal = m_cxScanner.CheckDeviceStatus(CurrentDeviceID, ScannerMode);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

            return retVal;
        }



        // Setzt die Papiergröße auf Auswahl ohne Event-Behandlung zurück:
        private void ResetPaperSizeWithoutEvents()
        {
            // Remembers whether it switched the flag off itself, so a call made while the flag is
            // already false leaves it false and does not enable handling too early for the caller.
            bool handling = false;
            try
            {
                if (m_handleSelectedPaperFmtChaEvents)
                {
                    handling = true;

                    m_handleSelectedPaperFmtChaEvents = false;
                }

                // Selects the first entry, the same one FillSelectionSizeList selects by default,
                // without running SyncPreviewSelection.
                m_cbxPaperSize.SelectedIndex = 0;
            }
            finally
            {
                if (handling)
                {
                    m_handleSelectedPaperFmtChaEvents = true;
                }
            }
        }

        #endregion


        #region Initialization Auxiliary Methods

        // Größenangaben des Dokuments mit Einheiten gehen in eine ComboBox, besondere Elemente müssen am
        // Anfang aufgelistet werden:
        private void FillSelectionSizeList()
        {
            // The standard formats are added in their given order. Code elsewhere relies on index
            // 0 as the reset entry.
            foreach (CXPaperFormat pgFmt in CXPaperFormat.StandardPaperFormats)
            {
                m_cbxPaperSize.Items.Add(pgFmt);
            }

            // Per Vorbelegung wird "Unbestimmt" ausgewählt:
            m_cbxPaperSize.SelectedIndex = 0;
        }



        // Formatliste einrichten:
        private void FillAdfFormatList()
        {
            // The resource key is passed to GetAllPaperFormats; index 0 is the reset entry that
            // SetAdfFormat falls back to.
            foreach (CXPaperFormat pgFmt in CXPaperFormat.GetAllPaperFormats("dlgCXWiaStnScanAdfFmtUnspec"))
            {
                m_cbxAdfFormat.Items.Add(pgFmt);
            }

            // Per Vorbelegung wird "Unbestimmt" ausgewählt:
            m_cbxAdfFormat.SelectedIndex = 0;
        }



        // Liste zum Positionieren des Einzugdokuments:
        private void FillAdfFormatAlignList()
        {
            // The entries are added in the order Left, Center, Right. The Tag carries the enum
            // value, which SetAdfFormatAlign and the AdfFormatAlign getter read back.
            m_cbxAdfFmtAlign.Items.Add
                (new TaggedString(CXResMan.RTM.GetString("dlgCXWiaStnScanAdfFmtAlgLeft"),
                                  AdfFormatAlign.Left)
                );
            m_cbxAdfFmtAlign.Items.Add
                (new TaggedString(CXResMan.RTM.GetString("dlgCXWiaStnScanAdfFmtAlgCenter"),
                                  AdfFormatAlign.Center)
                );
            m_cbxAdfFmtAlign.Items.Add
                (new TaggedString(CXResMan.RTM.GetString("dlgCXWiaStnScanAdfFmtAlgRight"),
                                  AdfFormatAlign.Right)
                );

            // Index 1 is Center.
            m_cbxAdfFmtAlign.SelectedIndex = 1;
        }



        // Liste der Scanneragenten füllen:
        /// <returns>True wenn ein nach DeviceID bevorzugter Scanner gefunden wurde.</returns>
        private bool FillScannerList(string aPrefDeviceID)
        {
            // Adds every device and selects by preference. For example, with preferred "B" and
            // devices A, B, device B is selected and the result is true. With preferred "C",
            // nothing matches, the result is false, and A is selected afterwards. With an empty
            // preference, A is selected and the result is true.
            bool devFound = false;

            string prefDeviceID = aPrefDeviceID;
            // Reset so that the scanner handler treats the next selection as a new device and
            // records it in m_currDevice.
            m_currDevice = null;

            List<CXWiaScannerInfo> scList = m_cxScanner.GetDevicesInfos();
            foreach (CXWiaScannerInfo scInfo in scList)
            {
                m_cbxScanner.Items.Add(scInfo);

                // Scanner nach Feature  wählen:
                if (string.IsNullOrEmpty(prefDeviceID))
                {
                    // Falls noch keiner gewählt wurde,
                    // bevorzugt den ersten der gleichartige Scanner wählen:
                    prefDeviceID = scInfo.DeviceID;

                    // The first device seen also becomes the preference, so later devices are
                    // compared with its ID.
                    m_cbxScanner.SelectedIndex = 0;
                }
                else if (scInfo.DeviceID == prefDeviceID)
                {
                    // Den bisher gewählten "gleichartigen" bevorzugen:
                    m_cbxScanner.SelectedItem = scInfo;
                }
            }

            // The result is taken before the fallback below, so a selection made only by that
            // fallback does not count as found.
            devFound = (m_cbxScanner.SelectedIndex >= 0);

            // Bevorzugter Scanner wurde nicht gefunden,
            // wähle ersten Eintrag:
            if (m_cbxScanner.Items.Count > 0 && m_cbxScanner.SelectedIndex == -1)
            {
                // Ensures a device is selected whenever the list is not empty, so the later Fill
                // methods have a device ID.
                m_cbxScanner.SelectedIndex = 0;
            }

            return devFound;
        }



        /// <summary>
        /// Fills the modes in the order Feed, Flatbed, Duplex, FrontOnly, adding each only if the
        /// device reports it. A mode matching the device's current setting is selected, a later
        /// match replacing an earlier one. A CXWiaException leaves whatever was added so far. An
        /// empty result gets a disabled Unspecified placeholder.
        /// </summary>
        private void FillModeList(ScannerSelect aPrefScannerMode)
        {
            // Selection changes made here raise the mode handler. Both callers switch
            // m_handleScannerTypeSelChaEvents off first, so the handler only records the mode
            // string.
            m_cbxScannerMode.Items.Clear();
            m_currScannerMode = null;

            string devID = CurrentDeviceID;
            if (devID != null)
            {
                int scnCaps;
                int sSel;

                try
                {
                    // Enabled again here because a previous device may have left the controls
                    // disabled by the placeholder branch below.
                    m_cbxScannerMode.Enabled = true;
                    m_lblScannerMode.Enabled = true;

                    // Both values are raw integers that are passed back to the agent's test
                    // methods and are not interpreted here.
                    scnCaps = m_cxScanner.GetScannerCapabilities(devID);
                    sSel = m_cxScanner.GetScannerSelect(devID);

                    if (m_cxScanner.ScannerHasFeeder(scnCaps))
                    {
                        AddScannerModeToList(ScannerSelect.Feed);
                        if (m_cxScanner.ScannerSelectIsFeeder(sSel))
                        {
                            // Selects the entry just added, which is the last in the list.
                            m_cbxScannerMode.SelectedIndex = m_cbxScannerMode.Items.Count - 1;
                        }
                    }

                    if (m_cxScanner.ScannerHasFlatbed(scnCaps))
                    {
                        AddScannerModeToList(ScannerSelect.Flatbed);
                        if (m_cxScanner.ScannerSelectIsFlatbed(sSel))
                        {
                            m_cbxScannerMode.SelectedIndex = m_cbxScannerMode.Items.Count - 1;
                        }
                    }

                    if (m_cxScanner.ScannerHasDuplex(scnCaps))
                    {
                        AddScannerModeToList(ScannerSelect.Duplex);
                        if (m_cxScanner.ScannerSelectIsDuplex(sSel))
                        {
                            m_cbxScannerMode.SelectedIndex = m_cbxScannerMode.Items.Count - 1;
                        }
                    }

                    // Keine Duplexerfahrung wegen hardwareinduzierter Alignmentprobleme:
                    if (m_cxScanner.ScannerHasFrontOnly(scnCaps, devID))
                    {
                        AddScannerModeToList(ScannerSelect.FrontOnly);
                        // FrontOnly is taken for a device set to duplex only if nothing is
                        // selected yet. When Duplex was listed and matched above, Duplex stays
                        // selected.
                        if (m_cxScanner.ScannerSelectIsDuplex(sSel))
                        {
                            if (m_cbxScannerMode.SelectedIndex < 0)
                            {
                                m_cbxScannerMode.SelectedIndex = m_cbxScannerMode.Items.Count - 1;
                            }
                        }
                    }

                    // Erst jetzt den bevorzugten Wert wählen:
                    if (aPrefScannerMode != ScannerSelect.Unspecified)
                    {
                        // The caller's preference overrides the device's current mode, but only
                        // when that mode is in the list; otherwise the device-derived selection
                        // stays.
                        foreach (TaggedString ts in m_cbxScannerMode.Items)
                        {
                            if (aPrefScannerMode == (ScannerSelect)ts.Tag)
                            {
                                m_cbxScannerMode.SelectedItem = ts;
                                break;
                            }
                        }
                    }
                }
                catch (CXWiaException) { }
            }

            // Also reached when devID is null, giving a single disabled Unspecified entry so
            // ScannerMode still has a selection.
            if (m_cbxScannerMode.Items.Count == 0)
            {
                m_cbxScannerMode.Enabled = false;
                m_lblScannerMode.Enabled = false;

                TaggedString ts = new TaggedString(CXResMan.RTM.GetString("dlgCXWiaStnScanItemUnspec"),
                                                   ScannerSelect.Unspecified);
                m_cbxScannerMode.Items.Add(ts);
                m_cbxScannerMode.SelectedIndex = 0;
            }
        }



        private void AddScannerModeToList(ScannerSelect aScannerMode)
        {
            // For example, Flatbed gives the key prefix plus "Flatbed", the same key L_Init builds
            // for the hint text.
            string itemRsName = "dlgCXWiaStnScanScType" + aScannerMode;

            TaggedString ts = new TaggedString(CXResMan.RTM.GetString(itemRsName),
                                               aScannerMode);
            m_cbxScannerMode.Items.Add(ts);
        }



        /// <summary>
        /// Adds one entry for each intent code the agent lists for the current mode, recognising
        /// only the codes 1, 2 and 4 and skipping all others. It selects the entry matching the
        /// device's current intent, uses the first entry when the current intent is 0, and then
        /// applies the caller's preference when it is present.
        /// </summary>
        private void FillColorTypeList(ScannerImageIntents aPrefImageIntents)
        {
            m_cbxColor.Items.Clear();

            string devID = CurrentDeviceID;
            if (devID != null)
            {
                int curImgInt;
                ScannerSelect scModus;
                int[] imgInts;

                try
                {
                    m_cbxColor.Enabled = true;
                    m_lblColor.Enabled = true;

                    // Read first so each entry can be compared with the device's current intent as
                    // it is added.
                    curImgInt = m_cxScanner.GetCurrentIntent(devID);
                    scModus = ScannerMode;
                    // Uses ScannerMode, so it must run after FillModeList; a different mode can
                    // offer different intents.
                    imgInts = m_cxScanner.GetPossibleIntents(devID, scModus);

                    foreach (int imgInt in imgInts)
                    {
                        switch (imgInt)
                        {
                            case IntentColor:
                                AddImageIntentToList(ScannerImageIntents.Color);
                                if (m_cxScanner.CurrentIntentIsColor(curImgInt))
                                {
                                    m_cbxColor.SelectedIndex =
                                        m_cbxColor.Items.Count - 1;
                                }
                                break;

                            case IntentGrayScale:
                                AddImageIntentToList(ScannerImageIntents.Grayscale);
                                if (m_cxScanner.CurrentIntentIsGrayScale(curImgInt))
                                {
                                    m_cbxColor.SelectedIndex =
                                        m_cbxColor.Items.Count - 1;
                                }
                                break;

                            case IntentText:
                                AddImageIntentToList(ScannerImageIntents.Text);
                                if (m_cxScanner.CurrentIntentIsText(curImgInt))
                                {
                                    m_cbxColor.SelectedIndex =
                                        m_cbxColor.Items.Count - 1;
                                }
                                break;
                        }
                    }

                    // The code 0 means no current intent is known; without this, nothing would be
                    // selected unless a preference matches.
                    if (curImgInt == IntentUnknown && m_cbxColor.Items.Count > 0)
                    {
                        m_cbxColor.SelectedIndex = 0;
                    }

                    // Erst jetzt den bevorzugten Wert wählen:
                    if (aPrefImageIntents != ScannerImageIntents.Unspecified)
                    {
                        foreach (TaggedString ts in m_cbxColor.Items)
                        {
                            if (aPrefImageIntents == (ScannerImageIntents)ts.Tag)
                            {
                                m_cbxColor.SelectedItem = ts;
                                break;
                            }
                        }
                    }
                }
                catch (CXWiaException) { }
            }

            // Falls unter gegebenem Zubehör unbestimmt:
            if (m_cbxColor.Items.Count == 0)
            {
                // Reached when devID is null, when the agent throws, or when no recognised intent
                // was returned; ColorType then reads Unspecified.
                m_cbxColor.Enabled = false;
                m_lblColor.Enabled = false;

                TaggedString ts = new TaggedString(CXResMan.RTM.GetString("dlgCXWiaStnScanItemUnspec"),
                                                   ScannerImageIntents.Unspecified);
                m_cbxColor.Items.Add(ts);
                m_cbxColor.SelectedIndex = 0;
            }
        }



        private void AddImageIntentToList(ScannerImageIntents anImageIntent)
        {
            // For example, Grayscale gives the key prefix plus "Grayscale".
            string itemRsName = "dlgCXWiaStnScanIIType" + anImageIntent;

            TaggedString ts = new TaggedString(CXResMan.RTM.GetString(itemRsName),
                                               anImageIntent);
            m_cbxColor.Items.Add(ts);
        }



        // Auflösungsliste einrichten:
        private void FillResolutionList(int aPrefResolution)
        {
            // Example: with the list {75, 150, 300} and the current resolution unreadable, curDpi
            // becomes 75 and index 0 is selected. A preference of 300 then moves the selection to
            // index 2, while a preference of 200 leaves 75. A null list adds nothing, which leads
            // to the 0 placeholder below.
            m_cbxResolution.Items.Clear();

            string devID = CurrentDeviceID;
            if (devID != null)
            {
                try
                {
                    m_cbxResolution.Enabled = true;
                    m_lblResolution.Enabled = true;

                    ScannerSelect scModus = ScannerMode;
                    int[] dpiList = m_cxScanner.GetPossibleResolutions(devID, scModus);

                    if (dpiList != null)
                    {
                        int curDpi = 0;
                        // A failure reading the current resolution is ignored here so the list can
                        // still be filled, with curDpi left at 0.
                        try
                        {
                            // Unter Umständen ist die aktuelle Auflösung nicht gesetzt:
                            curDpi = m_cxScanner.GetCurrentResolution(devID);
                        }
                        catch (CXWiaException) { }
                        // With no current value, the first offered resolution takes its place.
                        if (curDpi == 0 && dpiList.Length > 0)
                        {
                            curDpi = dpiList[0];
                        }

                        for (int i = 0; i < dpiList.Length; i++)
                        {
                            m_cbxResolution.Items.Add(dpiList[i]);
                            if (curDpi == dpiList[i])
                            {
                                m_cbxResolution.SelectedIndex = m_cbxResolution.Items.Count - 1;
                            }
                        }

                        // Erst jetzt den bevorzugten Wert wählen:
                        if (aPrefResolution > 0)
                        {
                            for (int i = 0; i < dpiList.Length; i++)
                            {
                                if (dpiList[i] == aPrefResolution)
                                {
                                    // Index i matches the item index because the list was cleared
                                    // and filled in the same order from dpiList.
                                    m_cbxResolution.SelectedIndex = i;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (CXWiaException) { }
            }

            // Liegt die aktuelle Auflösung nicht in der Liste, den ersten Eintrag wählen:
            if (m_cbxResolution.Items.Count > 0 && m_cbxResolution.SelectedIndex < 0)
            {
                // Covers a current resolution that is not in the offered list, and an exception
                // thrown partway through filling.
                m_cbxResolution.SelectedIndex = 0;
            }

            // Falls unter gegebenem Zubehör unbestimmt:
            if (m_cbxResolution.Items.Count == 0)
            {
                // The disabled entry 0 makes Resolution read 0, which turns off CanPerformPreview
                // and PrepareSelectionForScan and is skipped by GetLowestDeviceResolution.
                m_cbxResolution.Enabled = false;
                m_lblResolution.Enabled = false;

                m_cbxResolution.Items.Add(0);
                m_cbxResolution.SelectedIndex = 0;
            }
        }

        #endregion


        #region Processing Methods

        /// <summary>
        /// The four buttons stay disabled during the preview and are enabled again in finally, even
        /// if CoreShowPreview throws. The UI thread pauses 100 ms before scanning.
        /// </summary>
        private void ShowPreview()
        {
            try
            {
                m_btnScan.Enabled = false;
                m_btnCancel.Enabled = false;
                m_btnHelp.Enabled = false;
                m_btnPreview.Enabled = false;

                System.Threading.Thread.Sleep(100);
                CoreShowPreview();
            }
            finally
            {
                m_btnScan.Enabled = true;
                m_btnCancel.Enabled = true;
                m_btnHelp.Enabled = true;
                m_btnPreview.Enabled = true;
            }
        }


        /// <summary>
        /// Previews only when CanPerformPreview holds and the device status check passes. It scans
        /// at the lowest listed resolution, shows the image, and places a stored selection on it
        /// when the panel has none. The CXWiaException and general exception handlers surround only
        /// the scan part, not DeviceStatusCheck.
        /// </summary>
        private void CoreShowPreview()
        {
            if (CanPerformPreview)
            {
                if (DeviceStatusCheck())
                {
                    // Parameter übergeben:
                    m_cxScanner.HandlingSelect = ScannerMode;
                    // The previewer uses the selected mode and color type but not the selected
                    // resolution.
                    m_cxScanner.ImageIntents = ColorType;

                    // Niedrigste Auflösung per Laufwerk zum Preview wählen:
                    m_dpiPreview = GetLowestDeviceResolution();

                    // Both axes use the same value, so one number is enough to convert between
                    // preview pixels and paper size.
                    m_cxScanner.HorizontalResolution = m_dpiPreview;
                    m_cxScanner.VerticalResolution = m_dpiPreview;

                    try
                    {
                        try
                        {
                            this.Cursor = Cursors.WaitCursor;

                            // Scanvorgang ausführen:
                            m_cppPrevImg.UnscaledImage = m_cxScanner.ScanToImage(CurrentDeviceID);

                            // Read back after the scan so m_dpiPreview holds the value the agent
                            // reports, which SyncPreviewSelection and PrepareSelectionForScan
                            // later use to convert pixels.
                            m_dpiPreview = m_cxScanner.HorizontalResolution;

                            if (m_cppPrevImg.UnscaledImage != null)
                            {
                                m_cppPrevImg.ImageVisible = true;

                                m_cbxPaperSize.Enabled = true;

                                // A stored area is moved onto the new preview only when the panel
                                // has no selection of its own, so a new preview does not overwrite
                                // a selection the user drew.
                                if (m_cppPrevImg.UnscaledSelection.IsEmpty &&
                                    m_selectionArea.HasSelection)
                                {
                                    // Sonst die abweichende Auswahl transformieren:
                                    Rectangle selArea =
                                        m_selectionArea.TransformSelection(m_dpiPreview,
                                                                           m_cppPrevImg.UnscaledImage.Size);
                                    try
                                    {
                                        // Suppressed so that placing the stored selection does not
                                        // reset the paper size through
                                        // CppPrevImg_SelectionSizeChanged.
                                        m_handleSelectionSizeChaEvents = false;

                                        // If the panel rejects the transformed rectangle, the
                                        // paper size no longer describes a selection and is reset.
                                        if (!m_cppPrevImg.SetUnscaledSelection(selArea))
                                        {
                                            ResetPaperSizeWithoutEvents();
                                        }
                                    }
                                    finally
                                    {
                                        m_handleSelectionSizeChaEvents = true;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            this.Cursor = Cursors.Default;
                        }
                    }
                    catch (CXWiaException wiaExc)
                    {
                        // The inner finally has already reset the cursor. Scanner errors get the
                        // preview title, and any other exception is shown as a system error.
                        string msgTitle =
                            CXResMan.RTM.GetString("msgErrWiaScanNoPrevTitle");

                        ShowCXWiaExceptionMessageBox(wiaExc, msgTitle);
                    }
                    catch (Exception exc)
                    {
                        CXMessageBox.ShowSysExceptionError(exc);
                    }
                }
            }
        }



        // Sucht die niedrigste Auflösung in der Auswahlliste:
        private int GetLowestDeviceResolution()
        {
            // The start value 99999 is only a bound that any real resolution replaces. For
            // example, items {150, 75, 300} give 75, and the placeholder list {0} keeps 99999,
            // which is turned into 0.
            int retVal = 99999;
            foreach (object dpiObj in m_cbxResolution.Items)
            {
                int d = (int)dpiObj;
                if (d > 0)
                {
                    retVal = Math.Min(retVal, d);
                }
            }

            if (retVal == 99999)
            {
                retVal = 0;
            }

            return retVal;
        }



        // Wendet die Papierformatliste auf eine Preview an:
        private void SyncPreviewSelection()
        {
            // Places the chosen paper size at the image's top-left corner, converting its size to
            // pixels at m_dpiPreview. It does nothing for a null or Unspecified format or before a
            // preview has set m_dpiPreview.
            CXPaperFormat paFmt = SelectionFormat;
            if (paFmt != null)
            {
                if (paFmt.PaperSize != CXPaperFormat.PaperSizeType.Unspecified)
                {
                    if (m_dpiPreview > 0)
                    {
                        int prevAreaPixW = paFmt.GetWidthInPixel(m_dpiPreview);
                        int prevAreaPixH = paFmt.GetHeightInPixel(m_dpiPreview);

                        Rectangle prevArea = new Rectangle(0, 0, prevAreaPixW, prevAreaPixH);

                        // If the panel rejects the rectangle, the size of the current selection is
                        // checked against the format. Only when it does not fit is the list reset
                        // and the user told; otherwise the format stays selected.
                        if (!m_cppPrevImg.SetUnscaledSelection(prevArea))
                        {
                            // Prüfen, ob die vorgegebene Auswahl überhaupt passt:
                            Size souDim = m_cppPrevImg.UnscaledSelection.Size;
                            if (!paFmt.IsValidSize(souDim, m_dpiPreview))
                            {
                                ResetPaperSizeWithoutEvents();

                                string msgTitle = CXResMan.RTM.GetString("msgErrWiaScanFmtToSelTitle");
                                string msgMoreInfo = CXResMan.RTM.GetString("msgErrWiaScanFmtToSelHnt");

                                // The reset runs before the message so the list already shows the
                                // reset entry while the box is open.
                                CXMessageBox.ShowMessage(msgTitle, msgMoreInfo);
                            }
                        }
                    }
                }
            }
        }



        // Die Einstellungen für den eigentlichen Scanvorgang übertragen:
        private void PerformScan()
        {
            // Nothing happens unless the status check passes. The agent gets the mode, color type
            // and resolution first, then the area and the feeder parameters. On an image,
            // DialogResult OK closes the modal dialog; when no image comes back, None keeps it
            // open.
            if (DeviceStatusCheck())
            {
                ScannerSelect scSel = ScannerMode;
                m_cxScanner.HandlingSelect = scSel;
                
                ScannerImageIntents imInt = ColorType;
                m_cxScanner.ImageIntents = imInt;

                int res = Resolution;
                m_cxScanner.HorizontalResolution = res;
                m_cxScanner.VerticalResolution = res;

                // Must run after the resolution is set, since it reads Resolution and writes the
                // start position and extent to the agent.
                CXWiaSelectionArea currArea = PrepareSelectionForScan();

                // Einzugparameter übergeben:
                m_cxScanner.SetAdfParams(AdfFormat, AdfFormatAlign, AdfFormatAlignDuplexCha);

                try
                {
                    try
                    {
                        this.Cursor = Cursors.WaitCursor;

                        // Scanvorgang ausführen:
                        m_scanedImage = m_cxScanner.ScanToImage(CurrentDeviceID);
                        if (m_scanedImage != null)
                        {
                            // currArea is null when no area was built here (for example feeder
                            // modes, or a flatbed scan without a preview image), and the previous
                            // area is then kept.
                            if (currArea != null)
                            {
                                // Die noch gültige Scanauswahl merken:
                                m_selectionArea = currArea;
                            }

                            // Abweichende Scanparameter sammeln:
                            LogUnsetDevProperties(scSel, imInt, res);

                            // Setting DialogResult on a modal form closes it, and ShowDialog
                            // returns OK to the caller.
                            DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            // None keeps the dialog open so the user can try again or cancel.
                            DialogResult = DialogResult.None;
                        }
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
                catch (CXWiaException wiaExc)
                {
                    // Errors leave DialogResult unchanged, so the dialog stays open after the
                    // message.
                    string msgTitle = CXResMan.RTM.GetString("msgErrWiaScanNoScanTitle");

                    ShowCXWiaExceptionMessageBox(wiaExc, msgTitle);
                }
                catch (Exception exc)
                {
                    CXMessageBox.ShowSysExceptionError(exc);
                }
            }
        }



        // Holt nach Möglichkeit vorher, um anschließend im Scanvorgang eine korrekte
        // SelectionArea für das Ergebnis zu haben.
        private CXWiaSelectionArea PrepareSelectionForScan()
        {
            // Returns a new area only for a flatbed scan with a resolution above 0 and an existing
            // preview image, built from the preview dpi, the target resolution, the panel
            // selection, the image size and the paper size. Without a preview, the stored area is
            // converted to the scan resolution with Size.Empty as its size argument and is not
            // returned. In every case it returns null unless the preview branch ran.
            CXWiaSelectionArea retVal = null;

            if (ScannerMode == ScannerSelect.Flatbed && Resolution > 0)
            {
                // Es sind Eigenschaften eines Geräts gegeben:
                Rectangle selArea = Rectangle.Empty;
                Size souImgDim = Size.Empty;

                if (m_cppPrevImg.UnscaledImage != null)
                {
                    souImgDim = m_cppPrevImg.UnscaledImage.Size;

                    // Wir ziehen zeitweilig "souImgDim" auch als MaxDim, um im Notfall einen
                    // brauchbaren Wert zu haben:
                    retVal =
                        new CXWiaSelectionArea(m_dpiPreview, Resolution,
                                               m_cppPrevImg.UnscaledSelection, souImgDim,
                                               SelectionFormat.PaperSize);
                    // Only a real selection is sent to the agent; an area without one leaves the
                    // device's full scan region untouched.
                    if (retVal.HasSelection)
                    {
                        selArea = retVal.Selection;
                    }
                }
                else
                {
                    // Without a preview, the area remembered from earlier, for example passed to
                    // InitWith, still limits the scan.
                    if (m_selectionArea.HasSelection)
                    {
                        // Sonst die abweichende Auswahl transformieren:
                        selArea =
                            m_selectionArea.TransformSelection(Resolution, Size.Empty); // Rand prüfen erst später.
                    }
                }

                // An empty rectangle leaves the agent's start position and extent as they were, so
                // no region is written.
                if (!selArea.IsEmpty)
                {
                    m_cxScanner.HorizontalStartPosition = selArea.Left;
                    m_cxScanner.VerticalStartPosition = selArea.Top;
                    m_cxScanner.HorizontalExtent = selArea.Width;
                    m_cxScanner.VerticalExtent = selArea.Height;
                }
            }

            return retVal;
        }



        // Sammelt irreparable gesetzte Scanner-Eigenschaften:
        private void LogUnsetDevProperties(ScannerSelect aDestScMode,
                                           ScannerImageIntents aDestImgInt,
                                           int aDestResolution)
        {
            // Builds one line for each requested setting that the agent reports differently after
            // the scan, skipping Unspecified and 0 requests. For example, asking for 300 while the
            // agent reports 200 horizontally adds "Resolution: 300".
            StringBuilder logInfo = new StringBuilder();

            if (aDestScMode != ScannerSelect.Unspecified && aDestScMode != m_cxScanner.HandlingSelect)
            {
                logInfo.Append("ScannerSelect: ");
                logInfo.Append(aDestScMode.ToString());
                logInfo.Append('\n');
            }

            if (aDestImgInt != ScannerImageIntents.Unspecified && aDestImgInt != m_cxScanner.ImageIntents)
            {
                logInfo.Append("Colortype: ");
                logInfo.Append(aDestImgInt.ToString());
                logInfo.Append('\n');
            }

            if ((aDestResolution > 0) &&
                (aDestResolution != m_cxScanner.HorizontalResolution ||
                 aDestResolution != m_cxScanner.VerticalResolution))
            {
                logInfo.Append("Resolution: ");
                logInfo.Append(aDestResolution.ToString());
                logInfo.Append('\n');
            }

            if (logInfo.Length > 0)
            {
            }
        }
        #endregion


        #region Event Handlers
        /// <summary>
        /// The automatic preview starts only once the dialog is on screen, so the user sees it
        /// during the scan. The owner's cursor is reset first.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (Owner != null)
            {
                Owner.Cursor = Cursors.Default;
            }

            if (m_ckbAutoPrev.Checked)
            {
                ShowPreview();
            }
        }



        // Event Handler Scan-Knopf:
        private void BtnScan_Click(object sender, EventArgs e)
        {
            // The preview button may already be disabled, so its state is remembered and only
            // restored if it was enabled before. The other three buttons are always enabled again
            // in finally.
            bool enablePreview = false;

            try
            {
                m_btnScan.Enabled = false;
                m_btnCancel.Enabled = false;
                m_btnHelp.Enabled = false;
                if (m_btnPreview.Enabled)
                {
                    enablePreview = true;
                    m_btnPreview.Enabled = false;
                }

                System.Threading.Thread.Sleep(100);
                PerformScan();
            }
            finally
            {
                m_btnScan.Enabled = true;
                m_btnCancel.Enabled = true;
                m_btnHelp.Enabled = true;
                if (enablePreview)
                {
                    m_btnPreview.Enabled = true;
                }
            }
        }



        // Event Handler: Abbrechen-Knopf (Antwort: False):
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Also reached through CancelButton and Escape; setting the result closes the modal
            // dialog.
            DialogResult = DialogResult.Cancel;
        }



        // Event Handler Hilfe-Knopf:
        private void BtnHelp_Click(object sender, EventArgs e)
        {
            // Opens the help page for this dialog's topic in an external viewer. If the URL is
            // missing, an error is shown, and a help link is offered only when the exception names
            // a different topic than this one.
            CXHelpAttribute hAttr = new CXHelpAttribute("hdlgWiaScan");
            try
            {
                string url = hAttr.GetUrl();

                CXEnvironment.ShowWebPageExternal(url);
            }
            catch (CXExcUrlNotFound urlExc)
            {
                ICXHelpTopic htpc = null;
                if (urlExc.HelpTopic != null && !urlExc.HelpTopic.Equals(hAttr))
                    htpc = urlExc.HelpTopic;

                CXMessageBox.ShowMessage(CXIconType.Error,
                                         urlExc.Message,
                                         urlExc.Explanation,
                                         CXMessageType.Close, htpc);
            }
        }



        // Event Handler Geräteinformationsknopf:
        private void BtnDevInfo_Click(object sender, EventArgs e)
        {
            // Does nothing without a selected scanner. A failure to read the property names shows
            // a message instead of the info dialog.
            CXWiaScannerInfo currSc = CurrentScanner;
            if (currSc != null)
            {
                try
                {
                    string[] devPropNames = m_cxScanner.GetAllDeviceProperties(currSc.DeviceID);

                    CXWiaDevInfo wiaDevInfo = null;
                    try
                    {
                        // Ergebnis einrichten:
                        wiaDevInfo = new CXWiaDevInfo();
                        wiaDevInfo.InitWith(currSc, devPropNames);

                        wiaDevInfo.ShowDialog(this);
                    }
                    finally
                    {
                        if (wiaDevInfo != null)
                        {
                            // Both the custom L_Dispose and the standard Dispose run in finally,
                            // also when ShowDialog throws.
                            wiaDevInfo.L_Dispose();
                            wiaDevInfo.Dispose();
                            wiaDevInfo = null;
                        }
                    }
                }
                catch (CXWiaException wiaExc)
                {
                    string msgTitle =
                        CXResMan.RTM.GetString("msgErrWiaScanNoPropIfoTitle");

                    ShowCXWiaExceptionMessageBox(wiaExc, msgTitle);
                }
            }
        }



        // Event Handler: Vorschauknopf:
        private void BtnPreview_Click(object sender, EventArgs e)
        {
            ShowPreview();
        }


        
        // Event Handler: Ein anderer Scanner ist im Feld gewählt worden:
        private void CbxScanner_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Compared with m_currDevice so that reselecting the same device does nothing.
            // m_currDevice is updated even while InitWith suppresses handling, so later
            // comparisons start from the right device.
            if (m_currDevice != CurrentScanner)
            {
                m_currDevice = CurrentScanner;

                if (m_handleScannerSelChaEvents)
                {
                    // FillModeList changes the mode selection, and the mode handler would then
                    // refill color and resolution a second time; this handler does that itself
                    // just below.
                    m_handleScannerTypeSelChaEvents = false;

                    try
                    {
                        // Each argument is read before its method clears its list, so the previous
                        // device's mode, color type and resolution act as preferences and carry
                        // over where the new device supports them.
                        FillModeList(ScannerMode);
                        FillColorTypeList(ColorType);
                        FillResolutionList(Resolution);

                        // Auswahl entfernen, dann nachträglich die Hint-Größe setzen:
                        m_cppPrevImg.SetUnscaledSelection(Rectangle.Empty);
                        // The selection is removed first, then the paper size is reset without
                        // running SyncPreviewSelection.
                        ResetPaperSizeWithoutEvents();

                        m_cppPrevImg.UnscaledImage = null;
                        m_cppPrevImg.SetSelectionHint(Size.Empty, Rectangle.Empty);
                        // The old device's preview and stored area do not apply to the new device,
                        // so both are cleared before the controls are synced.
                        m_selectionArea.Init();

                        SyncPreviewControls();
                    }
                    finally
                    {
                        m_handleScannerTypeSelChaEvents = true;
                    }
                }
            }
        }



        // Event Handler: Eine andere Scannerart ist gewählt worden:
        private void CbxScannerMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The mode is compared as a string with m_currScannerMode, which FillModeList resets
            // to null, so the first selection after a refill always counts as a change.
            if (m_currScannerMode != ScannerMode.ToString())
            {
                m_currScannerMode = ScannerMode.ToString();

                if (m_handleScannerTypeSelChaEvents)
                {
                    // Color types and resolutions depend on the mode, so both are refilled with
                    // the current values as preferences before the flatbed and feeder controls are
                    // switched.
                    FillColorTypeList(ColorType);
                    FillResolutionList(Resolution);

                    SyncPreviewControls();
                }
            }
        }



        // Event Handler: Ein anderes Format ist gewählt worden:
        private void CbxPaperSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Code-driven changes made through SetSelectionFormat and ResetPaperSizeWithoutEvents
            // skip this block. Without a preview image there is nothing to place.
            if (m_handleSelectedPaperFmtChaEvents)
            {
                try
                {
                    // Suppressed so that the selection set by SyncPreviewSelection does not reset
                    // the just-chosen paper size through CppPrevImg_SelectionSizeChanged.
                    m_handleSelectionSizeChaEvents = false;

                    // Hinweis auf die Dokumentgröße im Bildeditor setzen oder verschieben:
                    if (m_cppPrevImg.UnscaledImage != null)
                    {
                        SyncPreviewSelection();
                    }
                }
                finally
                {
                    m_handleSelectionSizeChaEvents = true;
                }
            }
        }



        // Event Handler: Im Druckbereich wurden die Dimensionen geändert:
        private void CppPrevImg_SelectionSizeChanged(object sender, EventArgs e)
        {
            // A size set by hand no longer matches a named format, so the paper size goes back to
            // the first entry.
            if (m_handleSelectionSizeChaEvents)
            {
                ResetPaperSizeWithoutEvents();
            }
        }



        // Event Handler: Der Druckbereich wurde entfernt:
        private void CppPrevImg_SelectionHintCanceled(object sender, EventArgs e)
        {
            // The stored area is cleared too, so neither a later preview nor a scan without
            // preview brings the removed selection back.
            ResetPaperSizeWithoutEvents();
            m_selectionArea.Init();
        }
        #endregion


        #region Members

        // Werte der Bildabsicht des Geräts:
        private const int IntentUnknown = 0;
        /// <summary>
        /// Intent codes that FillColorTypeList compares with the integers from GetPossibleIntents;
        /// 0 marks an unknown current intent.
        /// </summary>
        private const int IntentColor = 1;
        private const int IntentGrayScale = 2;
        private const int IntentText = 4;

        // Manager:
        private CXWiaScanner m_cxScanner;

        // Scanertrag:
        Image m_scanedImage;

        // Prozeßsteuerung:
        private bool m_handleScannerSelChaEvents;
        /// <summary>
        /// When a flag is false, its handler ignores the event. Each flag is cleared only around
        /// code that changes selections itself, and set again afterwards.
        /// </summary>
        private bool m_handleScannerTypeSelChaEvents;
        private bool m_handleSelectionSizeChaEvents;
        private bool m_handleSelectedPaperFmtChaEvents;


        // Aktueller Scanner:
        private CXWiaScannerInfo m_currDevice;
        /// <summary>
        /// The enum name of the last handled mode, or null after FillModeList, compared in
        /// CbxScannerMode_SelectedIndexChanged.
        /// </summary>
        private string m_currScannerMode;


        // Auflösung der Vorschau zur Berechnung der Scanbereiche:
        private int m_dpiPreview;


        // Das Vorgabe-Selection-Objekt:
        private CXWiaSelectionArea m_selectionArea;
        #endregion
    }
}
