/*
 * Adapts a WMPLib WindowsMediaPlayer to the CXWmpGen hooks. The base creates and drops the player
 * through RegisterNewWmpPlayer and DisconnectWmpPlayer, and it drives play, stop, pause, seeking
 * and media loading through the other overrides. Player events flow back into
 * FirePositionChangedEvent, ShowMediaError and GotToEndOfMedia, with WMP seconds turned into
 * milliseconds. The play, stop, pause, position and SetNewWmpMedia overrides use m_player without
 * a check, so they need a registered player.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WMPLib;

namespace Valrozo.CYREZA.WinAPI.MMedia {
	/// <summary>
	/// Windows media player audio adapter
	/// </summary>
	public class CXWmpAudio : CXWmpGen, ICXAudioPlayer, ICXMMGen, IDisposable	{
		private WindowsMediaPlayer m_player;
		
		public CXWmpAudio(ISynchronizeInvoke aSyncObject) : base(aSyncObject)  {
		}
		
		//------------- CXWmpGen implementation --------------
		protected override void RegisterNewWmpPlayer() {
			m_player = new WindowsMediaPlayer();
			// With autoStart off, assigning currentMedia in SetNewWmpMedia only loads the item;
			// playback starts only through StartWmpPlayer.
			m_player.settings.autoStart = false;
			m_player.MediaError += Player_OnMediaError;
			m_player.PositionChange += Player_OnPositionChange;
			m_player.PlayStateChange += Player_OnPlayStateChange;
		}

		/// <summary>
		/// Unhooks the three handlers before close so no further event reaches this object, then
		/// clears the base state; with no player it does nothing, so a second call is harmless.
		/// </summary>
		protected override void DisconnectWmpPlayer() {
			if (m_player != null) {
				m_player.PlayStateChange -= Player_OnPlayStateChange;
				m_player.PositionChange -= Player_OnPositionChange;
				m_player.MediaError -= Player_OnMediaError;
				m_player.close();
				m_player = null;

				ResetMembers();
			}
		}

		protected override bool HasWmpPlayer {
			get { return (m_player != null);}
		}
			
		protected override void StartWmpPlayer() {
			m_player.controls.play();
		}
			
		protected override void StopWmpPlayer() {
			m_player.controls.stop();
		}
			
		protected override void PauseWmpPlayer() {
			m_player.controls.pause();
		}
			
		protected override double CurrentWmpPosition {
			get {return m_player.controls.currentPosition;}
			set { m_player.controls.currentPosition = value;}
		}
	
		protected override void SetNewWmpMedia(string aFileName) {
			IWMPMedia newMedia = m_player.newMedia(aFileName);
			if (newMedia != null) {
				// Duration is in seconds and Length in milliseconds, truncated by the cast: 3.5 s
				// gives 3500. When newMedia is null, Length keeps its previous value.
				Length = (int) (newMedia.duration * 1000);
			}
			m_player.currentMedia = newMedia;
		}
	
		protected override CXWmpItemInfo GetWmpItemInfo() {
			CXWmpItemInfo res = null;
			if (m_player != null && m_player.currentMedia != null) {
				res = new CXWmpItemInfo(m_player.currentMedia.getItemInfo("FileType"), m_player.currentMedia.getItemInfo("Bitrate"),
					m_player.currentMedia.getItemInfo("isVBR"), m_player.currentMedia.getItemInfo("Channels"));
			}
			return res;
		}
	
		private void Player_OnPositionChange(double oldPosition, double newPosition) {
			// Reports only while the base neither blocks WMP position events nor runs its own
			// timer; 12.3456 s becomes 12345 ms.
			if (!PreventWmpPosChangeEvent && !TimerIsRunning) {
				FirePositionChangedEvent((int) (newPosition * 1000));
			}
		}
	
		private void Player_OnMediaError(object aMediaObject) {
			int errCode = 0;
			string tgt = null;
			bool errSet = false;
			// If the object is not an IWMPMedia2 or has no error item, the base is still called,
			// with code 0, no source and errSet false.
			IWMPMedia2 mediaObj = aMediaObject as IWMPMedia2;
			if (mediaObj != null) {
				IWMPErrorItem err = mediaObj.Error;
				if (err != null) {
					errCode = err.errorCode;
					tgt = mediaObj.sourceURL;
					errSet = true;
				}
			}
			ShowMediaError(errCode, tgt, errSet);
		}
	
		private void Player_OnPlayStateChange(int NewState) {
			// Only the media-ended state is handled; every other play state is ignored.
			switch (NewState){
				case (int) WMPPlayState.wmppsMediaEnded:  // Item complete
					GotToEndOfMedia();
					break;
			}
		}
	}
}
