/*
 * Checks, stores and produces 25-character keys over a 29-symbol alphabet; each key carries a
 * timestamp and a product id. Glc decodes in this order: Robfslck for 26-character stored forms or
 * dash removal for 29-character typed forms, then Ovcs, Iglc, ValCsm and Glcfrmda. Gtstlck runs
 * the same steps backwards through Gtstlicd, Mxvs, Mgckdigs and a shuffled alphabet. Obfslck and
 * Robfslck wrap keys in a random-shift form that is stored under Software\<app>\Reg: machine value
 * Lck through Rpid and Gclc, per-user value Tipd through Ststper and Gtstlc. All steps rest on
 * m_cs and m_sfcs, so both sides must keep the same alphabets and fixed positions.
 */
namespace Valrozo.CYREZA.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Globalization;

    class CXLkCtlr
    {
        internal const int CYREZA_TPER = 20;
        /// <summary>
        /// Product id written into slot 3 of every generated test key. RegForm enables OK only for
        /// ids 1 and 2, so it never accepts a key with this id.
        /// </summary>
        internal const int CYREZA_TST_PID = 20;

        /// <summary>
        /// Base alphabet of 29 symbols. Its length sets every modulus here: 29 for shifts and 28
        /// for check digits.
        /// </summary>
        private string m_cs;
        /// <summary>
        /// A fixed permutation of m_cs. Indices into it encode shift amounts and shuffle keys, and
        /// it is the alphabet of the storage form.
        /// </summary>
        private string m_sfcs;
        //!!! APPNAME REQUIRED HERE
        private string m_apn;

        internal CXLkCtlr(string apn)
        {
            m_cs = "23456789BCDFGHJKLMNPQRSTVWXYZ";
            // Two fixed shuffles give m_sfcs. Changing either argument changes every encoded key
            // and makes values already stored undecodable.
            m_sfcs = GenCdCs(m_cs, 24);
            m_sfcs = GenCdCs(m_sfcs, 5);
            //!!! APPNAME REQUIRED HERE
            m_apn = apn;
            // The name forms every registry path, so a null name ends construction with an
            // exception.
            if (m_apn == null) {
                throw new ArgumentNullException("LkCtlr: No appname");
            }
        }

        /// <summary>
        /// True only when Glc yields a date inside its range and a positive product id. A null or
        /// placeholder result gives false.
        /// </summary>
        internal bool Vd(string aVal)
        {
            CXLc lc = Glc(aVal);
            return (lc != null && lc.IsValid && lc.Pid != 0);
        }

        internal CXLc Gclc()
        {
            CXLc retVal = null;
            string str = Gclck();
            if (!String.IsNullOrEmpty(str))
            {
                str = str.Replace("-", "");
                retVal = Glc(str);
            }
            
            return retVal;
        }

        internal CXLc Gtstlc()
        {
            CXLc retVal = null;
            string str = Gctstk();
            if (str != null) {
                retVal = new CXLc(DateTime.MinValue, 0);
                string deobfs = Robfslck(str, false);
                if (!String.IsNullOrEmpty(deobfs)) {
                    retVal = Glc(deobfs);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gives one of three results. Null comes back for null or empty input, or for a
        /// 25-character value with a character outside uppercase m_cs. Any other length gets an
        /// invalid placeholder, and the rest gets the Iglc result. A 29-character value must lose
        /// exactly four dashes to reach 25; a 26-character value is taken as the storage form.
        /// </summary>
        internal CXLc Glc(string aVal)
        {
            CXLc retVal = null;
            if (!String.IsNullOrEmpty(aVal))
            {
                if ((aVal.Length == 29) || (aVal.Length == 25) || aVal.Length == 26)
                {
                    string val = aVal;
                    if (val.Length == 26) {
                        val = Robfslck(val, false);
                    }
                    else if (val.Length == 29) {
                        val = val.Replace("-", "");
                    }
                    if (val.Length == 25) {
                        if (Ovcs(val, false)) {
                            retVal = Iglc(val);
                            if (retVal != null) {
                                // With dpl true the shift comes from the key's fifth character, so
                                // the same key always yields the same Obflck.
                                retVal.Obflck = Obfslck(val, true);
                            }
                        }
                    }
                }
                else {
                    retVal = new CXLc(DateTime.MinValue, 0);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Saves only when decoding gave a nonzero product id; the date is not checked here. The
        /// saved form uses a random shift, so saving one key twice writes different strings that
        /// both decode to it.
        /// </summary>
        internal bool Rpid(string aVal)
        {
            CXLc lc = Glc(aVal);
            if (lc != null && lc.Pid != 0)
            {
                Svlck(Obfslck(aVal, false));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes a fresh key from the current UTC time, stores its random-shift form for the
        /// current user, then decodes the plain key.
        /// </summary>
        internal CXLc Ststper()
        {
            string val = Gtstlck();
            Svtperst(Obfslck(val, false));
            return Glc(val);
        }

        /// <summary>
        /// Tests each character for membership, case-sensitively, so lowercase input fails unless
        /// lcs is true. Null or empty input passes.
        /// </summary>
        private bool Ovcs(string aVal, bool lcs)
        {
            bool retVal = true;
            if (!String.IsNullOrEmpty(aVal))
            {
                string refStr = m_cs;
                if (lcs) {
                    refStr = refStr.ToLower();
                }
                for (int i = 0; i < aVal.Length; i++) {
                    if(refStr.IndexOf(aVal[i]) < 0) {
                        retVal = false;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// The characters at positions 19 and 7 are the shuffle keys; removing 19 first keeps 7 in
        /// place. Both are looked up in m_sfcs and index 0 is refused, so keys from Gtstlck, whose
        /// keys run 1 to 27, pass. Any failure returns an invalid placeholder, not null.
        /// </summary>
        private CXLc Iglc(string aVal)
        {
            CXLc retVal = new CXLc(DateTime.MinValue, 0);
            int rs = m_sfcs.IndexOf(aVal[19]);
            int cs = m_sfcs.IndexOf(aVal[7]);
            if (rs > 0 && rs < m_cs.Length && cs > 0 && cs < m_cs.Length) {
                string lval = aVal.Remove(19, 1);
                lval = lval.Remove(7, 1);
                // Rebuilds the doubly shuffled alphabet that Gtstlck used. Each index read from it
                // is the payload or check value from before encoding.
                string des = GenCdCs(m_cs, rs);
                des = GenCdCs(des, cs);
                int[] da = new int[lval.Length];
                bool sorf = false;
                for (int i = 0; i < lval.Length; i++) {
                    da[i] = des.IndexOf(lval[i]);
                    if (da[i] < 0) {
                        sorf = true;
                        break;
                    }
                }
                if (!sorf) {
                    da = ValCsm(da);
                    if (da != null) {
                        retVal = Glcfrmda(da);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a repeatable permutation. On step j it takes the character at (j*sf) mod the
        /// remaining length, removes it, and after length-1 steps appends the last one. With 29
        /// characters and sf 24, step 1 takes index 24 and step 2 takes 48 mod 28 = 20 of the
        /// remaining 28.
        /// </summary>
        private string GenCdCs(string cs, int sf)
        {
            StringBuilder retVal = new StringBuilder(cs.Length);
            string tcs = cs;
            int imax = tcs.Length;
            for (int i = imax, j = 1; j < i; j++) {

                int x = (j * sf) % imax;
                // A negative sf would give a negative remainder; this maps it to index 0.
                if (x < 0 || x >= tcs.Length) {
                    x = 0;
                }
                retVal.Append(tcs[x]);
                tcs = tcs.Remove(x, 1);
                imax--;
            }
            retVal.Append(tcs);
            return retVal.ToString();
        }

        /// <summary>
        /// Expects 23 values: slots 2, 6, 13, 15 and 19 hold check digits, and the other 18, in
        /// order, are the payload. Groups lda[0..3], [4..7], [8..11], [12..14] and [15..17] are
        /// checked against slots 15, 13, 19, 6 and 2, which is where Mgckdigs writes them. Returns
        /// the 18 payload values, or null if any group fails.
        /// </summary>
        private int[] ValCsm(int[] da)
        {
            int[] retVal = null;
            int[] lda = new int[da.Length - 5];
            int digflc = -1;
            int digfmc = -1;
            int digfuc = -1;
            int digftsl = -1;
            int digftsu = -1;
            int tmpidx = 0;
            for (int i = 0; i < da.Length; i++) {
                switch (i) {
                    case 2:
                        digftsu = da[i];
                        break;
                    case 6:
                        digftsl = da[i];
                        break;
                    case 13:
                        digfmc = da[i];
                        break;
                    case 15:
                        digflc = da[i];
                        break;
                    case 19:
                        digfuc = da[i];
                        break;
                    default:
                        lda[tmpidx] = da[i];
                        tmpidx++;
                        break;
                }
            }
            int[] tda = new int[4];
            Array.Copy(lda, 0, tda, 0, 4);
            if (CkDig(tda, digflc)) {
                Array.Copy(lda, 4, tda, 0, 4);
                if (CkDig(tda, digfmc)) {
                    Array.Copy(lda, 8, tda, 0, 4);
                    if (CkDig(tda, digfuc)) {
                        tda = new int[3];
                        Array.Copy(lda, 12, tda, 0, 3);
                        if (CkDig(tda, digftsl)) {
                            Array.Copy(lda, 15, tda, 0, 3);
                            if (CkDig(tda, digftsu)) {
                                retVal = lda;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Uses weights 5, 3, 2 and 9, then takes mod 28. For [1,2,3,4]: 5+6+6+36 = 53, and 53 mod
        /// 28 = 25. Results run 0 to 27, so a stored 28 never matches; three-value groups use only
        /// the first three weights.
        /// </summary>
        private bool CkDig(int[] da, int cs)
        {
            int[] la = new int[] { 5, 3, 2, 9 };
            // prepare hc
            int sum = 0;
            for (int i = 0; i < da.Length; i++) {
                int f = 1;
                if (i < la.Length) {
                    f = la[i];
                }
                sum += f * da[i];
            }
            sum = (sum % (m_cs.Length - 1));
            return (sum == cs);
        }

        /// <summary>
        /// Builds sortable text "20YY-MM-DDTHH:mm:ss" from fixed payload slots, the same slots
        /// Gtstlicd fills from the clock, and takes the pid from slot 3. Single slots are written
        /// unpadded, so a value above 9 makes the text unparsable. That case, or a date outside the
        /// range, leaves MinValue while the pid is still kept.
        /// </summary>
        private CXLc Glcfrmda(int[] da)
        {
            int[] tda = Rmx(da);
            StringBuilder val = new StringBuilder();
            val.Append("20");
            // Slots 2 and 7 are the year digits, so values 2 and 4 give 2024.
            val.Append(tda[2]);
            val.Append(tda[7]);
            val.Append('-');
            val.Append(tda[12].ToString("00"));
            val.Append('-');
            val.Append(tda[15]);
            val.Append(tda[5]);
            val.Append('T');
            val.Append(tda[9].ToString("00"));
            val.Append(':');
            val.Append(tda[14]);
            val.Append(tda[10]);
            val.Append(':');
            val.Append(tda[1]);
            val.Append(tda[17]);
            string dstring = val.ToString();
            DateTime dt = DateTime.MinValue;
            try {
                DateTime tDt = DateTime.ParseExact(dstring, 
                "s", CultureInfo.InvariantCulture);
                // Both bounds are exclusive.
                if (tDt > new DateTime(2012, 1, 1) && tDt < new DateTime(2050, 1, 1)) {
                    dt = tDt;
                }
            }
            catch (FormatException ex) {
                CXWAUtil.L_Ignore(ex);
            }
            CXLc retVal = new CXLc(dt, tda[3]);
            return retVal;
        }

        /// <summary>
        /// Undoes Mxvs. Odd slots lose 11 modulo 29, so 5 becomes -6 + 29 = 23, which Mxvs turns
        /// back into 34 - 29 = 5. Even slots pass through unchanged.
        /// </summary>
        private int[] Rmx(int[] da)
        {
            int[] retVal = new int[da.Length];
            int max = m_cs.Length - 1;
            for (int i = 0; i < da.Length; i++) {
                int x = da[i];
                if ((i % 2) > 0) {
                    x -= 11;
                    if (x < 0) {
                        x = x + max + 1;
                    }
                }
                retVal[i] = x;
            }
            return retVal;
        }

        /// <summary>
        /// Strips dashes, then shift-encodes with the shift character at position 11, or 7 when dpl
        /// is set. It then inserts dashes at 19, 13 and 7 in that order so earlier positions do not
        /// move. A 25-character key becomes 29 characters in 7-6-6-7 groups.
        /// </summary>
        private string Obfslck(string aVal, bool dpl)
        {
            string retVal = aVal.Replace("-", "");
            int x = 11;
            if (dpl) {
                x = 7;
            }
            retVal = Gobfs(retVal, x, dpl);
            retVal = retVal.Insert(19, "-");
            retVal = retVal.Insert(13, "-");
            retVal = retVal.Insert(7, "-");
            return retVal;
        }

        /// <summary>
        /// Must get the same dpl as the matching Obfslck call, since dpl sets where the shift
        /// character is read.
        /// </summary>
        private string Robfslck(string aVal, bool dpl)
        {
            int x = 11;
            if (dpl) {
                x = 7;
            }
            return Grobfs(aVal, x);
        }

        /// <summary>
        /// Each character becomes its m_sfcs index; even positions move up by r and odd ones down,
        /// wrapping modulo 29. With r 5, index 26 at an even position becomes 31 - 29 = 2.
        /// m_sfcs[r] is inserted at sfp so Grobfs can recover r; random r runs 3 to 20, and with
        /// fxdsf r is the fifth character's index.
        /// </summary>
        private string Gobfs(string aVal, int sfp, bool fxdsf)
        {
            string tval = aVal;
            int r = new Random().Next(3, 21);
            if (fxdsf) {
                r = m_sfcs.IndexOf(tval[4]);
            }
            int[] cda = new int[tval.Length];
            int max = m_sfcs.Length - 1;
            for (int i = 0; i < cda.Length; i++) {
                int x = m_sfcs.IndexOf(tval[i]);
                if ((i % 2) > 0) {
                    x = x - r;
                    if (x < 0) {
                        x = x + max + 1;
                    }
                }
                else {
                    x = x + r;
                    if (x > max) {
                        x = x - (max + 1);
                    }
                }
                cda[i] = x;
            }
            StringBuilder retVal = new StringBuilder(cda.Length + 1);
            for (int i = 0; i < cda.Length; i++) {
                retVal.Append(m_sfcs[cda[i]]);
            }
            retVal.Insert(sfp, m_sfcs[r]);
            return retVal.ToString().ToLower();
        }

        /// <summary>
        /// Reverses Gobfs. It uppercases to undo the lowercasing, reads r at sfp and removes that
        /// character, then moves odd positions up and even ones down modulo 29. Parity lines up
        /// because the shift character was inserted after shifting.
        /// </summary>
        private string Grobfs(string aVal, int sfp)
        {
            string tval = aVal.Replace("-", "");
            tval = tval.ToUpper();
            int r = m_sfcs.IndexOf(tval[sfp]);
            tval = tval.Remove(sfp, 1);
            int[] da = new int[tval.Length];
            int max = m_sfcs.Length - 1;
            for (int i = 0; i < da.Length; i++)
            {
                da[i] = m_sfcs.IndexOf(tval[i]);
            }
            StringBuilder retVal = new StringBuilder(da.Length);
            for (int i = 0; i < da.Length; i++)
            {
                int x = da[i];
                if ((i % 2) > 0)
                {
                    x = x + r;
                    if (x > max)
                    {
                        x = x - (max + 1);
                    }
                }
                else
                {
                    x = x - r;
                    if (x < 0)
                    {
                        x = x + max + 1;
                    }
                }
                retVal.Append(m_sfcs[x]);
            }
            return retVal.ToString();
        }

        /// <summary>
        /// r and x run 1 to 27, and the alphabet is shuffled by r then x, matching the rs-then-cs
        /// order in Iglc. m_sfcs[r] is inserted at 18 and lands at 19 once m_sfcs[x] goes in at 7;
        /// those are the positions Iglc reads.
        /// </summary>
        private string Gtstlck()
        {
            int max = m_cs.Length - 1;
            int r = new Random().Next(1, max);
            int x = new Random().Next(1, max);
            String scs = GenCdCs(m_cs, r);
            scs = GenCdCs(scs, x);
            int[] da = Gtstlicd();
            da = Mxvs(da);
            da = Mgckdigs(da);
            StringBuilder lk = new StringBuilder();
            for (int i = 0; i < da.Length; i++) {
                lk.Append(scs[da[i]]);
            }
            lk.Insert(18, m_sfcs[r]);
            lk.Insert(7, m_sfcs[x]);
            return lk.ToString();
        }

        /// <summary>
        /// Spreads digits of the UTC text yyMMddHHmmss.ffffff, with the dot at 12, over 18 slots in
        /// the layout Glcfrmda reads. Year goes in slots 2 and 7, month in 12, day in 15 and 5,
        /// hour in 9, minute in 14 and 10, seconds in 1 and 17. Fraction digits fill 0, 4, 8, 11,
        /// 13 and 16, slot 6 stays 0, and every value is below 29 as the alphabet lookup needs.
        /// </summary>
        private int[] Gtstlicd()
        {
            DateTime st = DateTime.Now;
            st = st.ToUniversalTime();
            string srt = st.ToString("yyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
            int[] retVal = new int[18];
            retVal[0] = Int32.Parse(srt.Substring(16, 1));
            retVal[1] = Int32.Parse(srt.Substring(10, 1));
            retVal[2] = Int32.Parse(srt.Substring(0, 1));
            retVal[3] = CYREZA_TST_PID;
            retVal[4] = Int32.Parse(srt.Substring(18, 1));
            retVal[5] = Int32.Parse(srt.Substring(5, 1));
            retVal[7] = Int32.Parse(srt.Substring(1, 1));
            retVal[8] = Int32.Parse(srt.Substring(14, 1));
            retVal[9] = Int32.Parse(srt.Substring(6, 2));
            retVal[10] = Int32.Parse(srt.Substring(9, 1));
            retVal[11] = Int32.Parse(srt.Substring(17, 1));
            retVal[12] = Int32.Parse(srt.Substring(2, 2));
            retVal[13] = Int32.Parse(srt.Substring(13, 1));
            retVal[14] = Int32.Parse(srt.Substring(8, 1));
            retVal[15] = Int32.Parse(srt.Substring(4, 1));
            retVal[16] = Int32.Parse(srt.Substring(15, 1));
            retVal[17] = Int32.Parse(srt.Substring(11, 1));
            return retVal;
        }

        /// <summary>
        /// Odd slots gain 11 modulo 29; Rmx reverses this after decoding.
        /// </summary>
        private int[] Mxvs(int[] da)
        {
            int[] retVal = new int[da.Length];
            int max = m_cs.Length - 1;
            for (int i = 0; i < da.Length; i++) {
                int x = da[i];
                if ((i % 2) > 0) {
                    x += 11;
                    if (x > max) {
                        x -= max + 1;
                    }
                }
                retVal[i] = x;
            }
            return retVal;
        }

        /// <summary>
        /// Copies 18 values into 23, writing a check digit just before source slots 2, 5, 11, 12
        /// and 15. These digits land at output 2, 6, 13, 15 and 19. They cover source slots 15-17,
        /// 12-14, 4-7, 0-3 and 8-11, the layout ValCsm expects.
        /// </summary>
        private int[] Mgckdigs(int[] da)
        {
            int[] retVal = new int[da.Length + 5];
            int ridx = 0;
            for (int i = 0; i < da.Length; i++) {
                switch (i) {
                    case 2:
                        retVal[ridx] = Clcckdigidx(da, 15, 3);
                        ridx++;
                        break;
                    case 5:
                        retVal[ridx] = Clcckdigidx(da, 12, 3);
                        ridx++;
                        break;
                    case 11:
                        retVal[ridx] = Clcckdigidx(da, 4, 4);
                        ridx++;
                        break;
                    case 12:
                        retVal[ridx] = Clcckdigidx(da, 0, 4);
                        ridx++;
                        break;
                    case 15:
                        retVal[ridx] = Clcckdigidx(da, 8, 4);
                        ridx++;
                        break;
                    case 13:
                    case 14:
                    default:

                        break;
                }
                // Every source value follows any check digit written before it, so the payload
                // keeps its order.
                retVal[ridx] = da[i];
                ridx++;
            }
            return retVal;
        }

        private int Clcckdigidx(int[] da, int frm, int cnt)
        {
            int[] tda = new int[cnt];
            Array.Copy(da, frm, tda, 0, cnt);
            return Clcckdig(tda);
        }

        /// <summary>
        /// Uses the same weighted sum as CkDig, so generated and checked digits agree only while
        /// the two stay identical.
        /// </summary>
        private int Clcckdig(int[] da)
        {
            int[] la = new int[]{5, 3, 2, 9};
            // prepare hc
            int sum = 0;
            for (int i = 0; i < da.Length; i++) {
                int f = 1;
                if (i < la.Length) {
                    f = la[i];
                }
                sum += f * da[i];
            }
            return (sum % (m_cs.Length - 1));
        }

        /// <summary>
        /// Returns null when the value is absent or is not a string.
        /// </summary>
        private string Gclck()
        {
            string reVal = null;
            StringBuilder cpath = new StringBuilder();
            cpath.Append("Software");
            cpath.Append('\\');
            cpath.Append(m_apn);
            cpath.Append('\\');
            cpath.Append("Reg");
            string cpath2 = cpath.ToString();
            object obVal = CXRegistry.ReadValue(CXRegistry.RegistryRootKeys.HKEY_LOCAL_MACHINE,
                cpath2, "Lck", null);
            if (obVal != null) {
                reVal = obVal as string;
            }
            return reVal;
        }

        /// <summary>
        /// Writes under the local machine hive, unlike the per-user Tipd value.
        /// </summary>
        private void Svlck(string aVal)
        {
            StringBuilder cpath = new StringBuilder();
            cpath.Append("Software");
            cpath.Append('\\');
            cpath.Append(m_apn);
            cpath.Append('\\');
            cpath.Append("Reg");
            string cpath2 = cpath.ToString();
            CXRegistry.WriteValue(CXRegistry.RegistryRootKeys.HKEY_LOCAL_MACHINE,
                cpath2, "Lck", aVal, true);
        }

        /// <summary>
        /// Per-user counterpart of Gclck, reading the value Tipd.
        /// </summary>
        private string Gctstk()
        {
            string reVal = null;
            StringBuilder cpath = new StringBuilder();
            cpath.Append("Software");
            cpath.Append('\\');
            cpath.Append(m_apn);
            cpath.Append('\\');
            cpath.Append("Reg");
            string cpath2 = cpath.ToString();
            object obVal = CXRegistry.ReadValue(CXRegistry.RegistryRootKeys.HKEY_CURRENT_USER,
                cpath2, "Tipd", null);
            if (obVal != null) {
                reVal = obVal as string;
            }
            return reVal;
        }

        private void Svtperst(string aVal)
        {
            StringBuilder cpath = new StringBuilder();
            cpath.Append("Software");
            cpath.Append('\\');
            cpath.Append(m_apn);
            cpath.Append('\\');
            cpath.Append("Reg");
            string cpath2 = cpath.ToString();
            CXRegistry.WriteValue(CXRegistry.RegistryRootKeys.HKEY_CURRENT_USER,
                cpath2, "Tipd", aVal, true);
        }
    }
}
