/*
 * Runs WIA scans in three ways (repeat the last settings, the application's scan dialog, or the
 * system WIA dialogs) and hands the resulting image to the clipboard and to an ImageSaveCtlr.
 * Perform is the entry point: it checks WIA availability, lets GetScan pick the mode, shows any
 * error as a message box and disposes the image afterwards. The controller remembers the last
 * device, mode, color intent, resolution, flatbed selection or ADF format, auto-preview flag and
 * dialog bounds. Only the standard dialog updates these values, and only when it closes with OK;
 * the last-settings mode reads them. saveState and restoreState persist them under a path ending
 * in "Scan", with the device parameters one level deeper under "LastPars".
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;

using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Imaging.CXWia;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA;
using Valrozo.Connector;
using Valrozo.Exc;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.ImageDevice.Cmd;
using Valrozo.Ctls.Tools;

namespace Valrozo.Ctls.ImageDevice
{
	#region ScanCtlr
	public class ScanCtlr
	{
		#region members
		/// <summary>
		/// These defaults are used by restoreState when nothing is stored; the folder and extension
		/// also go to the save controller in L_Init.
		/// </summary>
		internal const bool STN_COPY_TO_CLPBRD = false;
		internal const bool STN_SHOW_SAVEDLG = false;
		internal const string STN_SCAN_FOLDER = "scans";
		internal const string STN_SCAN_FILEEXT = "png";
		private const string STN_SCAN_FILEPREFIX = "scn";
		private Valrozo.Ctls.TWin.ImageDevice m_imDevice = null;
		private ImageSaveCtlr m_imSaveCtlr = null;
		// last scan params
		private string m_lastDeviceID;
		private string m_lastDeviceName;
		private ScannerSelect m_lastScannerSelect;
		private ScannerImageIntents m_lastScannerImageIntents;
		private int m_lastResolution;
		private CXPaperFormat.PaperSizeType m_lastAdfFormatType;
		private AdfFormatAlign m_lastAdfFormatAlign;
		private bool m_lastChaAdfAlignForDuplex;
		/// <summary>
		/// Holds the flatbed selection together with the resolution it was made at, so it can be
		/// rescaled. The dialog gets a clone of it, and the object is replaced only after a flatbed
		/// scan confirmed with OK.
		/// </summary>
		private CXWiaSelectionArea m_lastSelectionArea;
		private bool m_autoPreview;
		/// <summary>
		/// Stays empty until a dialog closes with OK or a value is restored; while it is empty the
		/// dialog keeps its default position.
		/// </summary>
		private Rectangle m_lastScanDialogBounds;
		#endregion members


		//
		// constructors, initialization ------------------------
		//
		#region constructor & init
		public ScanCtlr(Valrozo.Ctls.TWin.ImageDevice anImageDevice)
			: base()
		{
			//
			// the window this controller is controlling
			//
			m_imDevice = anImageDevice;
			L_Init();
		}


		private void L_Init()
		{
			// Sets up the save controller with prefix "scn", extension "png" and folder "scans",
			// plus the resource key for the folder validation message. The selection area is
			// created here so restoreState and the scan methods can set its members without a null
			// check.
			m_imSaveCtlr = new ImageSaveCtlr(m_imDevice);
			m_imSaveCtlr.SetStandards(STN_SCAN_FILEPREFIX, STN_SCAN_FILEEXT, STN_SCAN_FOLDER, ImageSaveCtlr.SAVE_IMAGE_FORMATS, "msgErrScanStnFolderValidation");
			m_lastSelectionArea = new CXWiaSelectionArea();
		}
		#endregion constructor & init


		//
		// state save/restore
		//
		#region state save/restore
		internal void saveState(ArrayList al, ICXPropStorage propStore)
		{
			// Copies the caller's path so it is not modified; the later "LastPars" entry is
			// appended to this same copy, nesting the device settings below "Scan". Enums are
			// stored by name.
			ArrayList arl = new ArrayList(al);
			arl.Add("Scan");
			//
			propStore.setPropertyValue(arl, "CpToClpbrd", m_imSaveCtlr.CopyToClipboard);
			propStore.setPropertyValue(arl, "ShowSaveDlg", m_imSaveCtlr.ShowSaveDialog);
			propStore.setPropertyValue(arl, "StnScansFolder", m_imSaveCtlr.StnFolder);
			propStore.setPropertyValue(arl, "StnScansFileExt", m_imSaveCtlr.StnFileExtension);
			propStore.setPropertyValue(arl, "ImgQual", m_imSaveCtlr.ImageQuality);
			//
			propStore.setPropertyValue(arl, "ScDlgLeft", m_lastScanDialogBounds.Left);
			propStore.setPropertyValue(arl, "ScDlgTop", m_lastScanDialogBounds.Top);
			propStore.setPropertyValue(arl, "ScDlgWidth", m_lastScanDialogBounds.Width);
			propStore.setPropertyValue(arl, "ScDlgHeight", m_lastScanDialogBounds.Height);
			//
			arl.Add("LastPars");
			propStore.setPropertyValue(arl, "DevID", m_lastDeviceID);
			propStore.setPropertyValue(arl, "DevName", m_lastDeviceName);
			propStore.setPropertyValue(arl, "ScSelect", m_lastScannerSelect.ToString());
			propStore.setPropertyValue(arl, "ScImInt", m_lastScannerImageIntents.ToString());
			propStore.setPropertyValue(arl, "Res", m_lastResolution);
			propStore.setPropertyValue(arl, "AdfFmt", m_lastAdfFormatType.ToString());
			propStore.setPropertyValue(arl, "AdfFmtAlg", m_lastAdfFormatAlign.ToString());
			propStore.setPropertyValue(arl, "AdfFmtAlgCha", m_lastChaAdfAlignForDuplex);
			propStore.setPropertyValue(arl, "AutoPrev", m_autoPreview);
			propStore.setPropertyValue(arl, "SelBaseRes", m_lastSelectionArea.BaseResolution);
			propStore.setPropertyValue(arl, "SelLeft", m_lastSelectionArea.Selection.Left);
			propStore.setPropertyValue(arl, "SelTop", m_lastSelectionArea.Selection.Top);
			propStore.setPropertyValue(arl, "SelWidth", m_lastSelectionArea.Selection.Width);
			propStore.setPropertyValue(arl, "SelHeight", m_lastSelectionArea.Selection.Height);
			propStore.setPropertyValue(arl, "SelFWidth", m_lastSelectionArea.FullSize.Width);
			propStore.setPropertyValue(arl, "SelFHeight", m_lastSelectionArea.FullSize.Height);
			propStore.setPropertyValue(arl, "SelFmt", m_lastSelectionArea.SelectionFormat.ToString());
		}


		internal void restoreState(ArrayList al, ICXPropStorage propStore)
		{
			ArrayList arl = new ArrayList(al);
			arl.Add("Scan");
			//
			m_imSaveCtlr.CopyToClipboard = propStore.getPropertyValue(arl, "CpToClpbrd", STN_COPY_TO_CLPBRD);
			m_imSaveCtlr.ShowSaveDialog = propStore.getPropertyValue(arl, "ShowSaveDlg", STN_SHOW_SAVEDLG);
			string folder = propStore.getPropertyValue(arl, "StnScansFolder", "");
			// An empty stored folder is assigned directly, while a non-empty one goes through
			// SilentSetStnFolder.
			if (string.IsNullOrEmpty(folder))
			{
				m_imSaveCtlr.StnFolder = "";
			}
			else
			{
				m_imSaveCtlr.SilentSetStnFolder(folder);
			}
			m_imSaveCtlr.StnFileExtension = propStore.getPropertyValue(arl, "StnScansFileExt", STN_SCAN_FILEEXT);
			m_imSaveCtlr.ImageQuality = propStore.getPropertyValue(arl, "ImgQual", -1);
			//
			int scDlgLeft = Math.Max(0, propStore.getPropertyValue(arl, "ScDlgLeft", 0));
			int scDlgTop = Math.Max(0, propStore.getPropertyValue(arl, "ScDlgTop", 0));
			int scDlgWidth = Math.Max(0, propStore.getPropertyValue(arl, "ScDlgWidth", 0));
			int scDlgHeight = Math.Max(0, propStore.getPropertyValue(arl, "ScDlgHeight", 0));
			m_lastScanDialogBounds = new Rectangle(scDlgLeft, scDlgTop, scDlgWidth, scDlgHeight);
			//
			arl.Add("LastPars");
			// The property setters turn a null into "".
			LastDeviceID = propStore.getPropertyValue(arl, "DevID", "");
			LastDeviceName = propStore.getPropertyValue(arl, "DevName", "");
			//
			string pval = propStore.getPropertyValue(arl, "ScSelect", ScannerSelect.Unspecified.ToString());
			// Enums saved by name in saveState are parsed back here, each with a default of
			// Unspecified, or Center for the alignment.
			m_lastScannerSelect = CXStringUtil.StringToEnum<ScannerSelect>(pval, ScannerSelect.Unspecified);
			//
			pval = propStore.getPropertyValue(arl, "ScImInt", ScannerImageIntents.Unspecified.ToString());
			m_lastScannerImageIntents = CXStringUtil.StringToEnum<ScannerImageIntents>(pval, ScannerImageIntents.Unspecified);
			//
			m_lastResolution = propStore.getPropertyValue(arl, "Res", 0);
			pval = propStore.getPropertyValue(arl, "AdfFmt", CXPaperFormat.PaperSizeType.Unspecified.ToString());
			m_lastAdfFormatType = CXStringUtil.StringToEnum<CXPaperFormat.PaperSizeType>(pval, CXPaperFormat.PaperSizeType.Unspecified);
			pval = propStore.getPropertyValue(arl, "AdfFmtAlg", AdfFormatAlign.Center.ToString());
			m_lastAdfFormatAlign = CXStringUtil.StringToEnum<AdfFormatAlign>(pval, AdfFormatAlign.Center);
			m_lastChaAdfAlignForDuplex = propStore.getPropertyValue(arl, "AdfFmtAlgCha", false);
			//
			m_autoPreview = propStore.getPropertyValue(arl, "AutoPrev", false);
			// The base resolution is restored together with the selection so
			// GetScanWithLastSettings can tell whether to rescale it.
			m_lastSelectionArea.BaseResolution = propStore.getPropertyValue(arl, "SelBaseRes", 0);
			int selleft = propStore.getPropertyValue(arl, "SelLeft", 0);
			int seltop = propStore.getPropertyValue(arl, "SelTop", 0);
			int selwidth = propStore.getPropertyValue(arl, "SelWidth", 0);
			int selheight = propStore.getPropertyValue(arl, "SelHeight", 0);
			m_lastSelectionArea.Selection = new Rectangle(selleft, seltop, selwidth, selheight);
			int selfwidth = propStore.getPropertyValue(arl, "SelFWidth", 0);
			int selfheight = propStore.getPropertyValue(arl, "SelFHeight", 0);
			m_lastSelectionArea.FullSize = new Size(selfwidth, selfheight);
			pval = propStore.getPropertyValue(arl, "SelFmt", CXPaperFormat.PaperSizeType.Unspecified.ToString());
			m_lastSelectionArea.SelectionFormat = CXStringUtil.StringToEnum<CXPaperFormat.PaperSizeType>(pval, CXPaperFormat.PaperSizeType.Unspecified);
		}
		#endregion state save/restore


		#region prop
		//
		// prop
		//
		internal ImageSaveCtlr ImageSaveController
		{
			get
			{
				return m_imSaveCtlr;
			}
		}
		#endregion prop


		#region LastDevice
		// ------------------- LastDevice ---------------------

		private string LastDeviceID
		{
			get
			{
				return m_lastDeviceID;
			}
			set
			{
				// Storing "" instead of null means the field is non-null once it has been set; the
				// initial field value is null until then.
				if (value != m_lastDeviceID)
				{
					if (null == value)
					{
						m_lastDeviceID = "";
					}
					else
					{
						m_lastDeviceID = value;
					}
				}
			}
		}


		private string LastDeviceName
		{
			get
			{
				return m_lastDeviceName;
			}
			set
			{
				if (value != m_lastDeviceName)
				{
					if (null == value)
					{
						m_lastDeviceName = "";
					}
					else
					{
						m_lastDeviceName = value;
					}
				}
			}
		}
		#endregion LastDevice


		/// <summary>
		/// Loads a format string by resource key and puts the display text of the StnDialog call
		/// type into its placeholder; the result is used as the hint text in the scan error
		/// messages.
		/// </summary>
		private string FormatStnDialogMenuText(string aKey)
		{
			string str1 = Valrozo.CYREZA.CXResMan.RM.GetString(aKey);
			string str2 = ScanTypeCmd.GetText(ScannerCallType.StnDialog);
			string retVal = string.Format(str1, str2);
			//
			return retVal;
		}


		private Rectangle EnsureValidLastDialogBounds(Size aMinSize)
		{
			// Empty is returned when no bounds are remembered or when the adjusted bounds still do
			// not fit the working area.
			Rectangle retVal = Rectangle.Empty;
			//
			if (!m_lastScanDialogBounds.IsEmpty)
			{
				// Screen.GetWorkingArea picks the screen that holds the saved rectangle, excluding
				// taskbars.
				Rectangle workArea = System.Windows.Forms.Screen.GetWorkingArea(m_lastScanDialogBounds);
				if (workArea.Contains(m_lastScanDialogBounds))
				{
					retVal = m_lastScanDialogBounds;
				}
				else
				{
					// try to recover
					int myboundsl = Math.Max(workArea.Left, m_lastScanDialogBounds.Left);
					// Each edge is moved inside the area and each size is raised to at least the
					// dialog's minimum.
					int myboundst = Math.Max(workArea.Top, m_lastScanDialogBounds.Top);
					int myboundsw = Math.Max(aMinSize.Width, m_lastScanDialogBounds.Width);
					int myboundsh = Math.Max(aMinSize.Height, m_lastScanDialogBounds.Height);
					// Example: with a work area of (0,0,1920,1040), saved bounds of
					// (1800,100,400,300) and a 300x200 minimum, the right edge is 2200, which is
					// past 1920. The width of 400 fits, so left becomes 1800-280=1520, and
					// (1520,100,400,300) is returned.
					int myboundsr = myboundsl + myboundsw;
					int wabd1 = workArea.Left + workArea.Width;
					if (myboundsr > wabd1)
					{
						// A dialog wider than the area is clamped to the area's left edge and full
						// width; a narrower one is only shifted left. Height is handled the same
						// way against the bottom edge.
						if (myboundsw > workArea.Width)
						{
							myboundsl = workArea.Left;
							myboundsw = workArea.Width;
						}
						else
						{
							myboundsl -= myboundsr - wabd1;
						}
					}
					int myboundsb = myboundst + myboundsh;
					int wabd2 = workArea.Top + workArea.Height;
					if (myboundsb > wabd2)
					{
						if (myboundsh > workArea.Height)
						{
							myboundst = workArea.Top;
							myboundsh = workArea.Height;
						}
						else
						{
							myboundst -= myboundsb - wabd2;
						}
					}
					//
					Rectangle newBounds = new Rectangle(myboundsl, myboundst, myboundsw, myboundsh);
					if (workArea.Contains(newBounds))
					{
						retVal = newBounds;
					}
				}
			}
			//
			return retVal;
		}


		#region public functions
		//
		// ----------------- getScan ------------------------
		// options: perform with latest conditions / dialog.
		//
		public void Perform(ScannerCallType aScannerCallMode)
		{
			// Without WIA no scan is tried; a message with hints is shown instead.
			if (CXWiaScanner.IsWIAAvailable())
			{
				Image myimage = null;
				//
				try
				{
					myimage = this.GetScan(aScannerCallMode);
					//
					if (null != myimage)
					{
						// the image goes to the clipboard even if the link file does not exist after the new scan
						if (m_imSaveCtlr.CopyToClipboard)
						{
							Clipboard.SetImage(myimage);
						}
						// Saving happens only when the link file check passes; the clipboard copy
						// above does not depend on it.
						if (AppConnector.Inst.CheckForExistingLinkFile())
						{
							m_imSaveCtlr.SaveNewImage(myimage, "dlgImDevScanSaveDlgTitle", "dlgImDevFileSaveDlgFlt", null);
						}
					}
				}
				catch (SavePermException savex)
				{
					CXMessageBox.ShowMessage(savex.Message, savex.Explanation);
				}
				catch (CXStnException appex)
				{
					CXMessageBox.ShowAppExceptionError(appex);
				}
				catch (Exception sysex)
				{
					CXMessageBox.ShowSysExceptionError(sysex);
				}
				finally
				{
					// The image is disposed here, after the clipboard copy and the save, whether
					// they succeeded or threw.
					if (null != myimage)
					{
						myimage.Dispose();
					}
				}
			}
			else
			{
				string caption = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoScanTitle");
				StringBuilder msg = new StringBuilder();
				msg.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoWia"));
				// The message is the main text, then hints numbered 1 and 2, then an unnumbered
				// third hint, with blank lines between them.
				msg.Append("\n\n1. ");
				msg.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoWiaHnt1"));
				msg.Append("\n\n2. ");
				msg.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoWiaHnt2"));
				msg.Append("\n\n");
				msg.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoWiaHnt3"));
				//
				CXMessageBox.ShowMessage(CXIconType.None, caption, msg.ToString(), CXMessageType.Close, (ICXHelpTopic)null);
			}
		}


		// ------------------ GetScan --------------------
		private Image GetScan(ScannerCallType aScannerCallMode)
		{
			Image retval = null;
			//
			try
			{
				// A call type not listed here leaves the result null. Errors are shown here and
				// null is returned, so Perform then does nothing. This includes WIA errors that
				// GetScanWithLastSettings rethrows.
				switch (aScannerCallMode)
				{
					case ScannerCallType.LastUsed:
						retval = GetScanWithLastSettings();
						break;

					case ScannerCallType.StnDialog:
						retval = GetScanWithStnDialog();
						break;

					case ScannerCallType.WiaDialog:
						retval = GetScanWithWiaDialog();
						break;
				}
			}
			catch (CXWiaException wiaex)
			{
				string caption = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoScanTitle");
				CXWiaScanDialog.ShowCXWiaExceptionMessageBox(wiaex, caption);
			}
			catch (Exception ex)
			{
				CXMessageBox.ShowSysExceptionError(ex);
			}
			//
			return retval;
		}


		// ------------------- GetScanWithLastSettings ---------------------
		private Image GetScanWithLastSettings()
		{
			Image retVal = null;
			//
			if (!string.IsNullOrEmpty(m_lastDeviceID))
			{
				CXWiaScanner mycxscan = new CXWiaScanner();
				try
				{
					Form stwin = Valrozo.CYREZA.CXWinApplication.CurrentApplication.StartWindow;
					try
					{
						// The wait cursor on the start window is reset in the finally block even
						// if the scan throws.
						stwin.Cursor = Cursors.WaitCursor;
						//
						if (mycxscan.CheckDeviceStatus(m_lastDeviceID, m_lastScannerSelect))
						{
							mycxscan.HandlingSelect = m_lastScannerSelect;
							mycxscan.ImageIntents = m_lastScannerImageIntents;
							// The one remembered resolution is used for both axes.
							mycxscan.HorizontalResolution = m_lastResolution;
							mycxscan.VerticalResolution = m_lastResolution;
							//
							// select/adf - relevant
							if (m_lastScannerSelect == ScannerSelect.Flatbed)
							{
								// Without a stored selection, no start position or extent is set.
								if (m_lastSelectionArea.HasSelection)
								{
									Rectangle newSel = m_lastSelectionArea.Selection;
									// A selection made at another resolution is rescaled through
									// TransformSelection before it is applied.
									if (m_lastResolution != m_lastSelectionArea.BaseResolution)
									{
										newSel = m_lastSelectionArea.TransformSelection(m_lastResolution, Size.Empty);
									}
									mycxscan.HorizontalStartPosition = newSel.Left;
									mycxscan.VerticalStartPosition = newSel.Top;
									mycxscan.HorizontalExtent = newSel.Width;
									mycxscan.VerticalExtent = newSel.Height;
								}
							}
							else
							{
								// Every mode other than Flatbed takes this branch and uses the
								// remembered paper format and alignment.
								CXPaperFormat myPaperFormat = CXPaperFormat.GetPaperFormat(m_lastAdfFormatType);
								mycxscan.SetAdfParams(myPaperFormat, m_lastAdfFormatAlign, m_lastChaAdfAlignForDuplex);
							}
							//
							retVal = mycxscan.ScanToImage(m_lastDeviceID);
						}
					}
					finally
					{
						stwin.Cursor = Cursors.Default;
					}
				}
				catch (CXWiaException wiaex)
				{
					// Only DeviceNotFound is handled here, with a message naming the last device;
					// other WIA errors are rethrown to GetScan.
					if (wiaex.ErrorCode == CXWiaError.DeviceNotFound)
					{
						string caption = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoScanTitle");
						string msg = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanLastDevNotFnd");
						msg = string.Format(msg, m_lastDeviceName);
						msg = msg + "\n\n" + this.FormatStnDialogMenuText("msgErrScanLastDevNotFndHnt");
						CXMessageBox.ShowMessage(CXIconType.None, caption, msg, CXMessageType.Close, (ICXHelpTopic)null);
					}
					else
					{
						throw wiaex;
					}
				}
				finally
				{
					// The scanner is disposed on every path, including the rethrow.
					mycxscan.Dispose();
				}
			}
			else
			{
				string caption = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoScanTitle");
				string msg = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrScanNoLastDev");
				msg = string.Format(msg, m_lastDeviceName);
				msg = msg + "\n\n" + this.FormatStnDialogMenuText("msgErrScanNoLastDevHnt");
				CXMessageBox.ShowMessage(CXIconType.None, caption, msg, CXMessageType.Close, (ICXHelpTopic)null);
			}
			//
			return retVal;
		}


		// ----------------- GetScanWithStnDialog -----------------------
		private Image GetScanWithStnDialog()
		{
			Image retVal = null;
			CXWiaScanDialog mydlg = null;
			//
			Form stwin = Valrozo.CYREZA.CXWinApplication.CurrentApplication.StartWindow;
			try
			{
				stwin.Cursor = Cursors.WaitCursor;
				//
				mydlg = new CXWiaScanDialog();
				if (null != mydlg)
				{
					// If InitWith returns false, no dialog is shown and null is returned.
					if (mydlg.InitWith(m_lastDeviceID, m_lastDeviceName, m_lastScannerSelect, m_lastScannerImageIntents, m_lastResolution, m_lastSelectionArea.Clone(), m_autoPreview))
					{
						mydlg.InitAdfFormat(m_lastAdfFormatType, m_lastAdfFormatAlign, m_lastChaAdfAlignForDuplex);
						// Bounds are applied only if they pass validation; the Manual start
						// position makes WinForms honor the assigned Bounds instead of placing the
						// form itself.
						Rectangle myBounds = EnsureValidLastDialogBounds(mydlg.MinimumSize);
						if (!myBounds.IsEmpty)
						{
							mydlg.StartPosition = FormStartPosition.Manual;
							mydlg.Bounds = myBounds;
						}
						DialogResult dlgresult = mydlg.ShowDialog(stwin);
						// After OK, the flatbed mode replaces only the selection and the ADF mode
						// replaces only the ADF settings, so the other group keeps its previous
						// values for a later mode switch.
						if (dlgresult == DialogResult.OK)
						{
							retVal = mydlg.ScannedImage;
							this.LastDeviceID = mydlg.CurrentScanner.DeviceID;
							this.LastDeviceName = mydlg.CurrentScanner.Name;
							//
							m_lastScannerSelect = mydlg.ScannerMode;
							m_lastScannerImageIntents = mydlg.ColorType;
							m_lastResolution = mydlg.Resolution;
							if (m_lastScannerSelect == ScannerSelect.Flatbed)
							{
								m_lastSelectionArea = mydlg.SelectionArea;
							}
							else
							{
								m_lastAdfFormatType = mydlg.AdfFormatType;
								m_lastAdfFormatAlign = mydlg.AdfFormatAlign;
								m_lastChaAdfAlignForDuplex = mydlg.AdfFormatAlignDuplexCha;
							}
							m_autoPreview = mydlg.AutoPreview;
							m_lastScanDialogBounds = mydlg.Bounds;
						}
					}
				}
			}
			finally
			{
				stwin.Cursor = Cursors.Default;
				if (null != mydlg)
				{
					// The dialog's L_Dispose runs before the standard Dispose, and both run even
					// when showing the dialog throws.
					mydlg.L_Dispose();
					mydlg.Dispose();
					mydlg = null;
				}
			}
			//
			return retVal;
		}


		// ---------------------- GetScanWithWiaDialog ----------------------
		private Image GetScanWithWiaDialog()
		{
			// This mode neither reads nor updates the remembered settings or dialog bounds.
			Image retVal = null;
			CXWiaScanner mycxscan = null;
			//
			try
			{
				mycxscan = new CXWiaScanner();
				retVal = mycxscan.ScanToImageWithWIADialogs();
			}
			finally
			{
				if (null != mycxscan)
				{
					mycxscan.Dispose();
				}
			}
			//
			return retVal;
		}
		#endregion
	}
	#endregion ScanCtlr
}
