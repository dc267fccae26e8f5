/*
 * Plays one clip at a time through the object's AudioSource, with an on/off switch that keeps
 * playback paused while it is off.
 */
using UnityEngine;

namespace com.sytelor
{
	[RequireComponent(typeof(AudioSource))]
	[RequireComponent(typeof(AudioListener))]
	public class AudioManager : Singleton<AudioManager>
	{
		private AudioSource _audioSource;
		
		/// <summary>
		/// Starts false, so any clip played before Enable is called is paused at once.
		/// </summary>
		private bool _enabled;
		
		private void Awake()
		{
			_audioSource = GetComponent<AudioSource>();
		}
		
		public void Play(AudioClip clip, bool loop = true)
		{
			_audioSource.clip = clip;
			
			_audioSource.loop = loop;
			
			_audioSource.Play();
			
			if (false == _enabled)
			{
				Pause();
			}
		}
		
		public void Pause()
		{
			if (_audioSource.isPlaying)
			{
				_audioSource.Pause();
			}
		}
		
		public void Resume()
		{
			_audioSource.UnPause();
		}
		
		public void Stop()
		{	
			_audioSource.Stop();
			
			_audioSource.clip = null;
			
			// Releases the detached clip if nothing else still references it.
			Resources.UnloadUnusedAssets();
		}
		
		public void Disable()
		{
			_enabled = false;
			
			Pause();
		}
		
		public void Enable()
		{
			_enabled = true;
			
			Resume();
		}
	}
}
