/*
 * Spells a level word across the child Text components, one letter each, and plays the animator
 * state ComboLevel_ plus the word.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextControl : MonoBehaviour {
	private Animator levelAnimator;
	private Text[] levelTexts;
	
	// Use this for initialization
	void Start () {
		levelAnimator = this.GetComponent<Animator>();

		levelTexts = this.GetComponentsInChildren<Text>();
	}

	// LevelAnimation
	public void LevelAnimation(string level) {
		// Needs at least as many child Texts as letters; letters are upper-cased but the state
		// name uses level as given.
		char[] levelTextChar = level.ToUpper().ToCharArray();
		for (int i = 0; i < levelTextChar.Length; i++) {
			levelTexts [i].gameObject.SetActive (true);
			levelTexts [i].text = levelTextChar [i].ToString();
		}
		levelAnimator.PlayInFixedTime(string.Format("ComboLevel_{0}", level));
	}
}
