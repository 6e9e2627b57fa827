using System;
using Valrozo.CYREZA.Ctls.Table.Model;
using System.Collections.Generic;

using STN  = Valrozo.CYREZA;
using Valrozo.CYREZA;
using Valrozo.Net;
using Valrozo.Ctls.DesPage.Start.Cmd;
using Valrozo.Main;
using Valrozo.Exc;
using System.IO;

namespace Valrozo.Ctls.DesPage.Start
{
	/// <summary>
	/// NewsTableModel
	/// </summary>
	public class NewsTableModel : CXGenTableModel
	{
		private const Int32 STN_INIT_NEWSLIST_LEN = 50;
		
		private StartPageController m_startPgCntl;
		
		private List<OpenNewsItemLink> m_tableRows;
		
		//
		// RSS
		//
		
		/// <summary>
		/// The title of the RSS feed
		/// </summary>
		private String m_feedTitle;
		/// <summary>
		/// FeedTitleChanged event
		/// </summary>
		public event EventHandler FeedTitleChangedEvent;
		
		/// <summary>
		/// Signals whether there are unread news
		/// </summary>
		private Boolean m_hasUnreadNews;
		/// <summary>
		/// UnreadNewsStateChanged event
		/// </summary>
		public event EventHandler UnreadNewsStateChangedEvent;
		
		/// <summary>
		/// The date of the last read news.
		/// </summary>
		private DateTime m_lastReadNewsDate;
		
		/// <summary>
		/// The guid string of the last read news item
		/// </summary>
		private String m_lastReadNewsGuid;
		
		
		public NewsTableModel (StartPageController aStartPgCntl)
		{
			m_startPgCntl = aStartPgCntl;
			
			L_Init ();
			
		}
		
		#region dispose-methods
		public override void L_Dispose ()
		{
			if (!L_IsDisposed)
			{
				m_startPgCntl.FileDownloadCompletedEvent -= OnFileDownloadCompleted_startPgCntl;
				
				m_startPgCntl = null;
				
				DisposeTableRows ();
				base.L_Dispose ();
			}
		}
		
		void DisposeTableRows ()
		{
			// Clean up from any formerly set items
			if (m_tableRows.Count > 0)
			{
				foreach (OpenNewsItemLink item in m_tableRows) item.L_Dispose ();
				m_tableRows.Clear ();
			}
		}
		#endregion
		#region initialization
		void L_Init ()
		{
			m_tableRows = new List<OpenNewsItemLink>(STN_INIT_NEWSLIST_LEN);
			m_lastReadNewsDate = DateTime.MinValue;
			m_lastReadNewsGuid = "";
			
			m_startPgCntl.FileDownloadCompletedEvent += OnFileDownloadCompleted_startPgCntl;
		}
		#endregion
		
		#region CXGenTableModel-Members
		/// <summary>
	     /// Gets the column count
	     /// </summary>
	    public override Int32 ColumnCount 
	    {
	    	get { return 1; }
	    }
		
	    /// <summary>
	    /// Gets the actual row quantity
	    /// </summary>
		public override Int32 RowCount 
		{
			get { 
				if (m_tableRows == null)
				{
					return 0;
				}
				return m_tableRows.Count; 
			}
		}
		
	    /// <summary>
	    /// Gets the isEditable-Flag
	    /// </summary>
	    /// <param name="rowIndex">The row number</param>
	    /// <param name="columnIndex">The column number</param>
	    /// <returns>True if editable; otherwise false</returns>
		public override Boolean isCellEditable (Int32 rowIndex, Int32 columnIndex) 
	    {
			Boolean retVal = false;
			// Negative indexes are not checked here and would throw in the list indexer.
			if (rowIndex < RowCount)
			{
				OpenNewsItemLink link = m_tableRows[rowIndex];
				if (link != null)
				{
					retVal = (link.ItemType == OpenNewsItemLink.NewsType.NewsItem);
				}
			}
			return retVal;
		}
		
		/// <summary>
		/// Gets the value of the given position; This method is called after the 'cell translation'!
		/// </summary>
		/// <param name="rowIndex">The row number</param>
		/// <param name="columnIndex">The column number</param>
		/// <returns>The value object for this position</returns>
		public override Object l_getValue (Int32 rowIndex, Int32 columnIndex) 
		{
			return l_getRowObject(rowIndex);
		}
		
