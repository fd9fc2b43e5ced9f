/*
 * Shows up to three promotional icons loaded from a remote asset bundle and opens each icon's link
 * when it is tapped. Start records the icon scales and begins setup, which depends on the shared
 * static version. A negative version disables the feature, a positive one loads the bundle
 * directly, and zero first asks the server for the version. The bundle holds a
 * whitespace-separated text list of links plus matching icon sprites. Each link activates one
 * icon, the row is recentered for one or two icons, and the container is shown when at least one
 * link exists.
 */
using System;
using UnityEngine;
using System.Collections;


public class CrossPromotionController : MonoBehaviour
{
  /// <summary>
  /// Static, so it outlives scene loads; once a positive version is fetched, later instances skip
  /// the version request.
  /// </summary>
  public static int cp_version = 0;

  private GameObject selectedObj;
  private AudioSource buttonClick;

  public GameObject crossPromotionObj;
  public GameObject icon1;
  public GameObject sprite1;
  public GameObject icon2;
  public GameObject sprite2;
  public GameObject icon3;
  public GameObject sprite3;

  private Vector3 iconScl1;
  private Vector3 iconScl2;
  private Vector3 iconScl3;

  private string iconUrl1;
  private string iconUrl2;
  private string iconUrl3;

  private string CP_VERSION_URL = "http://promo-server.example:8081/pipeconnect/cpversion";
  private string BUNDLE_URL = "http://promo-server.example:8081/crosspromotion/pipeconnect/CrossPromotion.unity3d";
  private string ASSET_NAME= "CrossPromotion";

  void Start ()
  {
    iconScl1 = icon1.transform.localScale;
    iconScl2 = icon2.transform.localScale;
    iconScl3 = icon3.transform.localScale;
    buttonClick = GetComponent<AudioSource>();
    InitCrossPromotion();

  }

  void Update() 
  {
    if (Input.GetMouseButtonDown(0))
    {
      selectedObj = null;
      Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      RaycastHit2D[] hit = Physics2D.RaycastAll(v3, Vector2.zero);

      foreach (RaycastHit2D h in hit)
      {
        if (h.collider != null)
        {
          GameObject go = h.collider.gameObject;
          selectedObj = go;
          // The pressed object grows by 5%; on release only the three icon scales are reset.
          go.transform.localScale = go.transform.localScale * 1.05f;
          break;
        }
      }

      return;
    }

    if (Input.GetMouseButtonUp(0))
    {
      icon1.transform.localScale = iconScl1;
      icon2.transform.localScale = iconScl2;
      icon3.transform.localScale = iconScl3;

      Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      RaycastHit2D[] hit = Physics2D.RaycastAll(v3, Vector2.zero);

      foreach (RaycastHit2D h in hit)
      {
        if (h.collider != null)
        {
          if (h.collider.gameObject == icon1 && selectedObj == icon1)
          {
            onIcon1Click();
          }
          else if (h.collider.gameObject == icon2 && selectedObj == icon2)
          {
            onIcon2Click();
          }
          else if (h.collider.gameObject == icon3 && selectedObj == icon3)
          {
            onIcon3Click();
          }
        }
      }
    }
  }

  void onIcon1Click()
  {
    Settings.playSound(buttonClick);

    // The link stays null until the bundle supplies one, so a tap before then only plays the
    // click.
    if (iconUrl1 != null)
    {
      Application.OpenURL(iconUrl1);
    }
  }

  void onIcon2Click()
  {
    Settings.playSound(buttonClick);

    if (iconUrl2 != null)
    {
      Application.OpenURL(iconUrl2);
    }
  }

  void onIcon3Click()
  {
    Settings.playSound(buttonClick);

    if (iconUrl3 != null)
    {
      Application.OpenURL(iconUrl3);
    }
  } 

