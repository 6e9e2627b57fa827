/*
 * Highlights the bracket that matches the character before the caret, or the last selected
 * character, and searches on a BackgroundWorker so that typing is not blocked. When highlighting
 * is enabled, a selection change cancels any pending search and asks the three bracket policies in
 * order for search arguments. It then starts the worker, or, if the worker is still busy, a 100 ms
 * timer that retries until the worker is free. Each cancellation increments a run number stamped
 * on the arguments, so a result that finishes after a newer request is discarded. Key presses and
 * external or mouse text changes only cancel the search and clear the highlight.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


using Valrozo.TextEdit.Text;

namespace Valrozo.TextEdit.Highlight
{
	public class BracketHighlightCtlr
	{
		private CodeEditor m_codeEditor;
		// The BackgroundWorkers uses an index not a Location, so we store the initial 
		// search index in the worker args
		private List<BracketHighlightPolicy> m_bracketPolicies;

		private BackgroundWorker m_bracketSearcher;
		/// <summary>
		/// The current run number; only results that carry this value are applied.
		/// </summary>
		private int m_currRunNo;
		private System.Windows.Forms.Timer m_searchTimer;
		private BracketHighlightWorkerArgs m_currBracketSearchArgs;

		private bool m_isDisposing;


		public BracketHighlightCtlr(CodeEditor aCodeEditor)
		{
			L_Init(aCodeEditor);

		}

		public void L_Dispose()
		{
			// The null check makes a second call do nothing, because the editor reference is
			// cleared at the end.
			if (m_codeEditor != null)
			{
				// Set first, so that a completion event arriving during or after teardown is
				// ignored.
				m_isDisposing = true;

				m_searchTimer.Stop();
				m_searchTimer.Tick -= new EventHandler(OnTick_searchTimer);


				m_codeEditor.TextControl.CXSelectionChangedEvent -= new EventHandler(OnSelectionChanged_codeEditor);

				m_codeEditor.TextControl.CXBeforeExternalTextChangeEvent -=
					new EventHandler(OnCXActionForCancelSearcher);
				m_codeEditor.TextControl.CXBeforeStnMouseTextChangeEvent -=
					new EventHandler(OnCXActionForCancelSearcher);

				m_codeEditor.TextControl.KeyDown -= new System.Windows.Forms.KeyEventHandler(OnCXActionForCancelSearcher);

				foreach (BracketHighlightPolicy policy in m_bracketPolicies)
				{
					policy.L_Dispose();
				}
				m_bracketPolicies.Clear();
				m_bracketPolicies = null;




				if (m_bracketSearcher.IsBusy)
				{
					m_bracketSearcher.CancelAsync();
				}

				m_bracketSearcher.DoWork -= new DoWorkEventHandler(OnDoWork_backgroundWorker);
				m_bracketSearcher.RunWorkerCompleted -=
					new RunWorkerCompletedEventHandler(OnRunWorkerCompleted_backgroundWorker);

				m_bracketSearcher.Dispose();
				m_searchTimer.Dispose();

				if (m_currBracketSearchArgs != null)
				{
					m_currBracketSearchArgs.L_Dispose();
					m_currBracketSearchArgs = null;
				}

				m_bracketSearcher = null;
				m_searchTimer = null;

				//set back reference to null
				m_codeEditor = null;
			}
		}

		private void L_Init(CodeEditor aCodeEditor)
		{
			m_codeEditor = aCodeEditor;
			m_isDisposing = false;

			m_currRunNo = 0;

			m_bracketPolicies = new List<BracketHighlightPolicy>();
			m_bracketPolicies.Add(new BracketHighlightPolicy('(', ')'));
			m_bracketPolicies.Add(new BracketHighlightPolicy('{', '}'));
			m_bracketPolicies.Add(new BracketHighlightPolicy('[', ']'));

			// see if the selection has changed or if there's something typed
			m_codeEditor.TextControl.CXSelectionChangedEvent += new EventHandler(OnSelectionChanged_codeEditor);

			m_codeEditor.TextControl.CXBeforeExternalTextChangeEvent +=
				new EventHandler(OnCXActionForCancelSearcher);
			m_codeEditor.TextControl.CXBeforeStnMouseTextChangeEvent +=
				new EventHandler(OnCXActionForCancelSearcher);

			m_codeEditor.TextControl.KeyDown += new System.Windows.Forms.KeyEventHandler(OnCXActionForCancelSearcher);


			// instantiate the background worker
			m_bracketSearcher = new BackgroundWorker();
			m_bracketSearcher.WorkerSupportsCancellation = true;

			m_bracketSearcher.DoWork += new DoWorkEventHandler(OnDoWork_backgroundWorker);
			m_bracketSearcher.RunWorkerCompleted +=
				new RunWorkerCompletedEventHandler(OnRunWorkerCompleted_backgroundWorker);

			// we wait until there is no modification after 100 ms, this speeds things up when the user is typing

			m_searchTimer = new System.Windows.Forms.Timer();
			m_searchTimer.Interval = 100;
			m_searchTimer.Tick += new EventHandler(OnTick_searchTimer);
		}

		private void SetCurrentWorkerArgs(BracketHighlightWorkerArgs workerArgs)
		{
			if (m_searchTimer.Enabled)
			{
				m_searchTimer.Stop();
			}

			// The previous arguments are disposed only after the field points at the new ones.
			BracketHighlightWorkerArgs toDispose = m_currBracketSearchArgs;

			m_currBracketSearchArgs = workerArgs;

			if (toDispose != null)
			{
				toDispose.L_Dispose();
			}
		}

		private void SetHighlightAsync(BracketPairLocation aHighlightPair, int aRunNo)
		{
			if (m_codeEditor != null)
			{
				// in case someone actually called this manually and there are several outstanding calls on the message 
				// queue that invoke it
				if (aRunNo == m_currRunNo)
				{
					// An invalid pair clears the highlight instead of showing it.
					if (aHighlightPair.IsValid)
					{
						m_codeEditor.BracketHighlight = aHighlightPair;
					}
					else
					{
						m_codeEditor.BracketHighlight = null;
					}
				}
			}
		}

		private void FindBracketPairAsync(int aRunNo)
        {
			// The index of the last selected character, or of the one before the caret when
			// nothing is selected; for example, start 10 and length 0 give 9. Index 0, or -1 for a
			// caret at the very start, clears the highlight.
			int selEnd = m_codeEditor.SelectionStart + m_codeEditor.SelectionLength - 1;


			if (selEnd > 0)
			{
				// The search text is the editor's current string wrapped in a provider, taken here
				// on the UI thread.
				SimpleTextProvider tp = new SimpleTextProvider(m_codeEditor.Text,
					m_codeEditor.FormattingPolicy);
				BracketHighlightWorkerArgs workerArgs = null;

				// The first policy that returns arguments wins, so parentheses are checked before
				// braces and braces before brackets.
				foreach (BracketHighlightPolicy bhP in m_bracketPolicies)
				{
					workerArgs = bhP.GetBracketSearchWorkerArgs(tp, selEnd);
					if (workerArgs != null)
					{
						break;
					}
				}

				if (workerArgs != null)
				{
					workerArgs.RunNo = aRunNo;
					SetCurrentWorkerArgs(workerArgs);

					if (!m_bracketSearcher.IsBusy)
					{
						m_bracketSearcher.RunWorkerAsync(workerArgs);
					}
					else
					{
						// A busy worker is not restarted; once it is idle, the timer launches the
						// stored arguments, so only the latest request runs.
						m_searchTimer.Start();
					}
				}
				else
				{
					m_codeEditor.BracketHighlight = null;
				}
			}
			else
			{
				m_codeEditor.BracketHighlight = null;
			}

		}

		private void CancelAsyncBracketSearcher()
		{
			NextRunNo();

			if (m_searchTimer.Enabled)
			{
				m_searchTimer.Stop();
			}

			if (m_bracketSearcher.IsBusy)
			{
				m_bracketSearcher.CancelAsync();
			}
			m_codeEditor.BracketHighlight = null;
		}

		private int NextRunNo()
		{
			// Wraps from int.MaxValue to int.MinValue instead of overflowing.
			if (m_currRunNo < int.MaxValue)
			{
				m_currRunNo++;
			}
			else
			{
				m_currRunNo = int.MinValue;
			}
			return m_currRunNo;
		}

		/// <summary>
		/// Async support methods
		/// </summary>
		private void OnSelectionChanged_codeEditor(object sender, EventArgs e)
		{
			if (m_codeEditor.EditorProperties.DoBracketHighlight)
			{
				// Cancelling first increments the run number, so the search started next carries
				// the new value.
				CancelAsyncBracketSearcher();

				FindBracketPairAsync(m_currRunNo);
			}
		}

		private void OnCXActionForCancelSearcher(object sender, EventArgs e)
		{
			CancelAsyncBracketSearcher();
		}

		private void OnRunWorkerCompleted_backgroundWorker(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!m_isDisposing)
			{
				// Worker errors are rethrown on the thread where the completion event is raised.
				if (e.Error != null)
				{
					throw e.Error; // rethrow the error - it should already be an STN exception
				}

				if (!e.Cancelled)
				{
					BracketHighlightWorkerResult workerResult = e.Result as BracketHighlightWorkerResult;
					if (workerResult != null)
					{
						BracketPairLocation result = null;
						// The location takes the starting index first for a forward search and the
						// found index first for a backward one.
						if (workerResult.IsForwardSearch)
						{
							result = new BracketPairLocation(workerResult.InitialIndex, workerResult.BracketIdx);
						}
						else
						{
							result = new BracketPairLocation(workerResult.BracketIdx, workerResult.InitialIndex);
						}
						SetHighlightAsync(result, workerResult.RunNo);
					}
				}
			}
		}

		private void OnDoWork_backgroundWorker(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;
			BracketHighlightWorkerArgs args = e.Argument as BracketHighlightWorkerArgs;

			// Runs on the worker thread; the search receives the worker and its event args,
			// through which cancellation can be signalled.
			if (args.IsForwardSearch)
			{
				int foundIdx = m_codeEditor.FormattingPolicy.FindMatchingBracketForward(args.TextProvider,
					args.OpenBracketChar, args.CloseBrachetChar, args.StartIndex, worker, e);

				e.Result = new BracketHighlightWorkerResult(args.RunNo, args.InitialIndex, foundIdx, true);
			}
			else
			{
				// backward search
				int foundIdx = m_codeEditor.FormattingPolicy.FindMatchingBracketBackward(args.TextProvider,
					args.OpenBracketChar, args.CloseBrachetChar, args.StartIndex, worker, e);
				e.Result = new BracketHighlightWorkerResult(args.RunNo, args.InitialIndex, foundIdx, false);
			}
		}

		private void OnTick_searchTimer(object sender, EventArgs e)
		{
			// Each tick retries until the worker is idle, then starts the latest arguments and
			// stops the timer.
			if (!m_bracketSearcher.IsBusy)
			{
				m_bracketSearcher.RunWorkerAsync(m_currBracketSearchArgs);
				m_searchTimer.Stop();
			}
		}
	}


}
