/*
 * Saves images under the file-save rules of the base class, choosing the encoder from the target
 * file's extension. SaveNewImage writes to a generated name in the standard folder or to a path
 * chosen in a dialog. SaveImageAs re-encodes the image to a dialog-chosen path. ReplaceImageFile
 * overwrites an existing file but keeps the old one until the new write succeeds. All three write
 * through CoreSave, which applies a JPEG quality when one is set and otherwise picks an
 * ImageFormat by extension.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.Exc;
using Valrozo.CYREZA.IO;
using System.Collections.Generic;
using Valrozo.Connector;
using Valrozo.Main;
using Valrozo.IO;

#endregion // Using Directives

namespace Valrozo.Ctls.Tools
{
    public class ImageSaveCtlr: FileSaveCtlr
    {
        /// <summary>
        /// Seven extensions without leading dots, the same form that IsValidFileExtension compares
        /// against.
        /// </summary>
        internal static string[] SAVE_IMAGE_FORMATS = new string[]
            {"png", "jpg", "jpeg", "gif", "bmp", "tif", "tiff"};

        private bool m_copyToClipboard;
        private int m_imageQuality;

        #region Constructors

        public ImageSaveCtlr(I_LinkWin aLinkWin): base(aLinkWin)
        {
            L_Init();
        }

        /// <summary>
        /// Runs after the base constructor. Quality starts unset, and saves outside the project are
        /// limited to the Pictures and personal documents special folders.
        /// </summary>
        private void L_Init()
        {
            m_copyToClipboard = false;
            m_imageQuality = -1;
            AllowedSpecialFolders = new Environment.SpecialFolder[]
                { Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.Personal };
        }

        #endregion // Constructors


        #region Public Properties


        public bool CopyToClipboard
        {
            get { return m_copyToClipboard; }
            set { m_copyToClipboard = value; }
        }

        /// <summary>
        /// -1 means: not-set
        /// </summary>
        public int ImageQuality
        {
            get { return m_imageQuality; }
            // Values 0 to 100 are kept and -1 clears the setting; any other value, such as 150 or
            // -5, also clears it rather than failing. CoreSave uses the value only when it is 0 or
            // above.
            set
            {
                if (m_imageQuality != value)
                {
                    if (value >= -1 && value <= 100)
                    {
                        m_imageQuality = value;
                    }
                    else
                    {
                        m_imageQuality = -1;
                    }
                }
            }
        }


        #endregion // Public Properties


        #region Public Methods

        /// <summary>
        /// Takes the extension from the URI's local path, so "photo.JPG" gives "jpg".
        /// FileInfo.Extension is empty rather than null when there is none; the empty string
        /// reaches SaveNewImage, where GetNewFileName falls back to StnFileExtension.
        /// </summary>
        public void SaveNewImageFromUrl(Image anImage,
            string aDlgTitleID, string aDlgFTypes, Uri aSourceUri)
        {
            string fileName = aSourceUri.LocalPath;
            FileInfo fi = new FileInfo(fileName);
            string sourceFileExt = fi.Extension;

            if (sourceFileExt != null)
            {
                sourceFileExt = sourceFileExt.ToLower();
                if ((sourceFileExt.Length > 1) && (sourceFileExt[0] == '.'))
                {
                    sourceFileExt = sourceFileExt.Substring(1);
                }
                SaveNewImage(anImage, aDlgTitleID, aDlgFTypes, sourceFileExt);
            }
        }

        /// <summary>
        /// Does nothing for a null image. The current link name is captured first so BaseSaveImage
        /// can tell whether the saved path differs and the component link must be redirected.
        /// </summary>
        public void SaveNewImage(Image anImage,
            string aDlgTitleID, string aDlgFTypes, string aFixFileExt)
        {
            if (anImage != null)
            {
                string prevCtx = LinkWin.CurrentLinkName;
                string newFileName = GetNewFileName(aFixFileExt);
                // StnFolder is treated as relative to the project link-file directory.
                string folder = Path.Combine(ProjHandler.Inst.LinkFileDir, StnFolder);

                string fullFileName = null;
                // With the dialog, the proposed folder may be created and the last dialog folder
                // is preferred; without it, the generated path is checked and its directory
                // created before saving.
                if (ShowSaveDialog)
                {
                    fullFileName = GetFullFileNameFromDialog(folder,
                        newFileName, aDlgTitleID, aDlgFTypes,
                        true, true);
                }
                else
                {
                    fullFileName = Path.Combine(folder, newFileName);
                    CheckAdmittedFullFileName(fullFileName, true);
                }

                // An empty name means the dialog was cancelled or returned nothing, and no save
                // happens.
                if (!String.IsNullOrEmpty(fullFileName))
                {
                    Form startWindow = CXWinApplication.CurrentApplication.StartWindow;
                    try
                    {
                        startWindow.Cursor = Cursors.WaitCursor;
                        BaseSaveImage(anImage, prevCtx, fullFileName, true);
                    }
                    finally
                    {
                        startWindow.Cursor = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the chosen path, or null when the image or destination is missing or the dialog
        /// is cancelled. The image is re-encoded through GetNewImage before saving, and that copy
        /// is disposed afterwards; the caller's image is not disposed.
        /// </summary>
        public string SaveImageAs(Image anImage,
            string aDlgTitleID, string aDlgFTypes, string aFixFileExt,
            string aDestFullFileName, bool doUpdateCompLink, bool useLastCustFolder)
        {
            string retval = null;

            if (anImage != null && !String.IsNullOrEmpty(aDestFullFileName))
            {
                string prevCtx = LinkWin.CurrentLinkName;
                FileInfo fi = new FileInfo(aDestFullFileName);
                string proposedFileName = fi.Name;
                string proposedPath = fi.DirectoryName;

                // No directory is created here; a remembered dialog folder replaces the proposed
                // one only when requested and still valid.
                string fullFileName =
                    GetFullFileNameFromDialog(proposedPath, proposedFileName,
                    aDlgTitleID, aDlgFTypes, false, useLastCustFolder);

                if (!String.IsNullOrEmpty(fullFileName))
                {
                    Form startWindow = CXWinApplication.CurrentApplication.StartWindow;
                    Image newImage = null;
                    try
                    {
                        startWindow.Cursor = Cursors.WaitCursor;

                        newImage = GetNewImage(anImage, fullFileName);
                        if (newImage != null)
                        {
                            BaseSaveImage(newImage, prevCtx, fullFileName, doUpdateCompLink);
                        }

                       retval = fullFileName;
                    }
                    finally
                    {
                        if (newImage != null)
                        {
                            newImage.Dispose();
                        }
                        startWindow.Cursor = Cursors.Default;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Overwrites an existing file in place. The path is checked without creating directories,
        /// and the method returns true only when the new data was written.
        /// </summary>
        public bool ReplaceImageFile(Image anImage, string aFullPath)
        {
            bool retval = false;

            if (anImage != null)
            {
                CheckAdmittedFullFileName(aFullPath, false);

                Form startWindow = CXWinApplication.CurrentApplication.StartWindow;
                Image newImage = null;
                try
                {
                    // Dirty-file handling stays off for the whole replacement and is switched back
                    // on in finally, even when an exception escapes.
                    LinkWin.DirtyFileHandlingEnabled = false;
                    startWindow.Cursor = Cursors.WaitCursor;
                    newImage = GetNewImage(anImage, aFullPath);

                    if (newImage != null)
                    {
                        // Windows linked to the file are closed before it is moved, and their
                        // state is restored afterwards whether or not the write worked.
                        List<I_LinkWin> attachedLinkWins =
                            AppConnector.Inst.EnsureLinkClosed(aFullPath);

                        // The old file is moved aside so a failed write can be undone. On success
                        // the temporary file is deleted. On failure any partial file is removed
                        // and the old file moved back before the exception is rethrown.
                        string oldFile =
                            CXIOUtils.MoveToTempFile(aFullPath);

                        Exception ex = null;
                        try
                        {
                            CoreSave(newImage, aFullPath, null);
                        }
                        catch (Exception ex2)
                        {
                            ex = ex2;
                        }

                        if (ex == null)
                        {
                            File.Delete(oldFile);
                            retval = true;
                        }
                        else
                        {
                            if (File.Exists(aFullPath))
                            {
                                File.Delete(aFullPath);
                            }
                            File.Move(oldFile, aFullPath);
                        }

                        AppConnector.Inst.EnsureDevStateAfterFileOperation(attachedLinkWins);

                        if (ex != null)
                        {
                            throw ex;
                        }
                    }
                }
                finally
                {
                    if (newImage != null)
                    {
                        newImage.Dispose();
                    }
                    startWindow.Cursor = Cursors.Default;
                    LinkWin.DirtyFileHandlingEnabled = true;
                }
            }

            return retval;
        }


        #endregion // Public Methods


        #region Subroutines

        /// <summary>
        /// Encodes the image into memory in the target path's format and decodes it again, so the
        /// result carries that format's encoding, such as JPEG quality loss. On success the stream
        /// stays open, since an image loaded from a stream needs that stream for its lifetime; it
        /// is closed only on failure.
        /// </summary>
        private Image GetNewImage(Image anImage, string aFullPath)
        {
            Image newImage = null;

            MemoryStream memoryStream = new MemoryStream();
            try
            {
                CoreSave(anImage, aFullPath, memoryStream);
                memoryStream.Position = 0;
                newImage = Image.FromStream(memoryStream, true);
            }
            catch (CXStnException)
            {
                memoryStream.Close();
                throw;
            }
            catch (OutOfMemoryException)
            {
                // CoreSave already converts its own out-of-memory failures, so this catch covers
                // decoding in Image.FromStream.
                memoryStream.Close();
                string msgOutOfMem = CXResMan.RM.GetString("msgErrOutOfMemory");
                throw new StnException(msgOutOfMem);
            }
            catch (Exception)
            {
                memoryStream.Close();
                throw;
            }

            return newImage;
        }


        /// <summary>
        /// A remembered dialog folder replaces aTargetDir when requested and still valid without
        /// creation; if that check fails, aTargetDir is used. Only when aTargetDir is used and
        /// autoCreateDir is set is that directory validated and created.
        /// </summary>
        private string GetFullFileNameFromDialog(string aTargetDir,
            string aTargetFileName, string aDlgTitleID, string aDlgFTypes,
            bool autoCreateDir, bool useLastCustFolder)
        {
            string fullFileName = null;

            string dir = aTargetDir;
            bool checkDir = true;

            if (useLastCustFolder && !String.IsNullOrEmpty(LastCustFolder))
            {
                try
                {
                    AppConnector.Inst.EnsureValidTargetDir(LastCustFolder, false,
                        AllowedSpecialFolders);
                    dir = LastCustFolder;
                    checkDir = false;
                }
                catch
                {
                }
            }
            if (autoCreateDir && checkDir)
            {
                AppConnector.Inst.EnsureValidTargetDir(dir, true, AllowedSpecialFolders);
            }
            
            Control dlgParent = LinkWin as Control;
            string result = IOHelper.GetFilePathFromDialog(dir, aTargetFileName, aDlgTitleID,
                StnFileExtension, aDlgFTypes, true, BaseFileFormats, dlgParent);

            // The chosen path must pass the format and permission checks, which may create its
            // directory; only then are its folder and extension, dot included, remembered for the
            // next dialog and generated name.
            if (!String.IsNullOrEmpty(result))
            {
                CheckAdmittedFullFileName(result, true);
                FileInfo fi = new FileInfo(result);
                LastCustFolder = fi.DirectoryName;
                LastCustFileExtension = fi.Extension;

                fullFileName = result;
            }

            return fullFileName;
        }


        /// <summary>
        /// Closes links attached to the target and writes the file. It then points the current
        /// component at the new path when relinking is requested and the path changed; otherwise it
        /// restores the closed links. Saving to the path already linked, for example, only restores
        /// the attached windows.
        /// </summary>
        private void BaseSaveImage(Image anImage, string aPrevFullFileName,
            string aNewFullFileName, bool setNewCompLink)
        {
            try
            {
                LinkWin.DirtyFileHandlingEnabled = false;
                List<I_LinkWin> attachedLinkWins =
                    AppConnector.Inst.EnsureLinkClosed(aNewFullFileName);
                CoreSave(anImage, aNewFullFileName, null);

                if (setNewCompLink && (aPrevFullFileName != aNewFullFileName))
                {
                    LinkWin.SetLinkEndInCurrComp(aNewFullFileName);
                }
                else if (attachedLinkWins != null)
                {
                    AppConnector.Inst.EnsureDevStateAfterFileOperation(attachedLinkWins);
                }
            }
            finally
            {
                LinkWin.DirtyFileHandlingEnabled = true;
            }
        }


        /// <summary>
        /// Writes to aStream when one is given, otherwise to aFullPath, and takes the format from
        /// aFullPath either way. With ImageQuality 80 and "a.jpg" the JPEG encoder gets quality 80;
        /// with "a.png" the quality is ignored and ImageFormat.Png is used.
        /// </summary>
        private void CoreSave(Image anImage, string aFullPath, Stream aStream)
        {
            try
            {
                ImageCodecInfo cisave = null;
                if (m_imageQuality >= 0)
                {
                    cisave = GetImageCodecInfoFromPath(aFullPath);
                    if (cisave != null && cisave.MimeType == "image/jpeg")
                    {
                        // create an EncoderParameters object.
                        // An EncoderParameters object has an array of EncoderParameter
                        // objects. In this case, there is only one
                        // EncoderParameter object in the array.
                        EncoderParameters myEncoderParameters = new EncoderParameters(1);
                        System.Drawing.Imaging.Encoder myEncoder;
                        EncoderParameter myEncoderParameter;

                        // Save the bitmap as a JPEG file with quality level.
                        myEncoder = System.Drawing.Imaging.Encoder.Quality;
                        myEncoderParameter = new EncoderParameter(myEncoder, (long)m_imageQuality);
                        myEncoderParameters.Param[0] = myEncoderParameter;
                        if (aStream != null)
                        {
                            anImage.Save(aStream, cisave, myEncoderParameters);
                        }
                        else
                        {
                            anImage.Save(aFullPath, cisave, myEncoderParameters);
                        }
                    }
                    else
                    {
                        // mime-type not valid for quality encoder
                        cisave = null;
                    }
                }

                // Reached when no quality is set or the codec is not JPEG. An unknown extension
                // such as ".xyz" is saved to a file without an explicit format, but a stream
                // cannot be written without one and raises ArgumentException.
                if (cisave == null)
                {
                    ImageFormat imgFormat = GetImageFormat(aFullPath);
                    if (imgFormat != null)
                    {
                        if (aStream != null)
                        {
                            anImage.Save(aStream, imgFormat);
                        }
                        else
                        {
                            anImage.Save(aFullPath, imgFormat);
                        }
                    }
                    else
                    {
                        if (aStream != null)
                        {
                            throw new ArgumentException("Memorystream requires an ImageFormat");
                        }
                        else
                        {
                            anImage.Save(aFullPath);
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                // Any ArgumentException from the saves, including the stream case above, becomes a
                // StnException with the image-format message.
                string msgWrongImgFrm = CXResMan.RM.GetString("msgErrSaveImgFormat");
                throw new StnException(msgWrongImgFrm);
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory failures also become a StnException; all other exceptions pass
                // through unchanged.
                string msgOutOfMem = CXResMan.RM.GetString("msgErrOutOfMemory");
                throw new StnException(msgOutOfMem);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps the seven supported extensions to five MIME types; an unknown extension leaves the
        /// type null, and the lookup then finds no encoder.
        /// </summary>
        private ImageCodecInfo GetImageCodecInfoFromPath(string aFullPath)
        {
            FileInfo fi = new FileInfo(aFullPath);
            string mimeType = null;

            switch (fi.Extension.ToLower())
            {
                case ".png": mimeType = "image/png"; break;
                    

                case ".jpg": mimeType = "image/jpeg"; break;
                case ".jpeg": mimeType = "image/jpeg"; break;

                case ".gif": mimeType = "image/gif"; break;
                case ".bmp": mimeType = "image/bmp"; break;

                case ".tif": mimeType = "image/tiff"; break;
                case ".tiff": mimeType = "image/tiff"; break;

                default: break;
            }

            return GetImageCodecInfoFromMimeType(mimeType);
        }

        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, or null.
        /// </summary>
        private ImageCodecInfo GetImageCodecInfoFromMimeType(string aMimeType)
        {
            ImageCodecInfo retval = null;

            ImageCodecInfo[] arrCodecInfo = ImageCodecInfo.GetImageEncoders();        
            for (int j = 0; j < arrCodecInfo.Length; j++)
            {
                if (arrCodecInfo[j].MimeType == aMimeType)
                {
                    retval = arrCodecInfo[j];
                    break;
                }
            }

            return retval;
        }

        /// <returns>null, iff extension not known</returns>
        private ImageFormat GetImageFormat(string aFullPath)
        {
            ImageFormat retval = null;

            FileInfo fi = new FileInfo(aFullPath);
            // Also maps wmf, ico and emf, which the codec map lacks, so those extensions always
            // take this path in CoreSave; any other extension yields null.
            switch (fi.Extension.ToLower())
            {
                case ".png": retval = ImageFormat.Png; break;
                    
                case ".jpg": retval = ImageFormat.Jpeg; break;
                case ".jpeg": retval = ImageFormat.Jpeg; break;

                case ".gif": retval = ImageFormat.Gif; break;
                case ".bmp": retval = ImageFormat.Bmp; break;

                case ".tif": retval = ImageFormat.Tiff; break;
                case ".tiff": retval = ImageFormat.Tiff; break;

                case ".wmf": retval = ImageFormat.Wmf; break;
                case ".ico": retval = ImageFormat.Icon; break;
                case ".emf": retval = ImageFormat.Emf; break;
            }

            return retval;
        }

        #endregion // Subroutines
    }
}
