/*
 * Holds the inputs for one image-building run (run number, reference point, source image, preview
 * bitmap and helper-lines center) and a result type that carries back only the run number, which
 * is the only link between a result and its arguments.
 */
using System.Drawing;

namespace Valrozo.CYREZA.Utils.Screenshot
{	
	public class CXImageBuilderWorkerArgs
	{
		private int m_runNo;
		private Point m_refPoint;
		private Image m_sourceImage;
		private Bitmap m_previewImage;
		private Point m_hlpLinesCenter;
		
        
		public CXImageBuilderWorkerArgs(
			int aRunNo,
			Point aRefPoint,
			Image aSourceImage,
			Bitmap aPreviewImage,
			Point aHlpLinesCenter)
		{
			m_runNo = aRunNo;
			m_refPoint = aRefPoint;
			m_sourceImage = aSourceImage;
			m_previewImage = aPreviewImage;
			m_hlpLinesCenter = aHlpLinesCenter;
		}
		
        
		/// <summary>
		/// Only drops the reference to the preview bitmap. The bitmap is not disposed here, and the
		/// source image reference is kept.
		/// </summary>
		public void L_Dispose()
		{
			m_previewImage = null;
		}

		public int RunNo
		{
			get { return m_runNo; }
		}

		public Point RefPoint
		{
			get { return m_refPoint; }
		}

		public Image SourceImage
		{
			get { return m_sourceImage; }
		}

		public Bitmap PreviewImage
		{
			get { return m_previewImage; }
		}

		public Point HlpLinesCenter
		{
			get { return m_hlpLinesCenter; }
		}
	}



	internal class ImageBuilderWorkerResult
	{
		internal readonly int RunNo;
		
		internal ImageBuilderWorkerResult(int aRunNo)
		{
			this.RunNo = aRunNo;
		}
	}
}
