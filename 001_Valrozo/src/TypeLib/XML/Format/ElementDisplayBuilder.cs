/*
 * Parses a title format such as "Item {at:id} of {el:name}" into segments: plain text pieces and
 * brace-delimited value pieces. GetTitle later joins each segment's text, looked up in the given
 * attribute and element value dictionaries. Parsing records the attribute and element names it
 * meets. It also stores the first error found in m_errNo: unbalanced braces, a malformed value
 * piece, or a name used twice. After the first error the remaining characters are no longer split
 * into segments. SetTitleFormat translates the format through the project globalizer before
 * parsing, and every new parse first disposes the old segments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.Main;

namespace Valrozo.TypeLib.XML.Format {
    //=============================================================
    public class ElementDisplayBuilder {

        // -------------------------------------------------------------
        internal const char STN_FMT_START = '{';
        internal const char STN_FMT_END = '}';

        /// <summary>
        /// Error codes for m_errNo. Once a code is set the parser stops analysing characters, so
        /// normally only the first error is kept.
        /// </summary>
        private const int STN_ERR_NONE = 0;
        private const int STN_ERR_ODD_PARENTHESIS = 1;
        private const int STN_ERR_WRONG_SEG_VALUE = 2;
        private const int STN_ERR_MULTI_ATT_DEF = 3;
        private const int STN_ERR_MULTI_EL_DEF = 4;

        private List<I_DisplaySegment> m_segments;          // validated in AnalyzeFormatString()
        private String m_format;                            // validated in AnalyzeFormatString()
        private int m_errNo;                                // validated in AnalyzeFormatString()
        /// <summary>
        /// Names collected by the last parse; they are null until a format is parsed, and
        /// UsedAttributes and UsedElements then return empty arrays.
        /// </summary>
        private String[] m_attributes;
        private String[] m_elements;

        // =============================================================
        public ElementDisplayBuilder() {
            L_Init();
        }
        // -------------------------------------------------------------
        internal void L_Dispose() {
            FormatDispose();
        }
        // -------------------------------------------------------------
        private void FormatDispose() {
            // Disposes and removes all segments and resets the error and name state so the builder
            // can parse again; the m_segments list itself is kept and reused.
            foreach (I_DisplaySegment tmpSegment in m_segments) {
                tmpSegment.L_Dispose();
            }
            m_segments.Clear();
            m_format = null;
            m_errNo = 0;
            m_attributes = null;
            m_elements = null;
        }
        // -------------------------------------------------------------
        private void L_Init() {
            m_errNo = 0;
            // The segment list is created only here, and FormatDispose only clears it, so
            // m_segments is never null.
            m_segments = new List<I_DisplaySegment>(5);
        }

        // =============================================================
        public static String GetValueSegment(DisplayCompType aCompType, String aName) {
            // Builds the value-piece syntax the parser reads. For example, Attribute with "id"
            // gives "{at:id}", and any other component type with "id" gives "{el:id}".
            StringBuilder tmpStrBld = new StringBuilder();
            tmpStrBld.Append(STN_FMT_START);

            if (aCompType == DisplayCompType.Attribute) {
                tmpStrBld.Append("at");
            } else {
                tmpStrBld.Append("el");
            }
            tmpStrBld.Append(':');
            tmpStrBld.Append(aName);
            tmpStrBld.Append(STN_FMT_END);
            
            return tmpStrBld.ToString();
        }
        // =============================================================
        /// <summary>
        /// Translates before parsing!
        /// </summary>
        public void SetTitleFormat(String aFormat) {
            // A null or empty format leaves the previously parsed segments and errors untouched.
            if (!String.IsNullOrEmpty(aFormat)) {
                String tranFmt = aFormat;
                // The format text itself is used as the translation key; an empty or missing
                // translation keeps the original format.
                if (ProjHandler.Inst.ProjectGlobalizer != null) {
                    String tmpTrans = ProjHandler.Inst.ProjectGlobalizer.GetTranslation(tranFmt);
                    if (!String.IsNullOrEmpty(tmpTrans)) {
                        tranFmt = tmpTrans;
                    }
                }
                AnalyzeFormatString(tranFmt);
            }
        }
        // -------------------------------------------------------------
        public String[] UsedAttributes {
            get {
                if (m_attributes == null) {
                    // A new empty array is returned on each call while no parse has filled
                    // m_attributes.
                    return new String[0];
                } else {
                    return m_attributes;
                }
            }
        }
        // -------------------------------------------------------------
        public String[] UsedElements {
            get {
                if (m_elements == null) {
                    return new String[0];
                } else {
                    return m_elements;
                }
            }
        }

        // -------------------------------------------------------------
        public String GetTitle(Dictionary<String, String> anAttValueDict, Dictionary<String, String> anElValueDict) { 
            String tmpTitle = null;
            // Returns null when no segments exist. When a parse error is recorded, the title
            // begins with a resource message filled with the format and the simple error text,
            // followed by the segments that were kept.
            if (m_segments.Count > 0) {
                StringBuilder tmpBuilder = new StringBuilder();
                if (m_errNo > 0) {
                    String tmpFmt = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrFmtElDispBld");
                    tmpFmt = String.Format(tmpFmt, m_format, GetErrMsg(true));
                    tmpBuilder.Append(tmpFmt);
                }
                foreach (I_DisplaySegment tmpSeg in m_segments) {
                    tmpBuilder.Append(tmpSeg.GetText(anAttValueDict, anElValueDict));
                }
                tmpTitle = tmpBuilder.ToString();
            }
            return tmpTitle;
        }
        // -------------------------------------------------------------
        public bool HasErrors {
            get {
                // Either a parse error or any segment's own error counts.
                if (m_errNo > 0) {
                    return true;
                } else {
                    foreach (I_DisplaySegment tmpSeg in m_segments) {
                        if (tmpSeg.HasErrors) {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        // -------------------------------------------------------------
        public String GetErrMsg(bool simpleMsg) {
            String tmpErrMsg = null;
            switch (m_errNo) {
                case STN_ERR_NONE:
                    break;
                case STN_ERR_ODD_PARENTHESIS:
                    tmpErrMsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrElDispBldParanth");
                    break;
                case STN_ERR_WRONG_SEG_VALUE:
                    // The detailed text lists, for each failing segment, its format string and its
                    // own message; if no segment reports errors the result stays null.
                    if (simpleMsg) {
                        tmpErrMsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrElDispBldValFmtSim");
                    } else {
                        String tmpFmt = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrElDispBldValFmt");
                        StringBuilder tmpBld = new StringBuilder();
                        foreach (I_DisplaySegment tmpSeg in this.m_segments) {
                            if (tmpSeg.HasErrors) {
                                tmpBld.Append(String.Format(tmpFmt, tmpSeg.FormatString));
                                tmpBld.Append("\n\n");
                                tmpBld.Append(tmpSeg.GetErrMsg(simpleMsg));
                            }
                        }
                        if (tmpBld.Length > 0) {
                            tmpErrMsg = tmpBld.ToString();
                        }
                    }
                    break;
                case STN_ERR_MULTI_ATT_DEF:
                    tmpErrMsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrElDispBldMultiAttDef");
                    break;
                case STN_ERR_MULTI_EL_DEF:
                    tmpErrMsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrElDispBldMultiElDef");
                    break;
            }
            return tmpErrMsg;
        }
        // -------------------------------------------------------------
        public void Validate(List<String> attNames, List<String> elNames) {
            // Segments are checked in order, and the first failure is rethrown with that segment's
            // format string prepended, so later segments are not checked.
            foreach (I_DisplaySegment tmpSeg in this.m_segments) {
                try {
                    tmpSeg.Validate(attNames, elNames);
                } catch (FormatValidationException anEx) {
                    // We prepend the segment's format string to the message so that we know what has failed.
                    String tmpFmt = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrElDispBldValFmt");
                    String tmpMsg = String.Format(tmpFmt, tmpSeg.FormatString) + "\n\n" +  anEx.Message;
                    throw new FormatValidationException(tmpMsg);
                }
            }
        }
        // -------------------------------------------------------------
        internal void AnalyzeFormatString(String aFormat) {
            // Old segments are disposed before the new format is stored; with an empty format the
            // builder is left with no segments, no names and no error.
            FormatDispose();
            if (!String.IsNullOrEmpty(aFormat)) {
                this.m_format = aFormat;
                ParseFormatString();
            }
        }
        // -------------------------------------------------------------
        private void ParseFormatString() { 
            // Example: for "A{at:x}B", 'A' collects in the builder, '{' flushes "A" as a text
            // segment, "at:x" collects, '}' flushes it as a value segment and records "x" as an
            // attribute, and the final flush adds "B".
            bool isInFormatPart = false;
            List<String> tmpAttList = new List<String>(5);
            List<String> tmpElList = new List<String>(5);
            
            StringBuilder tmpBuilder = new StringBuilder(this.m_format.Length);
            for (int i = 0; i < m_format.Length; i++) {
                char tmpChar = m_format[i];
                // After the first error, characters are appended unchanged and never split into
                // segments.
                if (m_errNo == 0) { // If no error occurred we analyze each item.
                    switch (tmpChar) {
                        // A '{' inside an open value piece is a brace error, and the brace is kept
                        // as text.
                        case STN_FMT_START:
                            if (isInFormatPart) {
                                tmpBuilder.Append(tmpChar);
                                m_errNo = STN_ERR_ODD_PARENTHESIS; 
                            } else {
                                AddNewSegment(false, tmpBuilder, tmpAttList, tmpElList);
                                isInFormatPart = true;
                            }
                            break;
                        case STN_FMT_END:
                            if (isInFormatPart) {
                                AddNewSegment(true, tmpBuilder, tmpAttList, tmpElList);
                                isInFormatPart = false;
                            } else {
                                tmpBuilder.Append(tmpChar);
                                m_errNo = STN_ERR_ODD_PARENTHESIS; 
                            }
                            break;
                        default:
                            tmpBuilder.Append(tmpChar);
                            break;
                    }
                } else {
                    tmpBuilder.Append(tmpChar);
                }
            }
            // -----------------------------------------
            if (isInFormatPart == true) {
                m_errNo = STN_ERR_ODD_PARENTHESIS; 
            }
            AddNewSegment(false, tmpBuilder, tmpAttList, tmpElList);
            // The name arrays are rebuilt on every parse, even when an error occurred.
            m_attributes = tmpAttList.ToArray();
            m_elements = tmpElList.ToArray();
            
        }
        // -------------------------------------------------------------
        private void AddNewSegment(bool isFormat, StringBuilder aStrBld, List<String> anAttList, List<String> anElList) {
            // An empty builder adds nothing, so "{}" or a format that starts with '{' produces no
            // empty segment.
            if (aStrBld.Length > 0) {
                I_DisplaySegment tmpSegment = null;
                if (isFormat) {
                    DisplayValueSegment tmpFmtSeg = new DisplayValueSegment(aStrBld.ToString());
                    switch (tmpFmtSeg.SegmentType) {
                        case DisplaySegmentType.Attribute:
                            if (tmpFmtSeg.HasErrors) {
                                m_errNo = STN_ERR_WRONG_SEG_VALUE;
                            } else {
                                // A name repeated in one format is a multiple-definition error;
                                // for example, "{at:x}{at:x}" sets STN_ERR_MULTI_ATT_DEF at the
                                // second piece.
                                if (anAttList.Contains(tmpFmtSeg.ValueName)) {
                                    m_errNo = STN_ERR_MULTI_ATT_DEF;
                                } else {
                                    anAttList.Add(tmpFmtSeg.ValueName);
                                }
                            }
                            break;
                        case DisplaySegmentType.Element:
                            if (tmpFmtSeg.HasErrors) {
                                m_errNo = STN_ERR_WRONG_SEG_VALUE;
                            } else {
                                if (anElList.Contains(tmpFmtSeg.ValueName)) {
                                    m_errNo = STN_ERR_MULTI_EL_DEF;
                                } else {
                                    anElList.Add(tmpFmtSeg.ValueName);
                                }
                            }
                            break;
                        case DisplaySegmentType.Undef:
                            m_errNo = STN_ERR_WRONG_SEG_VALUE;
                            break;
                        case DisplaySegmentType.Text:
                            break;
                    }
                    tmpSegment = tmpFmtSeg;
                } else {
                    tmpSegment = new DisplayTextSegment(aStrBld.ToString());
                }

                // Segments are kept while parsing is clean or when only a value piece was
                // malformed, so GetTitle can still show them. After a brace error or a
                // duplicate-name error the segment is discarded.
                if (m_errNo == STN_ERR_NONE || m_errNo == STN_ERR_WRONG_SEG_VALUE) {
                    m_segments.Add(tmpSegment);
                }
                // Empties the shared builder so the next segment starts fresh.
                aStrBld.Length = 0;
            }
        }
    }
}
