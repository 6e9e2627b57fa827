/*
 * Static helpers for the running environment: an application data folder created on demand, OS
 * release detection, a system description string, case character sets and a list of fully styled
 * fonts. Most of these values are computed on first read and kept in the private static fields at
 * the end of the class, with no locking. StartProcess first asks the application's security
 * controller, switches the working directory for the call and turns start failures into
 * CXExtProcessException through GetExtProcessException. ShowWebPageExternal opens a URL with the
 * stored browser path; when none is set it runs SetExternalBrowserPath, which lets the user adopt
 * the program that opened the help page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Diagnostics;
using Microsoft.Win32;

using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;


namespace Valrozo.CYREZA
{
   public sealed class CXEnvironment
   {

      public const string CYREZA_TEMP_DIRNAME = "Temp";
      

      /// <summary>
      /// Private constructor: the class offers only static members, so no instances are made.
      /// </summary>
      private CXEnvironment()
      {
      }



      /// <summary>
      /// Per-user folder named after the current application, placed under the roaming application
      /// data folder; every read creates it if missing, so callers can write into it at once.
      /// </summary>
      public static string AppUserDir
      {
         get
         {
            // Get the path to the folder that is reserved for application data, 
            // that is the folder "Application Data".
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, CXWinApplication.CurrentApplication.Name);
            if (!Directory.Exists(path))
            {
               Directory.CreateDirectory(path);
            }
            return path;
         }
      }


      /// <summary>
      /// Cached on first read; None marks the cache as empty, and GetOSMainRelease never returns
      /// None, so the detection runs once.
      /// </summary>
      public static OSMainVersion OSMainRelease
      {
         get
         {
            if (sm_osVersion == OSMainVersion.None) sm_osVersion = GetOSMainRelease();
            return sm_osVersion;
         }
      }


      /// <summary>
      /// Built once, e.g. "Win32NT 6.1; en-US": platform name, major.minor version and the current
      /// UI culture name; a later culture change is not reflected.
      /// </summary>
      public static string SystemVersionDesc
      {
         get
         {
            if (sm_sysVersion == null)
            {
               StringBuilder sysVersion = new StringBuilder();
               sysVersion.Append(Environment.OSVersion.Platform.ToString());
               sysVersion.Append(' ');
               sysVersion.Append(Environment.OSVersion.Version.Major.ToString());
               sysVersion.Append('.');
               sysVersion.Append(Environment.OSVersion.Version.Minor.ToString());
               sysVersion.Append("; ");
               sysVersion.Append(CultureInfo.CurrentUICulture.Name);
               sm_sysVersion = sysVersion.ToString();
            }
            return sm_sysVersion;
         }
      }


      /// <summary>
      /// True from version 5.1 on: 5.0 gives false, 5.1 and 5.2 give true, and any major above 5
      /// gives true whatever the minor; read fresh each time, not cached.
      /// </summary>
      public static bool OSVersionIsXPOrNewer
      {
         get
         {
            int major = Environment.OSVersion.Version.Major;
            int minor = Environment.OSVersion.Version.Minor;
            return major > 5 || (major == 5 && minor >= 1);
         }
      }


      /// <summary>
      /// Every character from code 0 to 255 that char.IsUpper accepts, in code order; built once by
      /// GetUpperCaseChars.
      /// </summary>
      public static string UpperCaseCharacters
      {
         get
         {
            if (sm_upperCaseChars == null) sm_upperCaseChars = GetUpperCaseChars();
            return sm_upperCaseChars;
         }
      }


      /// <summary>
      /// Obtained by lowering UpperCaseCharacters with the current culture, so reading this also
      /// fills the upper-case cache.
      /// </summary>
      public static string LowerCaseCharacters
      {
         get
         {
            if (sm_lowerCaseChars == null) sm_lowerCaseChars = GetLowerCaseChars();
            return sm_lowerCaseChars;
         }
      }

      /// <summary>
      /// None means "not computed yet" for the cache; Unknown is the result for any version
      /// GetOSMainRelease does not map.
      /// </summary>
      public enum OSMainVersion
      {
         None,
         WindowsNT35,
         Windows95,
         Windows98,
         WindowsMe,
         WindowsNT4,
         Windows2000,
         WindowsXP,
         WindowsServer2003,
         WindowsVista,
         Windows7,
         Windows8,
         Windows8_1,
         Unknown
      }

      /// <summary>
      /// Names of installed families reporting Regular, Bold, Italic and Underline as available;
      /// enumerated once, and the same List instance is handed out on every read, so changes a
      /// caller makes stay in the cache.
      /// </summary>
      public static List<string> FullSystemFonts
      {
         get
         {
            if (sm_fullSystemFonts == null)
            {
               sm_fullSystemFonts = new List<string>();
               InstalledFontCollection insFonts = new InstalledFontCollection();
               foreach (FontFamily family in insFonts.Families)
               {
                  if (family.IsStyleAvailable(FontStyle.Regular) &&
                      family.IsStyleAvailable(FontStyle.Bold) &&
                      family.IsStyleAvailable(FontStyle.Italic) &&
                      family.IsStyleAvailable(FontStyle.Underline))
                  {
                     sm_fullSystemFonts.Add(family.Name);
                  }
               }
            }
            return sm_fullSystemFonts;
         }
      }


      /// <summary>
      /// Browser executable used by ShowWebPageExternal; while it is null or empty, the next
      /// ShowWebPageExternal call asks the user through SetExternalBrowserPath.
      /// </summary>
      public static string ExternalBrowserPath
      {
         get
         {
            return sm_extBrowserPath;
         }
         set
         {
            if (sm_extBrowserPath != value)
            {
               sm_extBrowserPath = value;
            }
         }
      }



      /// <summary>
      /// Shortcut with the security check on, no waiting and no directory change, so it returns 0
      /// unless an error is thrown.
      /// </summary>
      public static int StartProcess(string aStartCmd, bool showErrMsg)
      {
         return StartProcess(aStartCmd, showErrMsg, true, false, null);
      }

      /// <summary>
      /// Returns the exit code only when waitForExit is set, otherwise 0. A rejected command or a
      /// failed start becomes a CXExtProcessException that is either shown to the user (showErrMsg)
      /// or thrown; when it is shown, the method still returns 0.
      /// </summary>
      public static int StartProcess(string aStartCmd, bool showErrMsg,
                                     bool checkSecurity, bool waitForExit, string workingDir)
      {
         int exitCode = 0;
         CXExtProcessException extEx = null;

         // A rejection is kept in extEx and the start is skipped, so it is reported the same way
         // as a failed start.
         if (checkSecurity)
         {
            Security.ICXSecurityController sc = CXWinApplication.CurrentApplication.CoreSecurityController;
            try
            {
               sc.CheckStartProcessCmd(aStartCmd);
            }
            catch (CXExtProcessException e1)
            {
               extEx = e1;
            }
         }

         if (extEx == null)
         {
            string orgCurrentDir = null;
            // The current directory is process-wide; it is switched only when it differs, and the
            // finally block restores it even when the start fails.
            if (!string.IsNullOrEmpty(workingDir))
            {
               if (Environment.CurrentDirectory != workingDir)
               {
                  orgCurrentDir = Environment.CurrentDirectory;
                  Environment.CurrentDirectory = workingDir;
               }
            }

            Process p = null;
            try
            {
               // On Unix a document (an existing file other than an .exe, which Mono starts itself)
               // goes to the desktop's opener, xdg-open: Mono would try to execute it.
               if (Environment.OSVersion.Platform == PlatformID.Unix && File.Exists(aStartCmd)
                   && !".exe".Equals(Path.GetExtension(aStartCmd), StringComparison.OrdinalIgnoreCase))
                  p = Process.Start(new ProcessStartInfo("xdg-open", "\"" + Path.GetFullPath(aStartCmd) + "\""));
               else
                  p = Process.Start(aStartCmd);
               // Process.Start returns null when no new process was started; then there is nothing
               // to wait for and the exit code stays 0.
               if (p != null && waitForExit)
               {
                  p.WaitForExit();
                  exitCode = p.ExitCode;
               }
            }
            catch (ObjectDisposedException e2)
            {
               extEx = GetExtProcessException(e2, aStartCmd);
            }
            catch (System.ComponentModel.Win32Exception e3)
            {
               extEx = GetExtProcessException(e3, aStartCmd);
            }
            catch (InvalidOperationException e4)
            {
               extEx = GetExtProcessException(e4, aStartCmd);
            }
            catch (FileNotFoundException e5)
            {
               extEx = GetExtProcessException(e5, aStartCmd);
            }
            finally
            {
               // The Process object is closed only when it was waited for.
               if (p != null && waitForExit) p.Close();

               if (orgCurrentDir != null)
                  Environment.CurrentDirectory = orgCurrentDir;
            }
         }

         // Exceptions outside the four caught types propagate unchanged and never reach this
         // reporting; the finally block has still restored the directory.
         if (extEx != null)
         {
            if (showErrMsg)
            {
               CXMessageBox.ShowInputErrorMessage(extEx);
            }
            else
            {
               throw extEx;
            }
         }

         return exitCode;
      }


      /// <summary>
      /// Null or empty URLs are ignored. When no browser is known the user is asked first, and if
      /// that yields none the call does nothing. Start errors are always shown, never thrown.
      /// </summary>
      public static void ShowWebPageExternal(string aUrl)
      {
         if (!string.IsNullOrEmpty(aUrl))
         {
            CXExtProcessException extEx = null;

            try
            {
               // Prepare browser file path and arguments:
               if (string.IsNullOrEmpty(sm_extBrowserPath))
               {
                  // May set sm_extBrowserPath, which is why the check below is repeated.
                  SetExternalBrowserPath();
               }
               if (!string.IsNullOrEmpty(sm_extBrowserPath))
               {
                  string url = CXIOUtils.GetReadableAbsoluteUri(aUrl);
                  // Quoting keeps a URL that contains spaces a single argument for the browser.
                  string args = '\"' + url + '\"';
                  // Start browser with url:
                  ProcessStartInfo psi = new ProcessStartInfo(sm_extBrowserPath, args);
                  Process p = Process.Start(psi);
               }
            }
            catch (ObjectDisposedException e2)
            {
               extEx = GetExtProcessException(e2, aUrl);
            }
            catch (System.ComponentModel.Win32Exception e3)
            {
               extEx = GetExtProcessException(e3, aUrl);
            }
            catch (InvalidOperationException e4)
            {
               extEx = GetExtProcessException(e4, aUrl);
            }
            catch (FileNotFoundException e5)
            {
               extEx = GetExtProcessException(e5, aUrl);
            }
            finally
            {
            }

            if (extEx != null)
            {
               CXMessageBox.ShowInputErrorMessage(extEx);
            }
         }
      }


      /// <summary>
      /// After a yes/no prompt, opens the help URL with the system handler, waits 300 ms, brings
      /// the start window to the front and offers the path of the program that opened the page as
      /// the browser path; only a second "yes" stores it. If no process came back or its main
      /// module cannot be read, a not-found message is shown instead.
      /// </summary>
      private static void SetExternalBrowserPath()
      {
         string msg = CXResMan.RM.GetString("msgErrSetBrowserPathMsg");
         StringBuilder expl = new StringBuilder();
         expl.Append(CXResMan.RM.GetString("msgErrSetBrowserPathExpl1"));
         expl.Append("\n\n");
         expl.Append(CXResMan.RM.GetString("msgErrSetBrowserPathExpl2"));
         CXDialogResult dlgRes = CXMessageBox.ShowMessage(CXIconType.None, msg, expl.ToString(), 
                                                          CXMessageType.YesNo, null);
         if (dlgRes.DlgResult == DialogResult.Yes)
         {
            // Show how to configure the program to start with external browsers:
            string connHelpUrl = CXWinApplication.CurrentApplication.HelpManager.ConvertToFullHelpUrl(null, null);
            connHelpUrl = CXIOUtils.GetReadableAbsoluteUri(connHelpUrl);
            Process p = Process.Start(connHelpUrl);
            System.Threading.Thread.Sleep(300);
            CXWinApplication.CurrentApplication.StartWindow.Activate();
            // Check if process could be started & try to get program name for external program:
            bool notFound = (p == null);
            if (!notFound)
            {
               try
               {
                  // Reading MainModule can throw, for example when the process has already exited;
                  // the bare catch turns any such failure into the not-found message.
                  string procPath = p.MainModule.FileName;
                  msg = CXResMan.RM.GetString("msgErrSetFoundAppPathMsg");
                  // Clears the builder so the second message can reuse it.
                  expl.Length = 0;
                  expl.Append(CXResMan.RM.GetString("msgErrSetFoundAppPathExpl"));
                  expl.Append("\n\n");
                  expl.Append(procPath);
                  dlgRes = CXMessageBox.ShowMessage(CXIconType.None, msg, expl.ToString(), 
                                                    CXMessageType.YesNo, null);
                  if (dlgRes.DlgResult == DialogResult.Yes)
                  {
                     sm_extBrowserPath = procPath;
                  }
               }
               catch
               {
                  notFound = true;
               }
            }
            if (notFound)
            {
               CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgErrSetNotFndAppPathMsg"),
                                        CXResMan.RM.GetString("msgErrSetNotFndAppPathExpl"));
            }
         }
      }



      /// <summary>
      /// The original message becomes the text; the explanation holds the inner exception's message
      /// and a blank line (when there is one), then the command, or "- - -" for an empty command.
      /// Example: a Win32Exception without inner exception for "foo.exe" gives the explanation
      /// "foo.exe".
      /// </summary>
      private static CXExtProcessException GetExtProcessException(Exception e, string startCmd)
      {
         StringBuilder expl = new StringBuilder();
         if (e.InnerException != null && !string.IsNullOrEmpty(e.InnerException.Message))
         {
            expl.Append(e.InnerException.Message);
            expl.Append("\n\n");
         }
         if (!string.IsNullOrEmpty(startCmd))
         {
            expl.Append(startCmd);
         }
         else
         {
            expl.Append("- - -");
         }
         string explanation = expl.ToString();
         return new CXExtProcessException(e.Message, explanation, null);
      }


      /// <summary>
      /// Minors not listed under a known major fall to Unknown, as does any major other than 3 to
      /// 6. Example: 6.1 gives Windows7, while 6.4 and 10.0 give Unknown.
      /// </summary>
      private static OSMainVersion GetOSMainRelease()
      {
         int major = Environment.OSVersion.Version.Major;
         int minor = Environment.OSVersion.Version.Minor;

         OSMainVersion mainVersion = OSMainVersion.Unknown;

         switch (major)
         {
            case 3:
               {
                  mainVersion = OSMainVersion.WindowsNT35;
                  break;
               }
            case 4:
               {
                  switch (minor)
                  {
                     case 0:
                        {
                           // Version 4.0 is shared: on the NT platform it means NT 4, otherwise
                           // Windows 95.
                           if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                              mainVersion = OSMainVersion.WindowsNT4;
                           else
                              mainVersion = OSMainVersion.Windows95;
                           break;
                        }
                     case 10:
                        {
                           mainVersion = OSMainVersion.Windows98;
                           break;
                        }
                     case 90:
                        {
                           mainVersion = OSMainVersion.WindowsMe;
                           break;
                        }
                  }
                  break;
               }
            case 5:
               {
                  switch (minor)
                  {
                     case 0:
                        {
                           mainVersion = OSMainVersion.Windows2000;
                           break;
                        }
                     case 1:
                        {
                           mainVersion = OSMainVersion.WindowsXP;
                           break;
                        }
                     case 2:
                        {
                           mainVersion = OSMainVersion.WindowsServer2003;
                           break;
                        }
                  }
                  break;
               }
            case 6:
               {
                  switch (minor)
                  {
                     case 0:
                        {
                           mainVersion = OSMainVersion.WindowsVista;
                           break;
                        }
                     case 1:
                        {
                           mainVersion = OSMainVersion.Windows7;
                           break;
                        }
                     case 2:
                        {
                           mainVersion = OSMainVersion.Windows8;
                           break;
                        }
                     case 3:
                        {
                           mainVersion = OSMainVersion.Windows8_1;
                           break;
                        }
                  }
                  break;
               }
            default:
               break;
         }

         return mainVersion;
      }


      /// <summary>
      /// Scans codes 0–255 and keeps the upper-case ones, e.g. 'A'–'Z' and 'À'.
      /// </summary>
      private static string GetUpperCaseChars()
      {
         StringBuilder upChars = new StringBuilder();
         for (int i = 0; i < 256; i++)
         {
            char ch = (char)i;
            if (char.IsUpper(ch))
               upChars.Append(ch);
         }
         return upChars.ToString();
      }

      private static string GetLowerCaseChars()
      {
         return UpperCaseCharacters.ToLower();
      }


      private static OSMainVersion sm_osVersion = OSMainVersion.None;

      private static string sm_sysVersion = null;

      /// <summary>
      /// Set by the ExternalBrowserPath setter, or by SetExternalBrowserPath when the user accepts
      /// the found program.
      /// </summary>
      private static string sm_extBrowserPath = null;


      private static string sm_upperCaseChars = null;

      private static string sm_lowerCaseChars = null;

      /// <summary>
      /// Null until the first read of FullSystemFonts, like the other caches here.
      /// </summary>
      private static List<string> sm_fullSystemFonts = null;
   }

}
