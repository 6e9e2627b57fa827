using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.IO;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.PropStore;
using Valrozo.Exc;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.MediaDevice
{
	/// <summary>
	/// Implements a class to compress and decompress files if an external compression
	/// and decompression program and the necessary paths are defined.
	/// </summary>
	public class FileCompressor
	{
        private string m_compressProc;
        private string m_decompressProc;
        private string m_compressArguments;
        private string m_decompressArguments;
        private bool m_showProcUI;
        private string m_compressedExt;
        private string m_decompressedExt;
        private string m_stnComprExt;
        private string m_stnDecompExt;
        private string m_name;

		public FileCompressor(string aName, string aStnComprExt, string aStnDecomprExt)
		{
            m_name = aName;
            m_stnComprExt = aStnComprExt;
            m_stnDecompExt = aStnDecomprExt;
		}

        internal void saveState(ArrayList al, ICXPropStorage propStore)
        {
            // Copied for the same reason as in restoreState. The extensions are written as stored,
            // with their dot already normalised.
            ArrayList currPropPath = new ArrayList(al);
            currPropPath.Add(m_name);
            propStore.setPropertyValue(currPropPath, "CmpProc", m_compressProc);
            propStore.setPropertyValue(currPropPath, "DecmpProc", m_decompressProc);
            propStore.setPropertyValue(currPropPath, "CmpProcArgs", m_compressArguments);
            propStore.setPropertyValue(currPropPath, "DecmpProcArgs", m_decompressArguments);
            propStore.setPropertyValue(currPropPath, "ShowProcUI", m_showProcUI);
            propStore.setPropertyValue(currPropPath, "CmpExt", m_compressedExt);
            propStore.setPropertyValue(currPropPath, "DecmpExt", m_decompressedExt);
        }

        internal void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            // Copies the caller's path so appending this compressor's name doesn't change the
            // shared list. The name keeps several compressors apart in one store.
            ArrayList currPropPath = new ArrayList(al);
            currPropPath.Add(m_name);
            m_compressProc = propStore.getPropertyValue(currPropPath, "CmpProc", "");
            m_decompressProc = propStore.getPropertyValue(currPropPath, "DecmpProc", "");
            m_compressArguments = propStore.getPropertyValue(currPropPath, "CmpProcArgs", "");
            m_decompressArguments = propStore.getPropertyValue(currPropPath, "DecmpProcArgs", "");
            m_showProcUI = propStore.getPropertyValue(currPropPath, "ShowProcUI", false);
            // The extensions fall back to the defaults given at construction, while processors and
            // arguments fall back to empty, which leaves compression disabled until configured.
            m_compressedExt = propStore.getPropertyValue(currPropPath, "CmpExt", m_stnComprExt);
            m_decompressedExt = propStore.getPropertyValue(currPropPath, "DecmpExt", m_stnDecompExt);
        }


        /// <summary>
        /// Supplies/stores the compression processor.
        /// </summary>
        public string CompressProcessor
        {
            get { return m_compressProc; }
            set { m_compressProc = value; }
        }

        /// <summary>
        /// Supplies/stores the decompression processor.
        /// </summary>
        public string DecompressProcessor
        {
            get { return m_decompressProc; }
            set { m_decompressProc = value; }
        }

        /// <summary>
        /// Supplies/stores the compression arguments.
        /// </summary>
        public string CompressArguments
        {
            get { return m_compressArguments; }
            set { m_compressArguments = value; }
        }

        /// <summary>
        /// Supplies/stores the decompression arguments.
        /// </summary>
        public string DecompressArguments
        {
            get { return m_decompressArguments; }
            set { m_decompressArguments = value; }
        }

        /// <summary>
        /// Supplies/stores the flag showing the processor windows UI.
        /// </summary>
        public bool ShowProcessorUI
        {
            get { return m_showProcUI; }
            set { m_showProcUI = value; }
        }

        /// <summary>
        /// Supplies/stores the extension of compressed files.
        /// </summary>
        public string CompressedExt
        {
            get { return m_compressedExt; }
            set
            {
                if (m_compressedExt != value)
                {
                    // Ensures a leading dot, so "gz" is stored as ".gz" and matches
                    // FileInfo.Extension. Null and empty values are stored unchanged, which
                    // disables CanCompress.
                    if (!String.IsNullOrEmpty(value) && value[0] != '.')
                    {
                        m_compressedExt = "." + value;
                    }
                    else
                    {
                        m_compressedExt = value;
                    }
                }
            }
        }

        /// <summary>
        /// Supplies/stores the extension of decompressed files.
        /// </summary>
        public string DecompressedExt
        {
            get { return m_decompressedExt; }
            set
            {
                if (m_decompressedExt != value)
                {
                    // Same normalisation as CompressedExt: "wav" becomes ".wav", and null or empty
                    // is kept as is.
                    if (!String.IsNullOrEmpty(value) && value[0] != '.')
                    {
                        m_decompressedExt = "." + value;
                    }
                    else
                    {
                        m_decompressedExt = value;
                    }
                }
            }
        }






        /// <summary>
        /// Supplies a flag (read-only) showing whether compression is possible, i.e
        /// compression environment has sufficient state defined.
        /// </summary>
        public bool CanCompress
        {
            get
            {
                // All three values must be set before the file system is touched. The processor
                // must then exist on disk, which is checked again on every read of this property.
                bool canCompress = !String.IsNullOrEmpty(m_compressProc) 
                                && !String.IsNullOrEmpty(m_compressArguments) 
                                && !String.IsNullOrEmpty(m_compressedExt);
                if (canCompress)
                {
                    canCompress = false;
                    try
                    {
                        CheckProcessor(m_compressProc);
                        canCompress = true;
                    }
                    catch
                    {
                    }
                }
                return canCompress;
            }
        }

        /// <summary>
        /// Supplies a flag (read-only) showing whether decompression is possible, i.e
        /// decompression environment has sufficient state defined.
        /// </summary>
        public bool CanDecompress
        {
            get
            {
                bool canDecompr = !String.IsNullOrEmpty(m_decompressProc) 
                                && !String.IsNullOrEmpty(m_decompressArguments) 
                                && !String.IsNullOrEmpty(m_decompressedExt);
                if (canDecompr)
                {
                    canDecompr = false;
                    try
                    {
                        CheckProcessor(m_decompressProc);
                        canDecompr = true;
                    }
                    catch
                    {
                    }
                }
                return canDecompr;
            }
        }
        /// <summary>
        /// Checks whether a file with the given extension is compressible, i.e.
        /// whether it has the decompressed file extension.
        /// If you don't supply an extension the method checks whether compression
        /// external processor and corresponding arguments are defined.
        /// </summary>
        /// <param name="aFileExt">File extension to check.</param>
        /// <returns>Returns flag whether file is compressible.</returns>
        public bool IsCompressible(string aFileExt)
        {
            // With no extension given, only the configured state is checked. Otherwise the
            // extension must match the decompressed extension, ignoring case, because compression
            // turns decompressed files into compressed ones.
            bool res = CanCompress;
            if (res && !String.IsNullOrEmpty(aFileExt))
            {
                res = (aFileExt.ToLower() == m_decompressedExt.ToLower());
            }
            return res;
        }

        /// <summary>
        /// Checks whether a file with the given extension is decompressible, i.e.
        /// whether it has the compressed file extension.
        /// If you don't supply an extension the method checks whether decompression
        /// external processor and corresponding arguments are defined.
        /// </summary>
        /// <param name="aFileExt">File extension to check.</param>
        /// <returns>Returns flag whether file is decompressible.</returns>
        public bool IsDecompressible(string aFileExt)
        {
            // Mirrors IsCompressible: a decompressible file carries the compressed extension.
            bool res = CanDecompress;
            if (res && !String.IsNullOrEmpty(aFileExt))
            {
                res = (aFileExt.ToLower() == m_compressedExt.ToLower());
            }
            return res;
        }





        /// <summary>
        /// Compresses a media device registered file.
        /// </summary>
        /// <param name="aFullPath">Full path of file to compress.</param>
        /// <returns>Returns path to compressed file to use for upload.</returns>
        public string Compress(string aFullPath)
        {
            // Returns null when compression isn't configured or no path is given. It throws
            // StnException only when processing is actually attempted and fails.
            if (CanCompress && !String.IsNullOrEmpty(aFullPath))
            {
                return InternalProcessing(aFullPath, m_compressedExt, m_compressArguments, true);
            }
            return null;
        }

        /// <summary>
        /// Decompresses a media device registered file.
        /// </summary>
        /// <param name="aFullPath">Full path of file to decompress.</param>
        /// <returns>Returns path to decompressed file to use for caching.</returns>
        public string Decompress(string aFullPath)
        {
            if (CanDecompress && !String.IsNullOrEmpty(aFullPath))
            {
                return InternalProcessing(aFullPath, m_decompressedExt, m_decompressArguments, false);
            }
            return null;
        }
        #region Private methods
        /// <summary>
        /// Throws StnException when the processor file is absent or its path is invalid. An empty
        /// path passes silently, so callers must check for emptiness themselves, as CanCompress and
        /// CanDecompress do.
        /// </summary>
        internal void CheckProcessor(string aProcessorPath)
        {
            string errMsg = null;
            if (!String.IsNullOrEmpty(aProcessorPath))
            {
                try
                {
                    // FileInfo throws on malformed paths, such as illegal characters. Its message
                    // is kept so the user sees why the path was rejected.
                    FileInfo fi = new FileInfo(aProcessorPath);
                    if (!fi.Exists)
                    {
                        errMsg = CXResMan.RM.GetString("msgMDevErrComprProgCheckNotFnd");
                    }
                }
                catch (Exception exc)
                {
                    errMsg = exc.Message;
                }
                if (errMsg != null)
                {
                    string hnt = CXResMan.RM.GetString("msgMDevErrComprProgCheckHnt");
                    hnt = String.Format(hnt, aProcessorPath);
                    hnt += "\n\n" + errMsg;
                    throw new StnException(CXResMan.RM.GetString("msgMDevErrComprProgCheck"),
                        hnt, null);
                }
            }
        }

        /// <summary> 
        /// Performs the run of the corresponding compression resp. decompression processor.
        /// </summary>
        /// <param name="aFullPath">Full path of file to process.</param>
        /// <param name="aProcessedExt">Extension of the processed file.</param>
        /// <param name="aProcArgsVal">Processor arguments format.</param>
        /// <param name="doCompress">Flag whether to compress or decompress.</param>
        /// <returns>Returns path to the processed file.</returns>
        private string InternalProcessing(string aFullPath, string aProcessedExt, string aProcArgsVal, bool doCompress)
        {
            string resPath = null;
            FileInfo fiToProc = new FileInfo(aFullPath);
            // Missing or empty source files are not processed, and the method then returns null
            // instead of throwing. Callers must treat null as "nothing produced".
            if (fiToProc != null && fiToProc.Exists && fiToProc.Length > 0)
            {
                //determine processed file path
                string currExt = fiToProc.Extension;
                string procFilePath = fiToProc.FullName;
                if (!String.IsNullOrEmpty(currExt))
                {
                    // Strips the current extension so the processed extension replaces it instead
                    // of being appended. For example, C:\d\a.wav with ".gz" becomes C:\d\a.gz, and
                    // a file with no extension just gets ".gz" added.
                    procFilePath = procFilePath.Remove(procFilePath.Length - currExt.Length);
                }
                procFilePath += aProcessedExt;

                // The argument format gets the source path as {0} and the target path as {1}. With
                // "-c {0} {1}", C:\d\a.wav and ".gz" it gives "-c C:\d\a.wav C:\d\a.gz". A stray
                // brace in the user's format makes String.Format throw FormatException before any
                // process runs.
                string procArgs = String.Format(aProcArgsVal, aFullPath, procFilePath);
                int procRet = 0;
                try
                {
                    procRet = StartProcess(procArgs, doCompress);
                }
                catch (Exception exc)
                {
                    // Launch failures are rewrapped as StnException, with the source path in the
                    // hint, so callers handle a single exception type.
                    throw GetCompressionProcException(null, exc.Message, aFullPath, doCompress);
                }
                // Only exit code 0 counts as success. Even then, the target file must exist and be
                // non-empty, because a processor can exit cleanly without writing output.
                if (procRet == 0)
                {
                    //successful
                    bool targetFileExists = false;
                    bool targetFileLenOk = false;
                    FileInfo fiComprFile = null;
                    try
                    {
                        fiComprFile = new FileInfo(procFilePath);
                        targetFileExists = fiComprFile.Exists;
                        targetFileLenOk = targetFileExists && (fiComprFile.Length > 0);
                    }
                    catch (Exception exc)
                    {
                        throw GetCompressionProcException(null, exc.Message, aFullPath, doCompress);
                    }
                    if (targetFileExists && targetFileLenOk)
                    {
                        resPath = procFilePath;
                    }
                    else
                    {
                        // The message says whether the target is missing or present but empty,
                        // which helps the user find the fault in the configured arguments.
                        if (!targetFileExists)
                        {
                            throw GetCompressionProcException("msgMDevErrComprTargFileNotFnd", null, aFullPath, doCompress);
                        }
                        else
                        {
                            throw GetCompressionProcException("msgMDevErrComprTargFileNoCnt", null, aFullPath, doCompress);
                        }
                    }

                }
                else
                {
                    string granMsgAdd = CXResMan.RM.GetString("msgMDevErrComprProcRet");
                    granMsgAdd = String.Format(granMsgAdd, procRet.ToString());
                    throw GetCompressionProcException(null, granMsgAdd, aFullPath, doCompress);
                }
            }
            return resPath;
        }

        /// <summary>
        /// Builds the user-facing error. The title depends on the direction; the hint names the
        /// source file, and then either a resource text looked up by aMsgId or the literal aMsg.
        /// The resource text wins when both are given.
        /// </summary>
        private StnException GetCompressionProcException(string aMsgId, string aMsg, string aSourcePath, bool doCompress)
        {
            string msg = null;
            if (doCompress)
            {
                msg = CXResMan.RM.GetString("msgMDevErrComprProc");
            }
            else
            {
                msg = CXResMan.RM.GetString("msgMDevErrDecomprProc");
            }
            string hnt = CXResMan.RM.GetString("msgMDevErrComprProcHnt");
            hnt = String.Format(hnt, aSourcePath);
            string hntAdd = aMsg;
            if (!String.IsNullOrEmpty(aMsgId))
            {
                hntAdd = CXResMan.RM.GetString(aMsgId);
            }
            hnt += "\n\n" + hntAdd;
            return new StnException(msg, hnt, null);
        }

        /// <summary>
        /// Runs the configured processor with the formatted argument string and blocks until it
        /// exits, so callers see the exit code synchronously. The argument string is also passed to
        /// the constructor, but FileName is then overwritten with the processor path.
        /// </summary>
        private int StartProcess(string aCmdArgVal, bool doCompress)
        {
            ProcessStartInfo psi = new ProcessStartInfo(aCmdArgVal);
            if (doCompress)
            {
                psi.FileName = m_compressProc;
            }
            else
            {
                psi.FileName = m_decompressProc;
            }
            psi.Arguments = aCmdArgVal;
            if (!m_showProcUI)
            {
                // Minimized rather than hidden, so the processor window still exists but stays out
                // of the way unless ShowProcessorUI is set.
                psi.WindowStyle = ProcessWindowStyle.Minimized;
            }
            // Process.Start can return null when no new process is started, so this depends on the
            // configured processor always starting a new process.
            Process p = Process.Start(psi);
            p.WaitForExit();
            return p.ExitCode;
        }
        #endregion
	}
}