		/// <summary>
		/// Not supported: the value should be editable via cell editor
		/// </summary>
		public override void l_setValue(Object aValue, Int32 rowIndex, Int32 columnIndex) 
		{
		}
		
		public override Object l_getRowObject (Int32 rowIndex)
		{
			Object obj = null;
			if (rowIndex < RowCount)
			{
				obj = (Object) m_tableRows[rowIndex];
			}
			return obj;
		}
		
		public override Boolean isCellSelectable (Int32 rowIndex, Int32 columnIndex)
		{
			return isCellEditable (rowIndex, columnIndex);	
		}


		#endregion
		#region RSS-Properties

    	/// <summary>
    	/// Gets the feed title
    	/// </summary>
    	public String FeedTitle 
		{
    		get { return m_feedTitle; }
    	}
    	
    	/// <summary>
    	/// Gets the LastReadNewsDate
    	/// </summary>
    	public DateTime LastReadNewsDate 
		{
    		get { return m_lastReadNewsDate; }
    	}
    	
    	/// <summary>
    	/// Gets the LastReadNewsGuid
    	/// </summary>
    	public String LastReadNewsGuid 
		{
    		get { return m_lastReadNewsGuid; }
    	}
    	
    	/// <summary>
    	/// Gets if the topmost view element should be marked as new 
    	/// </summary>
    	public Boolean HasNewNews 
		{
    		get
    		{
    			Boolean retVal = false;
    			if (m_tableRows.Count > 0)
    			{
    				OpenNewsItemLink link = m_tableRows[0];
    				// An error message at the top also counts as new, so it is flagged to the
    				// user.
    				if (link.ItemType == OpenNewsItemLink.NewsType.NewsItem)
    				{
    					retVal = !(link.IsRead);
    				}
    				else if (link.ItemType == OpenNewsItemLink.NewsType.ErrorMessage) 
    				{
    					retVal = true;
    				}
    			}

    			return retVal;
    		}
    	}
    	
    	/// <summary>
    	/// Gets if there are unread news
    	/// </summary>
    	public Boolean HasUnreadNews 
		{
    		get { return m_hasUnreadNews; }
    	}
    	
    	public Int32 ReadMarkerPosition 
		{
    		get
    		{
    			Int32 retVal = -1;
    			for (Int32 indx = 0; indx < m_tableRows.Count; indx++)
    			{
    				OpenNewsItemLink link = m_tableRows[indx];
    				if (link.ItemType == OpenNewsItemLink.NewsType.Separator)
    				{
    					retVal = indx;
    					break;
    				}
    			}
    			return retVal;
    		}
    	}
    	
    	/**
    	 * Clean up any news container <code>TreeNode</code> objects that hold messages 
    	 * (ErrorMessage- and/or Message-TreeNodes)
    	 * <p>This method leaves the guid/lastReadNewsTime instance variables untouched!</p>
    	 */
    	public void ClearFromMessages ()
    	{
    		Int32 indx = 0;
    		// The index advances only when nothing was removed, because RemoveAt shifts the next
    		// row into the current index.
    		while (indx < m_tableRows.Count)
    		{
    			OpenNewsItemLink link = m_tableRows [indx];
				if (link.ItemType == OpenNewsItemLink.NewsType.Message
					|| link.ItemType == OpenNewsItemLink.NewsType.ErrorMessage) 
				{
    				m_tableRows.RemoveAt (indx);
				}
				else 
				{
					indx++;
				}
    		}
    	}
    	
    	
    	/**
    	 * Set ReadFlag for links
    	 */
    	public void SyncLastReadNews ()
    	{
    		DateTime mostRecentReadTime = DateTime.MinValue;
    		foreach (OpenNewsItemLink link in m_tableRows)
    		{
    			if (link.ItemType == OpenNewsItemLink.NewsType.NewsItem)
    			{
    				// The rows are ordered newest first, so the first news item gives the newest
    				// date and guid to remember as last read.
    				if (mostRecentReadTime == DateTime.MinValue)
    				{
    					mostRecentReadTime = link.PubDate;
    					m_lastReadNewsGuid = link.Guid;
    				}
    				link.IsRead = true;
    			}
    		}
    		
    		if (mostRecentReadTime != DateTime.MinValue)
    		{
    			m_lastReadNewsDate = mostRecentReadTime;
    			PositionAlreadyReadMarker();
    			fireTableStructureChanged ();
    		}
    		
    		SetUnreadNewsState(false);
    		
    	}
    	
    	#endregion
    	#region Methods
		
