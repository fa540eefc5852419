/*
 * On show, puts the current text of its language entry into the title.
 */
using PG.LanguageSystem;
using TMPro;
using UIC;
using UnityEngine;

namespace UILogic
{
	public class UITitleSetter : ScreenLogicExtension
	{
		[SerializeField] private TextMeshProUGUI _title;
		[SerializeField] private LanguageData _text;

		public override void Show()
		{
			_title.text = _text.CurrentText;
		}
	}
}
