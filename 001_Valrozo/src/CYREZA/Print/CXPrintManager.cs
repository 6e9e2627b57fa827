/*
 * Keeps one shared set of page and printer settings, first taken from a PrintDocument's defaults
 * and later replaced by what the user accepts in the page setup dialog. The dialog works on
 * clones, so a cancelled dialog leaves the stored settings unchanged. The settings are saved to
 * and restored from a property store under the key path plus "prntMan" and "pageSettings", with
 * paper size and source stored by their Kind name. When no valid printer exists, both settings
 * stay null, and saving, restoring and the dialog do nothing.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;

using Valrozo.CYREZA.Print.Cmd;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Print {
	public class CXPrintManager: ICXStatePersistComp {
		/// <summary>
		/// When set, the page setup dialog receives margins converted from display units to tenths
		/// of a millimeter before it is shown. That works around the Windows dialog; Mono's dialog
		/// converts the margins itself, so there it stays off (else each OK grows them 2.54 times).
		/// </summary>
		private static bool sWAConvertFlag=(Type.GetType("Mono.Runtime") == null);
		/// <summary>
		/// Created lazily by Inst; its construction reads the default printer settings.
		/// </summary>
		private static CXPrintManager sInstance;
		private CXPageSettingsCmd m_pageSettingsCmd;
		private PageSettings m_pageSettings;
		private PrinterSettings m_printerSettings;

		private CXPrintManager() {
			L_Init();
		}
		private void L_Init() {
			InitCmds();
			InitPageSettings();
		}
		private void InitCmds() {
			m_pageSettingsCmd = new CXPageSettingsCmd();
		}
		private void InitPageSettings() {
			// On InvalidPrinterException the error is shown and the fields stay as they were, so
			// callers must check them for null. The document is disposed, but the settings objects
			// taken from it are kept.
			PrintDocument pd = null;
			try {
				pd=new PrintDocument();
				m_pageSettings = pd.DefaultPageSettings;
				m_printerSettings = pd.PrinterSettings;
			}
			catch (InvalidPrinterException ex) {
				CXMessageBox.ShowSysExceptionError(ex);
			}
			finally {
				if(pd != null) pd.Dispose();
			}
		}

		#region ICXStatePersistComp
		public void saveState(ArrayList al, ICXPropStorage propStore) {
			// Copies the caller's key path so it is not changed; for example ["app"] becomes
			// ["app", "prntMan", "pageSettings"].
			ArrayList pmLst = new ArrayList(al);
			pmLst.Add("prntMan");
			if(this.m_printerSettings != null && this.m_printerSettings.IsValid && m_pageSettings != null) {
				pmLst.Add("pageSettings");
				propStore.setPropertyValue(pmLst,"landscape",m_pageSettings.Landscape);
				propStore.setPropertyValue(pmLst,"margTop",m_pageSettings.Margins.Top);
				propStore.setPropertyValue(pmLst,"margRight",m_pageSettings.Margins.Right);
				propStore.setPropertyValue(pmLst,"margBottom",m_pageSettings.Margins.Bottom);
				propStore.setPropertyValue(pmLst,"margLeft",m_pageSettings.Margins.Left);
				// Size and source are saved by Kind name, so restoring matches them against the
				// current printer's lists and not by exact paper name.
				propStore.setPropertyValue(pmLst,"paperSizeName",m_pageSettings.PaperSize.Kind.ToString());
				propStore.setPropertyValue(pmLst,"paperSourceName",m_pageSettings.PaperSource.Kind.ToString());
			}
		}
		public void restoreState(ArrayList al, ICXPropStorage propStore) {
			ArrayList pmLst = new ArrayList(al);
			pmLst.Add("prntMan");
			if(this.m_printerSettings != null && this.m_printerSettings.IsValid && m_pageSettings != null) {
				pmLst.Add("pageSettings");
				string paperSizeName = propStore.getPropertyValue(pmLst, "paperSizeName", "");
				// Nothing is restored unless a stored paper size name exists and the current
				// printer offers that Kind.
				if(!String.IsNullOrEmpty(paperSizeName)) {
					PaperSize pSize = GetPaperSize(paperSizeName);
					if(pSize != null) {
						try {
							string paperSourceName=propStore.getPropertyValue(pmLst, "paperSourceName", "");
							if(!String.IsNullOrEmpty(paperSourceName)) {
								PaperSource pSrc=GetPaperSource(paperSourceName);
								if(pSrc != null) {
									// The source is applied before the size and only when the
									// printer has a source of that Kind; otherwise the current
									// source stays.
									m_pageSettings.PaperSource=pSrc;
								}
							}
							m_pageSettings.PaperSize = pSize;
							m_pageSettings.Landscape = propStore.getPropertyValue(pmLst,"landscape",false);
							// -1 marks a missing value; the margins are replaced only when all
							// four were stored.
							int marginTop = propStore.getPropertyValue(pmLst,"margTop",-1);
							int marginRight = propStore.getPropertyValue(pmLst,"margRight",-1);
							int marginBottom = propStore.getPropertyValue(pmLst,"margBottom",-1);
							int marginLeft = propStore.getPropertyValue(pmLst,"margLeft",-1);
							if(marginTop >=0 && marginRight >= 0 && marginBottom >= 0 && marginLeft >=0 ) {
								Margins marg=new Margins(marginLeft, marginRight, marginTop, marginBottom);
								m_pageSettings.Margins = marg;
							}
						}
						catch(ArgumentException ex) {
							// A rejected value stops the restore, and whatever was assigned before
							// it stays applied.
							CXWAUtil.L_Ignore(ex);
						}
						catch (InvalidPrinterException ex) {
							CXWAUtil.L_Ignore(ex);
						}
					}
				}
			}
		}
		#endregion

		public static CXPrintManager Inst {
			get {
				// The first access builds the instance and may show a printer error message box.
				if(sInstance==null) sInstance=new CXPrintManager();
				return sInstance;
			}
		}
		public static bool WAConvertFlag {
			get { return sWAConvertFlag; }
			set { sWAConvertFlag=value;	}
		}
		internal void AddFileCommands(CXCommandGroup aCmdGrp) {
			aCmdGrp.add(m_pageSettingsCmd);
		}
		public PageSettings CurrentPageSettings {
			get { return m_pageSettings; }
		}
		public PrinterSettings CurrentPrinterSettings {
			get { return m_printerSettings; }
		}

		public void PerformPageSettingsDialog() {
			// Retries setup after an earlier failure, then returns quietly if there is still no
			// printer, because InitPageSettings has already shown the error.
			if(this.m_pageSettings == null || this.m_printerSettings == null) InitPageSettings();
			if(this.m_pageSettings == null || this.m_printerSettings == null) return;
			PageSetupDialog psDlg = null;
			try {
				psDlg = new PageSetupDialog();

				// Cloning keeps the stored settings untouched if the dialog is cancelled or
				// throws.
				psDlg.PageSettings = (PageSettings)this.m_pageSettings.Clone();
				// Display units are hundredths of an inch, so a margin of 100 is given to the
				// dialog as 254.
				if(sWAConvertFlag) psDlg.PageSettings.Margins=System.Drawing.Printing.PrinterUnitConvert.Convert(psDlg.PageSettings.Margins, System.Drawing.Printing.PrinterUnit.Display, System.Drawing.Printing.PrinterUnit.TenthsOfAMillimeter);
				psDlg.PrinterSettings = (PrinterSettings)this.m_printerSettings.Clone();
				DialogResult dr = psDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
				if(dr == DialogResult.OK) {
					// Only OK replaces the stored settings, with the dialog's edited copies.
					m_pageSettings = psDlg.PageSettings;
					m_printerSettings = psDlg.PrinterSettings;
				}
			}
			catch (InvalidPrinterException ex) {
				CXMessageBox.ShowSysExceptionError(ex);
			}
			finally {
				if(psDlg != null) psDlg.Dispose();
			}
		}
		#region helper
		/// <summary>
		/// Returns the first size whose Kind name matches, or null; several sizes of Kind Custom
		/// would all match, and the first one wins.
		/// </summary>
		private PaperSize GetPaperSize(string kindName) {
			PaperSize pSize = null;
			foreach(PaperSize size in m_printerSettings.PaperSizes) {
				if(size.Kind.ToString() == kindName) {
					pSize=size;
					break;
				}
			}
			return pSize;
		}
		/// <summary>
		/// Same first-match-by-Kind search over the printer's paper sources, null when none match.
		/// </summary>
		private PaperSource GetPaperSource(string kindName) {
			PaperSource pSrc = null;
			foreach(PaperSource src in m_printerSettings.PaperSources) {
				if(src.Kind.ToString() == kindName) {
					pSrc=src;
					break;
				}
			}
			return pSrc;
		}
		#endregion
	}
}
