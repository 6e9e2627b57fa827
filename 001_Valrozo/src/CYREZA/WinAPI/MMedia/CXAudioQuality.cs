/*
 * Holds the parameters of an audio format, with -1 or null meaning unset. These are the format
 * name, bytes and samples per second, bits per sample and channel count. The class can compare two
 * such sets and format them as readable text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace  Valrozo.CYREZA.WinAPI.MMedia {

	public class CXAudioQuality{
		#region variables
			
		//that is the standard quality string 
		// "8 kHz Mono 8-bit PCM 	8kBytes/sec"
		private String			m_QualityID;

		private String			m_format;
		private int 			m_bytespersec;
		private int 			m_samplespersec;
		private int 			m_bitspersample;
		private int  			m_channels;
		
		#endregion variables
		
		#region Construct/Destruct
		public CXAudioQuality() {
			L_Init();
		}	
	
		#endregion	Construct/Destruct
	
		#region properties
	
		
		private void L_Init() {
			ResetQualityPars();
		}
		
		
		private  void ResetQualityPars() {
			m_QualityID				= null;
			m_format				= null;
			m_bytespersec			= -1;
			m_samplespersec			= -1;
			m_bitspersample			= -1;
			m_channels				= -1;  
		}
	
		//##############
		//	ID , but not used yet
		//##############
		
		public String QualityID {
			get { return m_QualityID;}
			set { m_QualityID= value;}
		}//QualityID - ID
		
		//##############
		//	FORMAT as STRING
		//##############
		
		public String Format {
			get { return m_format;}
			set { m_format= value;}
		}//format
		
		//##############
		//	BYTES PER SEC integer
		//##############
		
		public int BytesPerSec {
			get { return m_bytespersec;}
			set { m_bytespersec= value;}
		}//BytesPerSec
			
		//##############
		//	SAMPLES PER SEC integer
		//##############
		
		public int SamplesPerSec {
			get { return m_samplespersec;}
			set { m_samplespersec= value;}
		}//SamplesPerSec
				

		//##############
		//	BITS PER SAMPLE integer
		//##############
		
		public int BitsPerSample {
			get { return m_bitspersample;}
			set { m_bitspersample= value;}
		}//BitsPerSample
	
		//##############
		//	CHANNELS integer
		//##############
		
		public int Channels {
			get { return m_channels;}
			set { m_channels= value;}
		}//Channels

		#endregion properties
	
		#region Utility-Functions

		
		public bool IsSameQuality(CXAudioQuality anAudioQ){

			//format
			if(anAudioQ.Format!=null){
				// Format names compare by exact, case-sensitive string equality, and two null
				// formats match; QualityID is not part of the comparison.
				if(! anAudioQ.Format.Equals(m_format))
					return false;
			}
			else {
				if(m_format!=null)
					return false;
			}
			
			//other info
			if(anAudioQ.BytesPerSec==m_bytespersec 
				&& anAudioQ.SamplesPerSec==m_samplespersec 
				&& anAudioQ.BitsPerSample==m_bitspersample 
				&& anAudioQ.Channels==m_channels 
			  ) 
				return true;
			else
				return false;
		
		}//IsSameQuality


		
		public String PrintString(){
			StringBuilder sbuf=new StringBuilder(20);
		
			// With an ID the result reads "ID (technical text)"; otherwise it is just the
			// technical text.
			if(m_QualityID!=null){
				sbuf.Append(m_QualityID);
				sbuf.Append(" (");
			}
			
			sbuf.Append(TecPrintString());
			
			if(m_QualityID!=null)
				sbuf.Append(')');
			
			return sbuf.ToString();
		
		}//PrintString
	
	
		public String TecPrintString(){
			StringBuilder sbuf=new StringBuilder(20);

			// Parts are joined with ';' and skipped when unset. For format "pcm", 8 samples per
			// second, 8 bits and 1 channel the result is "PCM;8 kHz;8 Bit;Mono". Bytes per second
			// never appears.
			if(m_format!=null){
				sbuf.Append(m_format.ToUpper());
			}
			
			if(m_samplespersec>= 0){
				if(sbuf.Length>0)
				 sbuf.Append(';');
				sbuf.Append(SamplesPerSec);
				sbuf.Append(" kHz");
			}
			
			if(m_bitspersample>= 0){
				if(sbuf.Length>0)
				 sbuf.Append(';');
				sbuf.Append(m_bitspersample);
				sbuf.Append(" Bit");
			}
			
			// Only 1 or 2 channels are printed, as Mono or Stereo; other counts are left out.
			if(m_channels>0 && m_channels<3){
				if(sbuf.Length>0)
				 sbuf.Append(';');
				if(m_channels==1)
							sbuf.Append("Mono");
						else
							sbuf.Append("Stereo");
			}
			
			return sbuf.ToString();

		}//TecPrintString


		/// <summary>
		/// Returns every field to its unset value, the same state a new instance starts with.
		/// </summary>
		public void Reset(){
			ResetQualityPars();
		}


		
		#endregion Utility-Functions

	}
}//namespace
