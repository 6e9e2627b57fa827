/*
 * Lazily created single instance that runs a manual asynchronous download test. It creates a
 * target file in the working directory and hands the open stream to HttpDownload together with
 * progress and completion handlers. Progress is printed to the console. The completion handler
 * owns closing the stream and reports cancellation, an error or the finish time. Failures while
 * opening the file or starting the download are shown in a message box, and nothing is started
 * after an open failure.
 */
using System;
using Valrozo.CYREZA;
using System.IO;
using System.Windows.Forms;

namespace Valrozo.Net {
	/// <summary>
	/// Summary description for HttpDownloadTest.
	/// </summary>
	public class HttpDownloadTest 	{
		
		#region  --------------------  private / protected constants  --------------------

		private static HttpDownloadTest myInst = null;
		
		#endregion ---------------- End of Set Private constants ----------------		

		
		#region  --------------------  constructors and destructor  --------------------

		private HttpDownloadTest() {
		}
		
		#endregion  --------------------  constructors and destructor   --------------------
		
		#region ZZStnB1 Base_s_Methods
		
		/// <summary>
		/// Created on first access and reused after that.
		/// </summary>
		public static HttpDownloadTest Inst {
			get {
				if (myInst == null) {
					myInst = new HttpDownloadTest();
	    		}
				return myInst;
			}
		}
		
		public void TestAsynchDownload() {
			FileStream myTargetFileStream = null;
			try {
				// FileMode.Create truncates an existing file of the same name.
				myTargetFileStream = new FileStream(@".\HttpDownloadTest.xml", FileMode.Create, FileAccess.Write);
			}
			catch(System.Exception exc) {
				MessageBox.Show(exc.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				try { myTargetFileStream.Close();} catch{}
				return;
			}
			// Only exceptions raised while setting up or starting are caught here; later failures
			// arrive in DownloadCompleted through e.Error.
			try {
				HttpDownload myHttpDownload = new HttpDownload();
				myHttpDownload.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
				myHttpDownload.DownloadCompleted += new DownloadCompletedEventHandler(DownloadCompleted);
				Console.WriteLine("Start: " + DateTime.Now.ToString());
				myHttpDownload.DownloadAsync(new Uri("http://www.tagesschau.de/xml/rss2"), myTargetFileStream, Convert.ToByte("2"));
			}
			catch(System.Exception exc) { 
				MessageBox.Show(exc.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
			// States other than opening a connection and reading data are not printed.
			lock(this) {
				switch(e.DownloadState) {
					case DownloadState.OpeningConnection:
						Console.WriteLine("Opening connection. " + e.AttemptNo.ToString() + " of " + e.MaxAttempts.ToString());
						break;
					case DownloadState.ReadingData:
						Console.WriteLine(e.BytesReceived.ToString() + " of " + e.TotalBytes.ToString() + @" bytes read. Download " + 
							e.AttemptNo.ToString() + " of " + e.MaxAttempts.ToString());
						break;
				}
			}
		}
		
		private void DownloadCompleted(object sender, DownloadCompletedEventArgs e) {
			try {
				// The stream is closed first and whatever the outcome, so the file is released
				// after cancellation or an error as well.
				e.TargetStream.Close();
			}
			catch(System.Exception exc) { 
				MessageBox.Show("Error closing file: " + exc.Message, 
					                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			if (e.Cancelled) {
				Console.WriteLine("Cancelled");
			}
			else if (e.Error != null) {
				MessageBox.Show(e.Error.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else {
				Console.WriteLine("Done : " + DateTime.Now.ToString());
			}
		}
		#endregion -------------------- END ZZStnB1 Base_s_Methods ----------

	}
}
