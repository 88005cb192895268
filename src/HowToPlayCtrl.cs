/*
 * Pages through a list of tutorial textures one at a time. The outgoing page scales away and fades
 * while the incoming page scales to 1 from the opposite side. Both tweens call UpdateTextureAlpha
 * on each step, which derives alpha from the current scale. A page counter label tracks the
 * 1-based current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class HowToPlayCtrl : MonoBehaviour {

	public List<GameObject> tutorialPages;

	private int selectedPage;
	private UILabel pageNumberLabel;

	void Awake () {
		pageNumberLabel = GameObject.Find ("PageNum").GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () {
		// Pages are numbered from 1. HidePage and ShowPage subtract 1 to index tutorialPages.
		selectedPage = 1;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnBackPressed();
		}
	}

	private void HidePage (int page, float finalScale) {
		iTween.ScaleTo(tutorialPages[page-1], iTween.Hash(
			"x", finalScale,
			"y", finalScale,				
			"easetype", iTween.EaseType.easeOutCubic,
			"time", .5f,
			"onupdatetarget", gameObject,
			"onupdate", "UpdateTextureAlpha",
			"onupdateparams", tutorialPages[page-1]
		));
	}

	private void ShowPage (int page, float beginScale) {
		tutorialPages[page-1].transform.localScale = new Vector3(beginScale, beginScale, 1.0f);
		iTween.ScaleTo(tutorialPages[page-1], iTween.Hash(
			"x", 1.0f,
			"y", 1.0f,				
			"easetype", iTween.EaseType.easeOutCubic,
			"time", .5f,
			"onupdatetarget", gameObject,
			"onupdate", "UpdateTextureAlpha",
			"onupdateparams", tutorialPages[page-1] 
		));
	}

	public void UpdateTextureAlpha (Object o) {
		GameObject go = (GameObject)o;
		// Alpha is 1 at scale 1 and 0 at scale 0.5 or 1.5. For example, scale 1.25 gives 1 −
		// 0.25/0.5 = 0.5.
		float currentAlpha = 1.0f - Mathf.Abs (go.transform.localScale.x - 1.0f) / 0.5f;
		go.GetComponent<UITexture>().alpha = currentAlpha;
	}


	public void OnPreviousPagePressed () {
		Debug.Log ("[OPTIONS] Previous Hint");

		if (selectedPage > 1) {
			// Going back, the current page grows to 1.5 and fades while the previous page shrinks
			// in from 1.5. Going forward does the opposite.
			HidePage(selectedPage, 1.5f);
			selectedPage--;
			ShowPage(selectedPage, 0.5f);

			// Example: moving from page 3 of 5 back to page 2 shows "2 / 5".
			pageNumberLabel.text = string.Format("{0} / {1}", selectedPage, tutorialPages.Count);
		}
	}


	public void OnNextPagePressed () {
		Debug.Log ("[OPTIONS] Next Hint");

		if (selectedPage < tutorialPages.Count) {
			HidePage(selectedPage, 0.5f);
			selectedPage++;
			ShowPage(selectedPage, 1.5f);

			pageNumberLabel.text = string.Format("{0} / {1}", selectedPage, tutorialPages.Count);
		}
	}

	public void OnBackPressed () {
		Debug.Log ("[OPTIONS] Back");
		Application.LoadLevel ("MainMenu");
	}
}
