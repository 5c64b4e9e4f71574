using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Shows transferred entries four per spread, two on each side, in the order they were added.
/// </summary>
public class JournalManager : MonoBehaviour
{
    [Header("UI - Тетрадь")]
    public GameObject entryPrefab;          // префаб блока (Panel с TMP Text внутри)
    public Transform leftPageContent;       // пустой объект с GridLayoutGroup для левой страницы
    public Transform rightPageContent;      // пустой объект с GridLayoutGroup для правой страницы

    private int currentPage = 0;
    private const int ENTRIES_PER_PAGE = 4;

    // Все записи (ObfuscatedTextData), которые были перенесены
    private List<ObfuscatedTextData> allEntries = new List<ObfuscatedTextData>();
    // Список созданных для текущей страницы GameObject'ов
    private List<GameObject> currentBlocks = new List<GameObject>();

    public void AddEntry(ObfuscatedTextData data)
    {
        allEntries.Add(data);
        // Если текущая страница — та же, где появилась новая запись, обновим её
        if ((allEntries.Count - 1) / ENTRIES_PER_PAGE == currentPage)
        {
            GoToPage(currentPage); // перерисуем текущую страницу
        }
    }

    /// <summary>
    /// BookPageManager passes its book page index here, so the journal spread follows the book
    /// page.
    /// </summary>
    public void GoToPage(int page)
    {
        if (leftPageContent == null || rightPageContent == null)
        {
            Debug.LogWarning("JournalManager: leftPageContent или rightPageContent не назначены!");
            return;
        }

        // Removes every child of both parents, not only the entries made here.
        ClearPage();
        currentPage = page;

        int start = page * ENTRIES_PER_PAGE;

        // Левая страница: записи 0,1
        for (int i = 0; i < 2; i++)
        {
            int idx = start + i;
            if (idx < allEntries.Count)
                CreateEntryBlock(allEntries[idx], leftPageContent);
        }

        // Правая страница: записи 2,3
        for (int i = 2; i < ENTRIES_PER_PAGE; i++)
        {
            int idx = start + i;
            if (idx < allEntries.Count)
                CreateEntryBlock(allEntries[idx], rightPageContent);
        }
    }

    /// <summary>
    /// Rebuilds the whole spread instead of updating texts in place.
    /// </summary>
    public void RefreshAllEntries()
    {
        GoToPage(currentPage);
    }

    private void CreateEntryBlock(ObfuscatedTextData data, Transform parent)
    {
        if (entryPrefab == null || parent == null) return;

        GameObject entryObj = Instantiate(entryPrefab, parent);
        TMP_Text text = entryObj.GetComponentInChildren<TMP_Text>();
        if (text != null)
        {
            // Without a BookPageManager, entries render at clarity 0.
            float currentClarity = BookPageManager.Instance != null ? BookPageManager.Instance.clarity : 0f;
            text.text = TextObfuscator.GetDisplayedString(data, currentClarity);
        }
        currentBlocks.Add(entryObj);
    }

    private void ClearPage()
    {
        // Уничтожаем старые блоки перед перерисовкой
        if (leftPageContent != null)
        {
            foreach (Transform child in leftPageContent)
                Destroy(child.gameObject);
        }
        if (rightPageContent != null)
        {
            foreach (Transform child in rightPageContent)
                Destroy(child.gameObject);
        }
        currentBlocks.Clear();
    }
}
