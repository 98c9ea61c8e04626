/*
 * Builds in code the two object trees the host loads: the game scene, with its GameManager, UI
 * panels, walls, tank and the prefabs it copies, and the pooling sample scene. Each builder puts
 * its objects under an inactive root, wires every script's fields through the helpers Make, Label,
 * Picture, Box, Block and Item, and activates that root last. The Prefabs root is made inactive
 * and never activated, so scripts on the templates never wake here. Positions are local to the
 * parent, in world units, with the field centred on the origin.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the scenes: what the editor would hold, built in code. Scene 0 is the game;
/// "pools" sets the pooling samples going. Each is built inactive and then woken, so every field is
/// set before any Awake.
/// </summary>
public static class Scenes
{
    public static void BuildGame()
    {
        GameObject scene = Make("Scene", null, 0, 0, false);
        Transform prefabs = Make("Prefabs", null, 0, 0, false).transform;
        GameManager gm = Make("GameManager", scene.transform).AddComponent<GameManager>();
        gm.AudioEffect = gm.gameObject.AddComponent<AudioSource>();
        // IntegrationScript sets its static instanceRef in Awake, so it goes under the same root
        // to wake with the game.
        Make("IntegrationScript", scene.transform).AddComponent<IntegrationScript>();

        // Clips and sprites are blank named placeholders; a sprite's name is what Screen prints in
        // brackets beside a picture.
        gm.BallObjectHitSound = new AudioClip { name = "Hit" };
        gm.ButtonClickSound = new AudioClip { name = "Click" };
        gm.CoinCollect = new AudioClip { name = "Coin" };
        gm.Laser = new AudioClip { name = "Laser" };
        gm.GameOverSound = new AudioClip { name = "GameOver" };
        gm.BallPlusSound = new AudioClip { name = "BallPlus" };
        gm.SoundOn = new Sprite { name = "SoundOn" };
        gm.SoundOff = new Sprite { name = "SoundOff" };
        // Builds four ball sprites, Ball0 to Ball3; their count also sets how many shop tiles are
        // built below.
        gm.BallSprites = new Sprite[4];
        for (int i = 0; i < gm.BallSprites.Length; i++) gm.BallSprites[i] = new Sprite { name = "Ball" + i };
        gm.StartColors = new[] { new Color(1, 0.8f, 0), new Color(1, 0.5f, 0), new Color(1, 0.2f, 0.2f), new Color(0.4f, 1, 0.4f), new Color(0.4f, 0.8f, 1), new Color(0.8f, 0.3f, 1) };
        // Four ascending whole numbers, handed to GameManager as they stand.
        gm.scoreSets = new[] { 12, 30, 49, 70 };

        // Screen lists the direct children of UI as panels, so every panel is made directly under
        // ui; only MainMenu starts active.
        Transform ui = Make("UI", scene.transform).transform;
        gm.MainMenu = Make("MainMenu", ui);
        gm.MainMenuCoinsText = Label("MainMenuCoinsText", gm.MainMenu);
        gm.SoundButton = Picture("SoundButton", gm.MainMenu);
        gm.MusicOffLineObj = Picture("MusicOffLine", gm.MainMenu);
        gm.LevelSelectionObejct = Make("LevelSelection", ui, 0, 0, false);
        gm.GamePlayScreen = Make("GamePlayScreen", ui, 0, 0, false);
        gm.CurrentLevelText = Label("CurrentLevelText", gm.GamePlayScreen);
        gm.currentScoreText = Label("currentScoreText", gm.GamePlayScreen);
        gm.HighScoreText = Label("HighScoreText", gm.GamePlayScreen);
        gm.GamePlayCoinsText = Label("GamePlayCoinsText", gm.GamePlayScreen);
        gm.GameOverScreen = Make("GameOverScreen", ui, 0, 0, false);
        gm.GameOverScreenCoinsText = Label("GameOverScreenCoinsText", gm.GameOverScreen);
        gm.CurrentScoreTextInGameOver = Label("CurrentScoreTextInGameOver", gm.GameOverScreen);
        gm.HighScoreTextInGameOver = Label("HighScoreTextInGameOver", gm.GameOverScreen);
        // OneMoreChanceButton stores the picture's GameObject, not its Image.
        gm.OneMoreChanceButton = Picture("OneMoreChanceButton", gm.GameOverScreen).gameObject;
        gm.LevelCompletedPanel = Make("LevelCompletedPanel", ui, 0, 0, false);
        gm.NextLevelCoinsText = Label("NextLevelCoinsText", gm.LevelCompletedPanel);
        gm.PauseScreen = Make("PauseScreen", ui, 0, 0, false);
        gm.SoundButton1 = Picture("SoundButton1", gm.PauseScreen);
        gm.MusicOffLineObj1 = Picture("MusicOffLine1", gm.PauseScreen);
        gm.HelpScreen = Make("HelpScreen", ui, 0, 0, false);
        gm.ShopScreen = Make("ShopScreen", ui, 0, 0, false);
        gm.NumberOfCoinsText = Label("NumberOfCoinsText", gm.ShopScreen);
        gm.ShopSets = new GameObject[gm.BallSprites.Length];
        // Tile i sets numberOfBallColor to i and its price to 50 × i coins, so the four tiles cost
        // 0, 50, 100 and 150.
        for (int i = 0; i < gm.ShopSets.Length; i++)
        {
            gm.ShopSets[i] = Make("Tile" + i, gm.ShopScreen.transform);
            ShopSet tile = gm.ShopSets[i].AddComponent<ShopSet>();
            tile.numberOfBallColor = i;
            tile.NumberOfCoinsRequiredToUnlock = 50 * i;
            tile.BallColor = Picture("Tile" + i + " ball", gm.ShopSets[i]);
            tile.Selected = Picture("Tile" + i + " selected", gm.ShopSets[i]);
            // The lock starts inactive and parents the price label, so that label is in the active
            // hierarchy only while the lock is.
            tile.LockedObject = Make("Tile" + i + " lock", gm.ShopSets[i].transform, 0, 0, false);
            tile.NumberOfCoinsRequiredToUnlockText = Label("Tile" + i + " price", tile.LockedObject);
        }

        gm.GamePlayBG = Make("GamePlayBG", scene.transform);
        gm.GamePlayEnvironment = Make("GamePlayEnvironment", scene.transform);
        Transform field = gm.GamePlayEnvironment.transform;
        // Walls are boxes one unit thick: the side walls' inner faces are at x = ±3.15 and the
        // top's at y = 7; the floor is tagged Down rather than Boundary, and its upper face is at
        // y = −7.
        Box("LeftWall", field, -3.65f, 0, 1, 16).tag = "Boundary";
        Box("RightWall", field, 3.65f, 0, 1, 16).tag = "Boundary";
        Box("TopWall", field, 0, 7.5f, 8, 1).tag = "Boundary";
        Box("Floor", field, 0, -7.5f, 8, 1).tag = "Down";
        // Tank and Arrow sit near the floor; the arrow starts hidden and carries ten path dots,
        // Dot0 to Dot9, under its Balls child.
        gm.TankObject = Make("Tank", field, 0, -7.3f);
        gm.Arrow = Make("Arrow", field, 0, -6.8f, false);
        Transform dots = Make("Balls", gm.Arrow.transform).transform;
        gm.PathInArrow = new GameObject[10];
        for (int i = 0; i < gm.PathInArrow.Length; i++) gm.PathInArrow[i] = Make("Dot" + i, dots);

        // The ball template: tagged PlayerBall, with a very light Rigidbody2D, a circle of radius
        // 0.15 and a renderer for its sprite.
        GameObject ball = Make("Ball", prefabs);
        ball.tag = "PlayerBall";
        Ball ballScript = ball.AddComponent<Ball>();
        ballScript.rigid = ball.AddComponent<Rigidbody2D>();
        ballScript.rigid.mass = 0.00015f;
        ballScript.waitTime = 0.08f;
        ball.AddComponent<CircleCollider2D>().radius = 0.15f;
        ball.AddComponent<SpriteRenderer>();
        gm.BallPrefab = ball;
        gm.NumberOfTextPrefab = Make("Count", prefabs);
        gm.NumberOfTextPrefab.AddComponent<TextMesh>();

        // Row template with seven slots at x = 0.9 × i − 2.7, that is −2.7, −1.8, …, 2.7; with
        // blocks 0.85 wide, the outer ones reach ±3.125, just inside the walls' ±3.15.
        Row row = Make("Row", prefabs).AddComponent<Row>();
        row.type = Row.RowType.Instantiate;
        row.Positions = new GameObject[7];
        for (int i = 0; i < row.Positions.Length; i++) row.Positions[i] = Make("Position" + i, row.transform, 0.9f * i - 2.7f, 0);
        row.ObjectsInRow = new GameObject[5];
        // The five blocks take RowType values 1 to 5; each is named by its enum name and carries a
        // Row script of that type.
        for (int i = 0; i < row.ObjectsInRow.Length; i++) row.ObjectsInRow[i] = Block((Row.RowType)(i + 1), prefabs);
        // Only the two break items get a beam: the vertical one is 0.1 wide and 14 tall, spanning
        // y −7 to 7 between floor and top, and the horizontal one is 7 wide and 0.1 tall, spanning
        // x −3.5 to 3.5.
        row.Items = new[] { Item("BallPlus", prefabs, 0, 0), Item("VerticalBreak", prefabs, 0.1f, 14), Item("HorizontalBreak", prefabs, 7, 0.1f), Item("SpreadBall", prefabs, 0, 0), Item("Coin", prefabs, 0, 0) };
        // One slot per position, seven in all, for the blocks and items a row places; usedUpnums
        // holds three numbers.
        row.InstantiatedObjectsInRow = new GameObject[row.Positions.Length];
        row.InstantiatedItems = new GameObject[row.Positions.Length];
        row.usedUpnums = new int[3];
        gm.RowPrefab = row.gameObject;
        // Rows start at y 5.8; the twelve y positions step down one unit at a time from 4.8 to
        // −6.2, and each has a slot for an instantiated row.
        gm.InitialPosition = new Vector3(0, 5.8f, 0);
        gm.yPositions = new float[12];
        for (int i = 0; i < gm.yPositions.Length; i++) gm.yPositions[i] = 4.8f - i;
        gm.InstantiatedRowPrefabs = new GameObject[gm.yPositions.Length];
        // A fixed array of 10000 slots for InstantiatedBallsInDragAndRelease, allocated up front.
        gm.InstantiatedBallsInDragAndRelease = new GameObject[10000];
        // Activation is what runs Awake, so any field wired after this line would still be unset
        // when Awake runs.
        scene.SetActive(true);
    }

    public static void BuildPools()
    {
        GameObject scene = Make("Pools", null, 0, 0, false);
        Transform prefabs = Make("Prefabs", null, 0, 0, false).transform;
        // The two SpawnPools are named Audio and Particles, and both the particle spawner and the
        // wait test are given the name Particles.
        Make("OnCreatedDelegateExample", scene.transform).AddComponent<OnCreatedDelegateExample>();
        GameObject audio = Make("Audio", scene.transform);
        audio.AddComponent<SpawnPool>().poolName = "Audio";
        audio.AddComponent<ReallySimpleAudioSpawner>().prefab = Make("Sound", prefabs).AddComponent<AudioSource>();
        Make("Particles", scene.transform).AddComponent<SpawnPool>().poolName = "Particles";
        ReallySimpleParticleSpawner spawner = Make("ParticleSpawner", scene.transform).AddComponent<ReallySimpleParticleSpawner>();
        spawner.poolName = "Particles";
        // A ParticleSystem here counts as alive for duration seconds after its object is
        // activated, so Sparks plays for 1.5 s and Smoke for 2.5 s.
        spawner.prefab = Make("Sparks", prefabs).AddComponent<ParticleSystem>();
        spawner.prefab.duration = 1.5f;
        ParticleWaitTest waitTest = Make("ParticleWaitTest", scene.transform).AddComponent<ParticleWaitTest>();
        waitTest.particlesPoolName = "Particles";
        waitTest.particleSystemPrefab = Make("Smoke", prefabs).AddComponent<ParticleSystem>();
        waitTest.particleSystemPrefab.duration = 2.5f;
        // OnSpawnedExample sits on the Smoke template, so each copy made from it carries one.
        waitTest.particleSystemPrefab.gameObject.AddComponent<OnSpawnedExample>();
        scene.SetActive(true);
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so x and y are in the parent's space, or world
        // coordinates with no parent; activation comes last.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent) { return Make(name, parent.transform).AddComponent<Text>(); }

    static Image Picture(string name, GameObject parent) { return Make(name, parent.transform).AddComponent<Image>(); }

    static GameObject Box(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject go = Make(name, parent, x, y);
        // The collider is centred on the object: width 8 and height 1 at y 7.5 spans y 7 to 8.
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    static GameObject Block(Row.RowType type, Transform prefabs)
    {
        // A block is a 0.85 square carrying its own Row script, a TextMesh child for its number
        // and an inactive particle child.
        GameObject go = Box(type.ToString(), prefabs, 0, 0, 0.85f, 0.85f);
        Row block = go.AddComponent<Row>();
        block.type = type;
        block.Obstacle = go.AddComponent<SpriteRenderer>();
        block.NumberText = Make("Number", go.transform).AddComponent<TextMesh>();
        block.particle = Make("Particles", go.transform, 0, 0, false).AddComponent<ParticleSystem>();
        return go;
    }

    /// <summary>A pick-up; a laser's beam is a thin kinematic box, tagged as a ball, that spans the field.</summary>
    static GameObject Item(string tag, Transform prefabs, float beamWidth, float beamHeight)
    {
        GameObject go = Box(tag, prefabs, 0, 0, 0.5f, 0.5f);
        go.tag = tag;
        // A trigger collider, which Unity physics reports as an overlap instead of letting it stop
        // a ball.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        Break item = go.AddComponent<Break>();
        // A beam width of 0 means no beam; a beam is kinematic and starts inactive under its item.
        if (beamWidth > 0)
        {
            item.ObjectBreak = Box("Beam", go.transform, 0, 0, beamWidth, beamHeight);
            item.ObjectBreak.tag = "PlayerBall";
            item.ObjectBreak.AddComponent<Rigidbody2D>().isKinematic = true;
            item.ObjectBreak.SetActive(false);
        }
        return go;
    }
}
