/*
 * Builds the level selection grid for the current pack and handles taps on it. Start lays out one
 * button per level in pages of 48 (6 columns by 8 rows), disables locked levels, marks the current
 * level and moves the board to the page that holds it. Update enlarges whatever is pressed. On
 * release it restores the recorded scales and fires an action only if the release lands on the
 * object that was pressed. Page buttons slide the board by PAGE_SPACE with a short coroutine, and
 * level buttons store the chosen level before loading the game scene.
 */
using UnityEngine;
using System.Collections;

public class ChooseLevelController : MonoBehaviour
{
  public GameObject levelBtPrefab;
  public GameObject board;

  public GameObject nextBt;
  public GameObject previewBt;
  public GameObject BackBt;
  public GameObject playBt;
  public GameObject packText;

  /// <summary>
  /// Half the grid width; with six columns the x positions run from -MAX_X to +MAX_X.
  /// </summary>
  private static float MAX_X = 38f;
  private static float MAX_Y = 68f;
  /// <summary>
  /// Horizontal offset between pages; the board moves by multiples of this value to show a page.
  /// </summary>
  private static float PAGE_SPACE = 123f;

  private GameObject selectedObj;
  private int currentPage;
  private int maxPage;

  private GameObject[] buttons;
  private Vector3[] buttonScls;

  private Vector3 backScl;
  private Vector3 nextScl;
  private Vector3 previewScl;
  private Vector3 playScl;


  private AudioSource buttonClick;

  void Start() 
  {
    maxPage = 1;
    float width = MAX_X * 2f;
    // Column step: 76 / 5 = 15.2, so the six columns sit at x = -38, -22.8, and so on up to 38.
    float space = width / 5f;
    float y = MAX_Y;
    float pageSpace = 0;

    // Read as [current level, unlocked count, button count], where the current level is 1-based.
    int[] packInfo = GameParams.getPackInfo(GameParams.currentPack);
    int currentLevel = packInfo[0];
    int unlockedLevel = packInfo[1];
    int buttonCount = packInfo[2];

    buttons = new GameObject[buttonCount];

    for (int i = 0; i < buttonCount; i ++) 
    {
      if (i > 0 && i % 6 == 0)
      {
        y -= space;
      }

      // This runs after the row step above, so at i = 48 the decrement is overwritten by the reset
      // to MAX_Y. Example: i = 50 is on page 1, column 2, at x = 2 * 15.2 - 38 + 123 = 115.4.
      if (i > 0 && i % 48 == 0)
      {
        pageSpace += PAGE_SPACE;
        y = MAX_Y;
        maxPage ++;
      }

      float x = i % 6 * space - MAX_X + pageSpace;
      buttons[i] = (GameObject)Instantiate(levelBtPrefab, new Vector3(x, y, 0), levelBtPrefab.transform.rotation);
      buttons[i].transform.parent = board.transform;

      LevelButtonController levelBt = buttons[i].GetComponent<LevelButtonController>();
      levelBt.setText(i + 1);

    }

    // Indices from the unlocked count upward are locked; with 5 unlocked, levels 6 and later are
    // disabled.
    for (int i = unlockedLevel; i < buttonCount; i ++)
    {
      LevelButtonController levelBt = buttons[i].GetComponent<LevelButtonController>();
      levelBt.setDisable();
    }

    LevelButtonController currentLevelBt = buttons[currentLevel - 1].GetComponent<LevelButtonController>();
    currentLevelBt.setCurrentLevel();
    
    // Scales are recorded after setup so that a release can undo the press enlargement.
    buttonScls = new Vector3[buttons.Length];

    for (int i = 0; i < buttons.Length; i ++) 
    {
      buttonScls[i] = buttons[i].transform.localScale;
    }

    // Integer division picks the page: level 48 is on page 0, and level 49 is on page 1 with the
    // board at x = -123.
    currentPage = (currentLevel - 1) / 48;
    board.transform.localPosition = new Vector3(-currentPage * PAGE_SPACE, 0, 0);

    backScl = BackBt.transform.localScale;
    nextScl = nextBt.transform.localScale;
    previewScl = previewBt.transform.localScale;
    playScl = playBt.transform.localScale;

    packText.GetComponent<TextMesh>().text = "" + GameParams.currentPack + "x" + GameParams.currentPack;
    buttonClick = GetComponent<AudioSource>();
  }
  
