/*
 * Inspector data for one spread: up to four text blocks, two per page, each tied to the rune that
 * unlocks it.
 */
using UnityEngine;

[System.Serializable]
public class PageBlock
{
    [TextArea(1, 5)]
    public string text;         // основной текст плашки
    public RuneType rune;       // какая руна открывает эту плашку
}

[System.Serializable]
public class PageData
{
    [Header("Левая страница")]
    public PageBlock leftTop;
    public PageBlock leftBottom;

    [Header("Правая страница")]
    public PageBlock rightTop;
    public PageBlock rightBottom;
}
