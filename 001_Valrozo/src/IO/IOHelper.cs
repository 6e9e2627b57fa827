/*
 * Static helpers for checking and choosing output locations on disk. IsAdmittedTargetDirPath and
 * IsAdmittedTargetFile return normally when a target is accepted and otherwise throw a
 * StnException. Its detail text starts with the rejected path in parentheses, and both share one
 * help topic. GetFilePathFromDialog asks the user for a save path, using GetFilterTypeIndex to
 * preselect the filter matching the suggested file's extension. GetFileTypeIndex looks an
 * extension up in a plain list of types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA;
using Valrozo.Exc;
using Valrozo.Model;
using CXResMan = Valrozo.CYREZA.CXResMan;
using Windows = System.Windows;

namespace Valrozo.IO
{
    public class IOHelper
    {
        /// <summary>
        /// Private, so the class cannot be instantiated; all other members are static.
        /// </summary>
        private IOHelper()
        {
        }

        //================================================================================
        // Target Directory    
        //================================= IS ADMITTED TARGET DIR PATH ==================
        internal static void IsAdmittedTargetDirPath(   string aTargetDirPath, 
                                                        Project aProject, 
                                                        string anAbbrProjStnTargetPath,
                                                        Environment.SpecialFolder[] anAllowedSpecialFolderList)
        {
            // reasonFound means the path is still undecided: each check that decides, by admitting
            // or rejecting, clears it so later checks are skipped. The path is rejected exactly
            // when reason ends up non-null.
            string reason = null;
            bool   reasonFound = true;

            // The station target path is the project folder joined with the relative path passed
            // in.
            string projStnTargetPath = System.IO.Path.Combine( aProject.Path, anAbbrProjStnTargetPath);

            // Inside the station target path the path is admitted at once, with no reason.
            if (CXIOUtils.IsPathASubPathOf( aTargetDirPath, projStnTargetPath, true))
            {
                reasonFound = false;
            }

            if (reasonFound)
            {
                // Anywhere else inside the project folder the path is rejected, and the message
                // appends the station target path.
                if (CXIOUtils.IsPathASubPathOf( aTargetDirPath, aProject.Path, true))
                {
                    reason =    CXResMan.RM.GetString( "msgErrValidationTargDirInProj") + 
                                "\n\n" + projStnTargetPath + "\n " ;
                    reasonFound = false;
                }
            }
            if (reasonFound)
            {
                // Inside the application's startup folder the path is rejected as well; this
                // message also appends the station target path.
                if (CXIOUtils.IsPathASubPathOf( aTargetDirPath, Windows.Forms.Application.StartupPath, true))
                {
                    reason =    CXResMan.RM.GetString( "msgErrValidationTargDirNotInStnDir") + 
                                "\n\n" + projStnTargetPath + "\n " ;
                    reasonFound = false;
                }
            }

            string personalAppPath = null;
            // The personal application path is only looked at when no special folders are given.
            // When it is unavailable, a fixed text takes its place. That text is never matched
            // against and only appears in the allowed-locations list of an error message.
            if (anAllowedSpecialFolderList == null)
            {
                personalAppPath = CXIOUtils.GetSysPersonalApplPath();
                if (string.IsNullOrEmpty( personalAppPath))
                {
                    personalAppPath = @"mydocs\CRoadX: ???";
                }
                else
                {
                    if (reasonFound && CXIOUtils.IsPathASubPathOf( aTargetDirPath, personalAppPath, false))
                    {
                        reasonFound = false;
                    }
                }
            }

            if (reasonFound)
            {
                // A path inside one of the given special folders is admitted.
                if (CXIOUtils.IsPathInSpecialFolder(    aTargetDirPath, anAllowedSpecialFolderList))
                {
                    reasonFound = false;
                }
            }

            if (reasonFound)
            {
                try
                {
                    // Last check. If it returns without throwing, the path is admitted with reason
                    // still null; if it throws, its exception message opens the rejection text.
                    CXIOUtils.IsPathStartingWithSysPaths( aTargetDirPath, anAllowedSpecialFolderList);
                }
                catch (Exception anEx)
                {
                
                    // check if project path is OK
                    bool projPathIsOK = false;
                    try
                    {
                        // The project path is only offered as an alternative if the same check
                        // passes for it; if it throws, it is left out of the list.
                        CXIOUtils.IsPathStartingWithSysPaths( projStnTargetPath, anAllowedSpecialFolderList);
                        projPathIsOK = true;
                    }
                    catch (Exception subEx)
                    {
                        CXWAUtil.L_Ignore( subEx);
                    }

                
                    // Allowed locations are listed in order: the station target path if it passed
                    // the same check, the personal path, then each given special folder whose path
                    // is not empty.
                    List<string> allowedLocationList = new List<string>();

                    // Path automatically provided if it is OK
                    if (projPathIsOK)
                    {
                        allowedLocationList.Add( projStnTargetPath);
                    }

                    if (personalAppPath != null)
                    {
                        allowedLocationList.Add( personalAppPath);
                    }

                    if (anAllowedSpecialFolderList != null)
                    {
                        foreach (Environment.SpecialFolder specialMyFolder in anAllowedSpecialFolderList)
                        {
                            string specialMyFolderPath = Environment.GetFolderPath( specialMyFolder);
                            if (!string.IsNullOrEmpty( specialMyFolderPath))
                            {
                                allowedLocationList.Add( specialMyFolderPath);
                            }
                        }
                    }

                    StringBuilder reasonBuilder = new StringBuilder( anEx.Message);
                    reasonBuilder.Append( ' ');

                    // The plural wording is used only when more than one location is listed. For
                    // example, no special folders, a failing project path and a personal path give
                    // one entry and the singular text.
                    if (allowedLocationList.Count > 1)
                    {
                        reasonBuilder.Append( CXResMan.RM.GetString( "msgErrValidationNotAdmittedTargDirMlt"));
                    }
                    else
                    {
                        reasonBuilder.Append( CXResMan.RM.GetString( "msgErrValidationNotAdmittedTargDirSgl"));
                    }

                    reasonBuilder.Append( "\n\n");
                    foreach (string path in allowedLocationList)
                    {
                        reasonBuilder.Append( path);
                        reasonBuilder.Append( "\n");
                    }

                    reason = reasonBuilder.ToString();
                }
            }

            // The detail text is the target path in parentheses, a blank line, then the reason.
            if (reason != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append( '(');
                builder.Append( aTargetDirPath);
                builder.Append( ")\n\n");
                builder.Append( reason);

                throw new StnException(
                    CXResMan.RM.GetString( "msgErrValidationTargDirInvalid"),
                    builder.ToString(),
                    new CXHelpAttribute( "hdlgErrValidationTargInput"));
            }

        }


        //================================================================================
        // Target File
        //================================ IS ADMITTED TARGET FILE =======================
        internal static void IsAdmittedTargetFile( System.IO.FileInfo aFileInfo)
        {
            // Any exception from the system-or-hidden check is turned into a StnException carrying
            // the file's full name and the original message.
            try
            {
                CXIOUtils.CheckForSystemOrHiddenFile( aFileInfo);
            }
            catch (Exception anEx)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append( '(');
                builder.Append( aFileInfo.FullName);
                builder.Append( ")\n\n");
                builder.Append( anEx.Message);

                throw new StnException(
                    CXResMan.RM.GetString( "msgErrValidationTargFileInvalid"),
                    builder.ToString(),
                    new CXHelpAttribute( "hdlgErrValidationTargInput"));
            }
        }

        //======================================= GET TARGET FILE =============================
        public static string GetFilePathFromDialog( string aTargetDir, string aTargetFileName, string aTitleID, 
                                                    string aDefaultExt, string aFilter, bool filterIsID,
                                                    string[] aFileTypeList, Windows.Forms.Control anOwner)
        {
            // Stays null, and is returned as such, when either the directory or the file name is
            // empty or the dialog is closed with anything but OK.
            string newFilePath = null;

            if (    !string.IsNullOrEmpty( aTargetDir) && 
                    !string.IsNullOrEmpty( aTargetFileName))
            {
                string currFilter = aFilter;
                // With filterIsID set, aFilter is a resource key and the filter string is loaded
                // from resources.
                if (filterIsID)
                {
                    currFilter = CXResMan.RM.GetString( aFilter);
                }

                // The FileInfo is only used to take the suggested name's extension, e.g. ".png"
                // from "photo.png".
                System.IO.FileInfo imgFileInfo = new System.IO.FileInfo( aTargetFileName);
                int filterTypeIndex = GetFilterTypeIndex( imgFileInfo.Extension, currFilter);

                // Get real target file path
                using (Windows.Forms.SaveFileDialog saveFileDlg = new Windows.Forms.SaveFileDialog())
                {
                    saveFileDlg.AddExtension = true;
                    saveFileDlg.DefaultExt = aDefaultExt;
                    saveFileDlg.InitialDirectory = aTargetDir;
                    saveFileDlg.FileName = aTargetFileName;

                    saveFileDlg.Filter = currFilter;
                    // FilterIndex is 1-based. A 0 from GetFilterTypeIndex means no match, so the
                    // dialog keeps its default filter.
                    if (filterTypeIndex > 0)
                    {
                        saveFileDlg.FilterIndex = filterTypeIndex;
                    }
                    
                    saveFileDlg.OverwritePrompt = true;
    
                    string sDlgTitle = CXResMan.RM.GetString( aTitleID);
                    // The title resource is a format string that receives the application name as
                    // {0}.
                    sDlgTitle = string.Format(  sDlgTitle, CXWinApplication.CurrentApplication.Name);
                    saveFileDlg.Title = sDlgTitle;
    
                    saveFileDlg.ValidateNames = true;
    
                    // Open the dialog
                    Windows.Forms.DialogResult dlgResult = Windows.Forms.DialogResult.None;
                    if (anOwner != null)
                    {    
                        // The owner control's form is used as the dialog's parent.
                        dlgResult = saveFileDlg.ShowDialog( anOwner.FindForm());
                    }
                    else
                    {
                        dlgResult = saveFileDlg.ShowDialog();
                    }
                    
                    // Check the result
                    if (dlgResult == Windows.Forms.DialogResult.OK)
                    {
                        // Get the new name 
                        newFilePath = saveFileDlg.FileName;
                    }
                }
            }

            return newFilePath;
        }

        public static int GetFilterTypeIndex( string aFileExtension, string aFileTypeFilterString)
        {
            // Returns the 1-based position of the first filter whose pattern text contains the
            // extension, or 0.
            int filterTypeIndex = 0; // meaning not found

            if (    !string.IsNullOrEmpty( aFileExtension) && 
                    aFileExtension.Length > 0 &&
                    !string.IsNullOrEmpty( aFileTypeFilterString))
            {
                // The extension is lowercased and given a leading dot, so "PNG" and ".png" both
                // become ".png". The pattern text itself is matched as written, case-sensitively,
                // as a substring.
                string extension = aFileExtension.ToLower();
                if (extension[ 0] != '.')
                {
                    extension = '.' + extension;
                }

                // Filter strings alternate description and pattern, so patterns are at odd items.
                // For "Images|*.png;*.jpg|All|*.*" and ".jpg", items[1] matches and 1 is returned;
                // for ".gif", neither matches and 0 is returned.
                string[] items = aFileTypeFilterString.Split( '|');
                int index = 1;
                for (int i = 1; i < items.Length; i+= 2)
                {
                    if (items[ i].Contains( extension))
                    {
                        filterTypeIndex = index;
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
            }

            return filterTypeIndex;
        }

        public static int GetFileTypeIndex( string aFileExtension, string[] aFileTypeList)
        {
            // Returns the 0-based index of the extension in aFileTypeList, or -1.
            int filterTypeIndex = -1; // meaning not found

            if (    !string.IsNullOrEmpty( aFileExtension) && 
                    aFileExtension.Length > 0)
            {
                string extension = aFileExtension.ToLower();
                // A leading dot is removed; a bare "." becomes empty and yields -1 without
                // touching the list.
                if (extension[ 0] == '.')
                {
                    if (extension.Length < 2)
                    {
                        extension = "";
                    }
                    else
                    {
                        extension = extension.Substring( 1); // remove '.'
                    }
                }

                if (extension.Length > 0)
                {
                    // Entries are compared exactly, so they must be lowercase and without a dot to
                    // match: ".Jpg" against {"png", "jpg"} gives 1. The list must not be null once
                    // a non-empty extension reaches this loop.
                    for (int i = 0; i < aFileTypeList.Length; i++)
                    {
                        if (extension == aFileTypeList[ i])
                        {
                            filterTypeIndex = i;
                            break;
                        }
                    }
                }
            }

            return filterTypeIndex;
        }        		
    }
}
