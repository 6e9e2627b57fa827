namespace Valrozo.CYREZA.Utils.Screenshot {

    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Summary description for CXImageBuilder.
    /// </summary>
    public class CXImageBuilder {
        #region Private instance members

        private CXMagnifier m_magnifier;

        private BackgroundWorker m_bgwImageBuilder;

        private int m_currRunNo;

        private Timer m_buildTimer;

        private CXImageBuilderWorkerArgs m_imBldWorkerArgs;

        private Bitmap m_croppedImage;

        private Pen m_helpLineBack;
        private Pen m_helpLineFore;

        private bool m_isDisposing;

        #endregion Private instance members

        #region C'tor / D'tor

        /// <summary>
        /// Builds magnified previews on a BackgroundWorker. Each request gets a run number, and the
        /// magnifier hears only about the run that is still the latest.
        /// </summary>
        public CXImageBuilder(CXMagnifier aMagnifier) {
            L_Init(aMagnifier);
        }

        /// <summary>
        /// The m_magnifier check makes repeat calls do nothing. m_isDisposing is set first so a
        /// completion event arriving late neither throws nor reports to the magnifier.
        /// </summary>
        public void L_Dispose() {
            if (m_magnifier != null) {

                m_isDisposing = true;

                m_buildTimer.Stop();
                m_buildTimer.Tick -= new EventHandler(OnTick_buildTimer);

                // Cancels only a running job that was not already asked to stop; the job stops at
                // its next cancellation check.
                if (m_bgwImageBuilder.IsBusy && !m_bgwImageBuilder.CancellationPending)
                    m_bgwImageBuilder.CancelAsync();

                m_bgwImageBuilder.DoWork -= new
                    DoWorkEventHandler(OnDoWork_backgroundWorker);
                m_bgwImageBuilder.RunWorkerCompleted -= new
                    RunWorkerCompletedEventHandler(OnRunWorkerCompleted_backgroundWorker);

                m_bgwImageBuilder.Dispose();
                m_buildTimer.Dispose();

                if (m_imBldWorkerArgs != null) {

                    m_imBldWorkerArgs.L_Dispose();
                    m_imBldWorkerArgs = null;
                }

                DisposeScreenImage();

                m_helpLineBack.Dispose();
                m_helpLineBack = null;
                m_helpLineFore.Dispose();
                m_helpLineFore = null;

                m_bgwImageBuilder = null;
                m_buildTimer = null;
                m_magnifier = null;
            }
        }

        private void DisposeScreenImage() {

            if (m_croppedImage != null) {
                m_croppedImage.Dispose();
                m_croppedImage = null;
            }
        }

        private void L_Init(CXMagnifier aMagnifier) {

            m_magnifier = aMagnifier;
            m_isDisposing = false;
            m_currRunNo = 0;

            m_helpLineBack = CXChooseView.GetNewHelpLineBackground();
            m_helpLineFore = CXChooseView.GetNewHelpLineForeground();

            m_bgwImageBuilder = new BackgroundWorker();
            m_bgwImageBuilder.WorkerSupportsCancellation = true;

            m_bgwImageBuilder.DoWork += new
                DoWorkEventHandler(OnDoWork_backgroundWorker);
            m_bgwImageBuilder.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnRunWorkerCompleted_backgroundWorker);

            m_buildTimer = new Timer();
            // While the worker is busy, this timer checks every 100 ms and then starts the latest
            // stored request.
            m_buildTimer.Interval = 100;
            m_buildTimer.Tick += new EventHandler(OnTick_buildTimer);
        }

        #endregion C'tor / D'tor

        #region Private methods

        /// <summary>
        /// The cropped bitmap is sized only here, so this must run again after PadWidth changes.
        /// With PadWidth 10 it is 21 by 21 pixels.
        /// </summary>
        internal void SyncCroppedImage() {

            DisposeScreenImage();
            int extAWT = SourceImageExtension;
            m_croppedImage = new Bitmap(extAWT, extAWT);
        }

        /// <summary>
        /// The run number must already be advanced by CancelAsyncImageBuilder, so that older runs
        /// no longer match m_currRunNo.
        /// </summary>
        private void BuildPreviewAsync(int aRunNo, Point aRefPoint, Image aSourceImage, Bitmap aPreviewImage, Point aHlpLinesCenter) {

            // arguments have to be stored until worker has finished its job:
            CXImageBuilderWorkerArgs workerArgs =
                new CXImageBuilderWorkerArgs(aRunNo, aRefPoint, aSourceImage, aPreviewImage, aHlpLinesCenter);

            // store arguments in inner state:
            SetCurrentWorkerArgs(workerArgs);

            // A busy worker cannot take a second job, so the request waits in m_imBldWorkerArgs. A
            // later request replaces it, so the requests in between are never built.
            if (!m_bgwImageBuilder.IsBusy)
                m_bgwImageBuilder.RunWorkerAsync(workerArgs); // start asynchronous calculation
            else // wait until the calculation ist finished:
                m_buildTimer.Start();
        }

        /// <summary>
        /// The timer is stopped before the arguments are swapped, so a tick cannot start a run with
        /// the arguments being replaced.
        /// </summary>
        private void SetCurrentWorkerArgs(CXImageBuilderWorkerArgs workerArgs) {

            // stop the timer:
            if (m_buildTimer.Enabled) // Motto: Never let a timer ticking after its time!
                m_buildTimer.Stop();

            // save the reference to the old (if any):
            CXImageBuilderWorkerArgs oldWorkerArgs = m_imBldWorkerArgs;

            // memorize the given reference:
            m_imBldWorkerArgs = workerArgs;

            // dispose the old:
            if (oldWorkerArgs != null)
                oldWorkerArgs.L_Dispose();
        }

        private void SetMagnifiedImageAsync(int aRunNo) {

            if (m_magnifier != null)
                // set this image only if the image-builder-thread is up to date:
                if (aRunNo == m_currRunNo)
                    m_magnifier.SetPreviewImageBuildEnded(true);
        }

        private void SetMagnifiedImageAsyncCancel() {

            // A refresh clears the old image when the new one did not get finished.
            if (m_magnifier != null) {
                // refresh the Magnifier-control to clear the old image when it
                // was not finished generating the new one:
                m_magnifier.Refresh();
            }
        }

        /// <summary>
        /// The run number is advanced even when nothing is running, so any result still in flight
        /// no longer counts as current.
        /// </summary>
        private void CancelAsyncImageBuilder() {

            NextRunNo();

            if (m_buildTimer.Enabled)
                m_buildTimer.Stop();

            if (m_bgwImageBuilder.IsBusy && !m_bgwImageBuilder.CancellationPending) {
                m_bgwImageBuilder.CancelAsync();
                SetMagnifiedImageAsyncCancel();
            }
        }
        #region run number functions

        /// <summary>
        /// Wraps from int.MaxValue to int.MinValue instead of overflowing. Only equality with
        /// m_currRunNo matters, so the wrap does no harm.
        /// </summary>
        private int NextRunNo() {
            // If it is overrun then firstly start with min again.
            // There are anyways so many runs necessary that this situation
            // is auch improbable whatsoever.
            if (m_currRunNo < int.MaxValue) {
                m_currRunNo++;
            } else {
                m_currRunNo = int.MinValue;
            }

            return m_currRunNo;
        }

        #endregion run number functions

        private int SourceImageExtension {
            get {
                // The area is the pad radius on both sides plus the center pixel. PadWidth 10
                // gives 10 * 2 + 1 = 21.
                return m_magnifier.PadWidth * 2 + 1;
            }
        }

        #endregion Private methods

        #region Working methods

        // This method is called from the asynchronous DoWork-event handler and contains the code
        // that will start from within the asynchronous thread:
        private void ComputePreview(Point aRefPoint, Image aSourceImage, Bitmap aPreviewImage, Point aHlpLinesCenter, BackgroundWorker worker, DoWorkEventArgs e) {

            // This runs on the worker thread. Cancellation is checked before cropping, after
            // cropping and for every preview pixel.
            if (worker.CancellationPending) {
                e.Cancel = true;
                return;
            }

            int extAWT = SourceImageExtension; // area weight and height
            int areaRadius = m_magnifier.PadWidth; // radius of the area

            // 1st step: crop out the part of the screen which is focused by the pad

            using (Graphics grfx = Graphics.FromImage(m_croppedImage)) {
                // Parts of the source rectangle that lie outside the source image are not drawn,
                // so they stay black.
                grfx.Clear(Color.Black);

                Rectangle destRect = new Rectangle(0, 0, extAWT, extAWT);
                // The source rectangle is centered on the reference point. Point (100, 50) with
                // radius 10 covers x 90 to 110 and y 40 to 60.
                Rectangle sourceRect = new Rectangle(aRefPoint.X - areaRadius, aRefPoint.Y - areaRadius, extAWT, extAWT);
                grfx.DrawImage(aSourceImage, destRect, sourceRect, GraphicsUnit.Pixel);

                if (worker.CancellationPending)
                    e.Cancel = true;

                if (!e.Cancel) {
                    PaintHelpLines(grfx, aHlpLinesCenter, sourceRect, destRect);
                }
            }

            if (e.Cancel)
                return;

            // 2nd step: calculate the magnified image:

            // go through all pixels of the source image:
            for (int x = 0; x < extAWT; x++) {
                for (int y = 0; y < extAWT; y++) {

                    // GetPixel reads from the shared cropped bitmap, so it must not be resized by
                    // SyncCroppedImage while a run is active.
                    Color curr = m_croppedImage.GetPixel(x, y);

                    SetPreviewPixels(x, y, curr, aPreviewImage, worker, e);

                    if (e.Cancel)
                        break;
                }
                if (e.Cancel)
                    break;
            }
        }

        /// <summary>
        /// Each source pixel fills a factor by factor block. With factor 4, pixel (2, 3) fills x 8
        /// to 11 and y 12 to 15. The preview must be at least 21 * 4 pixels wide and high for
        /// PadWidth 10.
        /// </summary>
        private void SetPreviewPixels(int x, int y, Color aPixel, Bitmap aPreviewImage, BackgroundWorker worker, DoWorkEventArgs e) {
            int factor = m_magnifier.Factor;
            for (int xx = 0; xx < factor; xx++) {
                for (int yy = 0; yy < factor; yy++) {

                    if (worker.CancellationPending) {
                        e.Cancel = true;
                        break;
                    }

                    // paint the magnified pixel:
                    aPreviewImage.SetPixel(x * factor + xx, y * factor + yy, aPixel);
                }
                if (e.Cancel)
                    break;
            }
        }

        private void PaintHelpLines(Graphics grfx, Point aHlpLinesCenter, Rectangle aSourceRect, Rectangle aDestRect) {
            // calculate the center of the help-lines in the bitmap:
            Point calcedHlpLinesCenter =
                new Point(aHlpLinesCenter.X - aSourceRect.X,
                aHlpLinesCenter.Y - aSourceRect.Y);
            // check if the center is inside the bitmap and paint the
            // help-lines if it is:
            if (calcedHlpLinesCenter.X >= 0 && calcedHlpLinesCenter.X < aDestRect.Width ||
                calcedHlpLinesCenter.Y >= 0 && calcedHlpLinesCenter.Y < aDestRect.Height) {

                CXChooseView.PaintHelpLines(grfx, calcedHlpLinesCenter, aDestRect.Size, m_helpLineBack, m_helpLineFore);
            }
        }

        #endregion Working methods

        #region backgroundWorker event handler

        // This event handler deals with the results of the background operation.
        private void OnRunWorkerCompleted_backgroundWorker(object sender, RunWorkerCompletedEventArgs e) {

            // Runs on the thread that started the worker. During disposal all results and errors
            // are ignored.
            if (!m_isDisposing) {
                // First, handle the case where an exception was thrown.
                if (e.Error != null)
                    throw e.Error;

                // Finally, handle the case where the operation succeeded.
                if (!e.Cancelled) {

                    // Result is set only for runs that were not cancelled, and the run number
                    // decides whether it is still relevant.
                    ImageBuilderWorkerResult result = e.Result as ImageBuilderWorkerResult;
                    if (result != null)
                        SetMagnifiedImageAsync(result.RunNo);
                }
            }
        }

        // CAUTION: handled in an asynchronous thread:
        private void OnDoWork_backgroundWorker(object sender, DoWorkEventArgs e) {

            // Must not touch controls. The arguments stay referenced in m_imBldWorkerArgs until
            // they are replaced.
            BackgroundWorker worker = sender as BackgroundWorker;
            CXImageBuilderWorkerArgs workerArgs = e.Argument as CXImageBuilderWorkerArgs;

            // do the job ...
            ComputePreview(
                workerArgs.RefPoint,
                workerArgs.SourceImage,
                workerArgs.PreviewImage,
                workerArgs.HlpLinesCenter,
                worker,
                e);

            if (!e.Cancel) {

                // communicate with the run number itself, which will be recognized
                // by the main-thread and will compared with its own current runnumber
                e.Result = new ImageBuilderWorkerResult(workerArgs.RunNo);
            }
        }

        #endregion backgroundWorker event handler

        private void OnTick_buildTimer(object sender, EventArgs e) {
            // Starts the most recently stored arguments and stops polling only after the worker
            // has really been started.
            if (!m_bgwImageBuilder.IsBusy) {
                m_bgwImageBuilder.RunWorkerAsync(m_imBldWorkerArgs);
                m_buildTimer.Stop();
            }
        }

		#region Public methods

		/// <summary>
		/// Creates the magnified image of the rectangle of the given source image taken around the given center.
		/// </summary>
		/// <remarks>
		/// This method is usually called frequently from the main thread and will build a
		/// new image in a background thread. If the main thread calls the method the second time
		/// before the thread has finished the first job, the first image building will be
		/// aborted.
		/// 
		/// Nevertheless, the main thread will be informed when the image got finished only when
		/// the last building-request was in fact successfully completed.
		/// </remarks>
		public void BuildPreview(Point aRefPoint, Image aSourceImage, Bitmap aPreviewImage, Point aHlpLinesCenter) {

			// Create the CroppedImage anew if ther is none yet:
			if(m_croppedImage == null)
				SyncCroppedImage();

			// cancel all running operations ...
			CancelAsyncImageBuilder();

			// ... and start the new one:
			BuildPreviewAsync(m_currRunNo, aRefPoint, aSourceImage, aPreviewImage, aHlpLinesCenter);
		}

        public void CancelImageBuilding() {
            CancelAsyncImageBuilder();
        }

		#endregion Public methods

	}
}
