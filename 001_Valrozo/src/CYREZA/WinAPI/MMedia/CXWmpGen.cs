/*
 * Adapts an abstract Windows Media Player binding to the generic media player base. Playback
 * commands, position moves and opening or closing media are turned into calls on abstract hooks,
 * which a derived class implements for a concrete player. Positions reach the player in seconds as
 * a double and are kept here in milliseconds, with clamping to the play range and the media
 * length. While MovePosition re-seats the player it raises a flag, which derived classes can read
 * through PreventWmpPosChangeEvent. Errors end in ShowMediaError, which can show a message box and
 * then disconnects the player.
 */
using System;
using System.ComponentModel;
using System.Text;

using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.CYREZA.WinAPI.MMedia
{
	public abstract class CXWmpGen : CXMMediaGen
	{
		private bool m_preventWmpPosChangeEvent;

		#region Funcs

		protected abstract void DisconnectWmpPlayer();
		protected abstract void RegisterNewWmpPlayer();
		protected abstract bool HasWmpPlayer { get; }

		protected abstract void StartWmpPlayer();
		protected abstract void StopWmpPlayer();
		protected abstract void PauseWmpPlayer();

		protected abstract double CurrentWmpPosition { get; set; }

		protected abstract void SetNewWmpMedia(String aFileName);
		protected abstract CXWmpItemInfo GetWmpItemInfo();
		#endregion

		public CXWmpGen(ISynchronizeInvoke aSyncObject) : base(aSyncObject)
		{}

		#region CloseConnection

		public override void ClosePlayer()
		{
			DisconnectWmpPlayer();
		}
		#endregion

		#region Base Properties

		public override MediaInterfaceType InterfaceType
		{
			get { return MediaInterfaceType.WMP; }
		}

		public override String FileSpecsInfo
		{
			get { return GetWmpMediaInfo(); }
		}

		public override int Volume
		{
			get { return 0;}
			set {}
		}

		/// <summary>
		/// Liefert die aktuelle Abspielposition in Millisekunden.
		/// Kann verwendet werden um an eine bestimmte Abspielposition zu gelangen.
		/// </summary>
		public override int Position
		{
			// Reads go through GetPosition. Writes go through MovePosition, which clamps the
			// value, restores the play state and fires the position event.
			get { return GetPosition(); }
			set { MovePosition(value); }
		}
		#endregion

		#region Core Methods

		public override void Pause()
		{
			// Resuming runs in this order: flag, state event, timer, player. Pausing stops the
			// timer first and reports the player's own position before Paused is set.
			if (HasWmpPlayer)
			{
				if (Paused)
				{
					Paused = false;
					OnStateChangedEvent();
					RunTimer();
					StartWmpPlayer();
				}
				else
				{
					StopTimer();
					PauseWmpPlayer();
					FirePositionChangedEvent(CorePlayerPosition);
					Paused = true;
					OnStateChangedEvent();
				}
			}
		}

		public override void Stop()
		{
			if (CanStop)
			{
				// The timer, the player and the flags are cleared before Position is set, so
				// MovePosition sees Playing false and only seeks. StopToStart picks the range
				// start; otherwise the timer's position is kept.
				if (InRun)
				{
					StopTimer();
					StopWmpPlayer();
					Paused = false;
					Playing = false;
					InLoop = false;

					if (StopToStart) {
						Position = GetMinPos();
					} else {
						Position = TimerPosition;
					}
				}
				else
				{
					Position = GetMinPos();
				}			
				OnStateChangedEvent();
			}
		}

		public override bool CanPlay
		{
			get { return base.CanPlay && HasWmpPlayer; }
		}

		public override bool CanPause
		{
			get { return base.CanPause && HasWmpPlayer; }
		}

		public override bool CanStop
		{
			get { return base.CanStop && HasWmpPlayer; }
		}

		public override bool CanMovePosition
		{
			get { return base.CanMovePosition && HasWmpPlayer; }
		}
		#endregion

		#region UI-Connector

		protected override void Open(String aFileName)
		{
			// The old name and length are cleared and any player is disconnected first. A null or
			// empty name therefore leaves no player connected, and only a non-empty name registers
			// a new player and loads the media.
			SetFileName(null); Length = 0;

			if (HasWmpPlayer)
				DisconnectWmpPlayer();

			if (!String.IsNullOrEmpty(aFileName))
			{					
				RegisterNewWmpPlayer();
				SetNewWmpMedia(aFileName);
				IsOpen = true;
				SetFileName(aFileName);
			}
		}

		protected override void Play(bool repeat)
		{
			if (CanPlay)
			{
				int curPos = CorePlayerPosition;
				int minPos = GetMinPos();
				int lastPos= GetMaxPos();

				// A position outside [min, max) restarts at min. For example, with min 0 and max
				// 60000 ms, a player at 60000 is moved back to 0 before starting.
				if (curPos < minPos || curPos >= lastPos) 
				{
					curPos = minPos;
					Position = curPos;
				}
				Paused = false;
				Playing = true;
				InLoop = repeat;
				OnStateChangedEvent();
				RunTimer();
				StartWmpPlayer();
			}
		}

		protected override void MovePosition(int aPos)
		{
			int curPosition = aPos;

			if (CanMovePosition)
			{
				int minPos = GetMinPos();
				int lastPos= GetMaxPos();

				// Clamps the value to [min, max]; SetPosition then clamps again to [0, Length].
				if (curPosition < minPos)
					curPosition = minPos;
				else if (curPosition >= lastPos) 
					curPosition = lastPos;

				// Set for the whole re-seat and cleared before the position event fires.
				m_preventWmpPosChangeEvent = true;
				// A playing player is stopped before seeking and restarted afterwards. If it is
				// paused, it is left stopped and all play flags are cleared instead.
				if (Playing) {
					StopTimer();
					StopWmpPlayer();
				}
				SetPosition(curPosition);
				// prev. state
				if (Playing) {
					if (!Paused) {
						RunTimer();
						StartWmpPlayer();
					} else {
						StopWmpPlayer();
						Paused  = false;
						Playing = false;
						InLoop  = false;
						OnStateChangedEvent();
					}
				}
				m_preventWmpPosChangeEvent = false;

				// The event carries the clamped value, so a request of -500 is reported as min.
				FirePositionChangedEvent(curPosition);
			}
		}

		protected override void CorePlayerStop()
		{
			if (HasWmpPlayer)
				StopWmpPlayer();
		}

		protected override int CorePlayerPosition
		{
			// Converts the player's seconds to milliseconds, truncating, so 12.3456 s gives 12345.
			get { return (int)(CurrentWmpPosition * 1000); }
			set { SetPosition(value); }
		}

		protected override bool GetsEndOfMediaEvent
		{
			get { return true; }
		}

		#endregion

		#region Helper

		private int GetPosition()
		{
			int retVal = 0;

			// While pausing is possible, the timer's position is reported instead of the player's.
			// Without a player the result is 0.
			if (CanPause)
				retVal = TimerPosition;
			else if (HasWmpPlayer)
				retVal = CorePlayerPosition;

			return retVal;
		}

		private void SetPosition(int aValue)
		{
			int newValue = aValue;

			// With a Length of 60000, 75000 becomes 60.0 seconds and -20 becomes 0.0.
			if (newValue < 0)
				newValue = 0;
			else if (newValue > Length)
				newValue = Length;

			CurrentWmpPosition = (double)(newValue / 1000d);
		}

		protected bool PreventWmpPosChangeEvent
		{
			get { return m_preventWmpPosChangeEvent; }
		}
		#endregion

		#region Static Helpers

		protected void ShowMediaError(int anErrorCode, String aSourceUrl, bool showMsgBox)
		{
			if (showMsgBox)
			{
				// Shows the code in decimal and hex: 255 gives "255 : FF" and -1 gives "-1 :
				// FFFFFFFF". A code of 0 prints nothing before the colon.
				String formatCode = String.Format("{0:#} : {0:X}", anErrorCode);

				StringBuilder msg = new StringBuilder();
				String formatSrcUrl = CXResMan.RTM.GetString("msgMMediaErrWmpHnt");
				formatSrcUrl = String.Format(formatSrcUrl, aSourceUrl);
				msg.Append(formatSrcUrl);
				msg.Append("\n\n");
				msg.Append(formatCode);
				msg.Append("\n\n");
				msg.Append(CXResMan.RTM.GetString("msgMMediaErrWmpHnt2"));

				CXMessageBox.ShowMessage(CXIconType.Warning,
					CXResMan.RTM.GetString("msgMMediaErrWmp"),
					msg.ToString(), CXMessageType.Close, (Valrozo.CYREZA.Help.ICXHelpTopic)null);
			}
			// Disconnecting and the state event run whether or not the message box was shown.
			DisconnectWmpPlayer();
			OnStateChangedEvent();
		}
		#endregion

		private String GetWmpMediaInfo()
		{
			String mediaInfo = null;

			CXWmpItemInfo wmpInfo = GetWmpItemInfo();
			if (wmpInfo != null)
			{
				StringBuilder txt = new StringBuilder();
				txt.Append(wmpInfo.FileType);

				String brStr = wmpInfo.BitRate;
				String brPostFix = " bps";
				if (!String.IsNullOrEmpty(brStr))
				{
					try
					{
						// Parses bits per second and rounds to kbps, so "128000" gives "128 kbps".
						// A rate of 500 or less rounds to 0 and stays in bps, and an unparsable
						// string is shown as it is with " bps".
						int br = Int32.Parse(brStr);
						br = (int)Math.Round(br / 1000d);
						if (br > 0)
						{
							brStr = br.ToString();
							brPostFix = " kbps";
						}
					}
					catch {}
					txt.Append("; ");
					txt.Append(brStr); txt.Append(brPostFix);
				}

				String isVbr = wmpInfo.IsVBR;
				if (isVbr != null && isVbr.ToLower() == "true")
				{
					txt.Append("(VBR)");
				}
				String chanCt = wmpInfo.ChannelCount;
				if (!String.IsNullOrEmpty(chanCt))
				{
					txt.Append("; ");
					txt.Append(chanCt); txt.Append(" Channels");
				}

				// The result looks like "MP3; 128 kbps(VBR); 2 Channels". It is null when there is
				// no item info or nothing was appended.
				if (txt.Length > 0)
				{
					mediaInfo = txt.ToString();
				}
			}
			return mediaInfo;
		}
	}
}
