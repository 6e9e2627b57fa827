using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Valrozo.CYREZA;

namespace Valrozo.Net
{
	/// <summary>
	/// The HttpDownload represents the client itself. It enables downloading of
	/// a specified resource represented by URI. There are two basic way of
	/// downloading : synchronous and asynchronous.
	/// 
	/// Asynchronous download supports progress reporting and cancelling.
	/// </summary>
	public class HttpDownload 
		{
		/// <summary>
		/// Each read asks for at most this many bytes, and the read buffer is allocated at this
		/// size for every connection attempt.
		/// </summary>
		private int m_blockSize = 1024 * 1024;
		private int m_requestTimeout = 7000;
		private int m_requestReadWriteTimeout = 7000;
		private int m_attemptDelay = 1000;
		private bool m_processingDownload = false, m_isBusy = false, m_cancellationPending = false;

		public event DownloadProgressChangedEventHandler DownloadProgressChanged;
		public event DownloadCompletedEventHandler DownloadCompleted;

		private System.Threading.SendOrPostCallback DownloadProgressChangedCallerHandler;
		private System.Threading.SendOrPostCallback DownloadCompletedCallerHandler;

		public HttpDownload()
			{
			L_Init();
			}

		#region Download properties
		/// <summary>
		/// Size of the block in bytes, default value is 1048576 (1 MB)
		/// </summary>
		public int BlockSize
			{
			get {return m_blockSize;}
			set
				{
				// Values below 1024 are rejected, so every read buffer is at least one kilobyte.
				if((value) < 1024)
					throw new ArgumentException("BlockSize must be at least 1024");
				m_blockSize = (int)value;
				}
			}

		/// <summary>
		/// Time in miliseconds to get the response.
		/// Default value is 7000.
		/// </summary>
		public int RequestTimeout
			{
			get {return m_requestTimeout;}
			set
				{
				// Zero is accepted and is passed unchanged to HttpWebRequest.Timeout.
				if((value) < 0)
					throw new ArgumentException("RequestTimeout must be bigger or equal zero");
				m_requestTimeout = (int)value;
				}
			}

		/// <summary>
		/// Time in miliseconds to read/write data from/to the stream.
		/// Default value is 7000.
		/// </summary>
		public int RequestReadWriteTimeout
			{
			get {return m_requestReadWriteTimeout;}
			set
				{
				if((value) < 0)
					throw new ArgumentException("RequestReadWriteTimeout must be bigger or equal zero");
				m_requestReadWriteTimeout = (int)value;
				}
			}

		/// <summary>
		/// Time in miliseconds before new attempt.
		/// Default value is 1000.
		/// </summary>
		public int AttemptDelay
			{
			get {return m_attemptDelay;}
			set
				{
				if((value) < 0)
					throw new ArgumentException("AttemptDelay must be bigger or equal zero");
				m_attemptDelay = (int)value;
				}
			}

		/// <summary>
		/// Indicates whether the HttpDownload is busy or not (performs some downloads).
		/// </summary>
		public bool IsBusy
			{
			get{return m_isBusy;}
			}

		/// <summary>
		/// True while one of the any active downloads is being processed, false when there is no
		/// active downloads.
		/// </summary>
		public bool ProcessingDownload
			{
			get {return m_processingDownload;}
			}
		#endregion Download properties

		/// <summary>
		/// Runs the download on the calling thread. No events are raised because no AsyncOperation
		/// is passed, so errors, including the give-up after the last attempt, come back as
		/// exceptions.
		/// </summary>
		public void Download(Uri anUri, Stream aTargetStream, byte aMaxAttemptsVal)
			{
			if(m_isBusy)
				throw new InvalidOperationException("Download during running download is impossible");
			try
				{
				SetBusy(true);
				// The finally block clears the busy flag even when DownloadInternal throws.
				DownloadInternal(anUri, aTargetStream, aMaxAttemptsVal, null);
				}
			finally
				{
				SetBusy(false);
				}
			}

		public void DownloadAsync(Uri anUri, Stream aTargetStream, byte aMaxAttemptsVal)
			{
			DownloadAsync(anUri, aTargetStream, aMaxAttemptsVal, null);
			}

