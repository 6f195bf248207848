using Microsoft.Xna.Framework.Audio;
using SelbeVan.Xna;
using SelbeVan.Common;

namespace PelrabexXna
{
	public class AudioSystem : AudioEngineBase
	{
		Cue 			m_InGameMusic;
		Cue 			m_MenuMusic;
		
		WaveBank		m_GameSoundsBank;
		WaveBank		m_MusicBank;
		AudioCategory	m_MusicCategory;
		AudioCategory	m_SoundCategory;

		protected override bool OnInitializeAudio ()
		{
			Logs.Audio.Info("Initializing Audio engine.");
		
			m_GameSoundsBank	= new WaveBank(m_AudioEngine, AudioContentPath + "GameSounds.xwb");
			m_MusicBank			= new WaveBank(m_AudioEngine, AudioContentPath + "MusicBank.xwb", 0, 100);
			m_SoundEffects		= new SoundBank(m_AudioEngine, AudioContentPath + "SoundEffects.xsb");
			
			m_MusicCategory		= m_AudioEngine.GetCategory("Music");
			m_SoundCategory		= m_AudioEngine.GetCategory("GameSounds");
			return true;
		}

		public void SetMusicVolume (float level)
		{
			// We check for out of bounds values on the audio category
			Logs.Audio.Info("Setting music volume: {0}", level);
			m_MusicCategory.SetVolume(level);
			Settings.Root.MusicVolume = level;
		}

		public void SetSoundVolume (float level)
		{
			Logs.Audio.Info("Setting sound effects volume: {0}", level);
			m_SoundCategory.SetVolume(level);
			Settings.Root.SoundVolume = level;
		}
		
		public Cue PlayInGameMusic()
		{
			if(IsPlayingMenuMusic)
			{
				IsPlayingMenuMusic = false;
				if(m_MenuMusic != null)
					m_MenuMusic.Pause();
	
				// Start the background music here.
				if( m_InGameMusic == null)
				{
					m_InGameMusic = PlaySound("LevelMusic");	// Make sure you assign the music here!!!!
					Logs.Audio.Info("Starting new level music cue: {0}", m_InGameMusic.Name);
				}
				else
				{
					m_InGameMusic.Resume();
				}	
				
			}
			return m_InGameMusic;

		}
		
		public Cue ReplayInGameMusic()
		{
			// Start the background music here.
			m_InGameMusic = PlaySound("LevelMusic");	// Make sure you assign the music here!!!!
			return m_InGameMusic;
		}
		
		public Cue PlayMenuMusic()
		{
			if(!IsPlayingMenuMusic)
			{
				IsPlayingMenuMusic = true;

				if(m_InGameMusic != null)
					m_InGameMusic.Pause();
				
				if(m_MenuMusic == null)
				{
					Logs.Audio.Info("Starting Menu music.");	// Make sure you assign the music here!!!!
					m_MenuMusic = PlaySound("MenuMusic");
				}
				else
				{
					Logs.Audio.Info("Resuming Menu music.");	// Make sure you assign the music here!!!!
					m_MenuMusic.Resume();		// Resume where we left off in the game...		
				}
			}
			
			return m_MenuMusic;
		}
		
		
		public void PauseGameSounds()
		{
			Logs.Audio.Info("Pausing all game sounds.");
			m_SoundCategory.Pause();
		}

		public void StopGameSounds()
		{
			Logs.Audio.Info("Stopping all game sounds.");
			m_SoundCategory.Stop(AudioStopOptions.Immediate);
		}
		
		public void ResumeGameSounds()
		{
			Logs.Audio.Info("Resuming all game sounds.");
			m_SoundCategory.Resume();
		}

		
		public bool IsPlayingMenuMusic { get; private set; }


		protected override string AudioContentPath
		{
			get
			{
#if WINDOWS
				string path = "Content\\Audio\\Windows\\";
#elif XBOX360
				string path = "Content\\Audio\\Xbox\\";
#else
				string path = "Content\\Audio\\Unknown\\";
#endif

				return path;
			}
		}

		protected override string AudioEngineSettingsFile
		{
			get{return AudioContentPath + "PelrabexAudioProj.xgs";}
		}
	}
}
