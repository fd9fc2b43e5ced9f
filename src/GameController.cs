/*
 * Runs one puzzle level. It sizes and lays out a grid of tiles from the current GameModel, and
 * turns presses on tiles into animated quarter turns. After each turn it rebuilds a connection
 * graph and floods it breadth-first from the house tile, lighting the tiles that link back to it.
 * When every type 10 tile is reached, the level counts as passed, the board shrinks upward and the
 * next button appears. Button presses fire on release over the same object; the rate dialog takes
 * input before the confirm dialog, and both before the main buttons. Start must run init,
 * initBoard, initGraphs and scanGraph in that order, since each uses what the one before it filled
 * in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Values of exitType, recording which action the confirm dialog will carry out on yes; 0 means
    /// none is pending.
    /// </summary>
    private const int HOME = 1;
    private const int RESET = 2;
    private const int LEVELS = 3;

    public GameObject tilePrefab;
    public GameObject board;

    /// <summary>
    /// Object hit on press; a button fires on release only when the release hits this same object.
    /// </summary>
    private GameObject selectedObj;
    /// <summary>
    /// tileSize is the world-space width of one cell and tileBound is half the board's width, both
    /// set in init and used to place the tiles and the next button.
    /// </summary>
    private float tileSize;
    private float tileScale = 1.0f;
    private float tileBound;
    private GameObject[,] tiles;
    private TileController[,] tileControllers;
    private GameModel gameModel;

    public GameObject levelText;
    public GameObject packText;
    public GameObject moveText;

    public GameObject nextBt;
    public GameObject restartBt;
    public GameObject levelBt;
    public GameObject facebookBt;
    public GameObject homeBt;

    /// <summary>
    /// Scales captured in Start so every release can undo the 1.08 press enlargement.
    /// </summary>
    private Vector3 nextScl;
    private Vector3 restartScl;
    private Vector3 levelScl;
    private Vector3 facebookScl;
    private Vector3 homeScl;

    public GameObject confirmDialog;
    public GameObject confirmText;
    public GameObject yesBt;
    public GameObject noBt;
    private Vector3 yesScl;
    private Vector3 noScl;

    public GameObject rateDialog;
    public GameObject rateOkBt;
    public GameObject rateLaterBt;
    private Vector3 rateOkScl;
    private Vector3 rateLaterScl;

    /// <summary>
    /// nodes is indexed by col * i + j. graphBoard[a, b] is true when tile a's connectTo points at
    /// tile b, so an edge counts only one way until both tiles point at each other.
    /// </summary>
    private Node[] nodes;
    private bool[,] graphBoard;
    private Node houseNode;

    /// <summary>
    /// Once true, tile presses are ignored and the exit buttons leave without asking.
    /// </summary>
    private bool isPassed = false;
    private int exitType;
    private int moveCount;

    private AudioSource btClick;
    private AudioSource tickSound;
    private AudioSource passedSound;
    private AudioSource takeScreenshotSound;

    /// <summary>
    /// Set for the length of a turn animation so a second press cannot start before the graph is
    /// rebuilt.
    /// </summary>
    bool isRotating = false;

    void Start()
    {
        AdmobUtils.showInterstitial();
        gameModel = GameParams.currentGameModel();

        // init must come before initBoard because tile positions use tileSize and tileBound.
        init();
        initBoard();
        initGraphs();
        scanGraph();

        nextScl = nextBt.transform.localScale;
        restartScl = restartBt.transform.localScale;
        levelScl = levelBt.transform.localScale;
        facebookScl = facebookBt.transform.localScale;
        homeScl = homeBt.transform.localScale;
        yesScl = yesBt.transform.localScale;
        noScl = noBt.transform.localScale;
        rateOkScl = rateOkBt.transform.localScale;
        rateLaterScl = rateLaterBt.transform.localScale;

        confirmText.GetComponent<TextMesh>().text = "Do you want to exit\nthis level ?";

        // Places the next button just below the board's lower edge.
        nextBt.transform.localPosition = new Vector3(0, -tileBound, 0);

        // Relies on four AudioSources on this object, in the order click, tick, passed,
        // screenshot.
        AudioSource[] audiosources = gameObject.GetComponents<AudioSource>();
        btClick = audiosources[0];
        tickSound = audiosources[1];
        passedSound = audiosources[2];
        takeScreenshotSound = audiosources[3];

        updateTexts();
        updateMoveCount();
    }

    private void Update()
    {
        // Escape acts as the back action unless the rate dialog is open: it cancels an open
        // confirm dialog, and otherwise takes the same path as the levels button.
        if (Input.GetKeyDown(KeyCode.Escape) && !rateDialog.activeSelf)
        {
            if (confirmDialog.activeSelf)
            {
                onNoClick();
            }
            else
            {
                onLevelsClick();
            }
            return;
        }

        // Press phase: the first hit that is a button allowed in the current mode is enlarged and
        // recorded, then the method returns. Other hits on the main screen go to onTileClick while
        // the level is unpassed.
        if (Input.GetMouseButtonDown(0))
        {
            selectedObj = null;
            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(position, Vector2.zero);
            foreach (RaycastHit2D hit2D in hits)
            {
                if (hit2D.collider != null)
                {
                    GameObject go = hit2D.collider.gameObject;
                    if (rateDialog.activeSelf)
                    {
                        if (go == rateOkBt || go == rateLaterBt)
                        {
                            selectedObj = go;
                            go.transform.localScale = go.transform.localScale * 1.08f;
                            return;
                        }
                    }
                    else if (confirmDialog.activeSelf)
                    {
                        if (go == yesBt || go == noBt)
                        {
                            selectedObj = go;
                            go.transform.localScale = go.transform.localScale * 1.08f;
                            return;
                        }
                    }
                    else
                    {
                        if (go == nextBt || go == restartBt || go == levelBt || go == facebookBt || go == homeBt)
                        {
                            selectedObj = go;
                            go.transform.localScale = go.transform.localScale * 1.08f;
                            return;
                        }
                        else
                        {
                            if (!isPassed)
                                onTileClick(go);
                        }
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Release phase: every button scale is restored first, then an action fires only where
            // the released object is the one that was pressed.
            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(position, Vector2.zero);

            nextBt.transform.localScale = nextScl;
            restartBt.transform.localScale = restartScl;
            levelBt.transform.localScale = levelScl;
            facebookBt.transform.localScale = facebookScl;
            homeBt.transform.localScale = homeScl;
            noBt.transform.localScale = noScl;
            yesBt.transform.localScale = yesScl;
            rateOkBt.transform.localScale = rateOkScl;
            rateLaterBt.transform.localScale = rateLaterScl;

            foreach (RaycastHit2D hit2D in hits)
            {
                if (hit2D.collider != null)
                {
                    if (rateDialog.activeSelf)
                    {
                        if (hit2D.collider.gameObject == rateOkBt && selectedObj == rateOkBt)
                        {
                            onRateOkClick();
                        }
                        else if (hit2D.collider.gameObject == rateLaterBt && selectedObj == rateLaterBt)
                        {
                            onRateLaterClick();
                        }
                    }
                    else if (confirmDialog.activeSelf)
                    {
                        if (hit2D.collider.gameObject == noBt && selectedObj == noBt)
                        {
                            onNoClick();
                        }
                        else if (hit2D.collider.gameObject == yesBt && selectedObj == yesBt)
                        {
                            onYesClick();
                        }
                    }
                    else
                    {
                        if (hit2D.collider.gameObject == nextBt && selectedObj == nextBt)
                        {
                            onNextLevelClick();
                        }
                        else if (hit2D.collider.gameObject == restartBt && selectedObj == restartBt)
                        {
                            onRestartClick();
                        }
                        else if (hit2D.collider.gameObject == levelBt && selectedObj == levelBt)
                        {
                            onLevelsClick();
                        }
                        else if (hit2D.collider.gameObject == facebookBt && selectedObj == facebookBt)
                        {
                            onFacebookClick();
                        }
                        else if (hit2D.collider.gameObject == homeBt && selectedObj == homeBt)
                        {
                            onHomeClick();
                        }
                    }
                }
            }
        }
    }

    void onNextLevelClick()
    {
        Settings.playSound(btClick);
        // When the passed total is a multiple of ten (10, 20, ...) and the rate dialog has not yet
        // been answered, the dialog is shown instead of advancing. The level stays put, and the
        // next press advances because answering changes userRated.
        if (GameParams.TotalPassedLevel() % 10 == 0 && Settings.userRated == Settings.USER_RATE_NOT_SHOW)
        {
            rateDialog.SetActive(true);
        }
        else
        {
            GameParams.nextLevel();
            // Reloading the current scene rebuilds it for the level that nextLevel just selected.
            Application.LoadLevel(Application.loadedLevel);
        }
    }


    void onRestartClick()
    {
        Settings.playSound(btClick);
        if (isPassed)
        {
            // After a pass, the reset needs no confirmation; otherwise it is remembered in
            // exitType and the player is asked.
            Application.LoadLevel(Application.loadedLevel);
        }
        else
        {
            exitType = RESET;
            confirmDialog.SetActive(true);
        }
    }

    void onLevelsClick()
    {
        Settings.playSound(btClick);
        if (isPassed)
        {
            // From a passed level, the level counter advances before the pack scene loads.
            GameParams.nextLevel();
            Application.LoadLevel(Settings.PACK_SCENE);
        }
        else
        {
            exitType = LEVELS;
            confirmDialog.SetActive(true);
        }
    }

    IEnumerator TakeSSAndShare()
    {
        // Waiting for end of frame lets ReadPixels copy the fully rendered frame.
        yield return new WaitForEndOfFrame();

        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();

        string filePath = System.IO.Path.Combine(Application.temporaryCachePath, "pipeconnects.png");
        // The PNG goes to the temporary cache path and is overwritten on every share.
        System.IO.File.WriteAllBytes(filePath, ss.EncodeToPNG());

        // To avoid memory leaks
        Destroy(ss);

        new NativeShare().AddFile(filePath, "image/*")
            .SetSubject("Game Pipe Connects").SetText("Link Download Game: https://play.google.com/store/apps/details?id=YOUR_APP_ID")
            .Share();
    }

    void onFacebookClick()
    {
        Settings.playSound(takeScreenshotSound);
        StartCoroutine(TakeSSAndShare());
    }

    void onHomeClick()
    {
        Settings.playSound(btClick);
        if (isPassed)
        {
            GameParams.nextLevel();
            AdmobUtils.showInterstitialByPlayCount();
            Application.LoadLevel(Settings.MENU_SCENE);
        }
        else
        {
            exitType = HOME;
            confirmDialog.SetActive(true);
        }
    }

    void onNoClick()
    {
        Settings.playSound(btClick);
        // Clearing exitType makes a later yes do nothing until a new exit is chosen.
        exitType = 0;
        confirmDialog.SetActive(false);
    }

    void onYesClick()
    {
        Settings.playSound(btClick);
        // Each branch clears exitType before loading a scene; home and levels also let AdmobUtils
        // show an interstitial.
        if (exitType == HOME)
        {
            exitType = 0;
            AdmobUtils.showInterstitialByPlayCount();
            Application.LoadLevel(Settings.MENU_SCENE);
        }
        else if (exitType == RESET)
        {
            exitType = 0;
            Application.LoadLevel(Application.loadedLevel);
        }
        else if (exitType == LEVELS)
        {
            exitType = 0;
            AdmobUtils.showInterstitialByPlayCount();
            Application.LoadLevel(Settings.PACK_SCENE);
        }
    }

    void onRateOkClick()
    {
        Settings.playSound(btClick);
        // Both rate answers persist userRated, which is what stops onNextLevelClick from showing
        // the dialog again.
        Settings.userRated = Settings.USER_RATE_OK;
        Settings.saveUserRatedSettings();
        rateDialog.SetActive(false);
        RateUtils.Rate();
    }

    void onRateLaterClick()
    {
        Settings.playSound(btClick);
        Settings.userRated = Settings.USER_RATE_LATER;
        Settings.saveUserRatedSettings();
        rateDialog.SetActive(false);
    }

    //------------TILE CONTROLLER

    void onTileClick(GameObject go)
    {
        // Presses during a running turn are dropped rather than queued.
        if (isRotating)
        {
            return;
        }
        Settings.playSound(tickSound);
        // The pressed object is found by scanning the whole grid for the matching tile.
        for (int i = 0; i < gameModel.row; i++)
        {
            for (int j = 0; j < gameModel.col; j++)
            {
                if (go == tiles[i, j])
                {
                    // The direction is read before rotate so the animation starts from the tile's
                    // old angle.
                    int direction = tileControllers[i, j].tileModel.direction;
                    tileControllers[i, j].rotate();
                    StartCoroutine(RotateSched(go, direction, 0.15f));
                    moveCount++;
                    updateMoveCount();
                }
            }
        }
    }

    /// <summary>
    /// Animates a clockwise quarter turn over overTime seconds, from -direction * 90 degrees to 90
    /// degrees less; for direction 2 it goes from -180 to -270. It then rebuilds the graph and
    /// rescans, so lighting and the pass check follow the model's new direction only after the
    /// animation ends.
    /// </summary>
    IEnumerator RotateSched(GameObject go, int direction, float overTime)
    {
        isRotating = true;
        var time = Time.time;
        var orgZ = -direction * 90f;
        Debug.Log("Z=" + orgZ);
        while (Time.time < time + overTime)
        {
            go.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpAngle(orgZ, (orgZ - 90), (Time.time - time) / overTime), Vector3.forward);
            yield return null;
        }
        go.transform.localRotation = Quaternion.AngleAxis((orgZ - 90), Vector3.forward);
        initGraphs();
        scanGraph();
        isRotating = false;
    }


    /// <summary>
    /// Fits the board to the camera's visible width. With orthographic size 5 on a 1080 by 1920
    /// screen, width is 10 / 1920 * 1080 = 5.625; with 5 rows, tileSize is 5.625 * 0.9 / 5 = 1.0125
    /// and tileBound is about 2.53. Returns early, leaving the sizes unset, when the prefab has no
    /// SpriteRenderer.
    /// </summary>
    private void init()
    {
        SpriteRenderer tilePrefabSprite = tilePrefab.GetComponent<SpriteRenderer>();
        if (tilePrefabSprite == null)
            return;
        // Scale is reset to 1 first so the sprite bounds read below give the unscaled width.
        tilePrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        float prefabWidth = tilePrefabSprite.sprite.bounds.size.x;

        float height = Camera.main.orthographicSize * 2.0f;
        float width = height / Screen.height * Screen.width;
        // Screens about 3:4 or wider use 85 percent of the width; for 1536 by 2048, 1537 / 2048 is
        // above 0.75, so the width is reduced.
        if (((float)Screen.width + 1) / Screen.height >= (0.75f))
        {
            width = width * 0.85f;
        }
        tileScale = (width * 0.9f) / (prefabWidth * gameModel.row);
        tilePrefab.transform.localScale = new Vector3(tileScale, tileScale, 1.0f);
        tileSize = width * 0.9f / gameModel.row;
        tileBound = (gameModel.row * tileSize) / 2.0f;
    }

    private void initBoard()
    {
        tiles = new GameObject[gameModel.row, gameModel.col];
        tileControllers = new TileController[gameModel.row, gameModel.col];

        for (int i = 0; i < gameModel.row; i++)
        {
            for (int j = 0; j < gameModel.col; j++)
            {
                // Cells are centred in their slots, with column j along x and row i along y, so
                // row 0 is at the bottom; a z of -1 sets them in front of z 0.
                float x = -tileBound + tileSize * j + tileSize / 2.0f;
                float y = -tileBound + tileSize * i + tileSize / 2.0f;
                GameObject go = Instantiate(tilePrefab,
                    new Vector3(x, y, -1.0f),
                    tilePrefab.transform.rotation) as GameObject;
                TileController tileController = go.GetComponent<TileController>();
                tileController.tileModel = gameModel.tileModels[i, j];
                tileController.updateSprite();
                tiles[i, j] = go;
                tileControllers[i, j] = tileController;
            }
        }

    }

    private void initGraphs()
    {
        int totalNodes = gameModel.row * gameModel.col;
        nodes = new Node[totalNodes];
        for (int i = 0; i < gameModel.row; i++)
        {
            for (int j = 0; j < gameModel.col; j++)
            {
                nodes[gameModel.col * i + j] = new Node(i, j, gameModel.col * i + j);
                // Tiles of type 6 and above are dimmed before each scan, so only tiles reached
                // again in scanGraph end up lit.
                if (tileControllers[i, j].tileModel.type >= 6)
                {
                    tileControllers[i, j].tileModel.status = 0;
                    tileControllers[i, j].updateSprite();
                }
            }
        }
        graphBoard = new bool[totalNodes, totalNodes];
        for (int i = 0; i < totalNodes; i++)
        {
            Node node = nodes[i];
            TileModel tileModel = tileControllers[node.i, node.j].tileModel;
            // houseNode is the last tile in index order whose type is 1 to 5; scanGraph starts
            // from it.
            if (tileModel.type >= 1 && tileModel.type <= 5)
            {
                houseNode = node;
            }
            Node[] nodeTo = tileModel.connectTo();
            foreach (Node x in nodeTo)
            {
                // Connections that point off the grid are dropped.
                if (x.i < 0 || x.i >= gameModel.row || x.j < 0 || x.j >= gameModel.col)
                    continue;
                graphBoard[i, gameModel.col * x.i + x.j] = true;
            }
        }
    }

    /// <summary>
    /// Passes only when every type 10 tile was marked in trace; a grid with no type 10 tile passes
    /// at once.
    /// </summary>
    private bool isPassLevel(bool[,] trace, GameModel gameModel)
    {
        for (int i = 0; i < gameModel.row; i++)
        {
            for (int j = 0; j < gameModel.col; j++)
            {
                if (gameModel.tileModels[i, j].type == 10)
                {
                    if (!trace[i, j])
                    {
                        return false;
                    }
                }
            }
        }
        return true;

    }

    /// <summary>
    /// Breadth-first flood from houseNode over the four grid neighbours. A neighbour is entered
    /// only when graphBoard has the edge in both directions, meaning both tiles point at each
    /// other. Reached tiles get status 1 and a new sprite; houseNode is marked visited but its
    /// status is not changed.
    /// </summary>
    private void scanGraph()
    {
        bool[,] trace = new bool[gameModel.row, gameModel.col];
        Queue<Node> pathNodes = new Queue<Node>();
        pathNodes.Enqueue(houseNode);
        trace[houseNode.i, houseNode.j] = true;
        int[] x = { 0, -1, 0, 1 };
        int[] y = { 1, 0, -1, 0 };

        while (pathNodes.Count > 0)
        {
            Node node = pathNodes.Dequeue();
            for (int i = 0; i < 4; i++)
            {
                int newI = x[i] + node.i;
                int newJ = y[i] + node.j;
                if (newI < 0 || newI >= gameModel.row || newJ < 0 || newJ >= gameModel.col)
                    continue;
                if (trace[newI, newJ])
                    continue;
                int newIdx = gameModel.col * newI + newJ;
                if (graphBoard[node.graphIndex, newIdx] && graphBoard[newIdx, node.graphIndex])
                {
                    pathNodes.Enqueue(nodes[newIdx]);
                    trace[newI, newJ] = true;
                    tileControllers[newI, newJ].tileModel.status = 1;
                    tileControllers[newI, newJ].updateSprite();
                }
            }
        }

        if (isPassLevel(trace, gameModel))
        {
            Settings.playSound(passedSound);
            isPassed = true;
            for (int i = 0; i < gameModel.row; i++)
            {
                for (int j = 0; j < gameModel.col; j++)
                {
                    // Tiles are parented to board so that moving and scaling the board in
                    // passedSched carries them with it.
                    tiles[i, j].transform.parent = board.transform;
                }
            }
            StartCoroutine(passedSched(0.8f));
        }
    }

    /// <summary>
    /// After waiting a third of overTime, each frame lerps the board from its current scale and
    /// position toward 0.8 scale and a lift of tileBound / 5, which eases out. The exact values are
    /// then set and the next button is shown.
    /// </summary>
    IEnumerator passedSched(float overTime)
    {
        yield return new WaitForSeconds(overTime / 3f);
        var startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            board.transform.localScale = Vector3.Lerp(board.transform.localScale, new Vector3(0.8f, 0.8f, 1.0f), (Time.time - startTime) / overTime);
            board.transform.localPosition = Vector3.Lerp(board.transform.localPosition, new Vector3(0, (tileBound / 5f), 0), (Time.time - startTime) / overTime);
            yield return null;
        }
        board.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        board.transform.localPosition = new Vector3(0, tileBound / 5f, 0);
        nextBt.SetActive(true);
    }


    private void updateTexts()
    {
        // Pack 5, and any pack not listed, uses the 5x5 level counter.
        int currentLevel = GameParams.currentLevel5;
        if (GameParams.currentPack == 6)
        {
            currentLevel = GameParams.currentLevel6;
        }
        else if (GameParams.currentPack == 7)
        {
            currentLevel = GameParams.currentLevel7;
        }
        else if (GameParams.currentPack == 8)
        {
            currentLevel = GameParams.currentLevel8;
        }
        else if (GameParams.currentPack == 9)
        {
            currentLevel = GameParams.currentLevel9;
        }

        levelText.GetComponent<TextMesh>().text = "Level: " + currentLevel;
        // The pack number is the side length, shown as, for example, "Size: 7x7".
        packText.GetComponent<TextMesh>().text = "Size: " + GameParams.currentPack + "x" + GameParams.currentPack;
    }

    private void updateMoveCount()
    {
        moveText.GetComponent<TextMesh>().text = "Move: " + moveCount;
    }
}
