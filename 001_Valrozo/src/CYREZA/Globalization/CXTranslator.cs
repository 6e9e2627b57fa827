using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Valrozo.CYREZA.Globalization
{
    /// <summary>
    /// Standard Chalk standard implementation of <see cref="ICXTranslator"/><br/>
    /// Translates texts by using <see cref="System.Xml.XmlDocument"/> that conforms to the
    /// <b>Standard Chalk Global Dictionary XML Schema</b>.
    /// </summary>
    public class CXTranslator:ICXTranslator
    {
       /// <summary>
       /// The "cxd" prefix is bound to this namespace URI in every lookup, so dictionary entries
       /// must be in this namespace or no XPath query will match them.
       /// </summary>
       internal static string CYREZA_CXGLOBALDICTNAMESPACE = "http://schemas.globdict.example/L_GlobDict.xsd";
       internal static string CYREZA_CXGLOBALDICTPREFIX="cxd";

        /// <summary>
        /// The file name looked up at every level: the specific culture, its parent (neutral)
        /// culture and the base directory itself.
        /// </summary>
        internal static string DICT_NAME="dict.xml";
        private string baseDir;
        private string m_levelSubFilePath;
        private string m_levelNeutralFilePath;
        private string m_levelDefaultFilePath;
        private XmlDocument m_subDoc;
        private XmlDocument m_neutralDoc;
        private XmlDocument m_defaultDoc;

        /// <summary>
        /// Used only by CloneTranslator, which fills every field itself; it skips the path probing
        /// done by L_Init.
        /// </summary>
        private CXTranslator()
        {
        }

        /// <summary>
        /// Constructor to pass a base directory that will contain your <b>Standard Chalk Global Dictionary XML Files</b><br/>
        /// The XML files should be organized, using the culture names as directory names.
        /// Example implementation of three levels (subRegion, neutral, default/invariant):<br/>
        /// <br/><tt>
        /// ./lang/de-DE/dict.xml<br/>
        /// ./lang/en-US/dict.xml<br/>
        /// ./lang/dict.xml<br/>
        /// </tt><br/>
        /// The <i>aBaseDirectory</i> is only the base directory. In our example it is tt>./lang/</tt> or
        /// <tt>./lang</tt>.
        /// </summary>
        /// <param name="aBaseDirectory">Base directory for the translation dictionaries</param>
        public CXTranslator(String aBaseDirectory)
        {
            // The base directory must be set first, because L_Init builds every dictionary path
            // from it.
            setBaseDir(aBaseDirectory);
            L_Init();
        }

        /// <summary>
        /// Constructor to pass a base directory and a language directory name that will contain your <b>Standard Chalk Global Dictionary XML Files</b><br/>
        /// The XML files should be organized, using the culture names as directory names.
        /// Example implementation of three levels (subRegion, neutral, default/invariant):<br/>
        /// <br/><tt>
        /// ./lang/de-DE/dict.xml<br/>
        /// ./lang/en-US/dict.xml<br/>
        /// ./lang/dict.xml<br/>
        /// </tt><br/>
        /// The <i>aBaseDirectory</i> is only the base directory. In our example it is tt>./lang/</tt> or
        /// <tt>./lang</tt> while <i>aLangDirName</i> = <tt>lang</tt>.
        /// </summary>
        /// <param name="aBaseDirectory">Base directory for the translation dictionaries</param>
        /// <param name="aLangDirName">Sub directory name of the <i>aBaseDirectory</i></param>
        public CXTranslator(String aBaseDirectory, String aLangDirName)
        {
            setBaseDir(aBaseDirectory, aLangDirName);
            L_Init();
        }



        /// <summary>
        /// @see ICXTranslator#L_Dispose
        /// </summary>
        public void L_Dispose()
        {
           baseDir=null;
           m_levelSubFilePath=null;
           m_levelNeutralFilePath=null;
           m_levelDefaultFilePath=null;
           m_subDoc=null;
           m_neutralDoc=null;
           m_defaultDoc=null;
        }


       /// <summary>
       /// @see Valrozo.CYREZA.Globalization.ICXTranslator#CloneTranslator
       /// </summary>
       public ICXTranslator CloneTranslator()
       {
          // The clone shares the loaded XmlDocuments with this translator, so it does not parse
          // the files again.
          CXTranslator clone=new CXTranslator();
          clone.baseDir=this.baseDir;
          clone.m_levelSubFilePath=this.m_levelSubFilePath;
          clone.m_levelNeutralFilePath=this.m_levelNeutralFilePath;
          clone.m_levelDefaultFilePath=this.m_levelDefaultFilePath;
          // shallow copy of the references
          clone.m_subDoc=this.m_subDoc;
          clone.m_neutralDoc=this.m_neutralDoc;
          clone.m_defaultDoc=this.m_defaultDoc;

          return clone;
       }


        /// <see ICXTranslator.L_SafeDispose/>
        public void L_SafeDispose()
        {
           L_Dispose();
        }


      /// <summary>
      /// Translation method of <see cref="ICXTranslator">ICXTranslator</see> interface
      /// <see cref="Valrozo.CYREZA.Globalization.ICXTranslator.GetTranslation">GetTranslation</see>.
      /// </summary>
      /// <param name="aValue">key/value to translate</param>
      /// <returns>Translation from culture specific first-level translation dictionary or, if there is no entry, null value</returns>
      public String GetTranslation(String aValue)
      {
         // Lookup order is specific culture, then neutral culture, then the default file; the
         // first level that yields a value wins, and null means no level has the entry.
         String result=null;

         StringBuilder expr=new StringBuilder();
         expr.Append(CYREZA_CXGLOBALDICTPREFIX);
         expr.Append(":entry[@id=");
         // The key is written as an XPath string literal whose quoting suits any apostrophes or
         // quotation marks it contains.
         expr.Append(XPathLiteral(aValue));
         expr.Append("]");
         String xPathExpr=expr.ToString();

         if (m_levelSubFilePath != null)
         {
            // Each document is loaded lazily on first use and kept afterwards; a file changed
            // later is not reread.
            if (m_subDoc == null)
            {
               m_subDoc=getXmlDoc(m_levelSubFilePath);
            }
            result=getTranslation(m_subDoc, xPathExpr);
         }
         if (result == null && m_levelNeutralFilePath != null)
         {
            if (m_neutralDoc == null)
            {
               m_neutralDoc=getXmlDoc(m_levelNeutralFilePath);
            }
            result=getTranslation(m_neutralDoc, xPathExpr);
         }
         if (result == null && m_levelDefaultFilePath != null)
         {
            if (m_defaultDoc == null)
            {
               m_defaultDoc=getXmlDoc(m_levelDefaultFilePath);
            }
            result=getTranslation(m_defaultDoc, xPathExpr);
         }

         return result;
      }


      /// <see cref="ICXTranslator#FireEntryValueChanged">ICXTranslator#FireEntryValueChanged</see>
      public void FireEntryValueChanged(CXDictEntryValueChangedEventArgs aDea)
      {
      }


      /// <summary>
      /// Clears the paths and cached documents before probing again, so paths found for an earlier
      /// culture do not survive.
      /// </summary>
      private void L_Init()
      {
         m_levelSubFilePath=null;
         m_levelNeutralFilePath=null;
         m_levelDefaultFilePath=null;
         m_subDoc=null;
         m_neutralDoc=null;
         m_defaultDoc=null;

         InitPaths();
      }


        /// <summary>
        /// Paths are fixed from the thread's UI culture at construction time; a later culture
        /// change needs a new translator. Only files that exist get a path, so missing levels are
        /// skipped during lookup.
        /// </summary>
        private void InitPaths()
        {
            StringBuilder pathBuilder=new StringBuilder();
            String path=null;

            // Example with baseDir "./lang/" and culture de-DE: ./lang/de-DE/dict.xml, then
            // ./lang/de/dict.xml, then ./lang/dict.xml.
            CultureInfo currentCulture=System.Threading.Thread.CurrentThread.CurrentUICulture;
            String strCulture=currentCulture.Name;
            // The invariant culture has an empty name, and in that case only the default file is
            // probed.
            if (strCulture.Length > 0)
            {
                if (!currentCulture.IsNeutralCulture)
                {
                    pathBuilder.Append(baseDir);
                    pathBuilder.Append(strCulture);
                    pathBuilder.Append(Path.DirectorySeparatorChar);
                    pathBuilder.Append(DICT_NAME);
                    path=pathBuilder.ToString();
                    if (File.Exists(path))
                    {
                        m_levelSubFilePath=path;
                    }
                    // paranoidly division:
                    strCulture=currentCulture.Parent.Name;
                    // The builder is cleared so the parent culture's path is built from scratch.
                    pathBuilder.Length=0;
                }
                pathBuilder.Append(baseDir);
                pathBuilder.Append(strCulture);
                pathBuilder.Append(Path.DirectorySeparatorChar);
                pathBuilder.Append(DICT_NAME);
                path=pathBuilder.ToString();
                if (File.Exists(path))
                {
                    m_levelNeutralFilePath=path;
                }
            }
            // This reset is also needed when the culture branch was skipped, since the builder may
            // still hold the neutral path.
            pathBuilder.Length=0;
            pathBuilder.Append(baseDir);
            pathBuilder.Append(DICT_NAME);
            path=pathBuilder.ToString();
            if (File.Exists(path))
            {
                m_levelDefaultFilePath=path;
            }
        }

      /// <summary>
      /// File name of the dictionary files that are used by <see cref="CXTranslator">CXTranslator</see>
      /// </summary>
      internal static String CyrezaFullFileName
      {
         get
         {
            return DICT_NAME;
         }
      }


      private XmlDocument getXmlDoc(String aFilePath)
      {
         XmlDocument result=new XmlDocument();
         // With no resolver, Load does not fetch external DTDs or entities named by the dictionary
         // file.
         result.XmlResolver=null;
         result.Load(aFilePath);

         return result;
      }

      private String getTranslation(XmlDocument aDoc, String anXPathExpr)
      {
         String result=null;

         XmlNamespaceManager nsmgr=new XmlNamespaceManager(aDoc.NameTable);
         nsmgr.AddNamespace(CYREZA_CXGLOBALDICTPREFIX, CYREZA_CXGLOBALDICTNAMESPACE);

         // Returns the value of the entry's first child node, normally its text; an entry that is
         // empty or starts with an element gives null or no text.
         XmlNode node=aDoc.DocumentElement.SelectSingleNode(anXPathExpr, nsmgr);

         if (node != null && node.HasChildNodes)
         {
            result=node.FirstChild.Value;
         }

         return result;
      }

      private static String XPathLiteral(String aText)
      {
         String text=aText ?? String.Empty;
         if (text.IndexOf('\'') < 0)
         {
            return "'" + text + "'";
         }
         if (text.IndexOf('"') < 0)
         {
            return "\"" + text + "\"";
         }
         return "concat('" + text.Replace("'", "',\"'\",'") + "')";
      }

      private void setBaseDir(String aBaseDirectory)
      {
         setBaseDir(aBaseDirectory, null);
      }
      /// <summary>
      /// Result always ends with a separator, for example "C:\app" plus null gives "C:\app\lang\";
      /// InitPaths depends on that trailing separator.
      /// </summary>
      private void setBaseDir(String aBaseDirectory, String aLangDirName)
      {
         StringBuilder builder=new StringBuilder();
         builder.Append(aBaseDirectory);
         if (!IO.CXIOUtils.PathEndsWithDirSeparator(aBaseDirectory))
         {
            builder.Append(Path.DirectorySeparatorChar);
         }
         if (aLangDirName != null && aLangDirName.Length > 0)
         {
            builder.Append(aLangDirName);
         }
         else
         {
            builder.Append("lang");
         }
         builder.Append(Path.DirectorySeparatorChar);
         baseDir=builder.ToString();
      }

    }
}