    	// Internal
    	internal void SetLastReadNewsVals (DateTime aPubDate, String aGuid)
    	{
    		m_lastReadNewsDate = aPubDate;
    		if (m_lastReadNewsGuid != null)
    		{
    			m_lastReadNewsGuid = aGuid;
    		}
    	}
    	
    	internal void SetMessage (String aTitle, String aDescription, Boolean loadExistingNews, Boolean isError)
    	{
			OpenNewsItemLink.NewsType mtype =OpenNewsItemLink.NewsType.Message;
    		
    		if (isError)
    		{
    			mtype = OpenNewsItemLink.NewsType.ErrorMessage;
    		}
    		
    		OpenNewsItemLink lnk = new OpenNewsItemLink (mtype);
    		

    		lnk.SetMessage (aTitle, aDescription);
    		
    		// Add new message in first position
    		// -> Iterate from first node; insert the new construct in the first position
    		// which doesn't contain an error message
    		Int32 insertPos = 0;
    		Boolean existingNewsFound = false;
    		foreach (OpenNewsItemLink link in m_tableRows)
    		{
    			if (link.ItemType == OpenNewsItemLink.NewsType.Message 
    			    || link.ItemType == OpenNewsItemLink.NewsType.ErrorMessage)
    			{
					insertPos++;
    			}
    			else if (link.ItemType == OpenNewsItemLink.NewsType.NewsItem)
    			{
					existingNewsFound = true;
					break;
    			}
    		}

    		m_tableRows.Insert (insertPos, lnk);
    		
    		// An error with no news behind it clears the feed title so no stale title is shown.
    		if (isError && !existingNewsFound && !loadExistingNews)
    		{
    			// Don't to see the "feed title" after an error message if there are
				// no existing news
				SetFeedTitle(null);
    		}
    		
    		// When no news is loaded yet, the saved news file is read, so an error message still
    		// appears above the news held on disk.
    		if (!existingNewsFound && loadExistingNews)
    		{
    			String newsFileName = m_startPgCntl.GetNewsFileName ();
    			
    			LoadContentFromFile (newsFileName);
    		}
    		fireTableStructureChanged ();
    	}
    	
    	#endregion
    	#region Private-Methods
    	void LoadContentFromFile (String aFileName)
    	{
			if (!string.IsNullOrEmpty (aFileName))
			{
				System.Xml.XmlReader reader = null;
				try
				{
					
					if (File.Exists (aFileName))
					{
						System.Xml.XmlReaderSettings rdSetting = new System.Xml.XmlReaderSettings();
						rdSetting.CloseInput = true;
						// DTDs are allowed, but external resolution is turned off through a null
						// XmlResolver.
						rdSetting.ProhibitDtd = false;
						rdSetting.XmlResolver = null;

						reader = System.Xml.XmlReader.Create (aFileName, rdSetting);

						

						LoadContentFromXML (reader);

						PositionAlreadyReadMarker ();
						
						// A separator in the top row means no unread item stands above it, so a
						// "no new news" message is shown.
						if (m_tableRows.Count > 0 && m_tableRows[0].ItemType == OpenNewsItemLink.NewsType.Separator)
						{
							SetMessage (CXResMan.RM.GetString ("msgNewsNoNewNews"), null, false, false);
						}
					}
					else
					{ 
						SetMessage (CXResMan.RM.GetString ("msgNewsErrProc"), 
						            CXResMan.RM.GetString ("msgNewsErrFileNotExsists") + aFileName + ")", false, true);
					}
						
					

				}
				catch (Exception exc)
				{
					String errMsg = exc.Message;
					if (exc.InnerException != null)
					{
						errMsg += " (" + exc.InnerException.Message + ")";
					}
					SetMessage (CXResMan.RM.GetString ("msgNewsErrProc"), errMsg, false, true);
				}
				finally
				{
					try
					{
						if (reader != null)
						{
							reader.Close ();
						}
					}
					catch 
					{
					}
				}
				
			}
			else
			{
				SetMessage (CXResMan.RM.GetString ("msgNewsErrProc"), 
				            CXResMan.RM.GetString ("msgNewsErrFileNotSpec"), false, true);
			}
    	}
    	
