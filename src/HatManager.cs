/*
 * Runs the hat shop and the worn hat as a scene singleton. The populate coroutines fill the shared
 * scroll content, where child 1 is the buy entry and later children are hat entries, each marked
 * bought or not from PlayerManager's comma-separated bought list. scrollToChildIsCenter moves that
 * content so a chosen child lines up with child 1, using the offset from calibrateScrollView.
 * Buying spends stars, draws a random unbought index and runs a timed coroutine that scrolls,
 * reveals, equips and re-highlights. changeHat swaps the copy under hatParent, and tweens along
 * the way set and clear isHatAnimating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HatManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; later duplicates destroy their own GameObject.
	/// </summary>
	public static HatManager instance;
	[Header("Parameters")]
	public int currentHat;
	/// <summary>
	/// Star price checked against PlayerManager.currStars before the buy entry turns selectable,
	/// and deducted in buyHat.
	/// </summary>
	public int costPerHat;
	/// <summary>
	/// Not read by any code in this file.
	/// </summary>
	public int TEST3dHatID;
	/// <summary>
	/// Written by calibrateScrollView and subtracted in scrollToChildIsCenter.
	/// </summary>
	public float scrollXAdjust;
	/// <summary>
	/// Width of one entry; buyingScrollToPosition multiplies it by the entry position.
	/// </summary>
	public float sizePerSelectHat = 550f;
	public bool isHatAnimating;
	/// <summary>
	/// The three shader names are looked up with Shader.Find for current, bought-but-not-current,
	/// and unbought 3D entries.
	/// </summary>
	public string default3DShader;
	public string notselected3DShader = "Custom/InstancedSurfaceShader";
	public string notbought3DShader = "Unlit/Color";
	[Header("Hats")]
	public GameObject hatParent;
	public GameObject selectHatPrefab;
	public GameObject select3DHatPrefab;
	public GameObject buyHatPrefab;
	/// <summary>
	/// 3D hat prefabs, indexed by hat index; setupHat rebuilds it from hatParent's children.
	/// </summary>
	public List<GameObject> allHats;
	[Header("2d Hats")]
	public List<GameObject> all2DHats;

	void Awake(){

		// Only the first instance registers; any later copy removes its whole GameObject.
		if (instance==null) {
			instance = this;
		} else if (instance!=this){
			Destroy(this.gameObject);
		}

		currentHat = -1;
	}



	/// <summary>
	/// Builds the 3D list: keeps child 0, appends a buy entry, then one entry per hat that has a
	/// select3DDisplay. Unity's Destroy is deferred to the end of the frame, so the old children
	/// still count while new ones are appended; the yields below let indices settle before
	/// GetChild(1) is read.
	/// </summary>
	public IEnumerator populateSelectScroll3D(){
		//destroy all children first
		if (UIManager.instance.hatSelectContent.transform.childCount>1){
			for (int i = 1; i < UIManager.instance.hatSelectContent.transform.childCount; i++) {
				Destroy (UIManager.instance.hatSelectContent.transform.GetChild (i).gameObject);
			}
		}

		//create buy button
		GameObject buyButton = Instantiate (buyHatPrefab);
		buyButton.transform.SetParent (UIManager.instance.hatSelectContent);
		// A zero-length DOScale applies the 0.8 scale at once.
		buyButton.transform.DOScale (.8f, 0f);

		//create the other hats
		for (int i = 0; i < allHats.Count; i++) {
			// Hats without a LockTopScript or without a display model get no entry, so entry order
			// follows allHats but can skip indices.
			if (allHats [i].GetComponent<LockTopScript> () != null && allHats [i].GetComponent<LockTopScript> ().select3DDisplay != null) {
				GameObject spawn = Instantiate (select3DHatPrefab);
				spawn.transform.SetParent (UIManager.instance.hatSelectContent);
				spawn.transform.DOScale (1, 0f);

				GameObject spawnHat = Instantiate(allHats[i].GetComponent<LockTopScript>().select3DDisplay);
                // The display model goes under the entry's first child, which the
                // SelectHat3DScript offsets below move and scale.
                spawnHat.transform.SetParent (spawn.transform.GetChild(0));
				spawnHat.transform.localScale = Vector3.one;
				spawn.GetComponentInChildren<SelectHatScript> ().myHatIndex = i;
                
				//if current, then no outline..
				string shaderToChangeTo=notbought3DShader;
				if (checkHatBought (i) == true) {
					if (PlayerManager.instance.currHat == i) {
                        shaderToChangeTo = default3DShader;
					} else {
						spawn.GetComponentInChildren<SelectHatScript> ().isSelectable = true;
                        shaderToChangeTo = notselected3DShader;
					}
				} else {
					spawn.GetComponentInChildren<SelectHatScript> ().isSelectable = false;
                }
                if (spawnHat.GetComponent<MeshRenderer>()!=null){
                    spawnHat.GetComponent<MeshRenderer>().material.shader = Shader.Find(shaderToChangeTo);
                }
                // GetComponentsInChildren also returns the root's own renderer, so every mesh in
                // the model gets the chosen shader.
                if (spawnHat.GetComponentsInChildren<MeshRenderer>().Length > 0) {
					MeshRenderer[] allRenderers = spawnHat.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer rend in allRenderers) {
                        rend.material.shader = Shader.Find(shaderToChangeTo);

                    }
                }


				//if bare head
				if (PlayerManager.instance.currHat==0 && i==0){
                    spawnHat.GetComponent<MeshRenderer>().material.shader = Shader.Find("Unlit/Color");
                    spawnHat.GetComponent<MeshRenderer>().material.color = UIManager.instance.currGameTheme.lockTop;
				}

                // Turning off the Animator leaves the display model still in the list.
                if (spawnHat.GetComponent<Animator>()!=null){
                    spawnHat.GetComponent<Animator>().enabled = false;
                }
				if (allHats[i].GetComponent<SelectHat3DScript>()!=null){
					spawn.transform.GetChild(0).DOLocalMove (new Vector3 (0f, allHats [i].GetComponent<SelectHat3DScript>().yOffset, allHats [i].GetComponent<SelectHat3DScript>().zOffset), 0f);
					spawn.transform.GetChild(0).DOScale (allHats [i].GetComponent<SelectHat3DScript>().scaleOffset, 0f);
					// Only direct children of the model whose names equal a stuffToHide entry's
					// name are hidden; deeper descendants are not searched.
					for (int j = 0; j < allHats[i].GetComponent<SelectHat3DScript>().stuffToHide.Length; j++){
						for (int k = 0; k < spawnHat.transform.childCount; k++){
                            if (spawnHat.transform.GetChild(k).gameObject.name == allHats[i].GetComponent<SelectHat3DScript>().stuffToHide[j].name){
								spawnHat.transform.GetChild(k).gameObject.SetActive(false);
							}
						}
					}
				}

			}
		}
		yield return new WaitForEndOfFrame();

		// The buy entry is yellow and selectable only when the player can pay and some hat is
		// still unbought.
		if (PlayerManager.instance.currStars >= costPerHat && checkIfAllHatsBought()==false) {
			UIManager.instance.hatSelectContent.transform.GetChild(1).GetComponent<SelectHatScript> ().actualHatImage.color = Color.yellow;
			UIManager.instance.hatSelectContent.transform.GetChild (1).GetComponent<SelectHatScript> ().isSelectable = true;
		} else {
			UIManager.instance.hatSelectContent.transform.GetChild(1).GetComponent<SelectHatScript> ().actualHatImage.color = Color.white;
			UIManager.instance.hatSelectContent.transform.GetChild (1).GetComponent<SelectHatScript> ().isSelectable = false;
		}
		yield return new WaitForEndOfFrame();
		if (buyButton != null) {
			buyButton.GetComponent<RectTransform> ().DOSizeDelta (new Vector2 (500f, 500f), 0f);
		}
		yield return new WaitForEndOfFrame();
		// With enough stars the list centers the buy entry (child 1 in 2D, child 0 in 3D)
		// instantly; otherwise it glides to child currHat + 2 over 0.1 s.
		if (PlayerManager.instance.currStars >= costPerHat) {
			if (GameManager.instance.is2D == true) {
				scrollToChildIsCenter (1, 0f);
			} else {
				scrollToChildIsCenter (0, 0f);
			}
		} else {
			if (GameManager.instance.is2D == true) {
				scrollToChildIsCenter (PlayerManager.instance.currHat + 2, .1f);
			} else {
                scrollToChildIsCenter(PlayerManager.instance.currHat+2, .1f);
			}
		}
	}

	/// <summary>
	/// Builds the 2D list: children 0 to 2 are kept, with child 1 as the buy entry and child 2 as
	/// the fixed first entry, and one entry per hat index from 1 upward is appended after them.
	/// </summary>
	public IEnumerator populateSelectScroll() {
		//destroy all children first
		if (UIManager.instance.hatSelectContent.transform.childCount>2){
			for (int i = 3; i < UIManager.instance.hatSelectContent.transform.childCount; i++) {
				Destroy (UIManager.instance.hatSelectContent.transform.GetChild (i).gameObject);
			}
		}

		//initialize first one dependent on first
		if (PlayerManager.instance.currHat != 0) {
			UIManager.instance.hatSelectContent.transform.GetChild (2).GetComponent<SelectHatScript> ().initSelectTargetAlpha = .15f;
		} else if (PlayerManager.instance.currHat == 0) {
			UIManager.instance.hatSelectContent.transform.GetChild (2).GetComponent<SelectHatScript> ().initSelectTargetAlpha = 0f;
		}
		// Zero-length fades make these images start fully transparent.
		UIManager.instance.hatSelectContent.transform.GetChild (2).GetComponent<SelectHatScript> ().selectedImage.DOFade (0f, 0f);
		UIManager.instance.hatSelectContent.transform.GetChild (2).GetComponent<SelectHatScript> ().actualHatImage.DOFade (0f, 0f);

		if (PlayerManager.instance.currStars >= costPerHat && checkIfAllHatsBought()==false) {
			UIManager.instance.hatSelectContent.transform.GetChild(1).GetComponent<SelectHatScript> ().actualHatImage.color = Color.yellow;
			UIManager.instance.hatSelectContent.transform.GetChild (1).GetComponent<SelectHatScript> ().isSelectable = true;
		} else {
			UIManager.instance.hatSelectContent.transform.GetChild(1).GetComponent<SelectHatScript> ().actualHatImage.color = Color.white;
			UIManager.instance.hatSelectContent.transform.GetChild (1).GetComponent<SelectHatScript> ().isSelectable = false;
		}
		UIManager.instance.hatSelectContent.transform.GetChild(1).GetComponent<SelectHatScript> ().actualHatImage.DOFade (0f, 0f);

		UIManager.instance.hatSelectContent.DOLocalMoveX (0, 0f);
		float xToAdjustTo = 0;

		// A white theme color is shown as gray on the first entry; any other theme color is used
		// as is.
		if (UIManager.instance.currGameTheme.lockTop == Color.white) {
			UIManager.instance.hatSelectContent.transform.GetChild (2).GetComponent<SelectHatScript> ().actualHatImage.color = Color.gray;
		} else {
			UIManager.instance.hatSelectContent.transform.GetChild (2).GetComponent<SelectHatScript> ().actualHatImage.color = (UIManager.instance.currGameTheme.lockTop);
		}
		int totalAdjust = 0;
		// totalAdjust trims entries from the end of the list: two while index 39 is unbought, one
		// while only 40 is unbought. With 42 hats and 39 unbought, the loop below runs i = 1 to
		// 39.
		if (checkHatBought (39) == false) {
			totalAdjust = 2;
		} else if (checkHatBought (40) == false) {
			totalAdjust = 1;
		}
		Debug.Log ("count=" + (all2DHats.Count - totalAdjust));
		for (int i = 1; i < all2DHats.Count-totalAdjust; i++) {
			GameObject spawn = Instantiate (selectHatPrefab);
			spawn.transform.SetParent (UIManager.instance.hatSelectContent);
			spawn.transform.DOScale (1f, 0f);

			// The preview sprite comes from the actualTopToMove child when one exists, else from
			// the hat's own SpriteRenderer.
			if (all2DHats [i].GetComponent<LockTopScript>().actualTopToMove != null) {
				spawn.GetComponent<SelectHatScript> ().actualHatImage.sprite = all2DHats [i].GetComponent<LockTopScript> ().actualTopToMove.GetComponent<SpriteRenderer> ().sprite;
			} else {
				spawn.GetComponent<SelectHatScript> ().actualHatImage.sprite = all2DHats [i].GetComponent<SpriteRenderer> ().sprite;
			}
			spawn.GetComponent<SelectHatScript> ().myHatIndex = i;
			// Per-hat yAdjust and xAdjust are applied negated; for example, an xAdjust of 20 moves
			// the image and the selection ring to local x -20.
			spawn.GetComponent<SelectHatScript> ().actualHatImage.GetComponent<RectTransform> ().DOLocalMoveY (-all2DHats [i].GetComponent<LockTopScript> ().yAdjust, 0f);
			if (all2DHats [i].GetComponent<LockTopScript> ().xAdjust != 0) {
				if (spawn.GetComponent<SelectHatScript> ().actualHatImage != null) {
					spawn.GetComponent<SelectHatScript> ().actualHatImage.GetComponent<RectTransform> ().DOLocalMoveX (-all2DHats [i].GetComponent<LockTopScript> ().xAdjust, 0f);
					spawn.GetComponent<SelectHatScript> ().selectedImage.GetComponent<RectTransform> ().DOLocalMoveX (-all2DHats [i].GetComponent<LockTopScript> ().xAdjust, 0f);
				} else {
					spawn.transform.DOLocalMoveX (-all2DHats [i].GetComponent<LockTopScript> ().xAdjust, 0f);
				}
			}
			spawn.GetComponent<SelectHatScript> ().actualHatImage.GetComponent<RectTransform> ().DOScale (all2DHats [i].GetComponent<LockTopScript> ().scaleAdjust, 0f);
			spawn.GetComponent<SelectHatScript> ().selectedImage.GetComponent<RectTransform> ().DOScaleX (all2DHats [i].GetComponent<LockTopScript> ().scaleAdjust, 0f);
			spawn.GetComponent<SelectHatScript> ().initSelectTargetAlpha = 0f;
			spawn.name=all2DHats[i].GetComponent<LockTopScript>().hatName;

			//check if hat is bought
			if (checkHatBought (i) == true) {
				spawn.GetComponent<ButtonBounceAnimation> ().enabled = true;
				spawn.GetComponent<SelectHatScript> ().actualHatImage.GetComponentInChildren<Image> ().color = Color.white;
				spawn.GetComponent<SelectHatScript> ().isSelectable = true;
				if (i != PlayerManager.instance.currHat) {
					spawn.GetComponent<SelectHatScript> ().initSelectTargetAlpha = .5f;
				} else {
					xToAdjustTo = spawn.GetComponent<RectTransform> ().localPosition.x;
				}
			} else {
				spawn.GetComponent<ButtonBounceAnimation> ().enabled = false;
				spawn.GetComponent<SelectHatScript> ().actualHatImage.GetComponentInChildren<Image> ().color = Color.black;
				spawn.GetComponent<SelectHatScript> ().isSelectable = false;
			}
			spawn.GetComponent<SelectHatScript> ().actualHatImage.DOFade (0f, 0f);
			spawn.GetComponent<SelectHatScript> ().selectedImage.DOFade (0f, 0f);
		}

		// Waiting one frame lets the new entries get their positions before calibrateScrollView
		// reads child 1.
		yield return new WaitForEndOfFrame();
		calibrateScrollView ();

		if (PlayerManager.instance.currStars >= costPerHat) {
			scrollToChildIsCenter (1, 0f);
		} else {
			scrollToChildIsCenter (PlayerManager.instance.currHat + 2, .1f);
		}
	}

	/// <summary>
	/// Moves the highlight from entry prevHat to entry newHat; equal indices change nothing. Each
	/// child from index 2 is matched by its SelectHatScript, and one found on a descendant replaces
	/// one on the child itself.
	/// </summary>
	public void changeSelectedHat(int prevHat, int newHat){
        Debug.Log("prevhat="+prevHat+" newhat="+newHat);

		if (prevHat == newHat) {

		} else {
			for (int i = 2; i < UIManager.instance.hatSelectContent.childCount; i++) {
                GameObject nextHat = UIManager.instance.hatSelectContent.GetChild(i).gameObject;
                SelectHatScript tempscr=new SelectHatScript();
                if (nextHat.GetComponent<SelectHatScript>()!=null){
                    tempscr = nextHat.GetComponent<SelectHatScript>();
                }
                if (nextHat.GetComponentInChildren<SelectHatScript>() != null) {
                    tempscr = nextHat.GetComponentInChildren<SelectHatScript>();
                }
                // The old entry gets its selection image back at 0.5 alpha, the not-selected
                // shader in 3D, and becomes selectable again.
                if (tempscr.myHatIndex==prevHat){
					tempscr.selectedImage.DOFade (.5f, 0f);
					//if 3D...change shader and have outline
					if (GameManager.instance.is2D == false) {
						MeshRenderer[] allRenderers = nextHat.GetComponentsInChildren<MeshRenderer>();
						foreach (MeshRenderer rend in allRenderers) {
                            rend.material.shader = Shader.Find(notselected3DShader);
						}
					}
                    tempscr.isSelectable = true;
				}
				if (tempscr.myHatIndex == newHat) {
					tempscr.selectedImage.DOFade (.0f, 0f);
					// Hat 0 in 3D is drawn in the theme color with an unlit shader instead of the
					// default shader.
					if (newHat > 0) {
						//if 2D...change sprite color to white
						if (GameManager.instance.is2D == true) {
							tempscr.actualHatImage.color = Color.white;
						} else {
							MeshRenderer[] allRenderers = nextHat.GetComponentsInChildren<MeshRenderer>();
							foreach (MeshRenderer rend in allRenderers) {
                                rend.material.shader = Shader.Find(default3DShader);
							}
						}
					} else {
                        //if bare head
						if (GameManager.instance.is2D == false && tempscr.myHatIndex == 0) {
							nextHat.GetComponentInChildren<MeshRenderer> ().material.shader = Shader.Find ("Unlit/Color");
							nextHat.GetComponentInChildren<MeshRenderer> ().material.color=(UIManager.instance.currGameTheme.lockTop);
                        }
					}
                    // The worn entry cannot be picked again and starts bouncing; the bounce
                    // component is looked for on the child first, then below it.
                    tempscr.isSelectable = false;
					if (nextHat.GetComponent<ButtonBounceAnimation> () != null) {
						nextHat.GetComponent<ButtonBounceAnimation> ().enabled = true;
					} else {
						nextHat.GetComponentInChildren<ButtonBounceAnimation> ().enabled = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// For 2D only, finds the entry from child 3 on whose index is hatID and plays a 0.2 s shrink
	/// then a 0.2 s grow, turning the image white when the shrink completes, at scale zero.
	/// </summary>
	void activateUnboughtHat(int hatID){
        for (int i = 3; i < UIManager.instance.hatSelectContent.childCount; i++) {
            
			GameObject oneHat = UIManager.instance.hatSelectContent.GetChild (i).gameObject;
			//2d hats
			if (GameManager.instance.is2D == true) {
				if (oneHat.GetComponent<SelectHatScript> ().myHatIndex == hatID) {
					Debug.Log ("found hat, changing from unbought to bought...hatid=" + hatID);
					// prepare animation
					DOTween.Sequence ()
						.Append (oneHat.GetComponent<RectTransform> ().DOScale (0, 0.2f).SetEase (Ease.OutExpo).OnComplete (() => {
							oneHat.GetComponent<SelectHatScript> ().actualHatImage.color = Color.white;
						}))
						.Append (oneHat.GetComponent<RectTransform> ().DOScale (1, 0.2f).SetEase (Ease.OutExpo));
					break;
				}
			}else {
                
			}
        }
    }

	/// <summary>
	/// Example: positionHat 2 with size 550 gives a destination of -1650, to which the hat's
	/// xAdjust is added in 2D; the index is clamped to the last 2D hat first.
	/// </summary>
	void buyingScrollToPosition(int positionHat, float timeToScroll){
		float destination = -((positionHat + 1) * sizePerSelectHat);
		if (GameManager.instance.is2D) {
			if (positionHat >= all2DHats.Count) {
				positionHat = all2DHats.Count - 1;
			}
			destination += all2DHats [positionHat].GetComponent<LockTopScript> ().xAdjust;
		}
	}



	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound, so with 42 2D hats the draw is 1 to
	/// 39. The loop ends only when it draws an unbought index, so one must exist in that range.
	/// </summary>
	public void buyHat(){
		PlayerManager.instance.decreasePlayerStar (costPerHat);
		AudioScript.instance.playCashOpen ();
		int hatSelected = -1;
		while (hatSelected==-1) {
			hatSelected = Random.Range (1, all2DHats.Count - 2);
			Debug.Log ("hatselected=" + hatSelected);
			if (checkHatBought (hatSelected) == true) {
				hatSelected = -1;
			}
		}

		SocialManager.Instance.reportHatPurchased ();
		StartCoroutine (playPickHatAnimation (hatSelected));
	}

	/// <summary>
	/// Timeline: wait 0.5 s, scroll to the second-to-last child and back to child 2 in 1.25 s each,
	/// then to the picked entry over 2.3 s, with a 2.55 s wait so that scroll has finished before
	/// the reveal.
	/// </summary>
	IEnumerator playPickHatAnimation(int pickedHat) {
		Debug.Log ("hatanimating=true");
		isHatAnimating=true;
		yield return new WaitForSeconds (.5f);
		// Saved before the hat changes, so changeSelectedHat below can clear the old highlight.
		int tempCurrHat = PlayerManager.instance.currHat;
		AudioScript.instance.playBuyHat ();
		scrollToChildIsCenter (UIManager.instance.hatSelectContent.childCount - 2,2.5f/2f);
		yield return new WaitForSeconds(2.5f/2f);

		scrollToChildIsCenter (0 + 2,2.5f/2f);
		yield return new WaitForSeconds(2.5f/2f);
		if (GameManager.instance.is2D) {
			scrollToChildIsCenter (pickedHat + 2, 2.3f);
		} else {
			scrollToChildIsCenter (pickedHat + 0, 2.3f);
		}
		yield return new WaitForSeconds(2.55f);
		activateUnboughtHat (pickedHat);

		PlayerManager.instance.changeHat (pickedHat);
		PlayerManager.instance.boughtHat (pickedHat);
		// noTransit false makes the worn hat shrink out and the new one grow in.
		changeHat (pickedHat, false);
		AudioScript.instance.playCheering ();
		yield return new WaitForSeconds(.3f);
		UIManager.instance.triggerBuyingParticles ();
		AudioScript.instance.playPartyHorn ();

		changeSelectedHat (tempCurrHat, pickedHat);

		// The buy entry is re-enabled after every purchase and disabled again only when nothing is
		// left to buy.
		UIManager.instance.hatSelectContent.transform.GetChild (1).GetComponent<SelectHatScript> ().isSelectable = true;
		if (checkIfAllHatsBought () == true) {
			UIManager.instance.hatSelectContent.transform.GetChild (1).GetComponent<SelectHatScript> ().actualHatImage.color = Color.white;
			UIManager.instance.hatSelectContent.transform.GetChild (1).GetComponent<SelectHatScript> ().isSelectable = false;
		}

		yield return new WaitForSeconds(2.5f);
		isHatAnimating=false;
	}

	/// <summary>
	/// In 2D, and for hat 0 in 3D, the entry is child currHat + 2; other 3D hats are scrolled to
	/// child currHat.
	/// </summary>
	public void scrollToCurrHatPosition(float timeToScroll=.2f){
		if (GameManager.instance.is2D) {
			scrollToChildIsCenter (PlayerManager.instance.currHat + 2, timeToScroll);
		} else {
			if (PlayerManager.instance.currHat == 0) {
				scrollToChildIsCenter (PlayerManager.instance.currHat + 2, timeToScroll);
			} else {
				scrollToChildIsCenter (PlayerManager.instance.currHat + 0, timeToScroll);
			}
		}
	}
	/// <summary>
	/// Splits the bought list on commas and compares each piece with the index as text: "0,3,7"
	/// matches 3 but not 30. An empty list yields one empty piece and matches nothing.
	/// </summary>
	bool checkHatBought(int hatIndex){
		bool hatFound = false;
		string[] hatBoughtList = PlayerManager.instance.hatsBought.Split (',');
		for (int i = 0; i < hatBoughtList.Length; i++) {
			if (hatBoughtList [i] == ("" + hatIndex)) {
				hatFound=true;
				break;
			}
		}
		return hatFound;
	}

	void Start () {
	}
	
	void setupHat(){
		allHats.Clear ();
		for (int i = 0; i < hatParent.transform.childCount; i++) {
			allHats.Add (hatParent.transform.GetChild (i).gameObject);
		}
	}

	/// <summary>
	/// Case-insensitive, trimmed name match in the active list; with no match it returns 0, the
	/// same as the first hat.
	/// </summary>
	public int getHatIndex(string hatName){
		int toReturn=0;
		List<GameObject> toUse;
		if (GameManager.instance.is2D) {
			toUse = all2DHats;
		} else {
			toUse = allHats;
		}
		for (int i=0;i<toUse.Count;i++){
			if (toUse[i].GetComponent<LockTopScript>().hatName.ToUpper().Trim().Equals(hatName.ToUpper().Trim())) {
				toReturn = i;
				break;
			}
		}
		return toReturn;
	}

	/// <summary>
	/// Counts the pieces of the bought list, not counting "39" or "40", and compares with the 2D
	/// hat count minus 2. With 42 hats, 40 such pieces make it true.
	/// </summary>
	public bool checkIfAllHatsBought(){
		string[] hatBoughtList = PlayerManager.instance.hatsBought.Split (',');
		int hatsbought = hatBoughtList.Length;
		for (int i=0;i<hatBoughtList.Length;i++){
			if (hatBoughtList[i]==("39")){
				hatsbought--;
			}
			if (hatBoughtList[i]==("40")){
				hatsbought--;
			}
		}
		return hatsbought == (all2DHats.Count-2);
	}

	/// <summary>
	/// An index at or past the list end wraps to 0; a negative index matches no i, so nothing
	/// changes.
	/// </summary>
	public void changeHat(int changeHatIndex,bool noTransit=false){
		Debug.Log ("changing hat...");
		List<GameObject> toUse;
		if (GameManager.instance.is2D) {
			toUse = all2DHats;
		} else {
			toUse = allHats;
		}

		if (changeHatIndex >= toUse.Count) {
			changeHatIndex = 0;
		}
		for (int i=0;i<toUse.Count;i++){
			if (i == changeHatIndex) {
				isHatAnimating = true;
				if (hatParent.transform.childCount > 0) {
					if (noTransit==false) {
						//shrink old hat away
						foreach(Transform oneChild in hatParent.transform){
							if (oneChild.GetComponent<SpriteRenderer>()!=null){
								oneChild.GetComponent<SpriteRenderer>().sortingOrder = -2;
							}
							oneChild.DOScale (0f, 0.4f).SetEase(Ease.OutExpo).OnComplete(()=>{
								Destroy(oneChild.gameObject);
							});
						}

					} else {
						// Without a transition only child 0 is removed, with no tween.
						Destroy (hatParent.transform.GetChild (0).gameObject);
					}
				}
				GameObject created = Instantiate (toUse [i], hatParent.transform);
				// The prefab's own x scale is the grow target, since the copy is set to zero just
				// below.
				float destinationScale = created.transform.localScale.x;
				if (created.GetComponent<SpriteRenderer>() != null) {
					created.GetComponent<SpriteRenderer>().sortingOrder = -1;
				}
				created.transform.localScale = Vector3.zero;
				// Hat 0 is tinted with the theme's lockTop color, and in 2D also faded to 0.7
				// alpha.
				if (i == 0) {
					if (GameManager.instance.is2D) {
						created.GetComponent<SpriteRenderer> ().color = UIManager.instance.currGameTheme.lockTop;
						created.GetComponent<SpriteRenderer> ().DOFade (.7f, 0f);
					} else {
						created.GetComponent<MeshRenderer> ().material.color = UIManager.instance.currGameTheme.lockTop;
					}
				}
				//grow new hat in
				if (noTransit==false) {
					// isHatAnimating clears when the 0.2 s grow finishes, or at once when there is
					// no transition.
					created.transform.DOScale (destinationScale, 0.2f).SetEase (Ease.OutExpo).OnComplete(()=>{
						Debug.Log("hatanimating=false");
						isHatAnimating=false;
						if (created.GetComponent<SpriteRenderer>()!=null){
							created.GetComponent<SpriteRenderer>().sortingOrder = -1;
						}
					});

				} else {
					created.transform.DOScale (destinationScale, 0f);
					isHatAnimating=false;
				}
				if (GameManager.instance.is2D==false && created.GetComponent<UVOffsetAnimation>()!=null){
					created.GetComponent<UVOffsetAnimation>().HideUV();
				}
				// Passes the wrapped index, so PlayerManager stores 0 rather than an index past
				// the list.
				PlayerManager.instance.changeHat (changeHatIndex);
				break;
			}
		}
	}


	/// <summary>
	/// Steps to the next hat, wrapping to 0, unless AnimationManager reports an animation; the old
	/// copy is destroyed and the new one appears at once.
	/// </summary>
	public void changeHat(){
		if (AnimationManager.instance.isAnimating == false) {
			currentHat++;
			List<GameObject> toUse;
			if (GameManager.instance.is2D) {
				toUse = all2DHats;
			} else {
				toUse = allHats;
			}

			if (currentHat >= toUse.Count) {
				currentHat = 0;
			}
			for (int i=0;i<toUse.Count;i++){
				if (i == currentHat) {
					if (hatParent.transform.childCount>0){
						Destroy(hatParent.transform.GetChild(0).gameObject);
					}
					Instantiate (toUse [i], hatParent.transform);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Example: child at x 1650, child 1 at 550, scrollXAdjust 0 gives content x -1100. GetChild
	/// throws when childNum is not an existing child index.
	/// </summary>
	public void scrollToChildIsCenter(int childNum,float timeToScroll){
		Debug.Log ("scroll to child "+childNum);
        float currXpos = UIManager.instance.hatSelectContent.GetChild(childNum).localPosition.x;
        float adjust = UIManager.instance.hatSelectContent.GetChild(1).localPosition.x;
		isHatAnimating = true;
        // Measuring from child 1 keeps the result independent of where the content's first entries
        // sit.
        float xpos = -(currXpos-adjust+scrollXAdjust);
		UIManager.instance.hatSelectContent.DOLocalMoveX (xpos, timeToScroll).SetEase (Ease.InOutQuad).OnComplete(()=>{
			isHatAnimating=false;
		});
        
	}

	/// <summary>
	/// Example: if the world origin lies at content-local x 300 and child 1 sits at 550,
	/// scrollXAdjust becomes 250.
	/// </summary>
	void calibrateScrollView(){
		scrollXAdjust = -UIManager.instance.hatSelectContent.InverseTransformPoint (Vector3.zero).x + (UIManager.instance.hatSelectContent.GetChild(1).localPosition.x);
	}
	// Update is called once per frame
	void Update () {
        // Number keys 0 to 6 scroll to fixed children 0, 1, 2, 3, 10, 20 and 49 over 0.2 s, so
        // those keys need that many children to exist.
        if (Input.GetKeyUp(KeyCode.Alpha0)) {
            scrollToChildIsCenter(0, .2f);
        }
        if (Input.GetKeyUp(KeyCode.Alpha1)) {
            scrollToChildIsCenter(1, .2f);
        }
        if (Input.GetKeyUp(KeyCode.Alpha2)) {
            scrollToChildIsCenter(2, .2f);
        }
        if (Input.GetKeyUp(KeyCode.Alpha3)) {
            scrollToChildIsCenter(3, .2f);
        }
        if (Input.GetKeyUp(KeyCode.Alpha4)) {
            scrollToChildIsCenter(10, .2f);
        }
        if (Input.GetKeyUp(KeyCode.Alpha5)) {
            scrollToChildIsCenter(20, .2f);
        }
        if (Input.GetKeyUp(KeyCode.Alpha6)) {
            scrollToChildIsCenter(49, .2f);
        }
    }
    
}