		/// <summary>
		/// Marks the client busy before queuing the work, so a second call made before the worker
		/// starts still fails the busy check. The busy flag is cleared when the completion event
		/// runs on the caller's context.
		/// </summary>
		public void DownloadAsync(Uri anUri, Stream aTargetStream, byte aMaxAttemptsVal, object aUserState)
			{
			if(m_isBusy)
				throw new InvalidOperationException("Download during running download is impossible");
			SetBusy(true);

			// Captures the caller's synchronization context, so progress and completion handlers
			// run there and not on the worker thread.
			AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(aUserState);

			DownloadInternalCallerHandler caller = new DownloadInternalCallerHandler(DownloadInternal);
			caller.BeginInvoke(anUri, aTargetStream, aMaxAttemptsVal, asyncOp, null, null);
			}

		/// <summary>
		/// Only sets a flag, which the worker checks between steps. A blocking GetResponse or Read
		/// is not interrupted by this call alone.
		/// </summary>
		public void CancelAsyncDownload()
			{
			m_cancellationPending = true;
			}
		
		private delegate void DownloadInternalCallerHandler(Uri aUri, Stream aTargetStream, byte aMaxDownloadAttemptsVal, AsyncOperation anAsyncOperation);

		private void DownloadInternal(Uri anUri, Stream aTargetStream, byte aMaxAttemptsVal, AsyncOperation anAsyncOperation)
			{
			// Resets the cancellation flag at the start of each download, so a cancel request from
			// a previous download does not stop this one.
			m_cancellationPending = false;
			HttpWebRequest theHttpWebRequest = null;
			HttpWebResponse theHttpWebResp = null;
			Stream theStream = null;

			StateHolder theStateHolder = new StateHolder(anUri, aTargetStream, aMaxAttemptsVal, theHttpWebRequest, anAsyncOperation);

			try
				{
				while(true)
					{
					// increase attempts counter
					theStateHolder.DownloadAttemptNo++;

					if(m_cancellationPending)
						{
						CallDownloadCompleted(theStateHolder, null, true);
						return;
						}
                    CallProgressChanged(theStateHolder, DownloadState.OpeningConnection);
					theHttpWebRequest = (HttpWebRequest)WebRequest.Create(anUri);
					// An user agent string is required for some servers
					theHttpWebRequest.UserAgent = Main.SplashScreen.ShortAppVersionDesc + " (" + CXEnvironment.SystemVersionDesc + ")";
					// Setting Timeout and other properties - Declared in class - Setable by user
					theHttpWebRequest.Timeout = m_requestTimeout;
					theHttpWebRequest.ReadWriteTimeout = m_requestReadWriteTimeout;
					// If data was already received - add range to continue
					theHttpWebRequest.AddRange(theStateHolder.TotalBytesReceived);
					theStateHolder.DownloadWebRequest = theHttpWebRequest;
					if(m_cancellationPending)
						{
						// In synchronous mode this returns false, so the loop carries on and
						// cancellation is ignored.
						if(CallDownloadCompleted(theStateHolder, null, true))
							return;
						}
					try
						{
						theHttpWebResp = (HttpWebResponse)theHttpWebRequest.GetResponse();
						}
					catch (WebException ex)
						{
						// Failures before the last attempt wait AttemptDelay and retry. When the
						// limit is reached without an AsyncOperation, GotToMaxDownloadAttempts
						// throws instead of returning.
						if(theStateHolder.DownloadAttemptNo >= theStateHolder.MaxDownloadAttempts)
							{
							if(GotToMaxDownloadAttempts(theStateHolder, ex))
								return;
							}
						// Wait some seconds in case of errors on host
						Thread.Sleep(m_attemptDelay);
						continue;
						}
						// If you get to here - we are connected! Let's get all of the content length
					theStateHolder.TotalBytesToReceive = theHttpWebResp.ContentLength;
					if(theHttpWebResp.StatusCode == HttpStatusCode.PartialContent && theHttpWebResp.ContentLength >= 0)
						theStateHolder.TotalBytesToReceive += theStateHolder.TotalBytesReceived;
						// Open the stream to get data from
					theStream = theHttpWebResp.GetResponseStream();
					int count = 0;
					bool readFailed = false;
					byte[] downBuffer = new byte[m_blockSize];
					do
						{
						// Cancellation is checked only between reads in asynchronous mode. A
						// synchronous download never stops here.
						if(theStateHolder.DownloadAsyncOperation != null && m_cancellationPending)
							{
							EnsureStreamClose(theStream, theHttpWebResp);
							CallDownloadCompleted(theStateHolder, null, true);
							return;
							}
						try
							{
							count = theStream.Read(downBuffer, 0, m_blockSize);
							}
						catch(Exception ex)
							{
							// If something goes wrong - retry again
							if(theStateHolder.DownloadAttemptNo >= theStateHolder.MaxDownloadAttempts)
								{
								if(GotToMaxDownloadAttempts(theStateHolder, ex))
									return;
								}

							// A failed read ends this connection. The outer loop then reconnects
							// and resumes from TotalBytesReceived.
							count = 0;
							readFailed = true;
							Thread.Sleep(m_attemptDelay);
							break;
							}
						// Worked example: 300 of 1200 bytes received gives 25. The value is
						// computed before this block is added, so it trails the bytes just written
						// by one block.
						if(theStateHolder.TotalBytesToReceive > 0)
							theStateHolder.ProgressPercentage = (int)((float)theStateHolder.TotalBytesReceived / theStateHolder.TotalBytesToReceive * 100f);

						if(count > 0)
							{
							theStateHolder.TotalBytesReceived += count;
							theStateHolder.TargetStream.Write(downBuffer , 0, count);
							CallProgressChanged(theStateHolder, DownloadState.ReadingData);
							}
						}
					while(count > 0);
					EnsureStreamClose(theStream, theHttpWebResp);
					// Try while number of received bytes is less than content size
					if(!readFailed && theStateHolder.TotalBytesReceived >= theStateHolder.TotalBytesToReceive)
						break;
					}
				CallDownloadCompleted(theStateHolder, null, false);
				}
			catch(Exception ex)
				{
				// In synchronous mode the exception is rethrown after the busy flag is cleared. In
				// asynchronous mode it is delivered in the completion event.
				if(!CallDownloadCompleted(theStateHolder, ex, false))
					{
					SetBusy(false);
					throw ex;
					}
				}
			finally
				{
				// Runs on every exit path, including cancellation and the give-up after the last
				// attempt, where the stream may already be closed. EnsureStreamClose swallows
				// errors from a second close.
				EnsureStreamClose(theStream, theHttpWebResp);
				theStateHolder.L_Dispose();
				}
			}

