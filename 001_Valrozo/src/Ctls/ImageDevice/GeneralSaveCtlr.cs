/*
 * Saves the image device's current image, pending changes included, in the way chosen by SaveType,
 * and marks the current project dirty when the resulting file is one of the project's linked
 * files. One ImageSaveCtlr bound to the device is created at construction with the standard image
 * save formats and is reused for every save. Perform tracks the resulting file in linkName and
 * reports errors in message boxes instead of passing them on.
 */
using System;

using Valrozo.Exc;
using Valrozo.Main;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;

using Valrozo.Ctls.ImageDevice.Cmd;
using Valrozo.Ctls.Tools;

namespace Valrozo.Ctls.ImageDevice
{
    public class GeneralSaveCtlr
    {
        public GeneralSaveCtlr(TWin.ImageDevice anImageDevice)
        {
            m_imDevice = anImageDevice;
            L_Init();
        }
        private void L_Init()
        {
            m_imSaveCtlr = new ImageSaveCtlr(m_imDevice);
            m_imSaveCtlr.SetStandards(null, null, null, ImageSaveCtlr.SAVE_IMAGE_FORMATS, null);
        }

        public void Perform(SaveType aSaveType)
        {
            try
            {
                // Starts as the current link name; a branch sets it to null when nothing was
                // saved, which skips the project update below.
                string linkName = m_imDevice.CurrentLinkName;
                switch (aSaveType)
                {
                    case SaveType.Replace:
                        // Replace writes only a changed file; an unchanged one gets a message and
                        // no save.
                        if (m_imDevice.FileIsDirty)
                        {
                            if (!m_imSaveCtlr.ReplaceImageFile(m_imDevice.GetCurrentImageWithPendingChanges(), linkName))
                            {
                                linkName = null;
                            }
                        }
                        else
                        {
                            string msgNoChkText = CXResMan.RM.GetString("msgImDevGenSaveNoSaving");
                            string msgNoChkHint = CXResMan.RM.GetString("msgImDevGenSaveNoSavingHnt");
                            CXMessageBox.ShowMessage(msgNoChkText, msgNoChkHint);
                            linkName = null;
                        }
                        break;
                    case SaveType.SaveAs:
                    case SaveType.SaveAsOri:
                        {
                            // SaveAs and SaveAsOri share the call and differ only in the last
                            // argument, which is true only for SaveAs.
                            bool enableTransformEdit = (aSaveType == SaveType.SaveAs);
                            linkName = m_imSaveCtlr.SaveImageAs(m_imDevice.GetCurrentImageWithPendingChanges(), 
                                "dlgImDevGenSaveDlgTitle", "dlgImDevFileSaveDlgFlt", null, linkName, false,enableTransformEdit);
                        }
                        break;
                    case SaveType.SaveAsAndLink:
                        // Differs from SaveAs by its own dialog title key and by true for the
                        // sixth argument.
                        linkName = m_imSaveCtlr.SaveImageAs(m_imDevice.GetCurrentImageWithPendingChanges(),
                            "dlgImDevGenSaveLnkDlgTitle", "dlgImDevFileSaveDlgFlt", null, linkName, true, true);
                        break;
                }
                // A null or empty result leaves the project untouched.
                if (!String.IsNullOrEmpty(linkName))
                {
                    if (FileSaveCtlr.IsFileInPrjLinkFiles(linkName))
                    {
                        Valrozo.Model.Project proj = ProjHandler.Inst.CurrentProject;
                        proj.Dirty = true;
                        proj.DirtyUntilSave = true;
                    }
                }
            }
            catch (SavePermException e)
            {
                CXMessageBox.ShowMessage(e.Message, e.Explanation);
            }
            catch (CXStnException e)
            {
                CXMessageBox.ShowGenExceptionError(e, "msgErrFileSave", "msgErrFileSaveHnt");
            }
            catch (Exception e)
            {
                // Any other exception is caught too, so a failed save is shown to the user instead
                // of reaching the caller.
                CXMessageBox.ShowSysExceptionError(e);
            }
        }

        private TWin.ImageDevice m_imDevice;
        private ImageSaveCtlr m_imSaveCtlr;
    }
}
