/*
 * Plays a sound for groups of UI buttons through one AudioSource whose volume follows the settings
 * manager. Awake wires each serialized entry's buttons to that entry's clip. Start applies the
 * current sound volume and subscribes to later changes, and OnDestroy unsubscribes.
 */
using System;
using Synovik.Meta.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Synovik.UI
{
	public class UIAudioController : MonoBehaviour
	{
		[Serializable]
		class UIButtonAudioEntry
		{
			[SerializeField] private Button[] _buttons;
			[SerializeField] private AudioClip _clip;
			
			private UIAudioController _controller;

			private void Play() => _controller.Play(_clip);

			public void Init(UIAudioController controller)
			{
				_controller = controller;
				for (int i = 0; i < _buttons.Length; i++)
				{
					// Empty slots in the button array are skipped instead of breaking the wiring
					// for the rest.
					if(_buttons[i] == null)continue;
					_buttons[i].onClick.AddListener(Play);
				}
			}
		}
		[SerializeField] private AudioSource _source;

		[SerializeField] private UIButtonAudioEntry[] _entrys;

		private void Awake()
		{
			for (int i = 0; i < _entrys.Length; i++)
			{
				if(_entrys[i] == null)continue;
				_entrys[i].Init(this);
			}
		}

		private void Start()
		{
			// The volume is set once here because the subscription below only reacts to later
			// changes.
			_source.volume = ManagerSingleton<SettingsManager>.Instance.SoundVolume; 
			ManagerSingleton<SettingsManager>.Instance.VolumeSettingsChanged += UpdateVolume;
		}

		private void UpdateVolume() => _source.volume = ManagerSingleton<SettingsManager>.Instance.SoundVolume;

		private void OnDestroy() => ManagerSingleton<SettingsManager>.Instance.VolumeSettingsChanged -= UpdateVolume;

		public void Play(AudioClip clip) {
			_source.PlayOneShot(clip);
		}
	}
}
