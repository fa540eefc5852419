/*
 * Sets the application's target frame rate from an inspector value, 60 by default, when the
 * component wakes.
 */
using UnityEngine;

namespace Synovik.UI
{
	public class FPSsetup : MonoBehaviour
	{
		[SerializeField] private int DefaultFrameRate = 60;
		public void Awake() {
			Application.targetFrameRate = DefaultFrameRate;
		}
	}
}
