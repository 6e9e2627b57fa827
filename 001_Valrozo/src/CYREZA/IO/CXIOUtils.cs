using System;
using System.Text;
using System.IO;
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.IO {
    // CXIOUtils static methods..............................................................

    // General utility class for i/o purposes 
    public sealed class CXIOUtils {
         
        // Char array containing all characters considered as invalid for use in file names 
        // of files of any kind (Character array) 
        private static char[] BadFileNameChars = new char[] {':','*','?','|','"','<','>', //Bad regardless of type
                                                             '/','\\','&','#','%'}; 
        // Bad chars in path name (incl. root) Note: directory separator excl.
        private static char[] BadPathNameChars = new char[] {':','*','?','|','"','<','>', //Bad regardless of type
        }; 

        // Bad chars in extensions
        private static char[] BadFileExtChars = new char[] {':', '*','?','|','"','<','>','/','\\','&','#','%','.'}; 
        // Char used to separate file types in a file type list
        internal const char STN_FILETYPE_SEP = '/';

        // Special paths
        private static string sm_relPathStart =
            "." + System.IO.Path.DirectorySeparatorChar;
        private static string sm_relPathStartAlt =
            "." + System.IO.Path.AltDirectorySeparatorChar;
        private static string sm_upRelPathStart =
            ".." + System.IO.Path.DirectorySeparatorChar;
        private static string sm_upRelPathStartAlt =
            ".." + System.IO.Path.AltDirectorySeparatorChar;
        private static string sm_upRelPathEnd =
               System.IO.Path.DirectorySeparatorChar + ".."; 
        private static string sm_upRelPathEndAlt =
               System.IO.Path.AltDirectorySeparatorChar + "..";
        private static string sm_upRelPathMidD =
                System.IO.Path.DirectorySeparatorChar + ".."
              + System.IO.Path.DirectorySeparatorChar;
        private static string sm_upRelPathMidA =
                System.IO.Path.AltDirectorySeparatorChar + ".."
              + System.IO.Path.AltDirectorySeparatorChar;
        private static string sm_upRelPathMidDA =
                System.IO.Path.DirectorySeparatorChar + ".."
              + System.IO.Path.AltDirectorySeparatorChar;
        private static string sm_upRelPathMidAD =
                System.IO.Path.AltDirectorySeparatorChar + ".."
              + System.IO.Path.DirectorySeparatorChar;

        #region General Path,Filename,Link Utilities

        // State explicitly that class can't start an instance
        private CXIOUtils() {}

        // Check a file name. Throws an STNexception if invalid.
        public static void CheckFileName(string aFileName) {
            string summMsg = CXResMan.RTM.GetString("msgFileNameInvalid");

            if (aFileName == null || aFileName.Length == 0) {
                throw new CXStnException(summMsg,
                    CXResMan.RTM.GetString("msgFileNameNoLength"), null);
            }

            // A leading dot is rejected, so names such as ".config" are never accepted.
            if (aFileName[0] == '.') {
                throw new CXStnException(summMsg,
                    CXResMan.RTM.GetString("msgFileNameNoDot"), null);
            }
            if (StringContains(aFileName, BadFileNameChars)) {
                StringBuilder hlpSB = new StringBuilder();
                hlpSB.Append(CXResMan.RTM.GetString("msgFileNameInvalidChars"));
                hlpSB.Append("\n\n");
                hlpSB.Append(charsToString(BadFileNameChars));
                hlpSB.Append("\n\n");
                throw new CXStnException(summMsg, hlpSB.ToString(), null);
            }
            // A FileInfo is built just to let the framework reject names the simple char check
            // misses. The instance is unused.
            try {
                FileInfo hlpFileInfo = new FileInfo(aFileName);
            }
            catch (Exception e) {
                throw new CXStnException(summMsg, e.Message, null);
            }
        }

        // Check a path name (root path possible). Throws an STNexception if invalid.
        public static void CheckPathName(string aPathName, bool relPathAllowed) {
            string summMsg = CXResMan.RTM.GetString("msgPathNameInvalid");

            if (aPathName == null || aPathName.Length == 0) {
                throw new CXStnException(summMsg,
                    CXResMan.RTM.GetString("msgPathNameNoLength"), null);
            }

            // A relative path passes this check when allowed, but any upward ".." segment is
            // rejected even for allowed relative paths.
            if (IsRelativePath(aPathName)) {
                if (!relPathAllowed)
                    throw new CXStnException(summMsg,
                        CXResMan.RTM.GetString("msgPathNameNoRelPath"), null);
             }

             if (IsUpWardRelativePath(aPathName))
                    throw new CXStnException(summMsg,
                        CXResMan.RTM.GetString("msgPathNameNoUpwRelPath"), null);
            
            // The drive letter and colon are stripped, so the ':' in BadPathNameChars only catches
            // colons after the volume part. "C:\a" passes and "C:\a:b" fails.
            string noVolumePathName = aPathName;
            if (aPathName.Length > 1 &&
                 aPathName[1] == Path.VolumeSeparatorChar)
                    noVolumePathName = aPathName.Substring(2);

            if (StringContains(noVolumePathName, BadPathNameChars)) {
                StringBuilder hlpSB = new StringBuilder();
                hlpSB.Append(CXResMan.RTM.GetString("msgPathNameInvalidChars"));
                hlpSB.Append("\n\n");
                hlpSB.Append(charsToString(BadPathNameChars));
                hlpSB.Append("\n\n");
                throw new CXStnException(summMsg, hlpSB.ToString(), null);
            }
            // The framework's invalid path characters are checked on the full path, including the
            // volume part.
            if (StringContains(aPathName, Path.GetInvalidPathChars())) {
                throw new CXStnException(summMsg,
                        CXResMan.RTM.GetString("msgPathNameInvalidCharsGen"), null);
            }
            // Constructing a DirectoryInfo is used only to make the framework validate the path,
            // for example its length and format. The object is discarded.
            try {
                DirectoryInfo hlpInfo = new DirectoryInfo(aPathName);
            }
            catch (Exception e) {
                throw new CXStnException(summMsg, e.Message, null);
            }
        }

        // Check a file extension. Throws an STNexception if invalid.
        public static void CheckFileExtension(string anExtName) {
            string summMsg = CXResMan.RTM.GetString("msgFileExtInvalidM");

            if (string.IsNullOrEmpty(anExtName)) {
                throw new CXStnException(summMsg,
                    CXResMan.RTM.GetString("msgFileExtEmptyH"), null);
            }
            if (StringContains(anExtName, BadFileExtChars)) {
                StringBuilder hlpSB = new StringBuilder();
                hlpSB.Append(CXResMan.RTM.GetString("msgFileExtInvalidChars"));
                hlpSB.Append("\n\n");
                hlpSB.Append(charsToString(BadFileExtChars));
                hlpSB.Append("\n\n");
                throw new CXStnException(summMsg, hlpSB.ToString(), null);
            }
        }

        // Check a file reference or link i.e. at least a valid file name or a path + a valid file name.
        // Throws an STNexception if invalid.
        public static void CheckFileRef(string aFileRef, bool relPathAllowed) {
            if (aFileRef == null || aFileRef.Length == 0)
                throw new CXStnException(CXResMan.RTM.GetString("msgFileRefInvalidM"),
                    CXResMan.RTM.GetString("msgFileRefEmptyH"), null);

            try {
                // GetDirectoryName returns null for a root and empty for a bare file name. In both
                // cases the path check is skipped and only the name is checked.
                string path = Path.GetDirectoryName(aFileRef);
                if (path != null && path.Length > 0)
                    CheckPathName(path, relPathAllowed);
            }
            catch (ArgumentException e) {
                throw new CXStnException(
                     CXResMan.RTM.GetString("msgPathNameInvalid"), e.Message, null);
            }

            try {
                // For a reference ending in a separator, the file name is empty and CheckFileName
                // rejects it.
                string fileName = Path.GetFileName(aFileRef);
                CheckFileName(fileName);


            }
            catch (ArgumentException e) {
                throw new CXStnException(
                    CXResMan.RTM.GetString("msgFileNameInvalid"), e.Message, null);
            }
        }
        // Check if the passed FileInfo object is a system or hidden file. If yes, throw
        // an exception.
        public static void CheckForSystemOrHiddenFile(FileInfo aFileInfo) {
            if (aFileInfo.Exists) {
                bool isSystem =
                    (aFileInfo.Attributes & FileAttributes.System) > 0;
                bool isHidden =
                    (aFileInfo.Attributes & FileAttributes.Hidden) > 0;
                if (isSystem || isHidden) {
                    throw new CXStnException(
                        CXResMan.RTM.GetString("msgIOErrFileIsSysOrHidden"));
                }
            }
        }

        // Get file extension including dot if link is a file link
        public static string GetFileExtensionFromFullLink(string aFullLink) {
            string ext = null;
            try {
                Uri uri = GetFileUriFromFullLink(aFullLink);
                if (uri != null) {
                    String stringPath = uri.GetLeftPart(UriPartial.Path);
                    FileInfo fileInfo = new FileInfo(uri.LocalPath);
                    ext = fileInfo.Extension;
                }
            }
            catch {}

            return ext;
        }

        // Get file uri from Uri created from full link if applicable, else null
        public static Uri GetFileUriFromFullLink(string aFullLink) {
            Uri retUri = null;
            try {
                Uri uri = GetUriFromFullLink(aFullLink);
                // Only file-scheme URIs are kept. http and other schemes return null.
                if (uri != null && uri.Scheme == Uri.UriSchemeFile) {
                    retUri = uri;
                }
            }
            catch {}
            return retUri;
        }

        // Get Uri from full link (regardless of content type)
        public static Uri GetUriFromFullLink(string aFullLink) {
            Uri retUri = null;
            try {
                retUri = new Uri(aFullLink);
                // File URIs are rebuilt from the unescaped AbsoluteUri, so escaped characters such
                // as "%20" come back as the original characters. A string that stops parsing after
                // unescaping falls through to the catch, which leaves the first Uri in place.
                if (retUri != null && retUri.Scheme == Uri.UriSchemeFile) {
                    // To correctly handle file URIs with Unicode path characters, use the AbsoluteUri property,
                    // which is the only property that doesn't lose the Unicode characters in the conversion to the
                    // ISO-Latin-1 character set used internally. Then use the UnescapeDataString static method of 
                    // Uri to reconstruct the original characters:
                    string def = Uri.UnescapeDataString(retUri.AbsoluteUri);
                    retUri = new Uri(def);
                }
            }
            catch {}
            return retUri;
        }

        // Get readable uri string for passed url if it can be converted to an Uri, else the url itself
        public static string GetReadableAbsoluteUri(string aUrl) {
            string retVal = aUrl;
            if (!string.IsNullOrEmpty(aUrl)) {
                Uri uri = GetUriFromFullLink(aUrl);
                if (uri != null) {
                    retVal = uri.ToString();
                }
            }
            return retVal;
        }
        
        // Get link parts from full link
        public static CXLinkParts GetLinkParts(string aFullLink) {
            CXLinkParts linkParts;
            linkParts = new CXLinkParts();
            // Is the link a file match?
            Uri uri = GetFileUriFromFullLink(aFullLink);
            if (uri != null) {
                linkParts.Link = uri.LocalPath;
                // The fragment keeps its leading '#'. For a non-file link the right part is always
                // empty.
                linkParts.RightPart = uri.Fragment;
                // Unescape link and right parts (no escaped special chars anymore)
                try {
                   linkParts.RightPart = Uri.UnescapeDataString(linkParts.RightPart);
                }
                catch {}
            }
            else {
                linkParts.Link = aFullLink;
                linkParts.RightPart = ""; // No right part as it's not a file.
            }

            return linkParts;
        }

        // Check if file/folder path has extension
        public static bool HasExtension(string aPath) {
            if (string.IsNullOrEmpty(aPath))
                throw new System.ArgumentException("Path is null or empty");
            
            // The scan runs backwards and stops at the first separator, so a dot in a folder name
            // does not count. A trailing dot such as "a." does not count as an extension.
            for (int i = aPath.Length - 1; i >= 0; i--) {
                char c = aPath[i];
                if (c == '.') {
                    return i < aPath.Length - 1;
                }
                if (c == System.IO.Path.DirectorySeparatorChar ||
                    c == System.IO.Path.AltDirectorySeparatorChar ||
                    c == System.IO.Path.VolumeSeparatorChar)
                    break;
            }
            return false;
        }
        
        // Is path a relative path (to current dir),
        // i.e. doesn't start with a dir separator and doesn't contain a volume separator
        public static bool IsRelativePath(string aPath) {
            if (string.IsNullOrEmpty(aPath))
                throw new System.ArgumentException("Path is null or empty");

            // Any volume separator anywhere makes a path absolute, so "C:dir" also counts as not
            // relative; where the volume separator is the directory separator ('/' on Unix) a ':'
            // still does, so "http://host/x" stays absolute as on Windows.
            bool leftPartWithoutRelationToRoot =
                aPath[0] != System.IO.Path.DirectorySeparatorChar
                     && aPath[0] != System.IO.Path.AltDirectorySeparatorChar
                     && !aPath.Contains(System.IO.Path.VolumeSeparatorChar == System.IO.Path.DirectorySeparatorChar
                                        ? ":" : System.IO.Path.VolumeSeparatorChar.ToString());

            // Start with no root => relative
            if (!leftPartWithoutRelationToRoot) {
                return false;
            }
            else {
                return true;
            }
        }

        // Is path a upward relative path (to current dir),
        public static bool IsUpWardRelativePath(string aPath) {
            // A ".." that is only part of a name, as in "a..b", is not matched, because each
            // pattern needs a separator next to the dots or the whole string to be "..".
            if (string.IsNullOrEmpty(aPath))
                return false;
            else if (aPath == "..") {
                return true;
            }
            else if (aPath.StartsWith(sm_upRelPathStart)
                    || aPath.StartsWith(sm_upRelPathStartAlt)
                    || aPath.EndsWith(sm_upRelPathEnd)
                    || aPath.EndsWith(sm_upRelPathEndAlt)
                    || aPath.Contains(sm_upRelPathMidD)
                    || aPath.Contains(sm_upRelPathMidA)
                    || aPath.Contains(sm_upRelPathMidAD)
                    || aPath.Contains(sm_upRelPathMidDA) ) {
                return true;
            }
            return false;
        }

        // Build Path from base path and relative path, i.e. combine paths
        public static string CombinePaths(string aBasePath,
                                          string aPath) {
            if (string.IsNullOrEmpty(aBasePath) || string.IsNullOrEmpty(aPath))
                throw new System.ArgumentException("Path is null or empty");

            string s = aPath; // No relative path!
            if (IsRelativePath(aPath)) {
                // "." and "./" alone resolve to the base path itself. Absolute paths are returned
                // unchanged.
                if (aPath == "." || aPath == sm_relPathStart
                                || aPath == sm_relPathStartAlt) {
                    s = aBasePath;
                }
                else {
                    string sLeft = aBasePath;
                    if (!PathEndsWithDirSeparator(sLeft)) {
                        sLeft += System.IO.Path.DirectorySeparatorChar;
                    }
                    string sRight = aPath;
                    // Relative starting path ( ./)?
                    if (aPath.StartsWith(sm_relPathStart)
                                || aPath.StartsWith(sm_relPathStartAlt)) {
                        // Only one leading "./" is removed. ".." is not resolved here.
                        sRight = sRight.Substring(2);
                    }
                    s = sLeft + sRight;
                }
            }

            return s;
        }

        // Try to build relative path from base path and full path
        public static string BuildRelativePath(string aBasePath, string aFullPath,
                                               string aTargetDir) {
            string retVal = aFullPath;
            if (aFullPath != null
                && IsPathASubPathOf(aFullPath, aBasePath, false)) {
                StringBuilder buf = new StringBuilder();
                buf.Append('.');
                if (! string.IsNullOrEmpty(aTargetDir)) {
                    buf.Append(System.IO.Path.DirectorySeparatorChar);
                    buf.Append(aTargetDir);
                }
                // This relies on IsPathASubPathOf having proved that aFullPath starts with
                // aBasePath, ignoring case. For example, base "C:\B" and full "C:\B\x\y" with
                // target "t" give ".\t\x\y".
                string frag = aFullPath.Substring(aBasePath.Length);
                // A separator is added only when neither side supplies one, so no doubled or
                // missing separator appears between the prefix and the fragment.
                if (buf[buf.Length-1] != System.IO.Path.DirectorySeparatorChar &&
                        (frag.Length > 0 && frag[0] != System.IO.Path.DirectorySeparatorChar)) {
                    buf.Append(System.IO.Path.DirectorySeparatorChar);
                }
                buf.Append(frag);
                retVal = buf.ToString();
            }
            return retVal;
        }

        // Get position of last backslash
        public static int GetLastDirectorySeparatorPosition(string aPath) {
            if (string.IsNullOrEmpty(aPath))
                throw new System.ArgumentException("Path is null or empty");

            int ind = aPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            int ind2 = aPath.LastIndexOf(System.IO.Path.AltDirectorySeparatorChar);
            // Returns -1 when there is no separator of either kind.
            return Math.Max(ind, ind2);
        }

        // Path starts with directory separator (or alt. sep.)
        public static bool PathStartsWithDirSeparator(string aPath) {
            if (string.IsNullOrEmpty(aPath))
                return false;
            return aPath[0] == System.IO.Path.DirectorySeparatorChar ||
                   aPath[0] == System.IO.Path.AltDirectorySeparatorChar;
        }
        // Path ends with directory separator (or alt. sep.)
        public static bool PathEndsWithDirSeparator(string aPath) {
            if (string.IsNullOrEmpty(aPath))
                return false;
            char c = aPath[aPath.Length-1];
            return c == System.IO.Path.DirectorySeparatorChar ||
                   c == System.IO.Path.AltDirectorySeparatorChar;
        }

        // Get system personal folder incl. application dir with appl. name <BR>
        // => personal (documents) directory with trailing dir separator
        public static string GetSysPersonalApplPath() {
            string path = null;
            string pathHlp = Environment.GetFolderPath(
                           Environment.SpecialFolder.Personal);
            if (!string.IsNullOrEmpty(pathHlp)) {
                // The result always ends with a separator, or is null when the personal folder
                // cannot be resolved.
                path = Path.Combine(pathHlp,
                            CXWinApplication.CurrentApplication.Name);
                if (!PathEndsWithDirSeparator(path))
                    path += Path.DirectorySeparatorChar;
            }
            return path;
        }
        
        // Determine whether the passed path is a sub path of the parent path
        // Each subpath must include the directory separator => D:/T1/ is subpath of D:/
        // but not of D:/T (without right dirsep.)
        public static bool IsPathASubPathOf(string aQPath, string aParentPath,
                                            bool equalAllowed) {
            if (string.IsNullOrEmpty(aParentPath) || string.IsNullOrEmpty(aQPath))
                return false;

            string sp1 = aQPath;
            if (! PathEndsWithDirSeparator(sp1))
                sp1 = sp1 + Path.DirectorySeparatorChar;

            string sp2 = aParentPath;
            if (! PathEndsWithDirSeparator(sp2))
                sp2 = sp2 + Path.DirectorySeparatorChar;

            // The comparison is case-insensitive, using the current culture's ToLower.
            sp1 = sp1.ToLower();
            sp2 = sp2.ToLower();

            // Both sides get a trailing separator before comparing, so "D:\T1" is not taken as a
            // sub path of "D:\T". Equal paths return equalAllowed.
            if (sp1 == sp2)
                return equalAllowed;
            else
                return sp1.Length > sp2.Length && sp1.StartsWith(sp2);
        }

        // Check, whether passed path/dir is sub dir or equal to one of the specfified excl. special env.folders
        public static bool IsPathInSpecialFolder(string aFullPath,
                            Environment.SpecialFolder[] anExcSpecFldList) {
            bool retVal = false;
            if (anExcSpecFldList != null) {
                foreach (Environment.SpecialFolder spFld in anExcSpecFldList) {
                    string spPath =
                            Environment.GetFolderPath(spFld);
                    if (! string.IsNullOrEmpty(spPath)) {
                        retVal = IsPathASubPathOf(aFullPath, spPath, true);
                        if (retVal) {
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        // Check, whether passed path/dir start with machine wide special env.folder path.
        // If yes => throw an exception
        public static void IsPathStartingWithSysPaths(string aFullPath) {
            IsPathStartingWithSysPaths(aFullPath, null);
        }
        // Check, whether passed path/dir start with machine wide special env.folder path,
        // not considering the specfified excl. special env.folders
        public static void IsPathStartingWithSysPaths(string aFullPath,
                              Environment.SpecialFolder[] anExcSpecFldList) {

            // First check: Don't allow start of aFullPath, i.e. first directories
            // with one of user special env. folders (i.e. user folders like My documents etc.)
            foreach (Environment.SpecialFolder spFld
                        in Enum.GetValues(typeof(Environment.SpecialFolder))) {
                // Every special folder, except those in the exclusion list, blocks the whole
                // top-level directory below its root. For example, a personal folder under
                // C:\Users\x blocks any path inside C:\Users.
                if (!IsInSpecFldList(spFld, anExcSpecFldList)) {
                    string spPath = Environment.GetFolderPath(spFld);
                    if (! string.IsNullOrEmpty(spPath)) {
                        DirectoryInfo spDirInfo = new DirectoryInfo(spPath);
                        // A null result means the special folder is itself a root (its parent has
                        // no parent), so no top-level directory is blocked for it.
                        DirectoryInfo rootDir = GetRootDir(spDirInfo);
                        if (rootDir != null) {
                            if (IsPathASubPathOf(aFullPath, rootDir.FullName, true)) {
                                throw new CXStnException(
                                    CXResMan.RTM.GetString("msgIOErrPathStartsWithSPath"));
                            }
                        }
                    }
                }
            }
            // Second check: Don't allow system or hidden dir
            IsPathSystemOrHidden(new DirectoryInfo(aFullPath));
        }
        // Is special folder element in aSpecFldList ?
        public static bool IsInSpecFldList(Environment.SpecialFolder aSpecFld,
            Environment.SpecialFolder[] aSpecFldList) {
            bool retVal = false;
            if (aSpecFldList != null) {
                foreach (Environment.SpecialFolder elem in aSpecFldList) {
                    if (aSpecFld == elem) {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }
        // Get directories starting with a root dir info
        private static DirectoryInfo GetRootDir(DirectoryInfo aDirInfo) {
            // This walks up until the parent is a root and returns the first-level directory under
            // the root. A root passed in directly yields null.
            if (aDirInfo.Parent != null) {
                if (aDirInfo.Parent.Parent == null)
                    return aDirInfo;
                else
                    return GetRootDir(aDirInfo.Parent);
            }
            return null;
        }

        // Test whether param dir info a starts with a system or hidden dir.
        // If yes throw an exception, else do nothing.
        private static void IsPathSystemOrHidden(DirectoryInfo aDirInfo) {
            // Directories that do not exist are skipped, but their parents are still checked.
            if (aDirInfo != null && aDirInfo.Parent != null) {
                if (aDirInfo.Exists) {
                    bool isSystem =
                        (aDirInfo.Attributes & FileAttributes.System) > 0;
                    bool isHidden =
                        (aDirInfo.Attributes & FileAttributes.Hidden) > 0;
                    if (isSystem || isHidden) {
                        throw new CXStnException(
                            CXResMan.RTM.GetString("msgIOErrDirIsSysOrHidden"));
                    }
                }
                // The walk continues up through every existing ancestor but stops before the root,
                // whose Parent is null. Roots commonly carry the hidden and system attributes.
                IsPathSystemOrHidden(aDirInfo.Parent);
            }
        }
        #endregion

        #region Directory, File Utilities (anstatt l3-Impl)
        // Copy given source file or directory to target directory (recursively).
        public static void CopyFilesAndDirs(DirectoryInfo sourceDir,
                                            DirectoryInfo targetDir,
                                            bool putinSourceWriteTime) {

            CopyFilesAndDirs(sourceDir, targetDir, putinSourceWriteTime, null);
        }
        
        // Copy given source file or directory to target directory (recursively).
        public static void CopyFilesAndDirs(DirectoryInfo aSourceDir,
                                            DirectoryInfo aTargetDir,
                                            bool putinSourceWriteTime,
                                            string[] anExceptList) {
            // A missing source throws, but a missing target is created. File copies never
            // overwrite, so an existing target file makes the copy fail.
            if (System.IO.Directory.Exists(aSourceDir.FullName)) {
                if (!System.IO.Directory.Exists(aTargetDir.FullName)) {
                    try {
                        aTargetDir.Create();
                    }
                    catch (Exception e) {
                        throw new CXIOException(
                            e.Message);
                    }
                }

                // Copy files of directory
                foreach (FileInfo fileInfo in aSourceDir.GetFiles()) {
                    if (!IsInExceptList(fileInfo, anExceptList)) {
                        StringBuilder buffer = new StringBuilder(
                                                    aTargetDir.FullName);
                        string bufStrHlp = buffer.ToString();
                        if (!PathEndsWithDirSeparator(bufStrHlp))
                            buffer.Append(Path.DirectorySeparatorChar);
                        buffer.Append(fileInfo.Name);
                        try {
                            fileInfo.CopyTo(buffer.ToString());
                        }
                        catch (Exception e) {
                            throw new CXIOException(
                                e.Message);
                        }
                    }
                }

                // Call method recursively for child directories
                foreach (DirectoryInfo subDirInfo in aSourceDir.GetDirectories()) {
                    if (!IsInExceptList(subDirInfo, anExceptList)) {
                        StringBuilder buffer = new StringBuilder(
                                                    aTargetDir.FullName);
                        string bufStrHlp = buffer.ToString();
                        if (!PathEndsWithDirSeparator(bufStrHlp))
                            buffer.Append(Path.DirectorySeparatorChar);
                        buffer.Append(subDirInfo.Name);
                        try {
                            DirectoryInfo childDirInfo =
                                                new DirectoryInfo(buffer.ToString());
                            // The child is created before the recursion even though the recursive
                            // call would create it too. Any failure inside a subtree is rewrapped
                            // once per level.
                            childDirInfo.Create();
                            CopyFilesAndDirs(subDirInfo, childDirInfo,
                                                  putinSourceWriteTime,
                                                  anExceptList);
                        }
                        catch (Exception e) {
                            throw new CXIOException(
                                e.Message);
                        }
                    }
                }

                // Timestamp target dir
                if (putinSourceWriteTime)
                    aTargetDir.LastWriteTime = aSourceDir.LastWriteTime;
            }
            else {
                string msg = CXResMan.RTM.GetString("msgIOErrSouNotFound")
                             + " " + aSourceDir.FullName;
                throw new CXIOException(msg);
            }
        }
        // Get information about dir content (size, #content)
        public static CXDirContentInfo GetDirInfo(DirectoryInfo dirInfo) {
            return GetDirInfo(dirInfo, null);
        }

        // Get information about dir content (size, #content)
        // with exception of specified elem. within anExceptList (not tested recursively)
        public static CXDirContentInfo GetDirInfo(DirectoryInfo aDirInfo,
                                                  string[] anExceptList) {
            CXDirContentInfo dirContentInfo = null;
            bool fldNotAccessible = false;

            if (aDirInfo.Exists) {
                try {
                    long dirSize = 0;
                    int dirCount = 0;
                    int fileCount = 0;

                    foreach (FileInfo fileInfo in aDirInfo.GetFiles()) {
                        if (!IsInExceptList(fileInfo, anExceptList)) {
                            ++fileCount;
                            dirSize += fileInfo.Length;
                        }
                    }
                    foreach (DirectoryInfo subDirInfo in aDirInfo.GetDirectories()) {
                        if (!IsInExceptList(subDirInfo, anExceptList)) {
                            ++dirCount;
                            CXDirContentInfo subDirInfo2 =
                                    GetDirInfo(subDirInfo);
                            dirSize += subDirInfo2.Size;
                            dirCount += subDirInfo2.DirCnt;
                            fileCount += subDirInfo2.FileCnt;
                        }
                    }
                    dirContentInfo = new CXDirContentInfo(dirSize,
                                                          dirCount,
                                                          fileCount);
                }
                catch (Exception e) {
                    fldNotAccessible = true;
                    CXWAUtil.L_Ignore(e);
                }
            }
            else {
                fldNotAccessible = true;
            }

            if (fldNotAccessible) {
                string msg = CXResMan.RTM.GetString("msgDirInfoErrFldNotAccessible")
                           + " " + aDirInfo.FullName;
                throw new CXStnException(msg);
            }
            return dirContentInfo;
        }
        
        // Get information about file content of specified dirs and files (size, #content)
        // with exception of specified elem. within anExceptList (not tested recursively)
        public static CXDirContentInfo GetDirsAndFilesInfo(
                            string[] aSourceDirsAndFilesList,
                            string[] anExceptList) {
            long totSize = 0;
            int fileCount = 0;
            int dirCount = 0;

            foreach (string path in aSourceDirsAndFilesList) {
                bool fileIsFile = false;
                // Each path is tried first as a file. Only a path that is not an existing file is
                // treated as a directory, and if it is neither, the method throws.
                try {
                    FileInfo fileInfo = new FileInfo(path);
                    if (fileInfo.Exists) {
                       fileIsFile = true;
                       if (! IsInExceptList(fileInfo, anExceptList)) {
                            totSize += fileInfo.Length;
                            fileCount++;
                        }
                    }
                }
                catch (Exception e) {
                    CXWAUtil.L_Ignore(e);
                    // not an existing file
                }

                if (! fileIsFile) {
                    DirectoryInfo dirInfo = new DirectoryInfo(path);
                    if (!dirInfo.Exists) {
                        string msg = CXResMan.RTM.GetString("msgIOErrSouNotFound")
                                    + "\n\n" + path;
                        throw new CXIOException(msg);
                    }
                    else if (! IsInExceptList(dirInfo, anExceptList)) {
                        dirCount++;
                        CXDirContentInfo dirInfo2 = GetDirInfo(dirInfo, anExceptList);
                        totSize += dirInfo2.Size;
                        dirCount += dirInfo2.DirCnt;
                        fileCount += dirInfo2.FileCnt;
                    }
                }
            }
            return new CXDirContentInfo(totSize, dirCount, fileCount);
        }
        
        // Returns if the given files resp. the directories have the same content.<BR>
        // The content is regarded as the same, if the last modified time of each
        // file is equal.
        public static bool FilesAndDirsHasEqualContent(
                                             DirectoryInfo aSourceDir,
                                             DirectoryInfo aTargetDir,
                                             string[] anExceptList) {
            bool result = true;

            try {
                if (!(Directory.Exists(aSourceDir.FullName) &&
                     Directory.Exists(aTargetDir.FullName))) {
                    result = false;
                }
                else if (aSourceDir.LastWriteTime.Ticks
                                    != aTargetDir.LastWriteTime.Ticks) {
                    result = false;
                }
                else {
                    // Test #Files and last modified for Files
                    FileInfo[] sourceFileInfoList = aSourceDir.GetFiles();
                    FileInfo[] targetFileInfoList = aTargetDir.GetFiles();
                    // File counts include excluded files, so an excluded file missing on one side
                    // still makes the content unequal.
                    if (sourceFileInfoList.Length != targetFileInfoList.Length) {
                        result = false;
                    }
                    else {
                        foreach (FileInfo sourceFileInfo in sourceFileInfoList) {
                            if (!IsInExceptList(sourceFileInfo, anExceptList)) {
                                FileInfo targetFileInfo =
                                               getFileInfo(targetFileInfoList,
                                                           sourceFileInfo.Name);
                                if ((targetFileInfo == null)
                                   || (targetFileInfo.LastWriteTime.Ticks
                                                != sourceFileInfo.LastWriteTime.Ticks)
                                   || (targetFileInfo.Length != sourceFileInfo.Length)) {
                                    result = false;
                                    break;
                                }
                            }
                        }
                        // If files ok then test longer (dirs!)
                        if (result == true) {
                            // Test #dirs and last modified for dirss
                            DirectoryInfo[] sourceDirInfoList =
                                                               aSourceDir.GetDirectories();
                            DirectoryInfo[] targetDirInfoList =
                                                               aTargetDir.GetDirectories();
                            if (sourceDirInfoList.Length != targetDirInfoList.Length) {
                                result = false;
                            }
                            else {
                                // Subdirectories are not filtered through the exception list here.
                                // The list applies only inside each recursive call.
                                foreach (DirectoryInfo sourceDirInfo in sourceDirInfoList) {
                                    DirectoryInfo targetDirInfo = getDirInfoFromList(
                                                        targetDirInfoList,
                                                        sourceDirInfo.Name);
                                    // Recursive test (exceptions!)
                                    if (targetDirInfo == null ||
                                        ! FilesAndDirsHasEqualContent(
                                                                sourceDirInfo,
                                                                targetDirInfo,
                                                                anExceptList)) {
                                        result = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                CXWAUtil.L_Ignore(e);
                result = false;
            }
            return result;
        }

        // Get file info from list of file infos by file name
        // Return null if no entry found
        private static FileInfo getFileInfo(FileInfo[] aFIList, string aFileName) {
            FileInfo retVal = null;
            foreach (FileInfo fileInfo in aFIList) {
                // Names are matched case-sensitively, even though Windows file names are not.
                if (fileInfo.Name.Equals(aFileName)) {
                    retVal = fileInfo;
                    break;
                }
            }
            return retVal;
        }
        
        // Get dir info from list of dir infos by dir name
        // Return null if no entry found
        private static DirectoryInfo getDirInfoFromList(DirectoryInfo[] aDIList, 
                                                   string aDirName) {
            DirectoryInfo retVal = null;
            foreach (DirectoryInfo dirInfo in aDIList) {
                if (dirInfo.Name.Equals(aDirName)) {
                    retVal = dirInfo;
                    break;
                }
            }
            return retVal;
        }

        // Delete file or directory, noexception at all
        public static void DeleteFullDir(DirectoryInfo aDirInfo) {
            try {
                // The lock test runs before any deletion, so a locked file aborts the delete with
                // nothing removed. All failures, including that one, are swallowed.
                TestFilesForDirContentDeletion(aDirInfo, null);
                ClearDir(aDirInfo);
                System.IO.Directory.Delete(aDirInfo.FullName);
            }
            catch (Exception e) {
                // Don't throw exception, only info if debug
                // or gui (or other console) started to notify on problem            
              CXWAUtil.L_Ignore(e);
            }       
        }
        
        // Delete dir content (recursively).
        public static void ClearDir(DirectoryInfo aDirInfo) {
            // Remove all sub directories
            foreach (DirectoryInfo aSubDirInfo in aDirInfo.GetDirectories()) {
                ClearDir(aSubDirInfo);
                try {
                    System.IO.Directory.Delete(aSubDirInfo.FullName);
                }
                catch (Exception e) {
                    string msg = e.Message + "(" + aSubDirInfo.FullName + ")";
                    throw new CXIOException(msg);
                }
            }

            // Remove all files of this dir
            foreach (FileInfo fileInfo in aDirInfo.GetFiles()) {
                try {
                    fileInfo.Delete();
                }
                catch (Exception e) {
                    string msg = e.Message + "(" + fileInfo.FullName + ")";
                    throw new CXIOException(msg);
                }
            }
        }
        
        // Delete Directory content
        public static void DeleteDirContent(DirectoryInfo aDelCntDir,
                                            string[] anExceptList) {

            if (System.IO.Directory.Exists(aDelCntDir.FullName)) {
                TestFilesForDirContentDeletion(aDelCntDir, anExceptList);

                // Remove all files of this dir
                foreach (FileInfo fileInfo in aDelCntDir.GetFiles()) {
                    if (!IsInExceptList(fileInfo, anExceptList)) {
                        try {
                            fileInfo.Delete();
                        }
                        catch (Exception e) {
                            throw new CXIOException(e.Message);
                        }
                    }
                }

                // Remove all sub directories
                foreach (DirectoryInfo aSubDirInfo in
                                        aDelCntDir.GetDirectories()) {
                    if (!IsInExceptList(aSubDirInfo, anExceptList)) {
                        try {
                            // DeleteFullDir swallows its own exceptions, so a subdirectory that
                            // cannot be deleted is silently left in place.
                            DeleteFullDir(aSubDirInfo);
                        }
                        catch (Exception e) {
                            throw new CXIOException(e.Message);
                        }
                    }
                }
            }
        }

        // Test (recursively) whether all files of the dir can be opened for writing,
        // i.e. aren't locked, before the dir content is deleted. Throws if not.
        private static void TestFilesForDirContentDeletion(DirectoryInfo aDelCntDir,
                                                           string[] anExceptList) {
            foreach (FileInfo fileInfo in aDelCntDir.GetFiles()) {
                if (!IsInExceptList(fileInfo, anExceptList)) {
                    FileStream fileStream = null;
                    try {
                        try {
                            // Opening for append with write access fails on locked or read-only
                            // files, which marks the file as not deletable. Append mode leaves the
                            // content unchanged.
                            fileStream = fileInfo.Open(FileMode.Append, FileAccess.Write,
                                                       FileShare.Delete);
                        }
                        catch (PlatformNotSupportedException e) {
                            CXWAUtil.L_Ignore(e);
                            FileStream fileStream2 = null;
                            try {
                                fileStream2 = fileInfo.Open(FileMode.Append, FileAccess.Write);
                            }
                            finally {
                                if (fileStream2 != null) {
                                    fileStream2.Close();
                                }
                            }
                        }
                    }
                    finally {
                        if (fileStream != null) {
                            fileStream.Close();
                        }
                    }
                }
            }

            // Test all sub directories
            foreach (DirectoryInfo subDirInfo in aDelCntDir.GetDirectories()) {
                if (!IsInExceptList(subDirInfo, anExceptList)) {
                    // The exception list applies only at the top level. Subdirectories are tested
                    // without it.
                    TestFilesForDirContentDeletion(subDirInfo, null);
                }
            }
        }
        #endregion

        #region File Utilites (neu)

        // Moves the file specified to a new tempfile name. Return new full file name.
        // This may only be applied for existing files.
        public static string MoveToTempFile(string aFullFileName) {
            string destFileName = null; // temp file path
            if (string.IsNullOrEmpty(aFullFileName)) {
                throw new ArgumentNullException("aFullFileName");
            }

            var srcFileInfo = new FileInfo(aFullFileName);
            int extensionLength = 0;
            string theExtension = srcFileInfo.Extension;
            if (theExtension != null) {
                extensionLength = srcFileInfo.Extension.Length;
            }
            string filePathBase = srcFileInfo.FullName;
            if (extensionLength > 0) {
                filePathBase = 
                      filePathBase.Substring(0, filePathBase.Length-extensionLength);
            }
            // The suffix is put before the extension so the temp file keeps its file type. For
            // example "a.txt" becomes "a_cxtmp.txt", then "a_cxtmp1.txt", and so on.
            string tmpFileBase = filePathBase + "_cxtmp"; // No .tmp as ext. then

            // Fill up to 100 temp file names with increasing numbers
            for (int i = 0; i < 100; i++) {
                string newFileName = tmpFileBase;
                if (i > 0) {
                    newFileName += i.ToString();
                }
                if (extensionLength > 0) {
                    newFileName += theExtension;
                }

                // Between the existence check and the move, another process could create the file.
                // File.Move then throws instead of falling through to the next name.
                if (! File.Exists(newFileName)) {
                    File.Move(aFullFileName, newFileName);
                    destFileName = newFileName;
                    break;
                }
            }

            // If not yet successfull then use guid to create file name
            if (destFileName == null) {
                // After 100 taken names, a GUID name is tried once. If it also exists, an
                // IOException is raised.
                string newFileName = filePathBase + "_" + Guid.NewGuid().ToString();
                if (extensionLength > 0) {
                  newFileName += theExtension;
                }
                if (! File.Exists(newFileName)) {
                    File.Move(aFullFileName, newFileName);
                    destFileName = newFileName;
                }
            }
            
            if (destFileName == null) {
               throw new IOException("Error renaming to temporary file");
            }

            return destFileName;
        }
        
        // Gets a new unique temporary file path in the systems TEMP dir
        public static string GetTempFilePath(string aFileExtension) {
            var buf = new StringBuilder();
            buf.Append(Path.GetTempPath());
            buf.Append("tmp_");
            // The millisecond prefix adds nothing to uniqueness beyond the GUID. The extension is
            // appended as given, so it must include its dot.
            buf.Append(DateTime.Now.Millisecond.ToString());
            buf.Append(Guid.NewGuid().ToString());
            if (string.IsNullOrEmpty(aFileExtension))
                buf.Append(".tmp");
            else
                buf.Append(aFileExtension);

            return buf.ToString();
        }

        #endregion

        #region Specific Utility Methods (Dialog, IO, String, Control)

        // Get a memory stream for passed utf-8 text
        public static MemoryStream GetUTF8MemoryStream(string aText) {
            System.Text.UTF8Encoding encoding=new System.Text.UTF8Encoding();
            int requiredBufSize = encoding.GetByteCount(aText);
            byte[] bytes = new byte[requiredBufSize];
            // GetBytes allocates its own array, so the presized buffer is replaced. The
            // UTF8Encoding default writes no byte order mark.
            bytes = encoding.GetBytes(aText);

            return new MemoryStream(bytes);
        }

        // Get a utf-8 string for passed memory stream
        public static string GetUTF8String(MemoryStream aMemStr) {
            System.Text.UTF8Encoding encoding=new System.Text.UTF8Encoding();
            byte[] bytes = aMemStr.ToArray();
            return encoding.GetString(bytes);
        }

        // The file types definition contains a String that consists of the file types delimited by the separator
        public static void CheckFileTypesDefinition(string aTypesDef,
                                                    string aMainMessage,
                                                    string aHlpAttId) {
            InnerCheckFileTypesDefinition(aTypesDef, aMainMessage, aHlpAttId);
        }

        // Test whether file types definition contains the file extension (given with or without the dot)
        public static bool ContainsFileType(string aTypesDef, string anExtension) {
            bool retVal = false;

            if (! string.IsNullOrEmpty(aTypesDef) &&
                ! string.IsNullOrEmpty(anExtension)) {
                string ext = anExtension;
                if (anExtension[0] == '.') { // Eleminate leading dot
                    ext =  anExtension.Substring(1);
                }
                // The extension is lower-cased but the definition is not, so a match relies on the
                // definition already being lower case, which InnerCheckFileTypesDefinition
                // enforces.
                ext = ext.ToLower() + STN_FILETYPE_SEP;
                int loc = aTypesDef.IndexOf(ext);
                if (loc >= 0) {
                    if (loc == 0) {
                        retVal = true;
                    }
                    else {
                        // A match not at index 0 counts only when the preceding char is the
                        // separator, so "pg" does not match inside "jpg/". The appended trailing
                        // separator stops "jp" from matching "jpg/".
                        retVal = aTypesDef[loc - 1] == STN_FILETYPE_SEP;
                    }
                }
            }
            return retVal;
        }
        #endregion
       
        #region Char, String, and Char Array Utilities
        // General function (private) to test whether passed string contains one of the chars of the
        // char array or not. Return true if yes else false.
        private static bool StringContains(string aStr, char[] aCharArr) {
            bool retVal =  false;

            for (int i = 0; i < aStr.Length; i++) {
                if (CharsContains(aStr[i], aCharArr)) {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        // General function (private) to test whether passed char is contained in the
        // char array (private method). Return true if yes else false.
        private static bool CharsContains(char aChar, char[] aCharArr) {
            bool retVal = false;

            for (int i = 0; i < aCharArr.Length; i++) {
                if (aChar == aCharArr[i]) {
                    retVal =  true;
                    break;
                }
            }

            return retVal;
        }

        // General function (private) to convert char array to string (chars separated by blanks).
        private static string charsToString(char[] aCharArr) {
            StringBuilder buf = new StringBuilder();
            foreach (char ch in aCharArr) {
                buf.Append(ch);
                buf.Append(' ');
            }
            if (buf.Length > 0)
               buf.Remove(buf.Length - 1, 1);

           return buf.ToString();
        }

        private static bool IsInExceptList(FileSystemInfo aFSInfo,
                                           string[] anExceptList) {
            bool retVal = false;
            if (anExceptList != null) {
                foreach (string elem in anExceptList) {
                    // The exception list matches only exact, case-sensitive full paths.
                    if (elem.Equals(aFSInfo.FullName)) {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        #endregion

        #region Private Methods

        // Check a file types definition. Throws a CXStnException if invalid.
        private static void InnerCheckFileTypesDefinition(string aTypeList,
                                                          string aMainMsg,
                                                          string aHlpAttId) {
            if (!string.IsNullOrEmpty(aTypeList)) {
                string subMsg = null;
                // The trailing separator is required because ContainsFileType looks for "ext" +
                // separator, so the last type would never match without it.
                if (aTypeList[aTypeList.Length - 1] != STN_FILETYPE_SEP) {
                    subMsg = CXResMan.RTM.GetString("msgErrFileTypesSep");
                    subMsg = String.Format(subMsg, STN_FILETYPE_SEP);
                    ThrowFileTypesDefException(aMainMsg, subMsg, aHlpAttId);
                }

                string lowType = aTypeList.ToLower();
                // Mixed case is rejected rather than converted, which keeps the lookup in
                // ContainsFileType a plain case-sensitive IndexOf.
                if (!aTypeList.Equals(lowType)) {
                    subMsg = CXResMan.RTM.GetString("msgErrFileTypesLCaseOnly");
                    ThrowFileTypesDefException(aMainMsg, subMsg, aHlpAttId);
                }

                // Test single (LAST one except list!) entry
                string[] entries = aTypeList.Split(STN_FILETYPE_SEP);
                // The last split entry is skipped because the list must end with the separator, so
                // "txt/doc/" splits into "txt", "doc" and a trailing empty string.
                for (int i = 0; i < entries.Length - 1; i++) {
                    string entry = entries[i];
                    if (string.IsNullOrEmpty(entry)) {
                        subMsg = CXResMan.RTM.GetString("msgErrFileTypesEmptyEntry");
                        subMsg = String.Format(subMsg, STN_FILETYPE_SEP, STN_FILETYPE_SEP,
                                              STN_FILETYPE_SEP);
                        ThrowFileTypesDefException(aMainMsg, subMsg, aHlpAttId);
                    }

                    string entryTrim = entry.Trim();
                    if (entry.Length != entryTrim.Length) {
                        subMsg = CXResMan.RTM.GetString("msgErrFileTypesSpaceTrim");
                        ThrowFileTypesDefException(aMainMsg, subMsg, aHlpAttId);
                    }

                    try {
                        CheckFileExtension(entry);
                    }
                    catch (CXStnException e) {
                        ThrowFileTypesDefException(aMainMsg, e.Explanation, aHlpAttId);
                    }

                    // The duplicate check compares every pair twice and costs O(n²) over the
                    // entries, which is fine for short type lists.
                    for (int j = 0; j < entries.Length - 1; j++) {
                        if (i != j && entry == entries[j]) {
                            subMsg = CXResMan.RTM.GetString("msgErrFileTypesDblEntry");
                            subMsg = String.Format(subMsg, entry);
                            ThrowFileTypesDefException(aMainMsg, subMsg, aHlpAttId);
                        }
                    }
                }
            }
        }

        // User internaly to throw exception
        private static void ThrowFileTypesDefException(string aMainMsg, string anExplText,
                                                       string aHlpAttId) {
            string mainMessage = aMainMsg;
            if (mainMessage == null) {
                mainMessage = "";
            }
            CXHelpAttribute hlpAttr = null;
            if (!string.IsNullOrEmpty(aHlpAttId)) {
                hlpAttr = new CXHelpAttribute(aHlpAttId);
            }
            throw new CXStnException(mainMessage, anExplText, hlpAttr);
        }
        #endregion
   }
}
