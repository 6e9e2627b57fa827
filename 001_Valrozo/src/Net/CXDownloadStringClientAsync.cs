/*
 * Defines three read-only event-argument types for downloads. One reports a finished file download
 * with its URI, file name, error and cancelled flag. One extends ProgressChangedEventArgs with
 * byte counts, attempt numbers and a DownloadState. One extends AsyncCompletedEventArgs with the
 * target stream.
 */
using System;
using System.Net;
using System.IO;
using System.Web;

namespace Valrozo.Net
{
	public class FileDownloadCompletedEventArgs : EventArgs
	{
		public readonly Uri DownloadUri;
		public readonly string FileName;
		public readonly Exception DownloadException;
		public readonly bool Cancelled;
		
		public FileDownloadCompletedEventArgs(Uri anUri, string aFileName, Exception aDownloadException, bool aCancelledState)
		{
			DownloadUri = anUri;
			FileName = aFileName;
			DownloadException = aDownloadException;
			Cancelled = aCancelledState;
		}
	}

	public class DownloadProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
	{
		public readonly Uri DownloadUri;
		public readonly long BytesReceived;
		public readonly long TotalBytes;
		public readonly int AttemptNo;
		public readonly int MaxAttempts;
		public readonly DownloadState DownloadState;
		
		/// <summary>
		/// The percentage and user state go to ProgressChangedEventArgs, which exposes them as
		/// ProgressPercentage and UserState; the other values are stored here.
		/// </summary>
		public DownloadProgressChangedEventArgs(Uri aUri, long aBytesReceivedVal, long aTotalBytesVal, int aProgressPercentageVal, int anAttemptNoVal, 
		                                        int aMaxAttemptVal, DownloadState aDownloadState,  object aUserState) : 
			base(aProgressPercentageVal, aUserState)
		{
			DownloadUri = aUri;
			BytesReceived = aBytesReceivedVal;
			TotalBytes = aTotalBytesVal;
			AttemptNo = anAttemptNoVal;
			MaxAttempts = aMaxAttemptVal;
			this.DownloadState = aDownloadState;
		}
	}
	
	public class DownloadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
	{
		public readonly Uri DownloadUri;
		public readonly Stream TargetStream;
		
		/// <summary>
		/// Error, cancellation and user state are kept by AsyncCompletedEventArgs; this class only
		/// adds the URI and the stream.
		/// </summary>
		public DownloadCompletedEventArgs(Uri aUri, Exception anError, bool aCancelledState, Stream aTargetStream, object aUserState) : base(anError, aCancelledState, aUserState)
		{
			DownloadUri = aUri;
			TargetStream = aTargetStream;
		}
	}
}
