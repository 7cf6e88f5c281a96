/*
 * Builds a full two-colour scene in code: a 52-square ring of tagged squares with collidable
 * blocks, a red colour and a green colour marked CPU, each with a path, pieces and a home area, a
 * turn manager with its UI objects, a die and four blue pieces. Make parents nearly every object
 * under one root, which Create keeps inactive until all public fields are set, so no Awake runs on
 * a half-wired object. MakeColour reads squares and tm, so the ring and the turn manager must
 * exist before it runs. Build is the entry point, and the host reads tm, dice, red, green and
 * squares from the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game scene as the engine would load it: the real scripts of src/, wired through their
/// public fields. The board lies in the x-y plane, one unit a square, under a camera looking down z.
/// </summary>
public class GameScene
{
    /// <summary>
    /// World positions of the safe squares: the four corners 1, 14, 27 and 40, and the square eight
    /// past each. Create names their blocks Safe House, and MakeColour turns them into every
    /// colour's safePoints.
    /// </summary>
    public static readonly int[] safeSquares = { 1, 9, 14, 22, 27, 35, 40, 48 };
    public Turn_Manager tm;
    public Dice_Script dice;
    public Color_Manager_Script red, green;
    public Transform[] squares = new Transform[52]; // by world position - 1
    public GameObject[] bluePieces = new GameObject[4];
    /// <summary>
    /// Default parent for Make. It is inactive while Create wires fields.
    /// </summary>
    Transform root;

    // The ring is the edge of a 14 by 14 grid; world position 1 is its corner (0, 0).
    public static Vector3 SquarePos(int worldPos)
    {
        // Each side has 13 squares, running right, up, left, then down. worldPos 14 gives k 13 and
        // (13, 0); 27 gives (13, 13); 40 gives (0, 13); 52 gives k 51 and (0, 1), next to square
        // 1.
        int k = worldPos - 1;
        return k < 13 ? new Vector3(k, 0, 0) : k < 26 ? new Vector3(13, k - 13, 0) : k < 39 ? new Vector3(39 - k, 13, 0) : new Vector3(0, 52 - k, 0);
    }

    /// <summary>
    /// The parent is set before the position, so pos is a world position even under a parent.
    /// Objects go under root unless a parent is given.
    /// </summary>
    GameObject Make(string name, Vector3 pos, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        GameObject go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.SetParent(parent ?? root);
        go.transform.position = pos;
        return go;
    }

    public static GameScene Build(int players)
    {
        GameScene s = new GameScene();
        s.Create(players);
        return s;
    }

    void Create(int players)
    {
        root = new GameObject("Scene").transform;
        root.gameObject.SetActive(false); // Awake waits until every field is wired, as a loaded scene's does

        GameObject cam = Make("Main Camera", new Vector3(6.5f, 6.5f, -10), null, "MainCamera");
        cam.AddComponent<Camera>();
        GameObject sound = Make("Sound Manager", Vector3.zero);
        SoundManagerScript sm = sound.AddComponent<SoundManagerScript>();
        sm.dice = sound.AddComponent<AudioSource>();
        sm.player = sound.AddComponent<AudioSource>();
        sm.win = sound.AddComponent<AudioSource>();
        sm.button = sound.AddComponent<AudioSource>();
        sm.safeHouse = sound.AddComponent<AudioSource>();
        Make("Admob", Vector3.zero).AddComponent<admobdemo>();
        // Awaken in stubs/Engine.cs calls Awake in the order components were added. Game_Manager
        // must therefore come before the colours, whose Awake reads Game_Manager._gminstance.
        Make("Game Manager", Vector3.zero).AddComponent<Game_Manager>().noOfPlayers = players;

        for (int w = 1; w <= 52; w++)
        {
            // Squares and their blocks are on layer 2, which Physics.Raycast skips. A click at a
            // square therefore hits the piece standing on it, not the square.
            GameObject sq = Make("Square " + w, SquarePos(w), null, "PathCube", 2);
            sq.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
            sq.AddComponent<WorldPos>().worldPos = w;
            bool safe = safeSquares.Contains(w);
            // The block is a child at the square's own position. Its BoxCollider2D overlaps a
            // piece's BoxCollider2D there and raises the 2D trigger messages.
            GameObject block = Make(safe ? "Safe House" : "Block " + w, SquarePos(w), sq.transform, "blocks", 2);
            block.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
            block.AddComponent<ColliderObj>().TmpObj = new List<GameObject>();
            squares[w - 1] = sq.transform;
        }

        // Made with new GameObject rather than Make, so it is not under root, and activating root
        // does not reach it.
        GameObject pow = new GameObject("Pow");
        pow.SetActive(false); // a prefab, out of play until Instantiate copies it
        pow.AddComponent<Pow_Script>().destroyTime = 1f;

        // Created before MakeColour, which copies tm into each colour.
        tm = Make("Turn Manager", Vector3.zero).AddComponent<Turn_Manager>();
        // Red's path is squares 1 to 51. path[50] is square 51 at (0, 2), so its home column runs
        // (1, 2) to (6, 2).
        red = MakeColour("Red", 1, new Vector3(1, 0, 0), new Vector3(-2.5f, -2.5f, 0), new Vector3(4.5f, 5.5f, 0), pow, cam);
        // Green's path starts at square 27 and wraps: path[50] is squares[(26 + 50) % 52], which
        // is square 25 at (13, 11). Its home column runs (12, 11) to (7, 11).
        green = MakeColour("Green", 27, new Vector3(-1, 0, 0), new Vector3(15.5f, 15.5f, 0), new Vector3(8.5f, 7.5f, 0), pow, cam);
        // Color_Manager_Script's Awake clears this again when the game has two players.
        green.CPU = true;
        Enemy_AI ai = green.gameObject.AddComponent<Enemy_AI>();
        ai.tm = tm;
        // Gives the AI red's pieces as its opponents, so red must be made first.
        ai.enemyPieces = red.meriGotiya.Select(p => p.GetComponent<Goti_Status>()).ToArray();

        tm.rm = Make("Raycast Manager", Vector3.zero).AddComponent<Raycast_Manager>();
        // Off until a human has to pick a piece. OfferPlayables switches it on.
        tm.rm.gameObject.SetActive(false);
        tm.diceRollButt = Make("Roll Button", Vector3.zero);
        tm.ludoObj = Make("Ludo", Vector3.zero);
        tm.PopUpExit = Make("Exit Popup", Vector3.zero);
        // The exit popup starts hidden. Program reads its activeSelf to decide whether to ask for
        // yes, no, home or menu.
        tm.PopUpExit.SetActive(false);
        tm.gameCompletionObj = Make("Game Completion", Vector3.zero);
        tm.tmwinner = Make("Winner", Vector3.zero, tm.gameCompletionObj.transform).AddComponent<Text>();
        tm.tmlosser = Make("Loser", Vector3.zero, tm.gameCompletionObj.transform).AddComponent<Text>();
        // Hidden until the match ends. Settle and Print treat its activeSelf as the end of the
        // game.
        tm.gameCompletionObj.SetActive(false);
        tm.redFrame = Make("Red Frame", Vector3.zero);
        tm.greenFrame = Make("Green Frame", Vector3.zero);
        tm.redColor = Enumerable.Range(1, 4).Select(i => Make("Red Marker " + i, Vector3.zero)).ToArray();
        tm.greenColor = Enumerable.Range(1, 4).Select(i => Make("Green Marker " + i, Vector3.zero)).ToArray();
        // Find returns the first direct child with this name, so it depends on the img child that
        // MakeColour adds to each piece.
        tm.Redimg = red.meriGotiya.Select(p => p.transform.Find("img")).ToArray();
        tm.greenimg = green.meriGotiya.Select(p => p.transform.Find("img")).ToArray();
        tm.redpos = Make("Red Dice Place", new Vector3(-3, 5, 0)).transform;
        tm.greenpos = Make("Green Dice Place", new Vector3(16, 8, 0)).transform;
        tm.btnroll = Make("Roll Button Place", new Vector3(-3, 3, 0)).transform;

        // The die sits at the same point as redpos. Its default 1-unit BoxCollider is on layer 0,
        // so Engine.Click at this position hits it.
        GameObject d = Make("Dice", new Vector3(-3, 5, 0));
        d.AddComponent<BoxCollider>();
        dice = d.AddComponent<Dice_Script>();
        dice.diceR = d.AddComponent<Renderer>();
        dice.diceArrow = Make("Dice Arrow", new Vector3(-3, 6, 0));
        dice.tm = tm;
        // The die and the turn manager point at each other, and both links are set before root is
        // activated.
        tm.dc = dice;

        for (int i = 0; i < 4; i++)
        {
            // Spread two by two: i 0 to 3 gives (-3, 10), (-2, 10), (-3, 11), (-2, 11). With only
            // a BoxCollider2D, clicks never hit them.
            GameObject blue = Make("Blue " + (i + 1), new Vector3(-3 + i % 2, 10 + i / 2, 0));
            blue.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            blue.AddComponent<Image>();
            Make("img", blue.transform.position, blue.transform).AddComponent<Canvas>();
            bluePieces[i] = blue;
        }
        // Each blue piece gets a different script, so this cannot be done inside the loop.
        bluePieces[0].AddComponent<BluePlayerI_Script>();
        bluePieces[1].AddComponent<BluePlayerII_Script>();
        bluePieces[2].AddComponent<BluePlayerIII_Script>();
        bluePieces[3].AddComponent<BluePlayerIV_Script>();

        // Activating root awakens, in creation order, every MonoBehaviour under it.
        root.gameObject.SetActive(true);
    }

    // A colour starts at its start square, runs 51 ring squares, then steps along inward through its
    // 6 home-column nodes. Its box and home area lie off the ring.
    Color_Manager_Script MakeColour(string name, int start, Vector3 inward, Vector3 box, Vector3 home, GameObject pow, GameObject cam)
    {
        Color_Manager_Script cms = Make(name, Vector3.zero).AddComponent<Color_Manager_Script>();
        cms.myName = name;
        cms.amIPlayin = true;
        cms.tm = tm;
        cms.mainCamera = cam;
        cms.myCameras = new GameObject[0];
        cms.safePoints = safeSquares.Select(w => squares[w - 1]).ToArray();
        // Ring squares in play order from start, wrapping past 52 with the modulo.
        List<Transform> path = Enumerable.Range(0, 51).Select(i => squares[(start - 1 + i) % 52]).ToList();
        // The home column leaves from the last ring square, path[50], stepping one unit inward per
        // node.
        Vector3 exit = path[50].position;
        for (int i = 1; i <= 6; i++)
            path.Add(Make(name + " Home Column " + i, exit + inward * i).transform);
        cms.myPath = path.ToArray();

        // Layer 2, so clicks pass through the home area to what lies under it.
        GameObject area = Make(name + " Home", home, null, "Untagged", 2);
        area.AddComponent<BoxCollider>().size = new Vector3(2.5f, 2.5f, 1);
        area.AddComponent<homescript>();
        cms.meriGotiya = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Integer division lays the four pieces out two by two: i 0 to 3 gives offsets (-0.5,
            // -0.5), (0.5, -0.5), (-0.5, 0.5), (0.5, 0.5). The same offsets place the win spots.
            Vector3 offset = new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0);
            GameObject p = Make(name + " " + (i + 1), box + offset, null, "Goti");
            Goti_Status gs = p.AddComponent<Goti_Status>();
            gs.myManger = cms;
            gs.hieght = 0;
            gs.powObj = pow;
            gs.myWinPos = Make("Win Spot", home + offset, area.transform).transform;
            // The BoxCollider makes the piece clickable through Raycast. The BoxCollider2D lets it
            // overlap the blocks' 2D colliders.
            p.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            p.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            p.AddComponent<Image>();
            // Child names matter: Turn_Manager's Redimg and greenimg are looked up by the name
            // img.
            Make("model", p.transform.position, p.transform);
            Make("sprite", p.transform.position, p.transform).AddComponent<SpriteRenderer>();
            Make("img", p.transform.position, p.transform).AddComponent<Canvas>();
            cms.meriGotiya[i] = p;
        }
        return cms;
    }
}
