namespace Valrozo.Tests
{
    using System.IO;

    /// <summary>Folders the tests make for themselves.</summary>
    internal static class TestFolders
    {
        /// <summary>Copies aSrc with all its files and subfolders to aDst.</summary>
        internal static void CopyDir(string aSrc, string aDst)
        {
            Directory.CreateDirectory(aDst);
            foreach (string f in Directory.GetFiles(aSrc)) File.Copy(f, Path.Combine(aDst, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(aSrc)) CopyDir(d, Path.Combine(aDst, Path.GetFileName(d)));
        }
    }
}
