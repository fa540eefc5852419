/*
 * Drives the tutorial hint. When a tutorial element is entered, it shows the hint objects and
 * plays the animation for that direction, and it hides them again when the element finishes. When
 * the tutorial ends, completion is recorded and the play-mode screen opens. A game stop hides the
 * hint and returns to the main screen.
 */
using Synovik.Core;
using Synovik.Core.Character;
using Synovik.Core.Props;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace UILogic.Tutorial
{
	public class UITutorialHelper : ScreenLogicExtension
	{
		[SerializeField] private Animator _anim;
		[SerializeField] private GameObject _palec;
		[SerializeField] private GameObject _direction;
		[SerializeField] private UIScreen _playmode;
		[SerializeField] private UIScreen _main;

		public override void Init(UIScreen screen)
		{
			base.Init(screen);
			TutorialElement.TutorialElementEntered += Play;
			TutorialElement.TutorialElementFinished += UnPlay;
			GameManager.GameStopPressed += OnGameStopPressed;
			TutorialElement.TutorialEnded += TutorialEnded;
		}

		public override void Show()
		{
			// If the world generator ignores the tutorial, showing this screen ends the tutorial
			// at once, with no hints.
			if (GameManager.WorldGenerator.IgnoreTutorial)
			{
				TutorialEnded();
			}
		}

		private void Play(CharacterPlayerController.InputDirection direction)
		{
			_anim.enabled = true;

			_palec.gameObject.SetActive(true);
			_direction.gameObject.SetActive(true);

			switch (direction)
			{
				case CharacterPlayerController.InputDirection.Up:
					_anim.Play("TutorialUp");
					break;
				case CharacterPlayerController.InputDirection.Down:
					_anim.Play("TutorialDown");
					break;
				case CharacterPlayerController.InputDirection.Left:
					_anim.Play("TutorialLeft");
					break;
				case CharacterPlayerController.InputDirection.Right:
					_anim.Play("TutorialRight");
					break;
				// Any direction other than the four listed hides the hint and logs the value.
				default:
					UnPlay();
					DebugMsg("direction is strange: " + direction);
					break;
			}
		}

		private void UnPlay()
		{
			// Turning the animator off stops the hint animation, and the two objects are hidden
			// with it.
			_anim.enabled = false;
			_palec.gameObject.SetActive(false);
			_direction.gameObject.SetActive(false);
		}

		private void OnGameStopPressed()
		{
			UnPlay();

			_main.ShowSelf();
		}

		private void TutorialEnded()
		{
			// The completion flag is set before the play-mode screen is shown, both when the
			// tutorial finishes and when it is skipped.
			ManagerSingleton<UIDataManager>.Instance.TutorialEnded = true;
			_playmode.ShowSelf();
		}
	}
}
