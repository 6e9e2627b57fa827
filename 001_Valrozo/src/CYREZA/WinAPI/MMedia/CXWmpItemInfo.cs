/*
 * Holds four media item properties (file type, bit rate, a VBR flag and a channel count) as
 * read-only strings, stored exactly as passed to the constructor and returned unchanged by the
 * matching getters.
 */
using System;
namespace Valrozo.CYREZA.WinAPI.MMedia
{
	//============================================================================
	public class CXWmpItemInfo
	{
		private String	 m_fileType		= null;
		private String	 m_bitRate		= null;
		private String	 m_isVBR		= null;
		private String	 m_channels		= null;

		//============================================================================
		public CXWmpItemInfo(String aFileType, String aBitRate, String isVBR, String aChannelCnt)
		{
			// Nothing is parsed or validated, so null or non-numeric text is kept as given.
			m_fileType	= aFileType;
			m_bitRate	= aBitRate;
			m_isVBR		= isVBR;
			m_channels	= aChannelCnt;
		}

		public String FileType
		{
			get
			{
				return m_fileType;
			}
		}

		public String BitRate
		{
			get
			{
				return m_bitRate;
			}
		}

		public String IsVBR
		{
			get
			{
				return m_isVBR;
			}
		}

		public String ChannelCount
		{
			get
			{
				return m_channels;
			}
		}
	}
}
