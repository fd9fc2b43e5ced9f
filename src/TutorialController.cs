/*
 * Runs a scripted tutorial: home and next presses count only when mouse-down and mouse-up land on
 * the same button, while tile taps play a fixed sequence tile1, tile2, tile3, tile5, each
 * finishing step locking its tile, enabling the next one's collider and moving selectedBorder onto
 * it. isRotating blocks taps during a rotation, and count2 and count3 make tile2 and tile3 need
 * two taps. Finishing tile5 records the tutorial as played and animates board before showing
 * nextBt.
 */
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

public class TutorialController : MonoBehaviour
{
	public GameObject homeBt;
	public GameObject nextBt;
	public GameObject guideText;
	public GameObject tileOrg;
	public GameObject tile1;
	public GameObject tile2;
	public GameObject tile3;
	public GameObject tile4;
	public GameObject tile5;
	public GameObject selectedBorder;
	public Sprite tile1Finish;
	public Sprite tile2Finish;
	public Sprite tile3Finish;
	public Sprite tile4Finish;
	public Sprite tile5Finish;
	public GameObject board;
	
	private Vector3 homeScl;
	private Vector3 nextScl;
	private GameObject selectedObj;
	private bool isRotating = false;
	private int count2 = 0;
	private int count3 = 0;
	
	private AudioSource btClick;
	private AudioSource rotateSound;
	private AudioSource passedSound;
	
