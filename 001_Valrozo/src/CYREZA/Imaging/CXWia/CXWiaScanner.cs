/*
 * Drives WIA scanners from .NET. It lists scanners, reads their capability, status and allowed
 * settings, configures a scan, and turns the transferred WIA ImageFile into a GDI+ Image or a
 * saved file. A lazily created WIA CommonDialog and DeviceManager are shared by all calls and
 * released by Dispose, while the Device, Item, Property and Vector objects obtained per call are
 * released in finally blocks. A device scan runs GetDevice, GetDeviceItem, SetItemProperties,
 * SetDeviceProperties and ShowTransfer, then overwrites the settings fields with what the driver
 * reports. BuildImage crops non-flatbed scans to an optional paper format and joins two-frame
 * results into one image. Caught errors are mostly rethrown as CXWiaException, while probes such
 * as HasProperty swallow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WIA;

using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Imaging.CXWia
{
    public partial class CXWiaScanner
    {
        /// <summary>
        /// Besides being the start value for both axes, SetItemProperties writes this value as a
        /// second attempt when the driver rejects the requested resolution.
        /// </summary>
        private const int CYREZA_RESOLUTION = 200;     // vorausgewählte Auflösung

        /// <summary>
        /// Resource-key prefix: CheckDeviceStatus appends the ScannerSelect name, so for Feed the
        /// key becomes dlgCXWiaCyrezaScanScTypeFeed, whose text is formatted into the warning
        /// title.
        /// </summary>
        public const string CYREZA_SCMODE_BASE_GLOBALID = "dlgCXWiaCyrezaScanScType";
        public const string CYREZA_IMGINT_BASE_GLOBALID = "dlgCXWiaCyrezaScanIIType";

        /// <summary>
        /// Wird hier einmalig verwendet.
        /// </summary>
        private WIA.CommonDialog m_wiaComDialog = null;

        /// <summary>
        /// Wird einmalig für diese Instanz verwendet.
        /// </summary>
        private DeviceManager m_wiaDevManager = null;

        /// <summary>
        /// Zeigt ob bereits ein Aufruf von Disposed stattgefunden hat.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Requested colour mode. SetItemProperties replaces it with the intent the driver reports
        /// after writing, or with Unspecified if that read fails. Unspecified then makes later
        /// scans skip the intent and format writes entirely.
        /// </summary>
        private ScannerImageIntents m_scannerImageIntents = ScannerImageIntents.Color;
        /// <summary>
        /// Requested resolutions in dpi. After each scan setup they hold the values read back from
        /// the item. ApplyAdfFormatting uses the larger of the two to turn the paper size into
        /// pixels.
        /// </summary>
        private int             m_horizontalResolution = CYREZA_RESOLUTION;
        private int             m_verticalResolution = CYREZA_RESOLUTION;
        /// <summary>
        /// Feeder, flatbed, duplex or front-only choice. AltScannerSelect replaces it with the mode
        /// decoded from the driver's read-back value, and AltPagesSet and BuildImage then act on
        /// that decoded mode rather than on the one set by the caller.
        /// </summary>
        private ScannerSelect   m_handlingSelect = ScannerSelect.Unspecified;
        /// <summary>
        /// Flatbed scan window. Start positions are clamped to at least zero, and extents are only
        /// written when positive. The driver's read-back values overwrite these fields, and they
        /// are not used outside Flatbed mode.
        /// </summary>
        private int             m_horizontalStartPos = 0;
        private int             m_verticalStartPos = 0;
        private int             m_horizontalExtent = 0;
        private int             m_verticalExtent = 0;
        /// <summary>
        /// Paper format, alignment and mirror flag for cropping non-flatbed scans, set together
        /// through SetAdfParams. A null format, or one whose paper size is Unspecified, turns
        /// cropping off.
        /// </summary>
        private CXPaperFormat   m_adfFormat = null;
        private AdfFormatAlign  m_adfFormatAlign = AdfFormatAlign.Center;
        /// <summary>
        /// When true, the second image of a two-frame result gets the opposite left/right alignment
        /// in ApplyAdfFormatting. Center alignment is not affected.
        /// </summary>
        private bool            m_chaAdfAlignForDuplex = false;

        /// <summary>
        /// When true, CoreScan stores formatted dumps of the device and item properties after each
        /// device scan in the two arrays below. Otherwise CoreScan clears them, and the
        /// dialog-based scans clear them in any case.
        /// </summary>
        private bool    m_storeLastProperties = false;
        private string[] m_lastDeviceProperties = null;
        private string[] m_lastItemProperties = null;
        
        #region Initialisierung
        
        /// <summary>
        /// L_Init repeats the field initializers for intent, resolutions, snapshot flag and ADF
        /// settings. Handling mode, start positions and extents keep only their initializer values.
        /// </summary>
        public CXWiaScanner()
        {
            L_Init();
        }
    
        /// <summary>
        /// Freigeben des Managed-Ressourcen-Code für den Fall, daß
        /// die Instanz nicht explizit geschlossen wird.
        /// </summary>
        ~CXWiaScanner()
        {
            // Ressourcen werden in diesem Fall in einer nicht bestimmbaren
            // Reihenfolge freigegeben.

            Dispose(false);
        }

        /// <summary>
        /// Freigabe der Managed und Unmanaged-Ressourcen.
        /// </summary>
        public void Dispose()
        {
            // wurde die Klasse bereits expliziet oder implizit geschlossen
            // so muß der Finalisierer nicht mehr aufgerufen werden.

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The explicit path and the finalizer path release the dialog and device manager the same
        /// way, since the disposing branch adds nothing. m_disposed turns every later call into a
        /// no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // prüfe ob bereits freigegeben
            if (!this.m_disposed)
            {
                if (disposing)
                {
                    // wenn disposing==true dann Aufruf durch Client-Code.
                    // Im Falle von disposing==false erfolgt der Aufruf
                    // durch den Finalizer.
                }
                
                // WIA-spezifische Ressoucen freigeben
                ReleaseComDialog();
                ReleaseDevManager();
                this.m_disposed=true;
            }
        }

        /// <summary>
        /// Clearing the field lets the lazy WIADeviceManager getter build a fresh manager if the
        /// instance is used after release.
        /// </summary>
        private void ReleaseDevManager()
        {
            if (m_wiaDevManager != null)
            {
                ReleaseWiaObject(m_wiaDevManager);
                m_wiaDevManager = null;
            }
        }

        /// <summary>
        /// Same release-then-clear pattern for the dialog, so WIACommonDialog could recreate it on
        /// the next access.
        /// </summary>
        private void ReleaseComDialog()
        {
            if (m_wiaComDialog != null)
            {
                ReleaseWiaObject(m_wiaComDialog);
                m_wiaComDialog = null;
            }
        }

        /// <summary>
        /// Gibt ein WIA-Objekt frei; nur COM-Objekte tragen einen Referenzzähler, andere
        /// Instanzen (ohne COM-Wrapper) überläßt man dem Garbage-Collector.
        /// </summary>
        private static void ReleaseWiaObject(object aWiaObject)
        {
            // ReleaseComObject lowers the runtime callable wrapper's reference count once. Its
            // return value is not checked here.
            if (Marshal.IsComObject(aWiaObject))
            {
                Marshal.ReleaseComObject(aWiaObject);
            }
        }

        /// <summary>
        /// Resets the core defaults: colour, 200 dpi on both axes, no property snapshot, no ADF
        /// paper format, centred alignment without duplex mirroring.
        /// </summary>
        private void L_Init()
        {
            m_scannerImageIntents = ScannerImageIntents.Color;
            m_horizontalResolution = CYREZA_RESOLUTION;
            m_verticalResolution = CYREZA_RESOLUTION;
            m_storeLastProperties = false;
            m_adfFormat = null;
            m_adfFormatAlign = AdfFormatAlign.Center;
            m_chaAdfAlignForDuplex = false;
        }
        
        /// <summary>
        /// Prüft ob WIA an dieser Maschine verfügbar ist.
        /// </summary>
        public static bool IsWIAAvailable()
        {
            bool isAvail = false;
            DeviceManager dm = null;
            // Availability is probed by constructing a DeviceManager. If the WIA COM class cannot
            // be created, the constructor throws and false is returned. On success the probe
            // object is released straight away in finally and true is returned.
            try
            {
                dm = new WIA.DeviceManager();
                isAvail = (dm != null);
            }
            catch
            {
                isAvail = false;
            }
            finally
            {
                if (dm != null)
                {
                    ReleaseWiaObject(dm);
                    dm = null;
                }
            }
            return isAvail;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The setters here store values without any range check. The driver decides what is
        /// accepted when SetItemProperties and SetDeviceProperties write them, and the fields are
        /// then overwritten with what it reports.
        /// </summary>
        public ScannerSelect HandlingSelect
        {
            get { return this.m_handlingSelect; }
            set { m_handlingSelect = value; }
        }

        public ScannerImageIntents ImageIntents
        {
            get { return this.m_scannerImageIntents; }
            set { this.m_scannerImageIntents = value; }
        }

        public int HorizontalResolution
        {
            get { return m_horizontalResolution; }
            set { m_horizontalResolution = value; }
        }

        public int VerticalResolution
        {
            get { return m_verticalResolution; }
            set { m_verticalResolution = value; }
        }

        /// <summary>
        /// Start positions and extents are only sent in Flatbed mode. After a flatbed scan the
        /// getters return what the driver reported, which can differ from what was set.
        /// </summary>
        public int HorizontalStartPosition
        {
            get { return m_horizontalStartPos; }
            set { m_horizontalStartPos = value; }
        }

        public int VerticalStartPosition
        {
            get { return m_verticalStartPos; }
            set { m_verticalStartPos = value; }
        }

        public int HorizontalExtent
        {
            get { return m_horizontalExtent; }
            set { m_horizontalExtent = value; }
        }

        public int VerticalExtent
        {
            get { return m_verticalExtent; }
            set { m_verticalExtent = value; }
        }

        /// <summary>
        /// Controls the property snapshot that CoreScan writes into LastDeviceProperties and
        /// LastItemProperties.
        /// </summary>
        public bool StoreLastProperties
        {
            get { return m_storeLastProperties; }
            set { m_storeLastProperties = value;}
        }

        /// <summary>
        /// Null until a device scan runs with StoreLastProperties set. Each scan replaces the array
        /// rather than adding to it.
        /// </summary>
        public string[] LastDeviceProperties
        {
            get { return m_lastDeviceProperties; }
        }

        public string[] LastItemProperties
        {
            get { return m_lastItemProperties; }
        }

        /// <summary>
        /// Reads the device status word and decides whether a scan in the requested mode may go
        /// ahead, asking the user when the matching ready flag is missing. Any exception while
        /// reading the status is shown in a message box, and the method then returns false.
        /// </summary>
        public bool CheckDeviceStatus(string aDeviceID, ScannerSelect aDestScannerMode)
        {
            bool canUse = false;
            try
            {
                int devStatus = this.GetScannerStatus(aDeviceID);
                // A status of 0 or an Unspecified target mode skips every flag check and returns
                // true without a prompt.
                if (devStatus == 0 || aDestScannerMode == ScannerSelect.Unspecified)
                {
                    // Gerät ist OK oder Prüfkriterium nicht vorhanden
                    canUse = true;
                }
                else
                {
                    // Duplex and FrontOnly both test the duplex-ready flag. A mode with no case
                    // leaves canUse false and so always reaches the prompt.
                    switch (aDestScannerMode)
                    {
                        case ScannerSelect.Feed:
                            canUse = this.ScannerStatusIsFeedReady(devStatus);
                            break;
                        case ScannerSelect.Flatbed:
                            canUse = this.ScannerStatusIsFlatReady(devStatus);
                            break;
                        case ScannerSelect.Duplex:
                        case ScannerSelect.FrontOnly:
                            canUse = this.ScannerStatusIsDuplexReady(devStatus);
                            break;
                    }

                    if (!canUse)
                    {
                        // Gerät ist offensichtlich nicht in einem Status, in dem man mit ihm scannen kann
                        string capt0 = CXResMan.RTM.GetString("msgErrWiaScanDevStatNotRdyTitle");
                        // For Feed the key becomes dlgCXWiaCyrezaScanScTypeFeed. Its localized
                        // text fills the placeholder of the title template.
                        string globId = CYREZA_SCMODE_BASE_GLOBALID + aDestScannerMode.ToString();
                        capt0 = String.Format(capt0, CXResMan.RTM.GetString(globId));

                        // Message body: first hint, the decoded status flags from
                        // GetScannerStatusText, second hint and the question, separated by blank
                        // lines.
                        StringBuilder sb = new StringBuilder();
                        sb.Append(CXResMan.RTM.GetString("msgErrWiaScanDevStatNotRdyHnt1"));
                        sb.Append("\n\n");
                        sb.Append(this.GetScannerStatusText(devStatus));
                        sb.Append("\n\n");
                        sb.Append(CXResMan.RTM.GetString("msgErrWiaScanDevStatNotRdyHnt2"));
                        sb.Append("\n\n");
                        sb.Append(CXResMan.RTM.GetString("msgErrWiaScanDevStatNotRdyQuest"));

                        string capt1 = sb.ToString();

                        CXDialogResult dlgRes = CXMessageBox.ShowMessage(CXIconType.Warning, capt0, capt1, CXMessageType.YesNo, null, CXDefaultButton.Btn0);

                        // Only a No answer sets canUse to true. Any other dialog result leaves it
                        // false.
                        if (dlgRes.DlgResult == System.Windows.Forms.DialogResult.No)
                        {
                            canUse = true;
                        }
                    }
                }
            }
            catch (CXWiaException wEx)
            {
                // eine spezielle Fehlerbehandlung
                
                string capt1 = CXResMan.RTM.GetString("msgErrWiaScanNoDevStatus");
                // A CXWiaException from the status read gets its own explanatory text. Every other
                // exception goes to the generic system error box, and both paths leave canUse
                // false.
                CXWiaScanDialog.ShowCXWiaExceptionMessageBox(wEx, capt1);
            }
            catch (Exception ex)
            {
                // eine allgemeine Fehlerbehandlung
                CXMessageBox.ShowSysExceptionError(ex);
            }

            return canUse;
        }

        #endregion

        #region Private WIA Properties

        /// <summary>
        /// Created on first access and kept for the instance's lifetime, so all dialog calls of
        /// this instance share one object until Dispose releases it.
        /// </summary>
        private WIA.CommonDialog WIACommonDialog
        {
            get
            {
                if (m_wiaComDialog == null)
                {
                    m_wiaComDialog = new WIA.CommonDialog();
                }
                return m_wiaComDialog;
            }
            set { m_wiaComDialog = value; }
        }

        /// <summary>
        /// Created lazily like the dialog. GetDevice and GetDevicesInfos enumerate its DeviceInfos,
        /// and it stays alive until Dispose.
        /// </summary>
        private WIA.DeviceManager WIADeviceManager
        {
            get
            {
                if (m_wiaDevManager == null)
                {
                    m_wiaDevManager = new WIA.DeviceManager();
                }
                return m_wiaDevManager;
            }
            set { m_wiaDevManager = value; }
        }
        #endregion

        /// <summary>
        /// Walks the manager's device list, skips non-scanner entries and connects to the first
        /// scanner whose ID matches exactly. A COM failure during enumeration or Connect goes
        /// through ThrowWIAException with the formatted retrieval message. The caller owns the
        /// returned Device and must release it.
        /// </summary>
        private Device GetDevice(string aDeviceID)
        {
            Device theResDevice = null;

            bool devFound = false;
            if (!String.IsNullOrEmpty(aDeviceID))
            {
                try
                {
                    foreach (DeviceInfo devInfo in this.WIADeviceManager.DeviceInfos)
                    {
                        if (devInfo.Type == WiaDeviceType.ScannerDeviceType)
                        {
                            if (devInfo.DeviceID == aDeviceID)
                            {
                                devFound = true;
                                // Connect opens a session on the scanner. The break stops at the
                                // first match, so an ID listed twice resolves to the first entry.
                                theResDevice = devInfo.Connect();
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaDevRetrievíng");
                    capt1 = String.Format(capt1, aDeviceID);
                    COMException comEx = ex as COMException;
                    if (comEx != null)
                    {
                        ThrowWIAException(capt1, comEx);
                    }
                    else
                    {
                        throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                    }
                }
            }

            // Paths that threw inside the loop have already left by exception. So only a null or
            // empty ID, or no matching scanner, gets here, and those end in DeviceNotFound with an
            // empty message.
            if (!devFound)
            {
                throw new CXWiaException("", CXWiaError.DeviceNotFound);
            }
            
            return theResDevice;
        }
        
        /// <summary>
        /// Returns the device's first item; WIA collections are 1-based, so index 1 is the first
        /// entry. A null device yields null, and a lookup failure is wrapped with the device ID in
        /// the message. The caller releases the returned item.
        /// </summary>
        private Item GetDeviceItem(Device aWiaDevice)
        {
            Item theResItem = null;
            if (aWiaDevice != null)
            {
                try
                {
                    theResItem = aWiaDevice.Items[1];
                }
                catch (Exception ex)
                {
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaGetDevItem");
                    capt1 = String.Format(capt1, aWiaDevice.DeviceID);
                    COMException comEx = ex as COMException;
                    if (comEx != null)
                    {
                        ThrowWIAException(capt1, comEx);
                    }
                    else
                    {
                        throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                    }
                }
            }
            return theResItem;
        }

        /// <summary>
        /// Builds one CXWiaScannerInfo per scanner entry, copying selected properties matched by
        /// their WIA display name. A value that fails to convert falls back to the localized
        /// unspecified text for strings, 0 for Type and 0.0 for the WIA version, so one bad
        /// property does not drop the scanner from the list.
        /// </summary>
        public List<CXWiaScannerInfo> GetDevicesInfos()
        {
            List<CXWiaScannerInfo> theResList = new List<CXWiaScannerInfo>();
            try
            {
                string unspecTxt = CXResMan.RTM.GetString("msgWiaScannerUnspecTxt");
                foreach (DeviceInfo devInfo in this.WIADeviceManager.DeviceInfos)
                {
                    CXWiaScannerInfo rdVal;

                    // Non-scanner devices get no entry. A scanner that lacks one of the matched
                    // names keeps that field unset.
                    if (devInfo.Type == WiaDeviceType.ScannerDeviceType)
                    {
                        rdVal = new CXWiaScannerInfo();
                        rdVal.DeviceID = devInfo.DeviceID;
                        foreach (Property devProp in devInfo.Properties)
                        {
                            switch (devProp.Name)
                            {
                                case "Name":
                                    try { rdVal.Name = System.Convert.ToString(devProp.get_Value()); }
                                    catch { rdVal.Name = unspecTxt; }
                                    break;
                                case "Description":
                                    try { rdVal.Description = System.Convert.ToString(devProp.get_Value()); }
                                    catch { rdVal.Description = unspecTxt; }
                                    break;
                                case "Manufacturer":
                                    try { rdVal.Manufacturer = System.Convert.ToString(devProp.get_Value()); }
                                    catch { rdVal.Manufacturer = unspecTxt; }
                                    break;
                                case "Driver Version":
                                    try { rdVal.DriverVersion = System.Convert.ToString(devProp.get_Value()); }
                                    catch { rdVal.DriverVersion = unspecTxt; }
                                    break;
                                case "Type":
                                    try { rdVal.Type = System.Convert.ToInt32(devProp.get_Value()); }
                                    catch { rdVal.Type = 0; }
                                    break;
                                case "WIA Version":
                                    // The value is turned into a string first and then parsed with
                                    // the current culture's number format. Any failure gives 0.0.
                                    try { rdVal.WiaVersion = System.Convert.ToDouble(System.Convert.ToString(devProp.get_Value())); }
                                    catch { rdVal.WiaVersion = 0.0; }
                                    break;
                            }
                        }
                        theResList.Add(rdVal);
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure while enumerating the list itself aborts the whole call instead of
                // returning the entries collected so far.
                string capt1 = CXResMan.RTM.GetString("msgErrWiaScannerListBuild");
                COMException comEx = ex as COMException;
                if (comEx != null)
                {
                    ThrowWIAException(capt1, comEx);
                }
                else
                {
                    throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                }
            }
            return theResList;
        }

        /// <summary>
        /// Shows the WIA device picker restricted to scanners, returns the chosen device's ID and
        /// releases the Device at once, so only the ID string leaves this method.
        /// </summary>
        public string SelectDeviceWithWIADialog()
        {
            string theResDeviceID = null;
            WIA.Device wiaDev = null;
            try
            {
                // Dialog anzeigen man wählt dann selber aus
                wiaDev = this.WIACommonDialog.ShowSelectDevice(WIA.WiaDeviceType.ScannerDeviceType, true, false);

                // The picker is called with CancelError false, so a cancel returns null instead of
                // raising an error, and the method then returns null.
                if (wiaDev != null)
                {
                    theResDeviceID = wiaDev.DeviceID;
                }
            }
            catch (Exception ex)
            {
                COMException comEx = ex as COMException;
                if (comEx != null)
                {
                    // COM failures keep the WIA error but get no extra message text.
                    ThrowWIAException(null, comEx);
                }
                else
                {
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaDevSelWithWiaDlg");
                    throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                }
            }
            finally
            {
                if (wiaDev != null)
                {
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            return theResDeviceID;
        }

        /// <summary>
        /// Scans with the stored settings and returns a GDI+ Image. The WIA ImageFile is released
        /// in finally whether conversion succeeded or not. A CXWiaException from the scan or the
        /// conversion passes on to the caller.
        /// </summary>
        public System.Drawing.Image ScanToImage(string aDeviceID)
        {
            Image scannedImage = null;
            WIA.ImageFile wiaImage = null;
            try
            {
                wiaImage = this.ScanFromDeviceID(aDeviceID);
                scannedImage = this.ConvertToImage(wiaImage);
            }
            finally
            {
                if (wiaImage != null)
                {
                    ReleaseWiaObject(wiaImage);
                    wiaImage = null;
                }
            }
            // ACHTUNG ! HIER HABEN WIR WIA-KOMPONENTEN IM EINZELEINSATZ VERWENDET !
            // ES GIBT BEI MEHRFACHEINSATZ VON WIA-KOMPONENTEN IDENTITÄTSPROBLEME.
            // Daher hier eine Erzwingung des Garbage-Collectors
            GC.Collect();
            // ACHTUNG !

            return scannedImage;
        }
        
        /// <summary>
        /// Same flow as ScanToImage but writes the WIA ImageFile straight to disk through
        /// SaveWiaImage. The result is false only when no image came back or the file name is null
        /// or empty, because save failures throw.
        /// </summary>
        public bool ScanToFile(string aDeviceID, string aFilename)
        {
            bool saveOK = false;
            WIA.ImageFile wiaImage = null;
            try
            {
                wiaImage = this.ScanFromDeviceID(aDeviceID);
                saveOK = this.SaveWiaImage(wiaImage, aFilename);
            }
            finally
            {
                if (wiaImage != null)
                {
                    ReleaseWiaObject(wiaImage);
                    wiaImage = null;
                }
            }
            // ACHTUNG ! HIER HABEN WIA-KOMPONENTEN IM EINZELEINSATZ VERWENDET !
            // ES GIBT BEI MEHRFACHEINSATZ VON WIA-KOMPONENTEN IDENTITÄTSPROBLEME.
            // Daher hier eine Erzwingung des Garbage-Collectors
            GC.Collect();
            // ACHTUNG !
            
            return saveOK;
        }

        /// <summary>
        /// Connects to the device, runs CoreScan and releases the Device in finally. An unknown ID
        /// throws DeviceNotFound before anything is configured or scanned.
        /// </summary>
        private ImageFile ScanFromDeviceID(string aDeviceID)
        {
            ImageFile scannedImage = null;

            WIA.Device wiaDev = null;
            try
            {
                wiaDev = this.GetDevice(aDeviceID);
                scannedImage = this.CoreScan(wiaDev);
            }
            finally
            {
                if (wiaDev != null)
                {
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }

            return scannedImage;
        }
        
        /// <summary>
        /// Configures and runs one transfer: item properties first, then handling mode and page
        /// count, then ShowTransfer. The finally block captures or clears the property snapshot and
        /// releases the item, so a snapshot also exists after a failed transfer.
        /// </summary>
        private ImageFile CoreScan(Device aWiaDevice)
        {
            ImageFile scannedImage = null;
            WIA.Item wiaDevItem = null;
            try
            {
                wiaDevItem = this.GetDeviceItem(aWiaDevice);

                if (wiaDevItem != null)
                {
                    // Order matters: SetDeviceProperties runs after the item settings and reads
                    // m_handlingSelect back from the driver, and its page-count step decides from
                    // that decoded mode.
                    this.SetItemProperties(wiaDevItem);
                    this.SetDeviceProperties(aWiaDevice, wiaDevItem);
                    // The format identifier is passed unchanged. With the last argument true, a
                    // cancelled transfer raises a COMException, which the catch below converts
                    // through ThrowWIAException.
                    scannedImage = (WIA.ImageFile)this.WIACommonDialog.ShowTransfer(wiaDevItem, "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}", true);
                }
            }
            catch (CXWiaException)
            {
                // Already-wrapped errors, such as a failed item lookup, pass through unchanged
                // instead of being wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                COMException comEx = ex as COMException;
                if (comEx != null)
                {
                    ThrowWIAException(null, comEx);
                }
                else
                {
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaCoreScan");
                    throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                }
            }
            finally
            {
                // ListDeviceProperties runs even when no item was obtained, so the device dump is
                // available without an item dump.
                if (m_storeLastProperties)
                {
                    if (wiaDevItem != null)
                    {
                        m_lastItemProperties = this.ListItemProperties(wiaDevItem);
                    }
                    m_lastDeviceProperties = this.ListDeviceProperties(aWiaDevice);
                }
                else
                {
                    m_lastDeviceProperties = null;
                    m_lastItemProperties = null;
                }
                if (wiaDevItem != null)
                {
                    ReleaseWiaObject(wiaDevItem);
                    wiaDevItem = null;
                }
            }
            
            return scannedImage;
        }

        /// <summary>
        /// Lets WIA's own dialogs choose device and settings, then converts the result. Of this
        /// class's settings, only m_handlingSelect and the ADF format still matter, because
        /// BuildImage applies cropping to any result unless the mode is Flatbed.
        /// </summary>
        public System.Drawing.Image ScanToImageWithWIADialogs()
        {
            Image scannedImage = null;
            WIA.ImageFile wiaImage = null;
            
            try
            {
                // Arguments: always show the device picker, use the common UI, and raise no error
                // on cancel. A cancelled dialog therefore yields a null ImageFile, which
                // ConvertToImage turns into a null result.
                wiaImage = this.WIACommonDialog.ShowAcquireImage(
                    WIA.WiaDeviceType.ScannerDeviceType,
                    WIA.WiaImageIntent.UnspecifiedIntent,
                    WIA.WiaImageBias.MaximizeQuality,
                    "{B96B3CAF-0728-11D3-9D7B-0000F81EF32E}",
                    true,
                    true,
                    false);

                scannedImage = this.ConvertToImage(wiaImage);
            }
            catch (CXWiaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                COMException comEx = ex as COMException;
                if (comEx != null)
                {
                    ThrowWIAException(null, comEx);
                }
                else
                {
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaScanTIWithWiaDlg");

                    // An out-of-memory failure is reported with its own error code and without the
                    // inner exception.
                    System.OutOfMemoryException oomEx = ex as System.OutOfMemoryException;
                    if (oomEx != null)
                    {
                        throw new CXWiaException(capt1, CXWiaError.OutOfMemory);
                    }
                    else
                    {
                        throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                    }
                }
            }
            finally
            {
                // This path takes no property snapshot, so both arrays are cleared.
                m_lastDeviceProperties = null;
                m_lastItemProperties = null;
                if (wiaImage != null)
                {
                    ReleaseWiaObject(wiaImage);
                    wiaImage = null;
                }
            }
            
            return scannedImage;
        }

        /// <summary>
        /// Dialog-driven counterpart of ScanToFile. A cancelled dialog gives a null ImageFile and
        /// therefore false, while save errors throw.
        /// </summary>
        public bool ScanToFileWithWIADialogs(string aFileName)
        {
            bool saveOK = false;
            WIA.ImageFile wiaImage = null;
            try
            {
                wiaImage = this.WIACommonDialog.ShowAcquireImage(
                    WIA.WiaDeviceType.ScannerDeviceType,
                    WIA.WiaImageIntent.UnspecifiedIntent,
                    WIA.WiaImageBias.MaximizeQuality,
                    "{B96B3CAF-0728-11D3-9D7B-0000F81EF32E}",
                    true,
                    true,
                    false);
                saveOK = this.SaveWiaImage(wiaImage, aFileName);
            }
            catch (CXWiaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                COMException comEx = ex as COMException;
                if (comEx != null)
                {
                    ThrowWIAException(null, comEx);
                }
                else
                {
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaScanTFWithWiaDlg");
                    throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                }
            }
            finally
            {
                m_lastDeviceProperties = null;
                m_lastItemProperties = null;
                if (wiaImage != null)
                {
                    ReleaseWiaObject(wiaImage);
                    wiaImage = null;
                }
            }
            return saveOK;
        }
        
        /// <summary>
        /// Null input gives null. Conversion errors are mapped like the other wrappers, and
        /// OutOfMemoryException gets its own error code without the inner exception.
        /// </summary>
        private Image ConvertToImage(WIA.ImageFile aWiaImage)
        {
            Image scannedImage = null;
            if (aWiaImage != null)
            {
                try
                {
                    scannedImage = this.BuildImage(aWiaImage);
                }
                catch (Exception ex)
                {
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaImageConverting");
                    COMException comEx = ex as COMException;
                    if (comEx != null)
                    {
                        ThrowWIAException(capt1, comEx);
                    }
                    else
                    {
                        System.OutOfMemoryException oomEx = ex as System.OutOfMemoryException;
                        if (oomEx != null)
                        {
                            throw new CXWiaException(capt1, CXWiaError.OutOfMemory);
                        }
                        else
                        {
                            throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                        }
                    }
                }
            }
            return scannedImage;
        }
        
        /// <summary>
        /// Single-frame files are decoded directly from their encoded bytes. Multi-frame files are
        /// split by ExtractImages, which returns at most two images, and two images are joined by
        /// CXImageUtil.GlueImages. Outside Flatbed mode each image passes through
        /// ApplyAdfFormatting, and a cropped copy replaces the uncropped one.
        /// </summary>
        private Image BuildImage(ImageFile aWiaImage)
        {
            Image theResultImage = null;
            
            if (aWiaImage.FrameCount <= 1)
            {
                Vector tmpVec = null;
                try
                {
                    tmpVec = aWiaImage.FileData;
                    // The MemoryStream is left open, because a GDI+ Image created by FromStream
                    // needs its stream for as long as the image lives.
                    theResultImage = Image.FromStream(new MemoryStream((byte[])tmpVec.get_BinaryData()));
                    // Bild entsprechend einpassen
                    if (theResultImage != null
                        && m_handlingSelect != ScannerSelect.Flatbed)
                    {
                        // ApplyAdfFormatting returns null when no paper format is set. In that
                        // case the decoded image is kept unchanged.
                        Image tmpImg = this.ApplyAdfFormatting(theResultImage, false);
                        if (tmpImg != null)
                        {
                            theResultImage.Dispose();
                            theResultImage = tmpImg;
                        }
                    }
                }
                finally
                {
                    if (tmpVec != null)
                    {
                        ReleaseWiaObject(tmpVec);
                        tmpVec = null;
                    }
                }
            }
            else
            {
                List<Image> imgList = null;
                try
                {
                    imgList = this.ExtractImages(aWiaImage);
                    if (imgList.Count > 0)
                    {
                        // The list images are disposed in finally, so a single image has to be
                        // cloned before it can be returned.
                        if (imgList.Count == 1)
                        {
                            theResultImage = CXImageUtil.Clone(imgList[0]);
                            // Bild entsprechend einpassen
                            if (theResultImage != null
                                && m_handlingSelect != ScannerSelect.Flatbed)
                            {
                                Image tmpImg = this.ApplyAdfFormatting(theResultImage, false);
                                if (tmpImg != null)
                                {
                                    theResultImage.Dispose();
                                    theResultImage = tmpImg;
                                }
                            }
                        }
                        else
                        {
                            Image img1 = imgList[0];
                            Image img1Fmt = null;
                            Image img2 = imgList[1];
                            Image img2Fmt = null;

                            // Bilder entsprechend einpassen
                            if (img1 != null && img2 != null
                                && m_handlingSelect != ScannerSelect.Flatbed)
                            {
                                // The second image is passed with isSecondDuplex true, so the
                                // mirror flag can swap its left/right alignment.
                                img1Fmt = this.ApplyAdfFormatting(img1, false);
                                if (img1Fmt != null)
                                {
                                    img1 = img1Fmt;
                                }
                                img2Fmt = this.ApplyAdfFormatting(img2, true);
                                if (img2Fmt != null)
                                {
                                    img2 = img2Fmt;
                                }
                            }

                            // The formatted copies are disposed right after gluing. The
                            // unformatted originals in imgList are disposed in finally with the
                            // rest of the list.
                            theResultImage = CXImageUtil.GlueImages(img1, img2);

                            if (img1Fmt != null)
                            {
                                img1Fmt.Dispose();
                            }
                            if (img2Fmt != null)
                            {
                                img2Fmt.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    if (imgList != null)
                    {
                        foreach (Image img in imgList)
                        {
                            img.Dispose();
                        }
                        imgList.Clear();
                    }
                }
            }
            return theResultImage;
        }

        /// <summary>
        /// Muss nach dem Ausführen von FromStream geschehen.
        /// </summary>
        private Image ApplyAdfFormatting(Image anImage, bool isSecondDuplex)
        {
            // Builds a crop rectangle of the paper size in pixels, anchored at the top edge and
            // placed horizontally by the alignment. It clips the rectangle to the image and crops.
            // Returns null when no usable format is set.
            Image tmpImage = null;
            if (m_adfFormat != null
                && m_adfFormat.PaperSize != CXPaperFormat.PaperSizeType.Unspecified)
            {
                Rectangle formatRect = Rectangle.Empty;

                // Both dimensions are converted with the larger resolution, e.g. 300 when
                // horizontal is 300 and vertical is 200.
                int scanResolution = Math.Max(m_horizontalResolution, m_verticalResolution);
                
                formatRect.Y = 0;
                formatRect.Width = m_adfFormat.GetWidthInPixel(scanResolution);
                formatRect.Height = m_adfFormat.GetHeightInPixel(scanResolution);

                // An alignment that matches no case leaves X at 0, the same as Left.
                switch (m_adfFormatAlign)
                {
                    case AdfFormatAlign.Left:
                        // With the mirror flag set, the second image uses the opposite edge: Left
                        // becomes right-aligned here and Right becomes left-aligned below.
                        if (isSecondDuplex && m_chaAdfAlignForDuplex)
                        {
                            formatRect.X = anImage.Width - formatRect.Width;
                        }
                        else
                        {
                            formatRect.X = 0;
                        }
                        break;
                    case AdfFormatAlign.Center:
                        // Example: image width 1800 and format width 1654 give X = round(900 -
                        // 827) = 73. A format wider than the image gives a negative X, which the
                        // intersection below clips.
                        formatRect.X = (int)Math.Round(anImage.Width / 2.0 - formatRect.Width / 2.0);
                        break;
                    case AdfFormatAlign.Right:
                        if (isSecondDuplex && m_chaAdfAlignForDuplex)
                        {
                            formatRect.X = 0;
                        }
                        else
                        {
                            formatRect.X = anImage.Width - formatRect.Width;
                        }
                        break;
                }

                Rectangle imageRect = new Rectangle(0, 0, anImage.Width, anImage.Height);
                // Intersect keeps the rectangle inside the image. E.g. X -27 with width 1654 on a
                // 1600-wide image becomes X 0, width 1600. Without any overlap the result is an
                // empty rectangle.
                formatRect.Intersect(imageRect);
                tmpImage = CXImageUtil.CropImage(anImage, formatRect);
            }
            return tmpImage;
        }
        
        /// <summary>
        /// Decodes frames one by one. Each frame's ARGB pixels are wrapped into a new ImageFile of
        /// the frame's size, and that file's encoded bytes are loaded into a GDI+ Image. The WIA
        /// Vectors and temporary ImageFiles are released per frame, and the returned Images belong
        /// to the caller.
        /// </summary>
        private List<Image> ExtractImages(ImageFile aWiaImage)
        {
            List<Image> theResImageList = new List<Image>();
            for (int fIdx = 1; fIdx <= aWiaImage.FrameCount; fIdx++)
            {
                // Frames are numbered from 1. Setting ActiveFrame makes Width, Height and ARGBData
                // refer to that frame.
                aWiaImage.ActiveFrame = fIdx;
                ImageFile curWiaImage = null;
                Vector tmpVec = null;
                try
                {
                    tmpVec = aWiaImage.ARGBData;
                    if (tmpVec != null)
                    {
                        curWiaImage = tmpVec.get_ImageFile(aWiaImage.Width, aWiaImage.Height);
                        Vector tmpVec2 = null;
                        try
                        {
                            tmpVec2 = curWiaImage.FileData;
                            if (tmpVec2 != null)
                            {
                                Image curImage = Image.FromStream(new MemoryStream((byte[])tmpVec2.get_BinaryData()));
                                if (curImage != null)
                                {
                                    theResImageList.Add(curImage);
                                }
                            }
                        }
                        finally
                        {
                            if (tmpVec2 != null)
                            {
                                ReleaseWiaObject(tmpVec2);
                                tmpVec2 = null;
                            }
                        }
                    }
                }
                finally
                {
                    if (tmpVec != null)
                    {
                        ReleaseWiaObject(tmpVec);
                        tmpVec = null;
                    }
                    if (curWiaImage != null)
                    {
                        ReleaseWiaObject(curWiaImage);
                        curWiaImage = null;
                    }
                }
                // BuildImage uses at most the first two images, so extraction ends once the second
                // one is added and later frames are never read.
                if (theResImageList.Count > 1)
                {
                    break;
                }
            }
            return theResImageList;
        }

        /// <summary>
        /// Writes through ImageFile.SaveFile. A null image or an empty name returns false without
        /// trying. Access and missing-directory errors get their own error codes, COM errors go
        /// through ThrowWIAException, and anything else is wrapped as Undefined, all with the file
        /// name in the message.
        /// </summary>
        private bool SaveWiaImage(ImageFile anImageFile, string aFilename)
        {
            bool savedOK = false;
            if (anImageFile != null && !String.IsNullOrEmpty(aFilename))
            {
                string capt1 = CXResMan.RTM.GetString("msgErrWiaImageSave");
                capt1 = String.Format(capt1, aFilename);
                try
                {
                    anImageFile.SaveFile(aFilename);
                    savedOK = true;
                }
                catch (COMException ex)
                {
                    this.ThrowWIAException(capt1, ex);
                }
                catch (UnauthorizedAccessException)
                {
                    throw new CXWiaException(capt1, CXWiaError.AccessDenied);
                }
                catch (DirectoryNotFoundException)
                {
                    throw new CXWiaException(capt1, CXWiaError.DirectoryNotFound);
                }
                catch (Exception ex)
                {
                    throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                }
            }
            return savedOK;
        }

        #region Scanner-Fähigkeiten
        
        /// <summary>
        /// Reads the device-scope capability bit mask. The ScannerHas and ScannerCanDetect methods
        /// below each test one bit of it, so one read can serve all of them.
        /// </summary>
        public int GetScannerCapabilities(string aDeviceID)
        {
            return this.GetIntPropertyValue(aDeviceID, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_FLAGS);
        }

        public bool ScannerHasFeeder(int aScannerCapability)
        {
            return ((aScannerCapability & ((int)WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES.FEED)) != 0);
        }

        public bool ScannerHasFlatbed(int aScannerCapability)
        {
            return ((aScannerCapability & ((int)WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES.FLAT)) != 0);
        }

        public bool ScannerHasDuplex(int aScannerCapability)
        {
            return ((aScannerCapability & ((int)WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES.DUP)) != 0);
        }

        /// <summary>
        /// Reports front-only only for duplex-capable scanners whose page-count property is a range
        /// with step 1. The property is looked up on the device first and then on the first item.
        /// Every failure, including an unknown device ID, yields false instead of an exception.
        /// </summary>
        public bool ScannerHasFrontOnly(int aScannerCapability, string aDeviceID)
        {
            bool hasFrontOnly = false;
            if ((aScannerCapability & ((int)WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES.DUP)) != 0)
            {
                // Scanner hat Duplexfähigkeit, nun kann aber Duplex abgeschaltet sein
                WIA.Device wiaDev = null;
                WIA.Property propDLum = null;
                WIA.Item wiaDevItem = null;
                try
                {
                    wiaDev = this.GetDevice(aDeviceID);

                    if (wiaDev != null)
                    {
                        try
                        {
                            // A device-scope lookup failure is swallowed here so that the item
                            // scope can still be tried.
                            propDLum = this.GetPropertyInstance(wiaDev, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_COUNT);
                        }
                        catch
                        {
                            // nichts, lediglich kein Erfolg
                        }

                        if (propDLum == null)
                        {
                            // Property im Item-Bereich suchen
                            wiaDevItem = this.GetDeviceItem(wiaDev);

                            if (wiaDevItem != null)
                            {
                                propDLum = this.GetPropertyInstance(wiaDevItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_COUNT);
                            }
                        }

                        if (propDLum != null)
                        {
                            if (propDLum.SubType == WiaSubType.RangeSubType)
                            {
                                // Only a range with step 1 counts. List, flag or unknown subtypes,
                                // or any other step, leave the result false.
                                hasFrontOnly = (propDLum.SubTypeStep == 1);
                            }
                        }
                    }
                }
                catch
                {
                    // nichts, lediglich kein Erfolg
                }
                finally
                {
                    // Release order is item, property, then device. The property may come from
                    // either the device or the item.
                    if (wiaDevItem != null)
                    {
                        ReleaseWiaObject(wiaDevItem);
                        wiaDevItem = null;
                    }
                    if (propDLum != null)
                    {
                        ReleaseWiaObject(propDLum);
                        propDLum = null;
                    }
                    if (wiaDev != null)
                    {
                        ReleaseWiaObject(wiaDev);
                        wiaDev = null;
                    }
                }
            }
            return hasFrontOnly;
        }

        public bool ScannerCanDetectFeeder(int aScannerCapability)
        {
            return ((aScannerCapability & ((int)WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES.DETECT_FEED)) != 0);
        }

        public bool ScannerCanDetectFlatbed(int aScannerCapability)
        {
            return ((aScannerCapability & ((int)WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES.DETECT_FLAT)) != 0);
        }

        public bool ScannerCanDetectDuplexRequest(int aScannerCapability)
        {
            return ((aScannerCapability & ((int)WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES.DETECT_DUP)) != 0);
        }

        #endregion

        #region Scanner-Status

        /// <summary>
        /// Reads the device-scope status flags used by CheckDeviceStatus. The ScannerStatusIs
        /// methods below each test one ready bit of this value.
        /// </summary>
        public int GetScannerStatus(string aDeviceID)
        {
            return this.GetIntPropertyValue(aDeviceID, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_DEVICE_STATUS);
        }

        public bool ScannerStatusIsFeedReady(int aScannerStatus)
        {
            return ((aScannerStatus & (int)WIA_DPS_DOCUMENT_HANDLING_STATUS.FEED_READY) != 0);
        }

        public bool ScannerStatusIsFlatReady(int aScannerStatus)
        {
            return ((aScannerStatus & (int)WIA_DPS_DOCUMENT_HANDLING_STATUS.FLAT_READY) != 0);
        }

        public bool ScannerStatusIsDuplexReady(int aScannerStatus)
        {
            return ((aScannerStatus & (int)WIA_DPS_DOCUMENT_HANDLING_STATUS.DUP_READY) != 0);
        }

        /// <summary>
        /// Turns each set flag into localized text in the enum's value order, joined by a comma and
        /// a space. The key is msgCXWiaHndlStat plus the flag's enum name. A status of 0 gives an
        /// empty string, and bits with no enum member are not shown.
        /// </summary>
        public string GetScannerStatusText(int aScannerStatus)
        {
            StringBuilder sb = new StringBuilder();
            string curFlagCap;
            foreach (WIA_DPS_DOCUMENT_HANDLING_STATUS curFlag in Enum.GetValues(typeof(WIA_DPS_DOCUMENT_HANDLING_STATUS)))
            {
                if ((aScannerStatus & (int)curFlag) != 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    curFlagCap = "msgCXWiaHndlStat" + curFlag;
                    sb.Append(CXResMan.RTM.GetString(curFlagCap));
                }
            }
            return sb.ToString();
        }

        #endregion
        #region Scan-Einzugssteuerung

        /// <summary>
        /// Connects by ID, reads the current handling selection from device or item scope, and
        /// releases the device. Returns 0 when neither scope has the property.
        /// </summary>
        public int GetScannerSelect(string aDeviceID)
        {
            int theScanSel = 0;
            
            // Device besorgen
            Device wiaDev = this.GetDevice(aDeviceID);

            if (wiaDev != null)
            {
                try
                {
                    theScanSel = this.GetScannerSelect(wiaDev, null);
                }
                finally
                {
                    // freigeben wenn nicht mehr benötigt
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            
            return theScanSel;
        }

        /// <summary>
        /// Prefers the device-scope property and otherwise falls back to the item, using the
        /// caller's item if given or fetching the first item. Only an item fetched here is
        /// released, so a caller-owned item stays usable.
        /// </summary>
        private int GetScannerSelect(Device aWiaDevice, Item aWiaDeviceItem)
        {
            int theScanSel = 0;

            bool hasScanSel = false;

            // Rev.276 modifiziert: WIA_DPS_DOCUMENT_HANDLING_SELECT kann Properties im Device- oder Item-Bereich zugeordnet sein
            // Mit unterschiedlichem Property-Inhalt 
            
            if (aWiaDevice != null)
            {
                // With a null device this stays false and the item path is taken. The item
                // overload of SetScannerSelect relies on that for its read-back.
                hasScanSel = this.HasProperty(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
            }

            if (hasScanSel)
            {
                theScanSel = this.GetIntPropertyValue(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
            }
            else
            {
                Item wiaDevItem = aWiaDeviceItem;
                bool needRelease = false;
                if (wiaDevItem == null)
                {
                    wiaDevItem = this.GetDeviceItem(aWiaDevice);
                    needRelease = true;
                }
                if (wiaDevItem != null)
                {
                    try
                    {
                        hasScanSel = this.HasProperty(wiaDevItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
                        if (hasScanSel)
                        {
                            theScanSel = this.GetIntItemPropertyValue(wiaDevItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
                        }
                    }
                    finally
                    {
                        if (needRelease)
                        {
                            ReleaseWiaObject(wiaDevItem);
                        }
                        wiaDevItem = null;
                    }
                }
            }

            return theScanSel;
        }

        /// <summary>
        /// These bit tests work on the value from GetScannerSelect. More than one can be true for a
        /// combined value such as feeder plus duplex.
        /// </summary>
        public bool ScannerSelectIsFeeder(int aScannerSelect)
        {
            return ((aScannerSelect & ((int)WIA_DPS_DOCUMENT_HANDLING_SELECT.FEEDER)) != 0);
        }

        public bool ScannerSelectIsFlatbed(int aScannerSelect)
        {
            return ((aScannerSelect & ((int)WIA_DPS_DOCUMENT_HANDLING_SELECT.FLATBED)) != 0);
        }

        public bool ScannerSelectIsDuplex(int aScannerSelect)
        {
            return ((aScannerSelect & ((int)WIA_DPS_DOCUMENT_HANDLING_SELECT.DUPLEX)) != 0);
        }

        /// <summary>
        /// Writes the handling mode at device scope. Returns false without writing for Unspecified
        /// or when the device has no such property. Otherwise it returns true once the write path
        /// finishes without an escaping exception.
        /// </summary>
        private bool SetScannerSelect(Device aWiaDevice, ScannerSelect aScannerSelect)
        {
            bool isSet = false;
            if (aScannerSelect != ScannerSelect.Unspecified)
            {
                isSet = this.HasProperty(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
                if (isSet)
                {
                    WIA_DPS_DOCUMENT_HANDLING_SELECT devSel = GetWiaHandlingSelect(aScannerSelect, true);
                    
                    // Duplex and FrontOnly are first tried with FEEDER added. A refusal of that
                    // combined value is tolerated, because a plain retry follows.
                    bool chgExc = (aScannerSelect == ScannerSelect.Duplex || aScannerSelect == ScannerSelect.FrontOnly);

                    try { this.SetProperty(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT, devSel); }
                    catch (Exception)
                    {
                        // Einige Scanner verweigern die Rückgabe eines Wertes größer 8 Bit. Ok bei FrontOnly
                        // (Internes Scheitern wird dann meist ignoriert)
                        if (!chgExc)
                        {
                            throw;
                        }
                    }

                    // Rev.273: Sonderbehandlung "Front Only" auslösen
                    if (chgExc)
                    {
                        // Wert testen ob er gesetzt wurde
                        int testSel = this.GetScannerSelect(aWiaDevice, null);
                        // Example: FrontOnly is first written as FRONT_ONLY plus FEEDER. If the
                        // driver reads back anything else, FRONT_ONLY alone is written, and an
                        // exception from this second write does propagate.
                        if (testSel != (int)devSel)
                        {
                            devSel = GetWiaHandlingSelect(aScannerSelect, false);
                            this.SetProperty(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT, devSel);
                        }
                    }
                }
            }
            return isSet;
        }

        /// <summary>
        /// Für Rev.276
        /// </summary>
        private bool SetScannerSelect(Item aWiaDeviceItem, ScannerSelect aScannerSelect)
        {
            // Item-scope twin of the device overload. Its read-back passes a null device, so
            // GetScannerSelect reads the given item directly and does not release it.
            bool isSet = false;
            if (aScannerSelect != ScannerSelect.Unspecified)
            {
                isSet = this.HasProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
                if (isSet)
                {
                    WIA_DPS_DOCUMENT_HANDLING_SELECT devSel = GetWiaHandlingSelect(aScannerSelect, true);
                    
                    bool chgExc = (aScannerSelect == ScannerSelect.Duplex || aScannerSelect == ScannerSelect.FrontOnly);

                    try { this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT, devSel); }
                    catch (Exception)
                    {
                        // Einige Scanner verweigern die Rückgabe eines Wertes größer 8 Bit. Ok bei FrontOnly
                        // (Internes Scheitern wird dann meist ignoriert)
                        if (!chgExc)
                        {
                            throw;
                        }
                    }

                    // Rev.273: Sonderbehandlung "Front Only" auslösen
                    if (chgExc)
                    {
                        // Wert testen ob er gesetzt wurde
                        int testSel = this.GetScannerSelect(null, aWiaDeviceItem);
                        if (testSel != (int)devSel)
                        {
                            devSel = GetWiaHandlingSelect(aScannerSelect, false);
                            this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT, devSel);
                        }
                    }
                }
            }
            return isSet;
        }

        /// <summary>
        /// Maps the enum to WIA flags. Unspecified and any unlisted value fall back to FLATBED,
        /// though both callers skip Unspecified first. fullSetting adds FEEDER only to Duplex and
        /// FrontOnly.
        /// </summary>
        private WIA_DPS_DOCUMENT_HANDLING_SELECT GetWiaHandlingSelect(ScannerSelect aScannerSelect, bool fullSetting)
        {
            WIA_DPS_DOCUMENT_HANDLING_SELECT theRetVal = WIA_DPS_DOCUMENT_HANDLING_SELECT.FLATBED;
            switch (aScannerSelect)
            {
                case ScannerSelect.Feed:
                    theRetVal = WIA_DPS_DOCUMENT_HANDLING_SELECT.FEEDER;
                    break;
                case ScannerSelect.Flatbed:
                    theRetVal = WIA_DPS_DOCUMENT_HANDLING_SELECT.FLATBED;
                    break;
                case ScannerSelect.Duplex:
                    theRetVal = WIA_DPS_DOCUMENT_HANDLING_SELECT.DUPLEX;
                    // Frontfähige Scanner setzen auch das Feeder-Flag in der Anzeige
                    if (fullSetting)
                    {
                        theRetVal = theRetVal | WIA_DPS_DOCUMENT_HANDLING_SELECT.FEEDER;
                    }
                    break;
                case ScannerSelect.FrontOnly:
                    theRetVal = WIA_DPS_DOCUMENT_HANDLING_SELECT.FRONT_ONLY;
                    // Frontfähige Scanner setzen auch das Feeder-Flag in der Anzeige
                    if (fullSetting)
                    {
                        theRetVal = theRetVal | WIA_DPS_DOCUMENT_HANDLING_SELECT.FEEDER;
                    }
                    break;
            }
            
            return theRetVal;
        }

        #endregion

        /// <summary>
        /// Connect, read one device property as an int, release. The device is released in finally
        /// even when the read throws.
        /// </summary>
        private int GetIntPropertyValue(string aDeviceID, int aPropertyID)
        {
            int theIntVal = 0;
            // Device besorgen
            WIA.Device wiaDev = this.GetDevice(aDeviceID);
            if (wiaDev != null)
            {
                try
                {
                    theIntVal = this.GetIntPropertyValue(wiaDev, aPropertyID);
                }
                finally
                {
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            return theIntVal;
        }

        /// <summary>
        /// GetProperty runs outside the try, so a lookup failure leaves as the raw exception. Only
        /// a value that Convert.ToInt32 rejects is wrapped, with the property ID and the raw value
        /// in the message.
        /// </summary>
        private int GetIntPropertyValue(WIA.Device aWiaDevice, int aPropertyID)
        {
            int theIntVal = 0;
            // Status auslesen
            object theRawVal = this.GetProperty(aWiaDevice, aPropertyID);
            try
            {
                theIntVal = System.Convert.ToInt32(theRawVal);
            }
            catch (Exception ex)
            {
                string rawVal = "<<<NULL>>>";
                if (theRawVal != null)
                {
                    rawVal = theRawVal.ToString();
                }
                string capt1 = CXResMan.RTM.GetString("msgErrWiaReadDevPropInvVal");
                capt1 = String.Format(capt1, aPropertyID.ToString(), rawVal);
                throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
            }
            return theIntVal;
        }

        #region Scanmodus-Behandlung
        
        /// <summary>
        /// Reads the current intent from the first item. The CurrentIntentIs methods below each
        /// test one ScannerImageIntents bit of it.
        /// </summary>
        public int GetCurrentIntent(string aDeviceID)
        {
            return this.GetIntItemPropertyValue(aDeviceID, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_INTENT);
        }

        public bool CurrentIntentIsColor(int aCurrentIntent)
        {
            return ((aCurrentIntent & ((int)ScannerImageIntents.Color)) != 0);
        }

        public bool CurrentIntentIsGrayScale(int aCurrentIntent)
        {
            return ((aCurrentIntent & ((int)ScannerImageIntents.Grayscale)) != 0);
        }

        public bool CurrentIntentIsText(int aCurrentIntent)
        {
            return ((aCurrentIntent & ((int)ScannerImageIntents.Text)) != 0);
        }

        /// <summary>
        /// Mögliche Intents ermitteln
        /// </summary>
        public int[] GetPossibleIntents(string aDeviceID, ScannerSelect aScannerSelect)
        {
            // Applies the requested handling mode first (device scope, else item scope), so the
            // allowed intents are read with that mode in effect, then lists them. Only flag and
            // list subtypes are read. A range, an empty list or no convertible entry yields null.
            int[] theRetVal = null;
            
            // Device besorgen
            WIA.Device wiaDev = this.GetDevice(aDeviceID);

            if (wiaDev != null)
            {
                bool scSelSet = this.SetScannerSelect(wiaDev, aScannerSelect);

                // Item besorgen
                WIA.Item wiaDevItem = null;
                try
                {
                    wiaDevItem = this.GetDeviceItem(wiaDev);
                    if (wiaDevItem != null)
                    {
                        if (!scSelSet)
                        {
                            // The item-scope write is tried only when the device had no
                            // handling-select property or the mode was Unspecified.
                            this.SetScannerSelect(wiaDevItem, aScannerSelect);
                        }

                        WIA.Property propIt = null;
                        try
                        {
                            propIt = this.GetPropertyInstance(wiaDevItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_INTENT);

                            if (propIt != null
                                && (propIt.SubType == WiaSubType.FlagSubType
                                    || propIt.SubType == WiaSubType.ListSubType))
                            {
                                int subLen = propIt.SubTypeValues.Count;
                                if (subLen > 0)
                                {
                                    List<int> values = new List<int>();
                                    foreach (Object subVal in propIt.SubTypeValues)
                                    {
                                        try
                                        {
                                            int iVal = Convert.ToInt32(subVal);
                                            values.Add(iVal);

                                            // Limit der zurückgeggebenen Ergebnisse auf 100 Einträge setzen
                                            if (values.Count > 99)
                                            {
                                                break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // egal ... Eintrag wird ignoriert
                                        }
                                    }
                                    if (values.Count > 0)
                                    {
                                        theRetVal = values.ToArray();
                                    }
                                }
                            }
                        }
                        catch (CXWiaException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            string capt1 = CXResMan.RTM.GetString("msgErrWiaScanGetPossInts");
                            COMException comEx = ex as COMException;
                            if (comEx != null)
                            {
                                ThrowWIAException(capt1, comEx);
                            }
                            else
                            {
                                throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                            }
                        }
                        finally
                        {
                            if (propIt != null)
                            {
                                ReleaseWiaObject(propIt);
                                propIt = null;
                            }
                        }
                    }
                }
                finally
                {
                    if (wiaDevItem != null)
                    {
                        ReleaseWiaObject(wiaDevItem);
                        wiaDevItem = null;
                    }
                    // freigeben wenn nicht mehr benötigt
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            return theRetVal;
        }

        /// <summary>
        /// Item counterpart of the ID-based device read: connects, takes the first item, reads it,
        /// and releases both in finally.
        /// </summary>
        private int GetIntItemPropertyValue(string aDeviceID, int aPropertyID)
        {
            int theIntVal = 0;
            // Device besorgen
            WIA.Device wiaDev = this.GetDevice(aDeviceID);
            if (wiaDev != null)
            {
                WIA.Item wiaDevItem = null;
                try
                {
                    wiaDevItem = this.GetDeviceItem(wiaDev);
                    theIntVal = this.GetIntItemPropertyValue(wiaDevItem, aPropertyID);
                }
                finally
                {
                    if (wiaDevItem != null)
                    {
                        ReleaseWiaObject(wiaDevItem);
                        wiaDevItem = null;
                    }
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            return theIntVal;
        }

        /// <summary>
        /// A null item returns 0 instead of throwing. Otherwise the same rules as the device
        /// version apply, including the unwrapped lookup failure.
        /// </summary>
        private int GetIntItemPropertyValue(WIA.Item aWiaDeviceItem, int aPropertyID)
        {
            int theIntVal = 0;
            if (aWiaDeviceItem != null)
            {
                // Status auslesen
                object theRawVal = this.GetProperty(aWiaDeviceItem, aPropertyID);
                try
                {
                    theIntVal = System.Convert.ToInt32(theRawVal);
                }
                catch (Exception ex)
                {
                    string rawVal = "<<<NULL>>>";
                    if (theRawVal != null)
                    {
                        rawVal = theRawVal.ToString();
                    }
                    string capt1 = CXResMan.RTM.GetString("msgErrWiaReadDevItPropInvVal");
                    capt1 = String.Format(capt1, aPropertyID.ToString(), rawVal);
                    throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                }
            }
            return theIntVal;
        }

        #endregion

        #region Auflösungsbehandlung
        
        /// <summary>
        /// Reads both item resolutions. Only a CXWiaException, i.e. a value that cannot be
        /// converted, is tolerated per axis, and such an axis counts as 0. A missing property still
        /// throws.
        /// </summary>
        public int GetCurrentResolution(string aDeviceID)
        {
            int theRetVal = 0;
            
            // Device besorgen
            WIA.Device wiaDev = this.GetDevice(aDeviceID);
            if (wiaDev != null)
            {
                WIA.Item wiaDevItem = null;
                try
                {
                    wiaDevItem = this.GetDeviceItem(wiaDev);

                    if (wiaDevItem != null)
                    {
                        int hReso = 0;
                        try
                        {
                            hReso = this.GetIntItemPropertyValue(wiaDevItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_HORZRES);
                        }
                        catch (CXWiaException)
                        {
                            // manche Geräte liefern diesen Wert nicht
                        }

                        int vReso = 0;
                        try
                        {
                            vReso = this.GetIntItemPropertyValue(wiaDevItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_VERTRES);
                        }
                        catch (CXWiaException)
                        {
                            // manche Geräte liefern diesen Wert nicht
                        }

                        // Examples: 300 and 0 give 300, 0 and 600 give 600, 300 and 600 give the
                        // smaller 300, and both 0 give 0.
                        if (hReso > 0 && vReso == 0)
                        {
                            theRetVal = hReso;
                        }
                        else if (vReso > 0 && hReso == 0)
                        {
                            theRetVal = vReso;
                        }
                        else if (hReso > 0 && vReso > 0)
                        {
                            theRetVal = Math.Min(hReso, vReso);
                        }
                    }
                }
                finally
                {
                    if (wiaDevItem != null)
                    {
                        ReleaseWiaObject(wiaDevItem);
                        wiaDevItem = null;
                    }
                    // freigeben wenn nicht mehr benötigt
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            return theRetVal;
        }

        /// <summary>
        /// Mögliche horizontale und vertikale Auflösungen ermitteln
        /// </summary>
        public int[] GetPossibleResolutions(string aDeviceID, ScannerSelect aScannerSelect)
        {
            // Applies the handling mode like GetPossibleIntents, then reads the allowed horizontal
            // and vertical values. Any error on one axis just makes that axis null.
            int[] theRetVal = null;

            // Device besorgen
            Device wiaDev = this.GetDevice(aDeviceID);

            if (wiaDev != null)
            {
                bool scSelSet = this.SetScannerSelect(wiaDev, aScannerSelect);

                // Item besorgen
                Item wiaDevItem = null;
                try
                {
                    wiaDevItem = this.GetDeviceItem(wiaDev);
                    if (wiaDevItem != null)
                    {
                        if (!scSelSet)
                        {
                            this.SetScannerSelect(wiaDevItem, aScannerSelect);
                        }

                        int[] hRes = null;
                        int[] vRes = null;
                        try
                        {
                            hRes = this.GetPossibleResolutions(wiaDevItem, true);
                        }
                        catch
                        {
                        }
                        try
                        {
                            vRes = this.GetPossibleResolutions(wiaDevItem, false);
                        }
                        catch
                        {
                        }
                        if (hRes == null && vRes != null)
                        {
                            // If only one axis could be listed, its values are returned as they
                            // are.
                            theRetVal = vRes;
                        }
                        else if (hRes != null && vRes == null)
                        {
                            theRetVal = hRes;
                        }
                        else if (hRes != null && vRes != null)
                        {
                            // Intersection in horizontal order: h {100, 200, 300} and v {200, 300,
                            // 600} give {200, 300}. No common value yields an empty array, not
                            // null. If both axes are null the result stays null.
                            List<int> resLst = new List<int>(hRes.Length);
                            for (int hIdx = 0; hIdx < hRes.Length; hIdx++)
                            {
                                for (int vIdx = 0; vIdx < vRes.Length; vIdx++)
                                {
                                    if (vRes[vIdx] == hRes[hIdx])
                                    {
                                        resLst.Add(hRes[hIdx]);
                                        break;
                                    }
                                }
                            }
                            theRetVal = resLst.ToArray();
                        }
                    }
                }
                finally
                {
                    if (wiaDevItem != null)
                    {
                        ReleaseWiaObject(wiaDevItem);
                        wiaDevItem = null;
                    }
                    // freigeben wenn nicht mehr benötigt
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            return theRetVal;
        }

        /// <summary>
        /// Lists the allowed values of one resolution property, flag or list subtypes only, up to
        /// 100 integers, with unconvertible entries skipped. A range subtype returns null, so a
        /// device that describes resolution as min, max and step gives no list here.
        /// </summary>
        private int[] GetPossibleResolutions(WIA.Item aWiaDevItem, bool isHorizontal)
        {
            int[] theRetVal = null;
            
            int propCode = (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_VERTRES;
            if (isHorizontal)
            {
                propCode = (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_HORZRES;
            }

            WIA.Property propReso = null;
            try
            {
                propReso = this.GetPropertyInstance(aWiaDevItem, propCode);
                if (propReso != null
                    && (propReso.SubType == WiaSubType.FlagSubType
                        || propReso.SubType == WiaSubType.ListSubType))
                {
                    int subLen = propReso.SubTypeValues.Count;
                    if (subLen > 0)
                    {
                        List<int> subVals = new List<int>();
                        foreach (Object subVal in propReso.SubTypeValues)
                        {
                            try
                            {
                                int iVal = Convert.ToInt32(subVal);
                                subVals.Add(iVal);

                                // Limit der zurückgeggebenen Ergebnisse auf 100 Einträge setzen
                                if (subVals.Count > 99)
                                {
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                // egal ... Eintrag wird ignoriert
                            }
                        }
                        if (subVals.Count > 0)
                        {
                            theRetVal = subVals.ToArray();
                        }
                    }
                }
            }
            catch (CXWiaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string capt1 = CXResMan.RTM.GetString("msgErrWiaScanGetPossRess");
                COMException comEx = ex as COMException;
                if (comEx != null)
                {
                    ThrowWIAException(capt1, comEx);
                }
                else
                {
                    throw new CXWiaException(capt1, ex, CXWiaError.Undefined);
                }

            }
            finally
            {
                if (propReso != null)
                {
                    ReleaseWiaObject(propReso);
                    propReso = null;
                }
            }

            return theRetVal;
        }

        #endregion

        /// <summary>
        /// Probes by looking the property up, and any exception counts as absent. The found
        /// instance is released straight away, so callers look it up again when they need it.
        /// </summary>
        private bool HasProperty(Device aWiaDevice, int aPropertyID)
        {
            bool hasProp = false;
            
            WIA.Property checkProp = null;
            try
            {
                checkProp = this.GetPropertyInstance(aWiaDevice, aPropertyID);
                hasProp = (checkProp != null);
            }
            catch
            {
            }
            finally
            {
                if (checkProp != null)
                {
                    ReleaseWiaObject(checkProp);
                    checkProp = null;
                }
            }
            
            return hasProp;
        }

        /// <summary>
        /// Item-scope twin with the same probe-and-release behaviour.
        /// </summary>
        private bool HasProperty(WIA.Item aWiaDeviceItem, int aPropertyID)
        {
            bool hasProp = false;

            WIA.Property checkProp = null;
            try
            {
                checkProp = this.GetPropertyInstance(aWiaDeviceItem, aPropertyID);
                hasProp = (checkProp != null);
            }
            catch
            {
            }
            finally
            {
                if (checkProp != null)
                {
                    ReleaseWiaObject(checkProp);
                    checkProp = null;
                }
            }

            return hasProp;
        }

        // WIA finds a property by its ID given as text; a missing property throws a COMException.
        private WIA.Property GetPropertyInstance(Device aWiaDevice, int aPropertyID)
        {
            object propId = aPropertyID.ToString();
            return aWiaDevice.Properties.get_Item(ref propId);
        }

        private WIA.Property GetPropertyInstance(WIA.Item aWiaDeviceItem, int aPropertyID)
        {
            object propId = aPropertyID.ToString();
            return aWiaDeviceItem.Properties.get_Item(ref propId);
        }

        private object GetProperty(Device aWiaDevice, int aPropertyID)
        {
            return this.GetPropertyInstance(aWiaDevice, aPropertyID).get_Value();
        }

        private object GetProperty(WIA.Item aWiaDeviceItem, int aPropertyID)
        {
            return this.GetPropertyInstance(aWiaDeviceItem, aPropertyID).get_Value();
        }

        /// <summary>
        /// set_Value takes its argument by ref. A driver rejection throws, and each caller decides
        /// whether to ignore it.
        /// </summary>
        private void SetProperty(Device aWiaDevice, int aPropertyID, object aValue)
        {
            this.GetPropertyInstance(aWiaDevice, aPropertyID).set_Value(ref aValue);
        }

        private void SetProperty(WIA.Item aWiaDeviceItem, int aPropertyID, object aValue)
        {
            this.GetPropertyInstance(aWiaDeviceItem, aPropertyID).set_Value(ref aValue);
        }

        /// <summary>
        /// Stores the cropping settings for later non-flatbed conversions. Nothing is sent to the
        /// scanner.
        /// </summary>
        public void SetAdfParams(CXPaperFormat anAdfFormat, AdfFormatAlign anAdfFormatAlign, bool chaAlignForDuplex)
        {
            m_adfFormat = anAdfFormat;
            m_adfFormatAlign = anAdfFormatAlign;
            m_chaAdfAlignForDuplex = chaAlignForDuplex;
        }

        /// <summary>
        /// Each of the two settings is handled exactly once, at device scope when the device has
        /// the property and at item scope otherwise. Item-scope calls run first, so with the page
        /// count on the item and the handling select on the device, the page count is written
        /// before the mode is read back.
        /// </summary>
        private void SetDeviceProperties(Device aWiaDevice, Item aWiaDeviceItem)
        {
            bool hasScannerSelect = this.HasProperty(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
            bool hasPagesSet = this.HasProperty(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_COUNT);
            
            if (!hasScannerSelect)
            {
                this.AltScannerSelect(aWiaDevice, aWiaDeviceItem, false);
            }
            if (!hasPagesSet)
            {
                this.AltPagesSet(aWiaDevice, aWiaDeviceItem, false);
            }

            if (hasScannerSelect)
            {
                this.AltScannerSelect(aWiaDevice, aWiaDeviceItem, true);
            }
            if (hasPagesSet)
            {
                this.AltPagesSet(aWiaDevice, aWiaDeviceItem, true);
            }
        }

        /// <summary>
        /// Writes m_handlingSelect at the chosen scope, ignoring refusal, then reads the driver's
        /// value back and replaces m_handlingSelect with the decoded mode. If the read-back fails,
        /// the requested mode stays in place.
        /// </summary>
        private void AltScannerSelect(Device aWiaDevice, Item aWiaDeviceItem, bool handledByDev)
        {
            // ScannerSelect-Einstellung
            try
            {
                if (handledByDev)
                {
                    this.SetScannerSelect(aWiaDevice, m_handlingSelect);
                }
                else
                {
                    this.SetScannerSelect(aWiaDeviceItem, m_handlingSelect);
                }
            }
            catch
            {
                // OK ... ohne ScannerSelect kommen manche Scanner klar.
            }

            // aktuellen Wert auslesen
            try
            {
                int scanSel = 0;
                if (handledByDev)
                {
                    scanSel = this.GetIntPropertyValue(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
                }
                else
                {
                    scanSel = this.GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_SELECT);
                }
                // Only an exact FEEDER or FLATBED value maps directly. Combined values take the
                // default branch.
                switch (scanSel)
                {
                    case ((int)WIA_DPS_DOCUMENT_HANDLING_SELECT.FEEDER):
                        m_handlingSelect = ScannerSelect.Feed;
                        break;
                    case ((int)WIA_DPS_DOCUMENT_HANDLING_SELECT.FLATBED):
                        m_handlingSelect = ScannerSelect.Flatbed;
                        break;
                    default:
                        // Any value other than exactly the FEEDER or FLATBED flag lands here; the
                        // FRONT_ONLY flag is tested first, so a combined value such as
                        // FEEDER|FRONT_ONLY maps to FrontOnly; otherwise a non-zero result of
                        // (scanSel & 3) is read as Duplex before the value 4 is tested.
                        if ((scanSel & (int)WIA_DPS_DOCUMENT_HANDLING_SELECT.FRONT_ONLY) != 0)
                        {
                            m_handlingSelect = ScannerSelect.FrontOnly;
                        }
                        else if ((scanSel & 3) != 0)
                        {
                            m_handlingSelect = ScannerSelect.Duplex;
                        }
                        else if ((scanSel & 4) != 0)
                        {
                            m_handlingSelect = ScannerSelect.FrontOnly;
                        }
                        else
                        {
                            // Gefällt mir nicht, aber was tun ?
                            m_handlingSelect = ScannerSelect.Unspecified;
                        }
                        break;
                }
            }
            catch
            {
                
            }
            
        }
        
        /// <summary>
        /// Picks a page count from the decoded mode: none for Unspecified and Flatbed, the feeder
        /// value for Feed and FrontOnly, and the duplex value for Duplex. A write failure is
        /// ignored, so the driver keeps its own value.
        /// </summary>
        private void AltPagesSet(Device aWiaDevice, Item aWiaDeviceItem, bool handledByDev)
        {
            // Seiten-Einstellung
            try
            {
                int pageSel = -1;
                switch (m_handlingSelect)
                {
                    case ScannerSelect.Unspecified:
                    case ScannerSelect.Flatbed:
                        break;
                    case ScannerSelect.Feed:
                        pageSel = (int)CYREZA_PAGE_SELECTS.CYREZA_PAGE_SELECT_FEEDER;
                        break;
                    case ScannerSelect.Duplex:
                        pageSel = (int)CYREZA_PAGE_SELECTS.CYREZA_PAGE_SELECT_DUPLEX;
                        break;
                    case ScannerSelect.FrontOnly:
                        // bei FrontOnly muß wieder auf feeder zurückgesetzt werden
                        pageSel = (int)CYREZA_PAGE_SELECTS.CYREZA_PAGE_SELECT_FEEDER;
                        break;
                }

                // -1 stays only for Unspecified and Flatbed and means nothing is written.
                if (pageSel >= 0)
                {
                    if (handledByDev)
                    {
                        this.SetProperty(aWiaDevice, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_COUNT, pageSel);
                    }
                    else
                    {
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_COUNT, pageSel);
                    }
                }
            }
            catch
            {
                // wenn der Wert nicht geändert werden kann, dann kann evtl. der Standardwert
                // des Treibers übernommen werden.
            }
        }

        /// <summary>
        /// Writes intent, resolutions and, for flatbed, the scan window to the item, each step
        /// tolerating refusal. After each group the driver's actual values are read back into the
        /// fields, so the public properties report what the device used and the next scan starts
        /// from those values.
        /// </summary>
        private void SetItemProperties(WIA.Item aWiaDeviceItem)
        {
            if (m_scannerImageIntents != ScannerImageIntents.Unspecified)
            {
                int imgIntVal = -1;
                int imgBPPVal = 0;
                int imgPPPVal = 0;
                int imgPlnVal = 0;
                switch (m_scannerImageIntents)
                {
                    case ScannerImageIntents.Color:
                        // The data type, bits per pixel, bits per channel and the channel count
                        // are written alongside the intent so the file header matches the pixel
                        // data. Each intent has its own set: colour 3/24/8/3, grayscale 2/8/8/1,
                        // text 0/1/1/1.
                        imgIntVal = 3;      // WIA_DATA_COLOR
                        imgBPPVal = 24;
                        imgPPPVal = 8;
                        imgPlnVal = 3;
                        break;
                    case ScannerImageIntents.Grayscale:
                        imgIntVal = 2;      // WIA_DATA_GRAYSCALE
                        imgBPPVal = 8;
                        imgPPPVal = 8;
                        imgPlnVal = 1;
                        break;
                    case ScannerImageIntents.Text:
                        imgIntVal = 0;      // WIA_DATA_THRESHOLD
                        imgBPPVal = 1;
                        imgPPPVal = 1;
                        imgPlnVal = 1;
                        break;
                }

                try
                {
                    // The intent is written first. The four format properties follow only when the
                    // intent matched one of the three cases. A refusal of any write skips the rest
                    // of this block, but the read-back below still runs.
                    this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_INTENT, (int)m_scannerImageIntents);
                    if (imgIntVal >= 0)
                    {
                        // Diese Properties müssen gesetzt werde. Sonst wird z.B. bei Jupitern
                        // ornungsgemäß gescannt aber die Bits pro Pixel falsch in die Datei
                        // geschrieben.
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_DATATYPE, imgIntVal);
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_BITSPERPIXEL, imgBPPVal);
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_BITSPERCHANNEL, imgPPPVal);
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_CHANNELS, imgPlnVal);
                    }
                }
                catch
                {
                    // einige Scanner erlauben dies nicht
                }

                // einen evtl.verschiedenen gesetzten Wert nachlesen
                try
                {
                    // The read-back int is cast to the enum unchecked, so a driver value outside
                    // the named members is kept as a raw number.
                    int scannerIntents = this.GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_INTENT);
                    m_scannerImageIntents = (ScannerImageIntents)scannerIntents;
                }
                catch
                {
                    m_scannerImageIntents = ScannerImageIntents.Unspecified;
                }
            }

            // A resolution of 0 or less skips the write, but the read-back below still overwrites
            // the field with the driver's value.
            if (m_horizontalResolution > 0)
            {
                try
                {
                    this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_HORZRES, m_horizontalResolution);
                }
                catch
                {
                    // einige Scanner erlauben dies nicht. Dann verwenden wir den Standardwert.
                    // Nimm Standardauflösung
                    try
                    {
                        // When the requested resolution is rejected, a second attempt with
                        // CYREZA_RESOLUTION (200) is made; if that also fails the driver keeps
                        // its current value.
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_HORZRES, CYREZA_RESOLUTION);
                    }
                    catch
                    {
                        // einige Scanner erlauben diese Methode auch nicht ... also alles offen lassen
                    }
                }
            }

            if (m_verticalResolution > 0)
            {
                try
                {
                    this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_VERTRES, m_verticalResolution);
                }
                catch
                {
                    // einige Scanner erlauben dies nicht. Dann verwenden wir den Standardwert.
                    // Nimm Standardauflösung
                    try
                    {
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_VERTRES, CYREZA_RESOLUTION);
                    }
                    catch
                    {
                        // einige Scanner erlauben diese Methode auch nicht ... also alles offen lassen
                    }
                }
            }

            // tatsächlich gesetzte Werte nachlesen
            try
            {
                // If the horizontal read succeeds and the vertical one throws, only the horizontal
                // field is updated.
                m_horizontalResolution = GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_HORZRES);
                m_verticalResolution = GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_VERTRES);
            }
            catch
            {
                // Falls dies nicht klappt, dann haben wir halt pech (manche Scanner verschweigen einfach diese Werte)
            }
            
            // Flatbed-Positionen einstellen
            if (m_handlingSelect == ScannerSelect.Flatbed)
            {
                // Startwerte einstellen
                int hStart = Math.Max(0, m_horizontalStartPos);
                // Negative start positions are clamped, e.g. -15 becomes 0. The clamped value is
                // written, and the fields get the driver's values from the read-back below.
                int vStart = Math.Max(0, m_verticalStartPos);
                try
                {
                    this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_XPOS, hStart);
                }
                catch
                {
                    // einige Scanner erlauben dies nicht. Ignorieren !
                }
                try
                {
                    this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_YPOS, vStart);
                }
                catch
                {
                    // einge Scanner erlauben dies nicht. Ignorieren !
                }
                // tatsächlich geschriebenen Wert nachlesen
                try
                {
                    // A position the driver rounds or limits shows up here in the public
                    // properties.
                    m_horizontalStartPos = this.GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_XPOS);
                    m_verticalStartPos = this.GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_YPOS);
                }
                catch
                {
                    // Wenn dies nicht klappt gehen halt manche XY-Properties verloren (manche Scanner verschweigen)
                }

                // Begrenzungen einstellen, wenn gegeben
                if (m_horizontalExtent > 0)
                {
                    // Breite setzen
                    try
                    {
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_XEXTENT, m_horizontalExtent);
                    }
                    catch
                    {
                        // einige Scanner erlauben dies nicht. Ignorieren !
                    }
                    // tatsächlich geschriebenen Wert wieder nachlesen
                    try
                    {
                        m_horizontalExtent = this.GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_XEXTENT);
                    }
                    catch
                    {
                        // einige Scanner verschweigen den Wert auch ... dann verlieren wir den Wert
                    }
                }

                // An extent of 0 or less leaves the driver's window size untouched and is not read
                // back.
                if (m_verticalExtent > 0)
                {
                    // Höhe setzen
                    try
                    {
                        this.SetProperty(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_YEXTENT, m_verticalExtent);
                    }
                    catch
                    {
                        // einige Scanner erlauben dies nicht. Ignorieren !
                    }
                    // tatsächlich geschriebenen Wert wieder nachlesen
                    try
                    {
                        m_verticalExtent = this.GetIntItemPropertyValue(aWiaDeviceItem, (int)CYREZA_WIA_PROPERTIES.CYREZA_WIA_PROP_YEXTENT);
                    }
                    catch
                    {
                        // einige Scanner verschweigen den Wert auch ... dann verlieren wir den Wert
                    }
                }
            }
        }

        #region WIA-Propertyinfo für UI-Aufruf

        /// <summary>
        /// Builds a text listing for display: a localized header, a dash rule and one line per
        /// device property, then a blank line and the same block for the first item. An unknown ID
        /// throws from GetDevice. Device and item are released in finally.
        /// </summary>
        public string[] GetAllDeviceProperties(string aDeviceID)
        {
            string[] theRetVal = null;
            // Device besorgen
            Device wiaDev = null;
            Item itDev = null;
            try
            {
                List<string> propList = new List<string>();

                wiaDev = this.GetDevice(aDeviceID);
                if (wiaDev != null)
                {
                    propList.Add(CXResMan.RTM.GetString("dlgWiaPropIfoDevHdr"));
                    propList.Add("--------------------------------------");
                    string[] devProps = ListDeviceProperties(wiaDev);
                    if (devProps != null)
                    {
                        propList.AddRange(devProps);
                    }
                    itDev = GetDeviceItem(wiaDev);
                    if (itDev != null)
                    {
                        propList.Add("");
                        propList.Add(CXResMan.RTM.GetString("dlgWiaPropIfoDevItHdr"));
                        propList.Add("--------------------------------------");
                        devProps = ListItemProperties(itDev);
                        if (devProps != null)
                        {
                            propList.AddRange(devProps);
                        }
                    }
                }
                theRetVal = propList.ToArray();
            }
            finally
            {
                if (itDev != null)
                {
                    ReleaseWiaObject(itDev);
                    itDev = null;
                }
                if (wiaDev != null)
                {
                    ReleaseWiaObject(wiaDev);
                    wiaDev = null;
                }
            }
            return theRetVal;
        }

        /// <summary>
        /// A null device gives an empty array rather than null.
        /// </summary>
        private string[] ListDeviceProperties(Device aWiaDevice)
        {
            string[] retLst = new String[0];
            if (aWiaDevice != null)
            {
                retLst = ListProperties(aWiaDevice.Properties);
            }
            return retLst;
        }

        private string[] ListItemProperties(Item aWiaDeviceItem)
        {
            string[] retLst = new String[0];
            if (aWiaDeviceItem != null)
            {
                retLst = ListProperties(aWiaDeviceItem.Properties);
            }
            return retLst;
        }

        /// <summary>
        /// Formats each property as Name(ID)=value, adds the default in parentheses when they
        /// differ, then either [READ ONLY] or the valid values by subtype. An exception mid-line
        /// appends its text, and the partial line is still kept. Because ctr is checked after a
        /// line is added, at most 301 lines are returned.
        /// </summary>
        private string[] ListProperties(Properties aPropList)
        {
            List<string> resLst = new List<string>();
            StringBuilder sb = new StringBuilder();
            int ctr = 0;
            foreach (Property prop in aPropList)
            {
                ctr++;
                try
                {
                    sb.Append(prop.Name);
                    sb.Append('(');
                    sb.Append(prop.PropertyID.ToString());
                    sb.Append(")=");
                    if (prop.IsVector)
                    {
                        // Vector values are not expanded and show only the marker.
                        sb.Append("[vector]");
                    }
                    else
                    {
                        sb.Append(prop.get_Value().ToString());
                        if (prop.SubType != WiaSubType.UnknownSubType)
                        {
                            try
                            {
                                if (prop.get_Value() != prop.SubTypeDefault)
                                {
                                    sb.Append("(Default = ");
                                    sb.Append(prop.SubTypeDefault.ToString());
                                    sb.Append(')');
                                }
                            }
                            catch
                            {
                                sb.Append("(Default-COMException)");
                            }
                        }
                    }
                    if (prop.IsReadOnly)
                    {
                        sb.Append(" [READ ONLY]");
                    }
                    else
                    {
                        sb.Append(" [ valid ");
                        switch (prop.SubType)
                        {
                            case WiaSubType.FlagSubType:
                                sb.Append("flags include: ");
                                this.AppendSubTypeValues(sb, prop, false);
                                break;
                            case WiaSubType.ListSubType:
                                sb.Append("list values include: ");
                                this.AppendSubTypeValues(sb, prop, false);
                                break;
                            case WiaSubType.RangeSubType:
                                sb.Append("values in the range from ");
                                this.AppendSubTypeValues(sb, prop, true);
                                break;
                            case WiaSubType.UnknownSubType:
                                sb.Append("unspec");
                                break;
                        }
                        sb.Append(" ]");
                    }
                }
                catch (COMException cEx)
                {
                    sb.Append("Property-COMException: ");
                    sb.Append(cEx.ErrorCode.ToString("X"));
                }
                catch (Exception ex)
                {
                    sb.Append("Property-Exception: ");
                    sb.Append(ex.Message);
                }
                resLst.Add(sb.ToString());
                // Resetting Length reuses one builder for every line.
                sb.Length = 0;

                if (ctr > 300)
                {
                    break;
                }
            }
            return resLst.ToArray();
        }

        /// <summary>
        /// A range is written as e.g. 100 to 1200 in increments of 100. A list or flag set is
        /// written as values joined by commas without spaces, e.g. 100,200,300. Errors are appended
        /// as text instead of thrown, so one odd property does not stop the dump.
        /// </summary>
        private void AppendSubTypeValues(StringBuilder aStrBld, Property aProp, bool isRange)
        {
            try
            {
                if (isRange)
                {
                    aStrBld.Append(aProp.SubTypeMin.ToString());
                    aStrBld.Append(" to ");
                    aStrBld.Append(aProp.SubTypeMax.ToString());
                    aStrBld.Append(" in increments of ");
                    aStrBld.Append(aProp.SubTypeStep.ToString());
                }
                else
                {
                    int subLen = aProp.SubTypeValues.Count;
                    int subCnt = 1;
                    foreach (Object subVal in aProp.SubTypeValues)
                    {
                        aStrBld.Append(subVal.ToString());
                        // subCnt counts from 1, so no comma follows the last value.
                        if (subCnt < subLen)
                        {
                            aStrBld.Append(',');
                        }
                        subCnt++;
                    }
                }
            }
            catch (COMException cEx)
            {
                aStrBld.Append("SubTypeValues-COMException: ");
                aStrBld.Append(cEx.ErrorCode.ToString("X"));
            }
            catch (Exception ex)
            {
                aStrBld.Append("SubTypeValues-Exception: ");
                aStrBld.Append(ex.Message);
            }
        }

        #endregion Wia-Properties für UI

        #region Fehlerbehandlung

        /// <summary>
        /// Always throws: a null message becomes an empty string and, together with the COM
        /// exception, goes into a CXWiaException. Callers can therefore end a catch branch with
        /// this call.
        /// </summary>
        private void ThrowWIAException(string aMessage, System.Runtime.InteropServices.COMException aCOMException)
        {
            string capt0 = String.IsNullOrEmpty(aMessage) ? "" : aMessage;
            throw new CXWiaException(capt0, aCOMException);
        }

        #endregion
    }
}
