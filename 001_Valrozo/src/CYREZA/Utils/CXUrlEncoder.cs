/*
 * Escapes strings in two separate ways: a reversible scheme that lets items containing ';' be
 * joined into one ';'-separated string and split back, and URL encoding of query strings and URIs.
 * GetCXEncodedString and GetCXDecodedItemList pass each item through CXEncode and CXDecode, which
 * swap '#' and ';' for escape sequences so the separator never appears inside an item. The
 * instance methods send every value through BaseGetEncodedString, which splits query-style input
 * into name/value pairs and encodes each part with BaseGetEncodedSimpleString. The code page given
 * to the constructor decides which URL encoder that last step uses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Web;

namespace Valrozo.CYREZA.Utils
{
   public class CXUrlEncoder
   {
      //+++++++++++++++++++++++++++++++++
      // STNs internal Encoding: ";" -> "#C*", "#" -> "#R*"
      private const char STN_SPL_CHAR = ';';
      private static readonly string SPL_SEQ_CHARREPL = '#' + "C*";
      private const char STN_SPL_REPLCHAR_START = '#';
      private const char STN_SPL_REPLCHAR_END = '*';
      private static readonly string SPL_SEQ_REPREPL = '#' + "R*";
      //---------------------------------
      private Encoding m_encoding;

      //+++++++++++++++++++++++++++++++++
      // constructors
      public CXUrlEncoder(int aCodePage)
      {
         if (aCodePage == 0) {
            m_encoding = null;
         }
         else {
            try {
               m_encoding = Encoding.GetEncoding(aCodePage);
            }
            catch (ArgumentException ae) {
               // An unknown code page surfaces as CXStnException carrying the original message.
               throw new CXStnException(ae.Message);
            }
         }
      }
      //+++++++++++++++++++++++++++++++++
      // static methods
      public static string GetCXEncodedString(List<string> anItemList)
      {
         StringBuilder groupSB = new StringBuilder();
         // Null and empty items are dropped, not joined as empty fields, so ["a", "", "b"] becomes
         // "a;b" and decodes to two items.
         foreach (string itemVal in anItemList) {
            if (!string.IsNullOrEmpty(itemVal)) {
               string encodedVal = CXEncode(itemVal);
               if (encodedVal == null) {
                  encodedVal = "";
               }
               if (groupSB.Length > 0) {
                  groupSB.Append(STN_SPL_CHAR);
               }
               groupSB.Append(encodedVal);
            }
         }
         return groupSB.ToString();
      }
      //---------------------------------
      public static string CXEncode(String aValue)
      {
         string encodedVal = aValue;
         if (!string.IsNullOrEmpty(encodedVal)) {
            // '#' must be escaped before ';', or the '#' of the inserted "#C*" would be escaped
            // too. E.g. "a;b#c" becomes "a;b#R*c", then "a#C*b#R*c".
            encodedVal = encodedVal.Replace(STN_SPL_REPLCHAR_START.ToString(), SPL_SEQ_REPREPL);
            encodedVal = encodedVal.Replace(STN_SPL_CHAR.ToString(), SPL_SEQ_CHARREPL);
         }
         return encodedVal;
      }
      //---------------------------------
      public static List<string> GetCXDecodedItemList(String anItemsString, int aMaxItemCount)
      {
         // Used only as the list's starting capacity, not as a limit; the list grows past it as
         // needed.
         int maxItems = aMaxItemCount;
         if (maxItems <= 0) {
            maxItems = 50;   // start value; will be dynamically increased, if needed
         }
         List<string> itemList = new List<string>(maxItems);
         if (!string.IsNullOrEmpty(anItemsString)) {
            // Split keeps empty pieces, so "a;;b" yields three items, the middle one "".
            string[] itemArray = anItemsString.Split(STN_SPL_CHAR);
            for (int i = 0; i < itemArray.Length; i++) {
               string itemVal = CXDecode(itemArray[i]);
               itemList.Add(itemVal);
            }
         }
         return itemList;
      }
      //---------------------------------
      public static string CXDecode(String aValue)
      {
         string decodedVal = aValue;
         if (!string.IsNullOrEmpty(decodedVal)) {
            // The reverse order is needed: an original "#C*" was encoded as "#R*C*", which has no
            // "#C*" in it, so this step leaves it alone and the next restores "#C*". Decoding
            // "#R*" first would turn it into ';'.
            decodedVal = decodedVal.Replace(SPL_SEQ_CHARREPL, STN_SPL_CHAR.ToString());
            decodedVal = decodedVal.Replace(SPL_SEQ_REPREPL, STN_SPL_REPLCHAR_START.ToString());
         }
         return decodedVal;
      }

      //+++++++++++++++++++++++++++++++++
      // methods
      public Uri GetEncodedUri(String anUriValue)
      {
         if (string.IsNullOrEmpty(anUriValue)) {
            throw new ArgumentNullException("No UriName specified");
         }
         return GetEncodedUri(new System.Uri(anUriValue));
      }
      //---------------------------------
      public Uri GetEncodedUri(Uri anUri)
      {
         if (anUri == null) {
            throw new ArgumentNullException("No Uri specified");
         }
         UriBuilder uriBuilder = new UriBuilder(anUri);
         // UriBuilder.Query includes its leading '?', which is dropped before encoding; the setter
         // adds a new '?' in front of the result.
         uriBuilder.Query = BaseGetEncodedString(uriBuilder.Query.StartsWith("?") ? uriBuilder.Query.Substring(1) : uriBuilder.Query);
         return uriBuilder.Uri;
      }
      //---------------------------------
      public string GetEncodedString(String aValue)
      {
         return BaseGetEncodedString(aValue);
      }

      //+++++++++++++++++++++++++++++++++
      // private methods
      private string BaseGetEncodedString(string aValue)
      {
         string encodedVal = null;
         if (string.IsNullOrEmpty(aValue)) {
            encodedVal = aValue;
         }
         else {
            // ParseQueryString URL-decodes names and values, so input already escaped is not
            // escaped twice: with code page 0, "a=%20" is parsed to " " and encoded back to "%20".
            NameValueCollection queryPars = HttpUtility.ParseQueryString(aValue);
            // Input without '=' (e.g. "hello world") parses as one entry with a null key; the
            // whole original string is then encoded as a single value.
            if (queryPars.Count == 1 && string.IsNullOrEmpty(queryPars.AllKeys[0])) {
               encodedVal = BaseGetEncodedSimpleString(aValue);
            }
            else {
               StringBuilder valSb = new StringBuilder();
               // A name that occurs more than once yields one comma-joined value, so "a=1&a=2"
               // comes out as a single pair for "a". Segments without '=' are collected under the
               // null key and written without a name.
               foreach (string key in queryPars) {
                  if (key == null) {
                     valSb.Append(BaseGetEncodedSimpleString(queryPars[key]));
                     valSb.Append('&');
                     continue;
                  }
                  string keyVal = BaseGetEncodedSimpleString(key);
                  string parVal = BaseGetEncodedSimpleString(queryPars[key]);
                  valSb.Append(keyVal);
                  valSb.Append('=');
                  valSb.Append(parVal);
                  valSb.Append('&');
               }

               // Drops the '&' appended after the last pair.
               valSb.Length = valSb.Length - 1;
               encodedVal = valSb.ToString();
            }
         }
         return encodedVal;
      }
      //---------------------------------
      private string BaseGetEncodedSimpleString(string aValue)
      {
         string encodedVal = null;
         // EscapeDataString percent-encodes UTF-8 bytes and writes a space as "%20"; UrlEncode
         // uses the chosen encoding's bytes and writes a space as '+'.
         if (m_encoding == null) {
            encodedVal = System.Uri.EscapeDataString(aValue);
         }
         else {
            encodedVal = HttpUtility.UrlEncode(aValue, m_encoding);
         }
         return encodedVal;
      }
   }
}
