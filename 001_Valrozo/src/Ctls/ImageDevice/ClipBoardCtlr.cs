/*
 * Pastes a clipboard image into an image device, either as a newly saved image or as an inset in
 * the device's current image, and persists the settings of the save controller it owns. The
 * constructor creates an ImageSaveCtlr bound to the same device and gives it the default prefix,
 * extension, folder and formats. saveState and restoreState write and read those settings under
 * the caller's property path with "Clipboard" appended. Perform reports every problem through
 * localized message boxes and does not throw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Connector;
using Valrozo.Exc;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.Tools;
using Valrozo.Ctls.ImageDevice.Cmd;
namespace Valrozo.Ctls.ImageDevice
{
    public class ClipBoardCtlr
    {
        //
        // 1) Members
        //
        // Constants
        #region Constants

        internal const bool STN_SHOW_SAVEDLG = false;
        /// <summary>
        /// Defaults passed to the save controller; STN_CLPB_FILEEXT is also the fallback extension
        /// in restoreState.
        /// </summary>
        internal const string STN_CLPB_FOLDER = "clipboard";
        internal const string STN_CLPB_FILEEXT = "png";
        private const string STN_CLPB_FILEPREFIX = "clp";

        #endregion Constants
        // Fields
        private Valrozo.Ctls.TWin.ImageDevice m_imDevice;
        private ImageSaveCtlr m_imSaveCtlr;

        //
        // 2) Constructors (and their direct helpers)
        //
        public ClipBoardCtlr(Valrozo.Ctls.TWin.ImageDevice anImageDevice)
        {
            m_imDevice = anImageDevice;
            L_Init();
        }

        private void L_Init()
        {
            m_imSaveCtlr = new ImageSaveCtlr(m_imDevice);
            m_imSaveCtlr.SetStandards(STN_CLPB_FILEPREFIX,
                                      STN_CLPB_FILEEXT,
                                      STN_CLPB_FOLDER,
                                      ImageSaveCtlr.SAVE_IMAGE_FORMATS,
                                      "msgErrScanStnFolderValidation");
        }

        //
        // 9) Non-Standard Interface
        //
        #region Non-Standard Interface

        //
        // a4) Properties
        //
        internal ImageSaveCtlr ImageSaveController { get { return m_imSaveCtlr; } }

        //
        // a5) Methods
        //
        internal void saveState(ArrayList al, ICXPropStorage propStore)
        {
            // The caller's list is copied, so appending "Clipboard" leaves it unchanged. The
            // property keys used here must match those that restoreState reads.
            ArrayList relatedPropId = new ArrayList(al);
            relatedPropId.Add("Clipboard");
            propStore.setPropertyValue(relatedPropId, "ShowSaveDlg", m_imSaveCtlr.ShowSaveDialog);
            propStore.setPropertyValue(relatedPropId, "StnClpbFolder", m_imSaveCtlr.StnFolder);
            propStore.setPropertyValue(relatedPropId, "StnClpbFileExt", m_imSaveCtlr.StnFileExtension);
            propStore.setPropertyValue(relatedPropId, "ImgQual", m_imSaveCtlr.ImageQuality);
        }

        internal void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            ArrayList relatedPropId = new ArrayList(al);
            relatedPropId.Add("Clipboard");
            // Each read supplies the value used when nothing is stored: STN_SHOW_SAVEDLG for the
            // dialog flag, STN_CLPB_FILEEXT for the extension and -1 for the quality.
            m_imSaveCtlr.ShowSaveDialog = propStore.getPropertyValue(relatedPropId, "ShowSaveDlg", STN_SHOW_SAVEDLG);
            String stnClpbFolder = propStore.getPropertyValue(relatedPropId, "StnClpbFolder", "");
            // A stored folder that is null or empty ends up as "". Only a non-empty value goes
            // through SilentSetStnFolder.
            if (string.IsNullOrEmpty(stnClpbFolder))
            {
                m_imSaveCtlr.StnFolder = "";
            }
            else
            {
                m_imSaveCtlr.SilentSetStnFolder(stnClpbFolder);
            }
            m_imSaveCtlr.StnFileExtension = propStore.getPropertyValue(relatedPropId, "StnClpbFileExt", STN_CLPB_FILEEXT);
            m_imSaveCtlr.ImageQuality = propStore.getPropertyValue(relatedPropId, "ImgQual", -1);
        }

        #endregion Non-Standard Interface

        #region STN Interface

        /// <summary>
        /// With no clipboard image, only the no-data message appears. NewImage saves the image only
        /// when AppConnector reports an existing link file. The other modes need a current image:
        /// NewSelection inserts without interpolation, and InSelection also needs a non-empty
        /// selection and inserts with interpolation. Error and hint resource keys are collected
        /// along the way and shown once at the end.
        /// </summary>
        public void Perform(PasteType aPasteCallMode)
        {
            string errMsg = null;
            string hintMsg = null;
            if (CXImageUtil.ClipboardHasImage())
            {
                System.Drawing.Image img = null;
                try
                {
                    img = CXImageUtil.GetImageFromClipboard();
                    if (img != null)
                    {
                        if (aPasteCallMode == PasteType.NewImage)
                        {
                            // After SaveNewImage returns, img is still set, so the finally block
                            // disposes it.
                            if (AppConnector.Inst.CheckForExistingLinkFile())
                                m_imSaveCtlr.SaveNewImage(img, "dlgImDevClpbSaveDlgTitle", "dlgImDevFileSaveDlgFlt", null);
                        }
                        else
                        {
                            if (!m_imDevice.HasCurrentImage)
                            {
                                errMsg = "msgErrClpbImgPasteNoImg";
                                hintMsg = "msgErrClpbImgPasteNoImgHnt";
                            }
                            else
                            {
                                // A mode other than NewSelection or InSelection does nothing here
                                // and shows no message; img is then disposed in finally.
                                switch (aPasteCallMode)
                                {
                                    case PasteType.NewSelection:
                                        m_imDevice.SetUnscaledInsetImage(img, false); // no interpolated insertion
                                        // Clearing img after passing it to the device keeps the
                                        // finally block from disposing it.
                                        img = null;
                                        break;
                                    case PasteType.InSelection:
                                        if (m_imDevice.CurrentSelection.IsEmpty)
                                        {
                                            errMsg = "msgErrClpbImgPasteNoSel";
                                            hintMsg = "msgErrClpbImgPasteNoSelHnt";
                                        }
                                        else
                                        {
                                            m_imDevice.SetUnscaledInsetImage(img, true); // interpolated insertion
                                            img = null;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                catch(SavePermException saveEx)
                {
                    CXMessageBox.ShowMessage(saveEx.Message, saveEx.Explanation);
                }
                catch (CXStnException ex)
                {
                    CXMessageBox.ShowAppExceptionError(ex);
                }
                catch (Exception ex)
                {
                    CXMessageBox.ShowSysExceptionError(ex);
                }
                finally
                {
                    // Disposes the image on every path that did not pass it to the device,
                    // including after an exception.
                    if (img != null) img.Dispose();
                }
            }
            else
            {
                errMsg = "msgErrClpbImgPasteNoData";
                hintMsg = "msgErrClpbImgPasteNoDataHnt";
            }
            // Every path that sets one key also sets the other, so the message appears exactly
            // when a problem was recorded.
            if (!string.IsNullOrEmpty(errMsg) && !string.IsNullOrEmpty(hintMsg))
            {
                String errDesc = CXResMan.RM.GetString(errMsg);
                String hintDesc = CXResMan.RM.GetString(hintMsg);
                CXMessageBox.ShowMessage(errDesc, hintDesc);
            }
        }

        #endregion STN Interface
    }
}