		void LoadContentFromXML (System.Xml.XmlReader anXmlReader)
		{
			String rssversion = null;
			while (anXmlReader.Read ())
			{
				if (anXmlReader.NodeType == System.Xml.XmlNodeType.Element)
				{
					// The version is read from the first rss element, and each later element then
					// goes to the 2.0 parser, which consumes the rest of the reader.
					if (rssversion == null && anXmlReader.Name ==  "rss")
					{
						rssversion = anXmlReader.GetAttribute ("version");
						if (string.IsNullOrEmpty (rssversion))
						{
							throw new Valrozo.Exc.StnException (CXResMan.RM.GetString ("msgNewsErrNoRssVersion"));
						}
					}
					String msg;
					switch (rssversion)
					{
						case "2.0":
							SetUnreadNewsState (LoadContentFromRss20 (anXmlReader));
							break;
						default:
							if (!string.IsNullOrEmpty (rssversion))
							{
								msg = CXResMan.RM.GetString ("msgNewsErrRSSFormatUnsupp");
								msg = String.Format (msg, rssversion);
								throw new Valrozo.Exc.StnException (msg);
							}
							break;
					}
				}
			}
			
			// A file without an rss element with a version is rejected as not being RSS.
			if (string.IsNullOrEmpty (rssversion))
			{
				throw new Valrozo.Exc.StnException (CXResMan.RM.GetString ("msgNewsErrNoRSSFile"));
			}
		}
		
		/**
		 * 
		 * @returns true, if the content is modified
		 */
		Boolean LoadContentFromRss20 (System.Xml.XmlReader anXmlReader)
		{
			Boolean isModified = false;
			OpenNewsItemLink link = null;
			String feedTitle = null;
			while (anXmlReader.Read ())
			{
				if (anXmlReader.NodeType == System.Xml.XmlNodeType.Element)
				{
					// Get the title
					if (feedTitle == null && anXmlReader.Name ==  "title")
					{
						if (anXmlReader.MoveToContent () != System.Xml.XmlNodeType.None)
						{
							feedTitle = anXmlReader.ReadString();
						}
						if (string.IsNullOrEmpty (feedTitle))
						{
							feedTitle = "- - -";
						}
						SetFeedTitle (feedTitle);
					}
					if (anXmlReader.Name == "item")
					{
						// Item can be added to window
						InsertNewNewsItemSorted (link);
						
						// New item container is created
						link = new OpenNewsItemLink (OpenNewsItemLink.NewsType.NewsItem);
					}
					if (link != null)
					{
						if (anXmlReader.Name == "title")
						{
							if (anXmlReader.MoveToContent () != System.Xml.XmlNodeType.None)
							{
								link.Text = anXmlReader.ReadString ();
							}
						}
						
						if (anXmlReader.Name == "link")
						{
							if (anXmlReader.MoveToContent () != System.Xml.XmlNodeType.None)
							{
								link.Link = anXmlReader.ReadString ();
							}
						}
						if (anXmlReader.Name == "pubDate")
						{
							if (anXmlReader.MoveToContent () != System.Xml.XmlNodeType.None)
							{
								String dateStr = anXmlReader.ReadString ();
								if (!string.IsNullOrEmpty (dateStr))
								{
									// DateTime.Parse throws on an unparseable date, and the caller
									// turns that into an error message row.
									link.PubDate = DateTime.Parse (dateStr);
									// Items published at or before the last read date count as
									// read; any unread item marks the content as modified.
									link.IsRead = (link.PubDate <= m_lastReadNewsDate);
									if (!isModified && !link.IsRead)
									{
										isModified = true;
									}
								}
							}
						}
						
						if (anXmlReader.Name == "description")
						{
							if (anXmlReader.MoveToContent () != System.Xml.XmlNodeType.None)
							{
								link.ShortDesc = anXmlReader.ReadString ();
							}
						}
						if (anXmlReader.Name == "guid")
						{
							if (anXmlReader.MoveToContent () != System.Xml.XmlNodeType.None)
							{
								link.Guid = anXmlReader.ReadString ();
							}
						}
					}
				}
			}

			// Process the last element
			InsertNewNewsItemSorted (link);
			
			return isModified;
		}
		
		void SetFeedTitle (String aTitle)
		{
			if (m_feedTitle != aTitle)
			{
				m_feedTitle = aTitle;
				FireFeedTitleChanged ();
			}
		}
		
