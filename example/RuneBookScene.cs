// Сцена примера: то, что в Unity задаёт инспектор, собранное из настоящих скриптов.
// Бумага — квад 1x1 на своём слое, лежит на столе; камера в вертикальном виде смотрит на неё сверху,
// так что точка бумаги (u, v) видна в пикселе экрана (100u, 100v). Спрайты и звук — пустые заглушки.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects a host needs to drive and inspect the scene. Build creates them and wires the
/// scripts' fields, the job the inspector does in Unity.
/// </summary>
public class RuneBookScene
{
    /// <summary>
    /// drawingLayer below becomes 1 &lt;&lt; 8 = 256, so raycasts only consider objects on this
    /// layer, which in this scene is just the paper.
    /// </summary>
    public const int PaperLayer = 8;

    public GameObject paper;
    public Camera camera;
    public CameraModeController cameraController;
    public LineRenderer line;
    public BookPageManager book;
    public JournalManager journal;

    public static RuneBookScene Build()
    {
        // Unloads whatever an earlier Build left behind. FindObjectOfType and Physics.Raycast scan
        // all live objects, so after this they see only this scene.
        EngineLoop.Clear();
        var scene = new RuneBookScene();

        scene.paper = new GameObject("Paper") { layer = PaperLayer };
        scene.paper.transform.rotation = Quaternion.Euler(90, 0, 0);

        var cameraObj = new GameObject("Main Camera");
        scene.camera = cameraObj.AddComponent<Camera>();
        // With pixelHeight 100, ScreenPointToRay gives 2 * 0.5 / 100 = 0.01 units per pixel. The
        // 100-pixel view therefore spans exactly the 1-unit paper, and in the vertical pose pixel
        // (50, 50) falls on its centre.
        scene.camera.orthographicSize = 0.5f;
        scene.cameraController = cameraObj.AddComponent<CameraModeController>();
        // Poses are bare transforms with no components. The vertical one sits 1 unit above the
        // paper with the paper's own Euler(90, 0, 0) rotation.
        scene.cameraController.verticalPose = Pose("VerticalPose", new Vector3(0, 1, 0), Quaternion.Euler(90, 0, 0));
        scene.cameraController.freeLookPose = Pose("FreeLookPose", new Vector3(0, 0.6f, -0.8f), Quaternion.Euler(35, 0, 0));

        scene.line = cameraObj.AddComponent<LineRenderer>();
        // AddComponent runs Awake at once, before the fields below are set. They are in place by
        // the next EngineLoop.Frame, where Start runs.
        var drawRune = cameraObj.AddComponent<DrawRunePrototype>();
        drawRune.cam = scene.camera;
        drawRune.lineRenderer = scene.line;
        drawRune.bookQuadTransform = scene.paper.transform;
        drawRune.drawingLayer = 1 << PaperLayer;

        scene.journal = new GameObject("Journal").AddComponent<JournalManager>();
        scene.journal.entryPrefab = Prefab("EntryPrefab");
        scene.journal.leftPageContent = new GameObject("JournalLeft").transform;
        scene.journal.rightPageContent = new GameObject("JournalRight").transform;

        scene.book = new GameObject("Book").AddComponent<BookPageManager>();
        // The second page repeats Fehu and Uruz, so the same rune occurs on more than one page.
        scene.book.pages = new List<PageData>
        {
            Page("Скот и золото рода", RuneType.Fehu, "Тур силён и упрям", RuneType.Uruz,
                 "Шип стережёт ворота", RuneType.Thurisaz, "Слово аса мудро", RuneType.Ansuz),
            Page("Дорога ведёт домой", RuneType.Raidho, "Факел гонит тьму", RuneType.Kenaz,
                 "Второй клад под камнем", RuneType.Fehu, "Второй тур у реки", RuneType.Uruz),
        };
        var blockPrefab = Prefab("BlockPrefab");
        // Only the book's block prefab gets an Image; the journal's entry prefab has none.
        blockPrefab.AddComponent<Image>();
        scene.book.blockPrefab = blockPrefab;
        scene.book.leftPageContent = new GameObject("BookLeft").transform;
        scene.book.rightPageContent = new GameObject("BookRight").transform;
        scene.book.journalManager = scene.journal;
        scene.book.runeSprites = new Sprite[6];
        // Each RuneType value gets one sprite named after it, so runeSprites[(int)rune] matches
        // the rune. A new rune needs a longer array.
        for (int i = 0; i < scene.book.runeSprites.Length; i++)
            scene.book.runeSprites[i] = new Sprite { name = ((RuneType)i).ToString() };
        scene.book.journalEntrySound = new AudioClip { name = "JournalEntry" };

        // No field refers to this object; only the stub's object list keeps it.
        new GameObject("DebugInput").AddComponent<DebugInputController>();
        return scene;
    }

    // Ввод пользователя, кадр за кадром
    public void Press(KeyCode key)
    {
        // Input.EndFrame at the end of the frame clears the key, so it counts as down for exactly
        // one frame.
        Input.keysDown.Add(key);
        EngineLoop.Frame();
    }

    // Кнопка мыши нажата в первом пикселе, ведётся через следующие по кадру на каждый и отпущена в последнем
    public void Draw(params float[] pixels)
    {
        for (int i = 0; i < pixels.Length; i += 2)
        {
            // Needs an even count of at least two. Draw(10, 20, 30, 40) runs three frames: press
            // at (10, 20), drag to (30, 40), then release there, because EndFrame keeps
            // mousePosition.
            Input.mousePosition = new Vector3(pixels[i], pixels[i + 1], 0);
            Input.mouseButtonDown = i == 0;
            EngineLoop.Frame();
        }
        Input.mouseButtonUp = true;
        EngineLoop.Frame();
    }

    public void Look(float dx, float dy)
    {
        // The values last one frame; EndFrame resets them to zero.
        Input.mouseX = dx;
        Input.mouseY = dy;
        EngineLoop.Frame();
    }

    public void Wait(int frames)
    {
        for (int i = 0; i < frames; i++)
            EngineLoop.Frame();
    }

    private static Transform Pose(string name, Vector3 position, Quaternion rotation)
    {
        var pose = new GameObject(name).transform;
        pose.position = position;
        pose.rotation = rotation;
        return pose;
    }

    // Префаб: панель с текстом TMP внутри
    private static GameObject Prefab(string name)
    {
        // The text sits on a child object, so callers find it with GetComponentInChildren, which
        // checks the root first and then its children. Instantiate copies the child along with the
        // root.
        var prefab = new GameObject(name);
        var text = new GameObject("Text");
        text.AddComponent<TextMeshProUGUI>();
        text.transform.parent = prefab.transform;
        return prefab;
    }

    private static PageData Page(string leftTop, RuneType leftTopRune, string leftBottom, RuneType leftBottomRune,
        string rightTop, RuneType rightTopRune, string rightBottom, RuneType rightBottomRune)
    {
        return new PageData
        {
            leftTop = new PageBlock { text = leftTop, rune = leftTopRune },
            leftBottom = new PageBlock { text = leftBottom, rune = leftBottomRune },
            rightTop = new PageBlock { text = rightTop, rune = rightTopRune },
            rightBottom = new PageBlock { text = rightBottom, rune = rightBottomRune },
        };
    }
}