		/// <summary>
		/// Posts the completion of an asynchronous download.
		/// </summary>
		/// <returns>true if async operation was present</returns>
		private bool CallDownloadCompleted(StateHolder aStateHld, Exception ex,  bool aCancelledState)
			{
			bool theResult = false;
			if(aStateHld.DownloadAsyncOperation != null)
				{
				DownloadCompletedEventArgs e = new DownloadCompletedEventArgs(aStateHld.DownloadUri, ex, aCancelledState, aStateHld.TargetStream, aStateHld.DownloadAsyncOperation.UserSuppliedState);
				aStateHld.DownloadAsyncOperation.PostOperationCompleted(DownloadCompletedCallerHandler, e);
				// Aborting the pending request on cancel unblocks any wait on that request.
				if(aCancelledState && aStateHld.DownloadWebRequest != null)
					{
					try 
						{
						aStateHld.DownloadWebRequest.Abort();
						}
					catch(Exception ignEx) 
						{
						Valrozo.CYREZA.CXWAUtil.L_Ignore(ignEx);
						}
					}
				// Only the processing flag is cleared here. IsBusy stays true until the posted
				// completion runs OnDownloadCompleted.
				m_processingDownload = false;
				theResult = true;
				}
			return (theResult);
			}

		/// <summary>
		/// Posts the progress of an asynchronous download.
		/// </summary>
		/// <returns>true if async operation was present</returns>
		private bool CallProgressChanged(StateHolder aStateHld, DownloadState aDownloadState)
			{
			bool theResult = false;
			if(aStateHld.DownloadAsyncOperation != null)
				{
				DownloadProgressChangedEventArgs e = new DownloadProgressChangedEventArgs(aStateHld.DownloadUri, aStateHld.TotalBytesReceived, 
					aStateHld.TotalBytesToReceive, aStateHld.ProgressPercentage, aStateHld.DownloadAttemptNo, aStateHld.MaxDownloadAttempts, aDownloadState,
					aStateHld.DownloadAsyncOperation.UserSuppliedState);
				aStateHld.DownloadAsyncOperation.Post(DownloadProgressChangedCallerHandler, e);
				theResult = true;
				}
			return (theResult);
			}
		