		/// <summary>
		/// At most one separator exists: the old one is removed and a new one is placed directly
		/// above the first read news item; if no item is read, no separator is placed.
		/// </summary>
		void PositionAlreadyReadMarker ()
		{
			Int32 indx = 0;
			
			// Remove existing read message
			for (; indx < m_tableRows.Count; indx++) 
			{
				if (m_tableRows[indx].ItemType == OpenNewsItemLink.NewsType.Separator)
				{
					OpenNewsItemLink link = m_tableRows[indx];
					m_tableRows.RemoveAt (indx);
					link.L_Dispose ();
					break;
				}
			}
			
			// Insert new read message
			indx = 0;
			for (; indx < m_tableRows.Count; indx++) 
			{
				OpenNewsItemLink link = m_tableRows[indx];
				if (link.ItemType == OpenNewsItemLink.NewsType.NewsItem 
				    && link.IsRead)
				{
					OpenNewsItemLink newlink = new OpenNewsItemLink (OpenNewsItemLink.NewsType.Separator);
					newlink.Text = CXResMan.RM.GetString ("msgNewsAlrRead");
					m_tableRows.Insert (indx, newlink);
					return;
				}
			}
		}
		
		/**
		 * Expects News Items ordered by publish time
		 */
		void InsertNewNewsItemSorted (OpenNewsItemLink aNewsItem)
		{
			
			if ((aNewsItem == null) || (aNewsItem.ItemType != OpenNewsItemLink.NewsType.NewsItem))
			{
				return;
			}
			
			Int32 addPos = -1;
			Int32 lastFoundPos = -1;
			// Scans from the end for the first existing item that is newer than the new one and
			// inserts right after it, which keeps the newest-first order, for example dates 5,3,1
			// plus 2 giving 5,3,2,1.
			for (Int32 pos = m_tableRows.Count - 1; pos >= 0; pos--)
			{
				OpenNewsItemLink link = m_tableRows[pos];
				if (link.ItemType == OpenNewsItemLink.NewsType.NewsItem)
				{
					lastFoundPos = pos;
					if (link.PubDate > aNewsItem.PubDate)
					{
						// this link is younger than aNewsItem -> found the position where to add aNewsItem!
						addPos = pos + 1;
						m_tableRows.Insert (addPos, aNewsItem);
						
						break;
					}
				}
			}
			if (addPos == -1) 
			{
				// aNewsItem is the youngest news item; there are two possible cases:
				//- no existing news at all (-> position: end of tableRows list)
				//- all news are older (-> position: before last found news in tableRows list)
				if (lastFoundPos >= 0)
				{
					// Newer than all existing items: insert before the topmost news item, which
					// was the last one found in the backward scan, so leading messages stay above
					// it.
					m_tableRows.Insert (lastFoundPos, aNewsItem);
				}
				else
				{
					m_tableRows.Add (aNewsItem);
				}
			}
			

		}
		
		void SetUnreadNewsState (Boolean aState)
		{
			if (m_hasUnreadNews != aState)
			{
				m_hasUnreadNews = aState;
				FireUnreadNewsStateChanged ();
			}
		}
		
		void FireFeedTitleChanged ()
		{
			OnFeedTitleChangedEvent (EventArgs.Empty);
		}
		
		void FireUnreadNewsStateChanged ()
		{
			OnUnreadNewsStateChangedEvent (EventArgs.Empty);
		}
		
		void OnFeedTitleChangedEvent (EventArgs e)
		{
			if (FeedTitleChangedEvent != null)
			{
				FeedTitleChangedEvent (this, e);
			}
		}
		
		void OnUnreadNewsStateChangedEvent (EventArgs e)
		{
			if (UnreadNewsStateChangedEvent != null)
			{
				UnreadNewsStateChangedEvent (this, e);
			}
		}
		
		void OnFileDownloadCompleted_startPgCntl (Object sender, FileDownloadCompletedEventArgs e)
		{
			// A finished download replaces all rows; the rows are disposed before the new content
			// or message is built.
			DisposeTableRows ();
			if (e.Cancelled)
			{
				SetMessage (CXResMan.RM.GetString("msgNewsDownloadCanc"), 
				            CXResMan.RM.GetString ("msgNewsDownloadCancDesc"), true, true);
			}
			else if (e.DownloadException != null)
			{
				String errMsg = e.DownloadException.Message;
				if (e.DownloadException.InnerException != null)
				{
					errMsg += " (" + e.DownloadException.InnerException.Message + ")";
				}
				SetMessage (CXResMan.RM.GetString ("msgNewsDownloadErr"), errMsg, true, true);
			}
			else
			{
				LoadContentFromFile (e.FileName);
			}
			fireTableStructureChanged ();
		}
    	#endregion
	}
}
