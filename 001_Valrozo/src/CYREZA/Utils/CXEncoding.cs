/*
 * Wraps the system's text encodings as list entries, with an extra entry backed by null that
 * stands for the standard choice. That entry reports code page 0 and shows a cached resource name,
 * while every other entry shows its code page and display name.
 */
using System.Text;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Management;
using System.Windows.Forms;


namespace Valrozo.CYREZA.Utils{
	public class CXEncoding{
		public CXEncoding(System.Text.EncodingInfo anEncInfo){
			m_encInfo = anEncInfo;
		}
		public static CXEncoding [] GetCXEncodings(){
			EncodingInfo [] encInfos = Encoding.GetEncodings();
			// One slot longer than the system list, because index 0 holds the standard entry;
			// three system encodings give four entries.
			CXEncoding [] cxEnc = new CXEncoding[encInfos.Length+1];
			cxEnc[0] = new CXEncoding(null);
			for(int i=0; i<encInfos.Length; i++){
				cxEnc[i+1] = new CXEncoding(encInfos[i]);
			}
			return cxEnc;
		}
		static string sm_stnName;
		public static string StnName{
			get{
				if(sm_stnName == null)
					sm_stnName = CXResMan.RTM.GetString("uiValCXEncStn");
				return sm_stnName;
			}
		}
		private EncodingInfo m_encInfo;
		public int CodePage{
			get{
				if(m_encInfo == null)
					return 0;
				else
					return m_encInfo.CodePage;
			}
		}
		public bool IsStandardCodePage{
			get{
				return (CodePage == 0);
			}
		}
		public override string ToString(){
			string ret = "";
			if(this.m_encInfo == null){
				ret = StnName;
			}else{
				// Two spaces precede the dash, giving "code page  - display name".
				ret = m_encInfo.CodePage.ToString() +"  - "+ m_encInfo.DisplayName;
			}
			return ret;
		}
	}
}