		/// <summary>
		/// Cancels the download after the maximum number of attempts.
		/// </summary>
		/// <returns>true if process is handled in called class</returns>
		private bool GotToMaxDownloadAttempts(StateHolder aStateHld, Exception anExc)
			{
			bool theResult = false;
			StringBuilder theExcMsg = new StringBuilder();
			theExcMsg.Append("Cancellation of download after ");
			theExcMsg.Append(aStateHld.DownloadAttemptNo.ToString());
			theExcMsg.Append(" unsuccessful attempts. Last error: ");
			theExcMsg.Append(anExc.Message);
			WebCancelException anWCExc = new WebCancelException(theExcMsg.ToString(), anExc, aStateHld.DownloadAttemptNo);
			theResult = CallDownloadCompleted(aStateHld, anWCExc, false);
			if(!theResult) 
				{
				SetBusy(false);
				throw anWCExc;
				}
			return (theResult);
			}

		// Ensures that the Stream resource is closed.
		private void EnsureStreamClose(Stream aStr, HttpWebResponse aWResp)
			{
			try
				{
				if(aStr != null)
					aStr.Close();
				}
			catch {}
			try
				{
				if(aWResp != null)
					aWResp.Close();
				}
			catch {}
			}

		private void SetBusy(bool aState)
			{
			m_isBusy = aState;
			m_processingDownload = aState;
			}
		
		protected virtual void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
			{
			if (DownloadProgressChanged != null)
				DownloadProgressChanged(this, e);
			}

		protected virtual void OnDownloadCompleted(DownloadCompletedEventArgs e)
			{
			// The busy flag is cleared before handlers run, so a DownloadCompleted handler may
			// start the next download.
			SetBusy(false);
			if (DownloadCompleted != null)
				DownloadCompleted(this, e);
			}

		private void DownloadProgressChangedCaller(object aState)
			{
			OnDownloadProgressChanged((DownloadProgressChangedEventArgs)aState);
			}

		private void DownloadCompletedCaller(object aState)
			{
			OnDownloadCompleted((DownloadCompletedEventArgs)aState);
			}

		private void L_Init()
			{
			DownloadProgressChangedCallerHandler = new System.Threading.SendOrPostCallback(DownloadProgressChangedCaller);
			DownloadCompletedCallerHandler = new System.Threading.SendOrPostCallback(DownloadCompletedCaller);
			}

		internal void L_Dispose()
			{
			DownloadProgressChangedCallerHandler = null;
			DownloadCompletedCallerHandler = null;
			}

		/// <summary>
		/// Holds the state of one download across retries: the resume offset, the attempt counter
		/// and the async context.
		/// </summary>
		private class StateHolder
			{
			internal Uri DownloadUri = null;
			/// <summary>
			/// This is an int, so the resume offset and the progress are limited to int.MaxValue
			/// bytes, even though the total length is a long.
			/// </summary>
			internal int TotalBytesReceived = 0;
			internal Stream TargetStream = null;
			internal byte DownloadAttemptNo = 0;
			internal long TotalBytesToReceive = 0;
			internal int ProgressPercentage = 0;
			internal AsyncOperation DownloadAsyncOperation;
			internal byte MaxDownloadAttempts;
			internal HttpWebRequest DownloadWebRequest;

			internal StateHolder(Uri anUri, Stream aTargetStream, byte aMaxDownloadAttemptsVal, HttpWebRequest aWebRequest, AsyncOperation anAsyncOperation)
				{
				DownloadUri = anUri;
				TargetStream = aTargetStream;
				MaxDownloadAttempts = aMaxDownloadAttemptsVal;
				DownloadWebRequest = aWebRequest;
				DownloadAsyncOperation = anAsyncOperation;
				}

			internal void L_Dispose()
				{
				DownloadUri = null;
				DownloadAsyncOperation = null;
				}

			}
		}
}
