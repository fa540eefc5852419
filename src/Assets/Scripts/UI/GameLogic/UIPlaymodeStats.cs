/*
 * Shows live run counters for coins, diamonds, score and health boxes by subscribing to events on
 * GameManager's static statistics and player character. Show polls for a GameManager every half
 * second. Once one exists, it subscribes, draws the current values and stops polling.
 */
using System;
using System.Collections.Generic;
using Synovik.Core;
using Synovik.Core.Character;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
	public class UIPlaymodeStats : ScreenLogicExtension
	{
		[SerializeField] private Text _coinAmount;
		[SerializeField] private Text _diamondsAmount;
		[SerializeField] private Text _rating;
		[SerializeField] private List<Image> _healthImages;
		[SerializeField] private Sprite _fullHP;
		[SerializeField] private Sprite _emptyHP;
		[SerializeField] private Image _hpContainer;
		[SerializeField] private Transform _hpParent;
		[SerializeField] private GameManager _gameManager;

		public override void Init(UIScreen screen)
		{
			base.Init(screen);

			if (_healthImages == null)
			{
				_healthImages = new List<Image>();
			}
		}

		public override void Show()
		{
			base.Show();

			InvokeRepeating(nameof(FindGameManager), 0, 0.5f);
			foreach (Image image in _healthImages)
			{
				image.sprite = _fullHP;
			}
		}

		private void UpdateCoins()
		{
			_coinAmount.text = GameManager.GameStatistics.CoinsPicked.ToString();
		}

		private void UpdateDiamonds()
		{
			_diamondsAmount.text = GameManager.GameStatistics.DiamondsPicked.ToString();
		}

		private void UpdateRating()
		{
			_rating.text = GameManager.GameStatistics.Score.ToString();
		}

		private void UpdateHPBoxes()
		{
			// Walks up to the largest of max lives, current lives and existing boxes, so boxes are
			// added when needed and extra ones are hidden; for example, max 3, lives 2 and 5 boxes
			// gives two full, one empty and two hidden.
			for (int i = 0;
			     i < GameManager.PlayerCharacter.MaxNumberOfLives ||
			     i < GameManager.PlayerCharacter.NumberOfLives ||
			     i < _healthImages.Count;
			     i++)
			{
				if (i < GameManager.PlayerCharacter.MaxNumberOfLives || i < GameManager.PlayerCharacter.NumberOfLives)
				{
					if (i < _healthImages.Count)
					{
						_healthImages[i].gameObject.SetActive(true);
						_healthImages[i].sprite = (i < GameManager.PlayerCharacter.NumberOfLives ? _fullHP : _emptyHP);
					}
					else
					{
						// Boxes beyond the list are created from the template, and each one lands
						// at index i because every earlier index already exists.
						_healthImages.Add(Instantiate(_hpContainer, _hpParent));
						_healthImages[i].sprite = (i < GameManager.PlayerCharacter.NumberOfLives ? _fullHP : _emptyHP);
					}
				}
				else
				{
					_healthImages[i].gameObject.SetActive(false);
				}
			}
		}

		private void ConnectGameManager()
		{
			GameManager.GameStatistics.CoinCollectedEvent += UpdateCoins;
			GameManager.GameStatistics.DiamondCollectedEvent += UpdateDiamonds;
			GameManager.PlayerCharacter.HealthChanged += UpdateHPBoxes;

			// Score updates are hooked only when a rating text is assigned.
			if (_rating != null)
			{
				GameManager.GameRatingChanged += UpdateRating;
			}
		}

		private void FindGameManager()
		{
			// The found instance only signals readiness; all reads go through GameManager's static
			// members.
			_gameManager = FindObjectOfType<GameManager>();

			if (_gameManager != null)
			{
				ConnectGameManager();
				UpdateCoins();
				UpdateDiamonds();
				UpdateHPBoxes();
				CancelInvoke(nameof(FindGameManager));
			}
		}
	}
}