  //------------------------------------ CROSS PROMOTION ---------------------------------------
  IEnumerator DownloadAndCache (int version)
  {

    // Wait for the Caching system to be ready
    while (!Caching.ready)
      yield return null;

    // Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
    using(WWW www = WWW.LoadFromCacheOrDownload(BUNDLE_URL, version)) 
    {
      // The version number acts as the cache key: a matching cached bundle is reused, and a new
      // version triggers a download.
      yield return www;

      if (www.error == null) 
      {
        AssetBundle bundle = www.assetBundle;
        TextAsset ta = bundle.Load("url", typeof(TextAsset)) as TextAsset;
        char[] delimiterChars = {' ', '\t', '\n' };

        // Trimming first keeps leading or trailing whitespace from adding entries, and the entry
        // count decides how many icons appear.
        string[] urls = ta.text.Trim().Split(delimiterChars);

        if (urls.Length > 0)
        {
          iconUrl1 = urls[0].Trim();
          Sprite spr1 = bundle.Load("icon_1", typeof(Sprite)) as Sprite;
          sprite1.GetComponent<SpriteRenderer>().sprite = spr1;      
          icon1.SetActive(true);
        }

        if (urls.Length > 1)
        {
          iconUrl2 = urls[1].Trim();
          Sprite spr2 = bundle.Load("icon_2", typeof(Sprite)) as Sprite;
          sprite2.GetComponent<SpriteRenderer>().sprite = spr2;      
          icon2.SetActive(true);
        }

        if (urls.Length > 2)
        {
          iconUrl3 = urls[2].Trim();
          Sprite spr3 = bundle.Load("icon_3", typeof(Sprite)) as Sprite;
          sprite3.GetComponent<SpriteRenderer>().sprite = spr3;      
          icon3.SetActive(true);
        }

        // With fewer than three icons, the shown ones are moved along x to rebalance the row; with
        // three, the icons keep their scene positions.
        if (urls.Length == 1)
        {
          Vector3 pos1 = icon1.transform.localPosition;
          pos1.x = 0.894f;
          icon1.transform.localPosition = pos1;
        }
        else if (urls.Length == 2)
        {
          Vector3 pos1 = icon1.transform.localPosition;
          Vector3 pos2 = icon2.transform.localPosition;

          pos1.x = 0.705f;
          pos2.x = 1.547f;

          icon1.transform.localPosition = pos1;
          icon2.transform.localPosition = pos2;
        }

        if (urls.Length > 0)
        {
          crossPromotionObj.SetActive(true);
        }

        // Passing false frees the bundle but keeps the already loaded sprites assigned to their
        // renderers.
        bundle.Unload(false);

      } else {
        Debug.Log("ERROR: " + www.error);
      }
    }
  }

  void InitCrossPromotion()
  {
    if(cp_version < 0) 
    {
      return;
    }
    else if(cp_version > 0)
    {
      StartCoroutine(DownloadAndCache(cp_version));
    }
    else
    {
      // Version 0 means the version is unknown, so the server is asked first.
      WWW www = new WWW(CP_VERSION_URL);
      StartCoroutine(RequestCPVersion(www)); 
    }
  }

  IEnumerator RequestCPVersion(WWW www)
  {
    yield return www;

    if (www.error == null)
    {
      Debug.Log ("WWW Ok!: " + www.data);

      if (!www.data.Trim().Equals(string.Empty))
      {
        // TryParse writes cp_version directly. A failed parse leaves it at 0, so the next Start
        // asks again, while a parsed negative value disables the feature for later calls.
        bool canConvert = Int32.TryParse(www.data.Trim(), out cp_version);

        if(canConvert) 
        {
          if(cp_version > 0) 
          {
            StartCoroutine(DownloadAndCache(cp_version));
          }
        }
        else
        {
          cp_version = 0;
        }
      }    
    } else {
      Debug.Log ("WWW Error: "+ www.error);
    }    
    // Disposed here, since this request is not wrapped in a using block like the bundle download.
    www.Dispose();
  }
}
