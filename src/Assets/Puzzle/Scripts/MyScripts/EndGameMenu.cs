/*
 * Shows the end-of-level panel with one randomly picked win message and an optional next button,
 * and passes each button action to Main after hiding the panel. Awake finds Main and hides every
 * message, so Show only has to hide the one shown last.
 */
using UnityEngine;


namespace Assets.Puzzle.Scripts.MyScripts {
	public class EndGameMenu : MonoBehaviour {
		
		public GameObject buttonNext;
		public GameObject[] winMessages = new GameObject[0];
		public GameObject btnToGrid;
		
		Main main;
		GameObject currentMessage;
		
		void Awake() {
			main = FindObjectOfType(typeof(Main)) as Main;
			for (var i = 0; i < winMessages.Length; i++) {
				winMessages[i].SetActive(false);
			}
			btnToGrid.SetActive(true);
		}
		
		public void Show (bool showNextButton) {
			gameObject.SetActive(true);
			buttonNext.SetActive(showNextButton);
			
			// show a message picked at random
			if (currentMessage != null) {
				currentMessage.SetActive(false);
			}
			// The integer Random.Range excludes its upper bound, so with three messages the index
			// is 0, 1 or 2.
			var messageIndex = Random.Range(0, winMessages.Length);
			currentMessage = winMessages[messageIndex];
			currentMessage.SetActive (true);
		}
		
		public void Hide () {
			gameObject.SetActive(false);
		}
		
		public void NextLevel () {
			Hide();
			main.NextLevel();
		}
		
		public void RestartLevel () {
			Hide();
			main.RestartLevel();
		}
		
		public void BackToMainMenu() {
			Hide();
			main.ShowGrid();
		}
	}
}
