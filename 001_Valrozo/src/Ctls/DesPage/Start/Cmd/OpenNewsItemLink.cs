/*
 * Web link entry for a news list. It adds a news type, a publication date, an identifier string
 * and a read flag to the link. The type is fixed at construction and the rest are plain
 * properties. SetMessage fills the displayed text, the short description and the date in one call.
 */
using System;

using Valrozo.Ctls.DesPage;
using Valrozo.CYREZA.Utils;
using Valrozo.Model;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Start.Cmd
{
    public class OpenNewsItemLink : OpenSecureWebLink
    {
        #region static components

        /// <summary>
        /// Explicit values fix the numeric codes, so casting to int gives 0 for NewsItem through 3
        /// for Separator.
        /// </summary>
        public enum NewsType : int {NewsItem = 0, Message = 1, ErrorMessage = 2, Separator = 3};
        #endregion // static components

        #region instance vars
        private NewsType m_itemType;

        private DateTime m_pubDate;

        private string m_guid;

        private bool m_isRead;
        #endregion // instance vars

        #region constructors + init
        /// <summary>
        /// 
        /// </summary>
        /// <param name="anItemType"></param>
        public OpenNewsItemLink(NewsType anItemType):
            base(null, null)
        {
            // The base link is created with two null arguments; only the item type is set here.
            m_itemType = anItemType;
        }
        #endregion // constructors + init

        #region i_disposable
        public override void L_Dispose()
        {
            // The guard lets repeated L_Dispose calls reach the base only once.
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }
        #endregion // i_disposable

        #region type of items
        public NewsType ItemType
        {
            get
            {
                return m_itemType;
            }
        }
        #endregion // type of items

        #region public value access
        public DateTime PubDate
        {
            get
            {
                return m_pubDate;
            }
            set
            {
                m_pubDate = value;
            }
        }

        public string Guid
        {
            get
            {
                return m_guid;
            }
            set
            {
                m_guid = value;
            }
        }

        public bool IsRead
        {
            get
            {
                return m_isRead;
            }
            set
            {
                m_isRead = value;
            }
        }
        #endregion // puclic value access

        #region message setting
        /// <summary>
        /// 
        /// </summary>
        /// <param name="aText"></param>
        /// <param name="aDescription"></param>
        public void SetMessage(string aText, string aDescription)
        {
            // The two-argument form stamps the message with the current local time.
            SetMessage(DateTime.Now, aText, aDescription);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="aDateTime"></param>
        /// <param name="aText"></param>
        /// <param name="aDescription"></param>
        public void SetMessage(DateTime aDateTime, string aText, string aDescription)
        {
            // Text and ShortDesc are inherited link properties, while the date goes straight to
            // the field behind PubDate.
            Text = aText;
            m_pubDate = aDateTime;
            ShortDesc = aDescription;
        }
        #endregion // message setting
    }
}