  void Update() 
  {
    // On the Android back button
    if (Input.GetKeyDown (KeyCode.Escape))
    {
      onBackClick();
      return;
    }

    if (Input.GetMouseButtonDown(0))
    {
      // Only the first hit collider is taken as the pressed object and scaled by 1.15.
      selectedObj = null;
      Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      RaycastHit2D[] hit = Physics2D.RaycastAll(v3, Vector2.zero);

      foreach (RaycastHit2D h in hit)
      {
        if (h.collider != null)
        {
          GameObject go = h.collider.gameObject;
          selectedObj = go;
          go.transform.localScale = go.transform.localScale * 1.15f;
          break;
        }
      }

      return;
    }

    // Every scale is reset before hit-testing, so a drag that ends elsewhere still shrinks the
    // pressed object back.
    if (Input.GetMouseButtonUp(0))
    {
      nextBt.transform.localScale = nextScl;
      previewBt.transform.localScale = previewScl;
      BackBt.transform.localScale = backScl;
      playBt.transform.localScale = playScl;

      for (int i = 0; i < buttons.Length; i ++) 
      {
        buttons[i].transform.localScale = buttonScls[i];
      }

      Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      RaycastHit2D[] hit = Physics2D.RaycastAll(v3, Vector2.zero);

      foreach (RaycastHit2D h in hit)
      {
        if (h.collider != null)
        {
          if (h.collider.gameObject == BackBt && selectedObj == BackBt)
          {
            onBackClick();
          }
          else if (h.collider.gameObject == playBt && selectedObj == playBt)
          {
            onPlayClick();
          }
          else if (h.collider.gameObject == nextBt && selectedObj == nextBt)
          {
            onNextClick();
          }
          else if (h.collider.gameObject == previewBt && selectedObj == previewBt)
          {
            onPreviewClick();
          }
          else 
          {
            // Any other collider goes to the level lookup, which does nothing unless it is a level
            // button pressed and released in place.
            onButtonClick(h.collider.gameObject);
          }
        }
      }
    }
  }

  void onBackClick()
  {
    Settings.playSound(buttonClick);
    // Leaving this screen counts toward the play-count interstitial.
    AdmobUtils.showInterstitialByPlayCount();
    Application.LoadLevel(Settings.PACK_SCENE);
  }

  void onPlayClick()
  {
    Settings.playSound(buttonClick);
    Application.LoadLevel(Settings.GAME_SCENE);
  }  

  void onNextClick()
  {
    Settings.playSound(buttonClick);
    currentPage ++;

    // Clamped to the last page index, maxPage - 1.
    if (currentPage > maxPage - 1)
    {
      currentPage = maxPage - 1;
    }

    Vector3 target = new Vector3(-currentPage * PAGE_SPACE, 0, 0);

    StartCoroutine(MoveObject(board, board.transform.localPosition, target, 0.2f)); 
  }

  void onPreviewClick()
  {
    Settings.playSound(buttonClick);
    currentPage --;

    if (currentPage < 0)
    {
      currentPage = 0;
    }

    Vector3 target = new Vector3(-currentPage * PAGE_SPACE, 0, 0);

    StartCoroutine(MoveObject(board, board.transform.localPosition, target, 0.2f)); 
  }

  void onButtonClick(GameObject go)
  {
    for (int i = 0; i < buttons.Length; i ++)
    {
      if (go == buttons[i] && selectedObj == buttons[i])
      {
        Settings.playSound(buttonClick);
        GameParams.setCurrentLevel(i + 1);
        Application.LoadLevel(Settings.GAME_SCENE);
        break;
      }
    }
  }

  // Moves the object from source to target over overTime
  IEnumerator MoveObject(GameObject go, Vector3 source, Vector3 target, float overTime) 
  {
    float startTime = Time.time; // When the animation started

    while (Time.time < startTime + overTime) 
    {
      // The fraction rises from 0 toward 1 over overTime seconds. The loop can end before it
      // reaches 1, so the assignment after the loop snaps the board exactly to target.
      go.transform.localPosition = Vector3.Lerp(source, target, (Time.time - startTime) / overTime);
      yield return null;
    }

    go.transform.localPosition = target;
  }
}
