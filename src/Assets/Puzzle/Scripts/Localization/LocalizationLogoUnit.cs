/*
 * Holds a Transform and a Sprite as public serialized data, without behaviour.
 */
namespace Assets.Puzzle.Scripts.Localization
{
	using UnityEngine;

	public class LocalizationLogoUnit : MonoBehaviour
	{
		public Transform _ourAppsPlanetPrefab;
		public Sprite captionDragonfly;
	}
}
