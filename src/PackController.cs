/*
 * Lets the player pick a board size or return to the menu, by Escape or the back button. Start
 * saves every button's scale. A press enlarges the first object hit by 15% and remembers it. A
 * release restores all saved scales and acts only if it lands on that same object. A chosen pack
 * is stored through GameParams before the choose-level scene loads.
 */
using UnityEngine;

/// <summary>
/// Scene 2: one button per board size, 5x5 first; a size opens its level list.
/// </summary>
public class PackController : MonoBehaviour
{
  public GameObject[] packBts;
  public GameObject backBt;

  /// <summary>
  /// packBts[0] is the 5x5 pack, so FIRST_PACK + i gives the board size; for example, i = 2 gives
  /// 7.
  /// </summary>
  private static int FIRST_PACK = 5;

  private GameObject selectedObj;
  private Vector3[] packScls;
  private Vector3 backScl;

  private AudioSource buttonClick;

  void Start()
  {
    // Read before any press enlarges a button, so each value is the button's resting scale.
    packScls = new Vector3[packBts.Length];

    for (int i = 0; i < packBts.Length; i ++)
    {
      packScls[i] = packBts[i].transform.localScale;
    }

    backScl = backBt.transform.localScale;
    buttonClick = GetComponent<AudioSource>();
  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      onBackClick();
      return;
    }

    if (Input.GetMouseButtonDown(0))
    {
      // Cleared on every press, so a press that hits nothing leaves no target, and the following
      // release does nothing.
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

    if (Input.GetMouseButtonUp(0))
    {
      // Scales are restored before the hit test, so a button pressed and then released elsewhere
      // still shrinks back.
      backBt.transform.localScale = backScl;

      for (int i = 0; i < packBts.Length; i ++)
      {
        packBts[i].transform.localScale = packScls[i];
      }

      Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      RaycastHit2D[] hit = Physics2D.RaycastAll(v3, Vector2.zero);

      foreach (RaycastHit2D h in hit)
      {
        if (h.collider != null && h.collider.gameObject == selectedObj)
        {
          if (selectedObj == backBt)
          {
            onBackClick();
          }
          else
          {
            onPackClick(selectedObj);
          }
        }
      }
    }
  }

  void onBackClick()
  {
    Settings.playSound(buttonClick);
    AdmobUtils.showInterstitialByPlayCount();
    Application.LoadLevel(Settings.MENU_SCENE);
  }

  void onPackClick(GameObject go)
  {
    for (int i = 0; i < packBts.Length; i ++)
    {
      if (go == packBts[i])
      {
        Settings.playSound(buttonClick);
        GameParams.setCurrentPack(FIRST_PACK + i);
        Application.LoadLevel(Settings.CHOOSE_LEVEL_SCENE);
        break;
      }
    }
  }
}