	void Start ()
	{
		homeScl = homeBt.transform.localScale;
		nextScl = nextBt.transform.localScale;
		
		// Expects at least three AudioSources on this object, in the order click, rotate, passed.
		AudioSource[] snds = GetComponents<AudioSource>();
		btClick = snds[0];
		rotateSound = snds[1];
		passedSound = snds[2];
		
		guideText.GetComponent<TextMesh>().text = "Touch the pipes to complete\nthe plumbing system.";
	}
	
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnHomeClick();
		}
		else if (Input.GetMouseButtonDown(0))
		{
			// Cleared on each press so a release only triggers a button that was pressed itself.
			selectedObj = null;
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hit = Physics2D.RaycastAll(pos,Vector2.zero);
			foreach(RaycastHit2D r in hit)
			{
				if(r.collider != null)
				{
					GameObject go = r.collider.gameObject;
					if(go == homeBt || go == nextBt)
					{
						selectedObj = go;
						go.transform.localScale = go.transform.localScale * 1.08f;
					}
					else 
					{
						OnTileClick(go);
					}
					// Only the first hit that has a collider is handled.
					break;
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// Undoes the 1.08x press scale before testing which button is under the release.
			homeBt.transform.localScale = homeScl;
			nextBt.transform.localScale = nextScl;
			
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hit = Physics2D.RaycastAll(pos,Vector2.zero);
			foreach(RaycastHit2D r in hit)
			{
				if(r.collider != null)
				{
					if(r.collider.gameObject == homeBt && selectedObj == homeBt)
					{
						OnHomeClick();
					}
					else if(r.collider.gameObject == nextBt && selectedObj == nextBt)
					{
						OnNextClick();
					}
				}
			}
		}
	}
	
	private void OnHomeClick()
	{
		Settings.playSound(btClick);
		AdmobUtils.showInterstitialByPlayCount();
		Application.LoadLevel(Settings.MENU_SCENE);
	}
	
	private void OnNextClick()
	{
		Settings.playSound(btClick);
		AdmobUtils.showInterstitialByPlayCount();
		Application.LoadLevel(Settings.PACK_SCENE);
	}
	
	private void OnTileClick(GameObject go)
	{
		if(isRotating)
		{
			return;
		}
		if(go == tile1)
		{
			Settings.playSound(rotateSound);
			StartCoroutine(RotateSched(tile1, 1, 0.15f, tile2, true, true, tile1Finish));
		}
		else if(go == tile2)
		{
			// tile2 takes two taps: the first rotates from direction 0 without finishing, the
			// second from direction 1 and finishes.
			if(count2 == 1)
			{
				Settings.playSound(rotateSound);
				StartCoroutine(RotateSched(tile2, 1, 0.15f, tile3, true, true, tile2Finish));
			}
			else if(count2 == 0)
			{
				Settings.playSound(rotateSound);
				StartCoroutine(RotateSched(tile2, 0, 0.15f, tile3, false, false, tile2Finish));
				count2++;
			}
		}
		else if(go == tile3)
		{
			// tile3 rotates from direction 1 and then 2; its first tap already swaps in the finish
			// sprite but keeps the tile clickable.
			if(count3 == 0)
			{
				Settings.playSound(rotateSound);
				StartCoroutine(RotateSched(tile3, 1, 0.15f, tile5, false, true, tile3Finish));
				count3++;
			}
			else if(count3 == 1)
			{
				Settings.playSound(rotateSound);
				StartCoroutine(RotateSched(tile3, 2, 0.15f, tile5, true, true, tile3Finish));
			}
		}
		else if(go == tile5)
		{
			Settings.playSound(rotateSound);
			StartCoroutine(RotateSched(tile5, 1, 0.15f, tile1, true, true, tile5Finish));
		}
	}
	
	/// <summary>
	/// Turns go 90 degrees clockwise over overTime seconds starting at -direction*90, e.g.
	/// direction 1 animates -90 to -180 degrees, then snaps to the end angle. isChangeSpr sets
	/// finishSpr; isFinish also disables the tile's collider and passes the turn to nextGo, or for
	/// tile5 ends the tutorial.
	/// </summary>
	private IEnumerator RotateSched(GameObject go, int direction, float overTime, GameObject nextGo, bool isFinish, bool isChangeSpr, Sprite finishSpr)
	{
		isRotating = true;
		float time = Time.time;
		float orgZ = -direction * 90;
		Debug.Log("Z=" + orgZ);
		while (Time.time < time + overTime)
		{
			go.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpAngle(orgZ, orgZ - 90, (Time.time - time) / overTime), Vector3.forward);
			yield return null;
		}
		go.transform.localRotation = Quaternion.AngleAxis(orgZ - 90, Vector3.forward);
		if(isChangeSpr)
		{
			go.GetComponent<SpriteRenderer>().sprite = finishSpr;
		}
		if(isFinish)
		{
			go.GetComponent<SpriteRenderer>().sprite = finishSpr;
			go.collider2D.enabled = false;
			if(go == tile5)
			{
				Settings.playSound(passedSound);
				selectedBorder.SetActive(false);
				// Reparenting under board lets passedSched's scale and move carry every tile with
				// it.
				tileOrg.transform.parent = board.transform;
				tile1.transform.parent = board.transform;
				tile2.transform.parent = board.transform;
				tile3.transform.parent = board.transform;
				tile4.transform.parent = board.transform;
				tile5.transform.parent = board.transform;
				guideText.GetComponent<TextMesh>().text = "Good job!";
				Settings.playedTutorial = true;
				Settings.savePlayedTutorialSettings();
				StartCoroutine(passedSched(0.8f));
			}
			else
			{
				nextGo.collider2D.enabled = true;
	            Vector3 pos = nextGo.transform.localPosition;
				// Keeps the border's own depth so only its x and y follow the next tile.
				pos.z = selectedBorder.transform.localPosition.z;
	            selectedBorder.transform.localPosition = pos;
			}
			// tile4 has no tap branch, so finishing tile3 sets its finished sprite.
			if(go == tile3)
			{
				tile4.GetComponent<SpriteRenderer>().sprite = tile4Finish;
			}
		}
		isRotating = false;
	}
	
	/// <summary>
	/// Waits a third of overTime, then eases board toward scale 0.9 and position (0, 0.5, 0) over
	/// overTime; each frame lerps from the current value, so motion slows near the end, and the
	/// final assignments snap exactly before nextBt is shown.
	/// </summary>
	private IEnumerator passedSched(float overTime)
	{
		yield return new WaitForSeconds(overTime / 3);
		float startTime = Time.time;
		while (Time.time < startTime + overTime)
		{
			board.transform.localScale = Vector3.Lerp(board.transform.localScale, new Vector3(0.9f, 0.9f, 1), (Time.time - startTime) / overTime);
			board.transform.localPosition = Vector3.Lerp(board.transform.localPosition, new Vector3(0, 0.5f, 0), (Time.time - startTime) / overTime);
			yield return null;
		}
		board.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		board.transform.localPosition = new Vector3(0, 0.5f, 0);
		nextBt.SetActive(true);
	}	
}
