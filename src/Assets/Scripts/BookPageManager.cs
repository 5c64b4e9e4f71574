/*
 * Shows the current book spread's text blocks, each drawn as random noise that gives way to the
 * real text as clarity rises, and hands blocks unlocked by a drawn rune to the journal. Start
 * builds one noise record per PageBlock for every page up front and keeps it in blockTexts, so
 * noise and transfer state survive page changes. DisplayPage destroys the old block objects,
 * spawns new ones from blockPrefab and fills spawnedTexts and currentPageTexts in creation order,
 * which later code pairs by index. Setting clarity redraws all visible texts and asks the journal
 * to redraw too. Later copies of this component destroy themselves, so Instance stays the first
 * one.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BookPageManager : MonoBehaviour
{
    public static BookPageManager Instance { get; private set; }

    private void Awake()
    {
        // A second copy removes its own GameObject and returns before assigning, so Instance keeps
        // pointing to the first.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    [Header("Данные книги")]
    public List<PageData> pages = new List<PageData>();   // заполняется в инспекторе

    [Header("UI")]
    public GameObject blockPrefab;          // префаб абзаца (TextMeshProUGUI + опциональный Image для руны)
    public Transform leftPageContent;       // пустой объект перед GridLayout левой страницы
    public Transform rightPageContent;
    public JournalManager journalManager;

    [Header("Спрайты рун")]
    [Tooltip("Индексы: 0=Fehu, 1=Uruz, 2=Thurisaz, ...")]
    public Sprite[] runeSprites;

    [Header("Аудио")]
    public AudioClip journalEntrySound;

    // ========== Текущее состояние ==========
    [Header("Текущая страница (0-based)")]
    [SerializeField] private int currentPage = 0;

    // Ясность (0..1)
    [Range(0f, 1f)]
    [SerializeField] private float _clarity = 0f;
    public float clarity
    {
        get => _clarity;
        // Every assignment clamps and then redraws both book and journal, even when the value is
        // unchanged; for example 0.95 plus 0.1 is stored as 1.
        set
        {
            _clarity = Mathf.Clamp01(value);
            RefreshAllTexts();
            journalManager?.RefreshAllEntries();
        }
    }

    public float clarityPerRune = 0.1f;

    // Заспавненные абзацы и их данные
    private List<TextMeshProUGUI> spawnedTexts = new List<TextMeshProUGUI>();
    /// <summary>
    /// Filled in the same order as spawnedTexts; RefreshAllTexts, UpdateAllBlockVisuals and
    /// OnRuneDrawn match entries by index.
    /// </summary>
    private List<ObfuscatedTextData> currentPageTexts = new List<ObfuscatedTextData>();
    // Данные каждого абзаца живут всю игру: шум и перенос в тетрадь не теряются при смене страницы
    private Dictionary<PageBlock, ObfuscatedTextData> blockTexts = new Dictionary<PageBlock, ObfuscatedTextData>();

    /// <summary>
    /// Noise must exist before DisplayPage, because CreateBlock reads blockTexts with the indexer,
    /// which throws KeyNotFoundException for an unknown block.
    /// </summary>
    void Start()
    {
        foreach (var page in pages)
            GenerateNoiseForPage(page);
        DisplayPage(currentPage);
    }

    private void GenerateNoiseForPage(PageData page)
    {
        GenerateBlockNoise(page.leftTop);
        GenerateBlockNoise(page.leftBottom);
        GenerateBlockNoise(page.rightTop);
        GenerateBlockNoise(page.rightBottom);
    }

    /// <summary>
    /// Uses the same null-or-empty test as CreateBlock, so every block that gets displayed has a
    /// record.
    /// </summary>
    private void GenerateBlockNoise(PageBlock block)
    {
        if (block == null || string.IsNullOrEmpty(block.text))
            return;

        var textData = new ObfuscatedTextData { original = block.text, rune = block.rune };
        // A freshly created record has no thresholds yet, so noise is generated here.
        if (textData.revealThresholds == null || textData.revealThresholds.Length != textData.original.Length)
        {
            TextObfuscator.GenerateNoiseData(textData);
        }
        // Keyed by the PageBlock reference, so one PageBlock object placed in two slots shares a
        // single record and its transfer state.
        blockTexts[block] = textData;
    }

    /// <summary>
    /// An out-of-range index is ignored and the current spread stays on screen; the journal is then
    /// turned to the same index.
    /// </summary>
    public void DisplayPage(int pageIndex)
    {
        if (pageIndex < 0 || pageIndex >= pages.Count)
            return;

        currentPage = pageIndex;
        ClearSpawnedBlocks();

        PageData data = pages[pageIndex];
        CreateBlock(data.leftTop, leftPageContent);
        CreateBlock(data.leftBottom, leftPageContent);
        CreateBlock(data.rightTop, rightPageContent);
        CreateBlock(data.rightBottom, rightPageContent);

        // Re-grays blocks already transferred, so a revisited page still shows earlier transfers.
        UpdateAllBlockVisuals();
        RefreshAllTexts();
        journalManager?.GoToPage(pageIndex);
    }

    private void CreateBlock(PageBlock blockData, Transform parent)
    {
        if (blockData == null || string.IsNullOrEmpty(blockData.text))
            return;

        ObfuscatedTextData textData = blockTexts[blockData];
        currentPageTexts.Add(textData);

        GameObject blockObj = Instantiate(blockPrefab, parent);
        // Resets scale after parenting, so the prefab keeps its native size under the layout
        // parent.
        blockObj.transform.localScale = Vector3.one;

        var textComp = blockObj.GetComponentInChildren<TextMeshProUGUI>();
        if (textComp != null)
        {
            spawnedTexts.Add(textComp);
            textComp.text = TextObfuscator.GetDisplayedString(textData, clarity);
        }

        var image = blockObj.GetComponentInChildren<Image>();
        if (image != null && runeSprites != null)
        {
            // The rune's enum value indexes runeSprites; a value outside the array leaves the
            // prefab's own sprite.
            int runeIndex = (int)textData.rune;
            if (runeIndex >= 0 && runeIndex < runeSprites.Length)
                image.sprite = runeSprites[runeIndex];
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the lists are emptied now so index pairing
    /// starts fresh.
    /// </summary>
    private void ClearSpawnedBlocks()
    {
        foreach (Transform child in leftPageContent)
            Destroy(child.gameObject);
        foreach (Transform child in rightPageContent)
            Destroy(child.gameObject);
        spawnedTexts.Clear();
        currentPageTexts.Clear();
    }

    public void RefreshAllTexts()
    {
        // Bounded by the shorter list, so a mismatch never indexes past either one.
        for (int i = 0; i < spawnedTexts.Count && i < currentPageTexts.Count; i++)
        {
            spawnedTexts[i].text = TextObfuscator.GetDisplayedString(currentPageTexts[i], clarity);
        }
    }

    private void UpdateAllBlockVisuals()
    {
        for (int i = 0; i < spawnedTexts.Count && i < currentPageTexts.Count; i++)
        {
            spawnedTexts[i].color = currentPageTexts[i].transferred ? Color.gray : Color.black;
        }
    }

    /// <summary>
    /// Only the first untransferred block with the matching rune is handled per call; two Fehu
    /// blocks need two drawings. Each success raises clarity by clarityPerRune, for example 0.2 to
    /// 0.3, which redraws everything. No match only logs.
    /// </summary>
    public void OnRuneDrawn(RuneType drawnRune)
    {
        for (int i = 0; i < currentPageTexts.Count; i++)
        {
            var data = currentPageTexts[i];
            if (data.rune == drawnRune && !data.transferred)
            {
                data.transferred = true;
                journalManager?.AddEntry(data);
                if (journalEntrySound != null)
                    AudioSource.PlayClipAtPoint(journalEntrySound, Camera.main.transform.position);
                if (i < spawnedTexts.Count)
                    spawnedTexts[i].color = Color.gray;
                clarity += clarityPerRune;
                return;
            }
        }
        Debug.Log("Нет доступной руны " + drawnRune);
    }

    public void NextPage()
    {
        if (currentPage < pages.Count - 1)
            DisplayPage(currentPage + 1);
    }

    public void PreviousPage()
    {
        if (currentPage > 0)
            DisplayPage(currentPage - 1);
    }

    /// <summary>
    /// Feeds the inspector value through the setter, so edits in the editor are clamped and redrawn
    /// at once.
    /// </summary>
    void OnValidate() { clarity = _clarity; }
}
