/*
 * Wraps an XNA audio engine and sound bank: InitializeAudio builds the engine from the derived
 * settings file, and only a true result from the OnInitializeAudio override marks it initialized,
 * after which PlaySound works.
 */
using System;
using Microsoft.Xna.Framework.Audio;

using SelbeVan.Common;

namespace SelbeVan.Xna
{
	/// <summary>
	/// A wrapper around the XNA audio APIs
	/// </summary>
	public abstract class AudioEngineBase
	{
		protected AudioEngine		m_AudioEngine;
		protected SoundBank			m_SoundEffects;

		public bool IsInitialized { get; protected set; }
		
		protected abstract string AudioEngineSettingsFile { get; }
		protected abstract string AudioContentPath { get; }
		
		public void InitializeAudio()
		{
			m_AudioEngine = new AudioEngine(AudioEngineSettingsFile);

			if (OnInitializeAudio())
			{
				IsInitialized = true;
				m_AudioEngine.Update();
			}
		}

		/// <summary>
		/// PlaySound reads m_SoundEffects, which this class never assigns, so an override returning
		/// true must set it.
		/// </summary>
		protected virtual bool OnInitializeAudio() { return false; }
		
		public virtual Cue PlaySound(string cueName)
		{
			if (IsInitialized)
			{
				try
				{
					Cue cue = m_SoundEffects.GetCue(cueName);
					Logs.Audio.Info("Playing audio cue: {0}", cueName);

					cue.Play();
					return cue;
				}
				catch (Exception ex)
				{
					Logs.Audio.Exception(ex);
				}
			}

			return null;
		}

		public void Update()
		{
			m_AudioEngine.Update();
		}
	}
}
