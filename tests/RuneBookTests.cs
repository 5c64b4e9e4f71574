/*
 * Tests a scene whose book pages each hold four text blocks tied to runes: a rune drawn on the
 * paper, or passed straight to the book, moves its block into a journal, and a clarity value sets
 * how many letters of the noise-masked texts show. Each test gets a freshly built scene and sends
 * console output to a string so it can check the messages the scene logs. Helpers read the shown
 * texts from the blocks' child components, always left page before right. Input goes through the
 * scene's Press, Draw, Look and Wait, and each step is followed by engine frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Сцена и ввод общие (статические), как в движке: тесты идут по одному
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuneBookTests
{
    // Проходит Fehu: прямая через его ключевые точки
    private static readonly float[] FehuStroke = { 50, 90, 50, 10 };

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with its own scene, with
    /// clarity 0 and an empty journal.
    /// </summary>
    private readonly RuneBookScene scene = RuneBookScene.Build();
    private readonly StringWriter log = new StringWriter();

    /// <summary>
    /// The frame lets the scene show its first page; the first test reads the blocks without
    /// running any other frame.
    /// </summary>
    public RuneBookTests()
    {
        Console.SetOut(log);
        EngineLoop.Frame();
    }

    /// <summary>
    /// Enumerating a Transform yields its children, so the list holds the left page's blocks and
    /// then the right page's, in the same order as PageTexts.
    /// </summary>
    private static List<Transform> Blocks(params Transform[] contents) =>
        contents.SelectMany(content => content.Cast<Transform>()).ToList();

    private List<TMP_Text> BookTexts() =>
        Blocks(scene.book.leftPageContent, scene.book.rightPageContent).Select(block => block.GetComponentInChildren<TMP_Text>()).ToList();

    private List<string> JournalTexts() =>
        Blocks(scene.journal.leftPageContent, scene.journal.rightPageContent).Select(entry => entry.GetComponentInChildren<TMP_Text>().text).ToList();

    /// <summary>
    /// Gives the page's source texts in the order left top, left bottom, right top, right bottom,
    /// which is the order that Blocks returns.
    /// </summary>
    private string[] PageTexts(int page)
    {
        PageData data = scene.book.pages[page];
        return new[] { data.leftTop.text, data.leftBottom.text, data.rightTop.text, data.rightBottom.text };
    }

    // Тексты сцены кириллицей, шум — ASCII: всё, что не шум, — открытые буквы
    private static int Revealed(string shown) => shown.Count(c => c == ' ' || c > 127);

    /// <summary>
    /// Skips stroke recognition and calls the book directly, then runs one frame so the book and
    /// journal redraw.
    /// </summary>
    private void RuneDrawn(RuneType rune)
    {
        scene.book.OnRuneDrawn(rune);
        EngineLoop.Frame();
    }

    /// <summary>
    /// At clarity 0, each block shows noise as long as its source text, with no letters revealed.
    /// Its sprite is the one at the rune's index in runeSprites.
    /// </summary>
    [Fact]
    public void BookPageShowsFourBlocksInNoiseWithTheirRuneSprites()
    {
        PageData page = scene.book.pages[0];
        var blocks = Blocks(scene.book.leftPageContent, scene.book.rightPageContent);
        Assert.Equal(2, scene.book.leftPageContent.childCount);
        Assert.Equal(2, scene.book.rightPageContent.childCount);
        var runes = new[] { page.leftTop.rune, page.leftBottom.rune, page.rightTop.rune, page.rightBottom.rune };
        for (int i = 0; i < 4; i++)
        {
            var text = blocks[i].GetComponentInChildren<TMP_Text>();
            Assert.Equal(PageTexts(0)[i].Length, text.text.Length);
            Assert.Equal(0, Revealed(text.text));
            Assert.Equal(Color.black, text.color);
            Assert.Same(scene.book.runeSprites[(int)runes[i]], blocks[i].GetComponentInChildren<Image>().sprite);
        }
    }

    /// <summary>
    /// After Fehu, clarity is set to 1 so the book shows source texts. Left on page 0 and right on
    /// page 1 leave the page as it is, so page 1 is the last one. The journal page that goes with
    /// page 1 is empty. Back on page 0, it again shows the moved left-top text.
    /// </summary>
    [Fact]
    public void ArrowsTurnPagesWithinTheBookAndTakeTheJournalAlong()
    {
        RuneDrawn(RuneType.Fehu);
        scene.book.clarity = 1f;
        scene.Press(KeyCode.LeftArrow);
        Assert.Equal(PageTexts(0), BookTexts().Select(text => text.text));
        scene.Press(KeyCode.RightArrow);
        Assert.Equal(PageTexts(1), BookTexts().Select(text => text.text));
        Assert.Empty(JournalTexts());
        scene.Press(KeyCode.RightArrow);
        Assert.Equal(PageTexts(1), BookTexts().Select(text => text.text));
        scene.Press(KeyCode.LeftArrow);
        Assert.Equal(PageTexts(0), BookTexts().Select(text => text.text));
        Assert.Equal(new[] { PageTexts(0)[0] }, JournalTexts());
    }

    /// <summary>
    /// Fehu raises clarity to 0.1 and ] raises it to 0.2. Three [ presses give 0.1, then 0, then 0
    /// again, because clarity does not go below zero. The precision of 4 allows for float rounding
    /// in the 0.1 steps.
    /// </summary>
    [Fact]
    public void BracketKeysStepClarityWithinZeroToOneForBookAndJournal()
    {
        RuneDrawn(RuneType.Fehu);
        int bookBefore = BookTexts().Sum(text => Revealed(text.text));
        int journalBefore = Revealed(JournalTexts()[0]);
        scene.Press(KeyCode.RightBracket);
        Assert.Equal(0.2f, scene.book.clarity, 4);
        Assert.True(BookTexts().Sum(text => Revealed(text.text)) > bookBefore);
        Assert.True(Revealed(JournalTexts()[0]) > journalBefore);
        for (int i = 0; i < 3; i++)
            scene.Press(KeyCode.LeftBracket);
        Assert.Equal(0f, scene.book.clarity);
        Assert.Equal(0, BookTexts().Sum(text => Revealed(text.text)) + Revealed(JournalTexts()[0]));
    }

    [Fact]
    public void DrawingFehuOnThePaperActivatesItAndTurnsTheLineGreen()
    {
        // After the stroke, the line has more positions than the two points given.
        scene.Draw(FehuStroke);
        Assert.Contains("Rune Activated: Fehu", log.ToString());
        Assert.True(scene.line.positionCount > FehuStroke.Length / 2);
        Assert.Equal(Color.green, scene.line.startColor);
        Assert.Equal(Color.gray, BookTexts()[0].color);
    }

    /// <summary>
    /// Each case must log a failure and no activation, and must leave the line white and the
    /// journal empty.
    /// </summary>
    [Theory]
    [InlineData(new float[] { 50, 90, 50, 50, 39, 50, 50, 50, 50, 10 })] // прямая Fehu с заходом в его запретную точку
    [InlineData(new float[] { 50, 90, 50, 10, 95, 10, 95, 95 })] // все ключевые точки, но слишком много точек вдали от их линии
    [InlineData(new float[] { 150, 150, 160, 160 })] // мимо бумаги
    public void StrokeBreakingARuleFails(float[] stroke)
    {
        scene.Draw(stroke);
        Assert.Contains("Rune Failed", log.ToString());
        Assert.DoesNotContain("Activated", log.ToString());
        Assert.Equal(Color.white, scene.line.startColor);
        Assert.Empty(JournalTexts());
    }

    /// <summary>
    /// Uruz owns the left-bottom block of page 0. Only that block turns gray, its displayed text
    /// appears in the journal, and one rune raises clarity from 0 to 0.1.
    /// </summary>
    [Fact]
    public void RuneMovesItsBlockIntoTheJournalWithSoundAndClarity()
    {
        RuneDrawn(RuneType.Uruz);
        var texts = BookTexts();
        Assert.Equal(new[] { Color.black, Color.gray, Color.black, Color.black }, texts.Select(text => text.color));
        Assert.Equal(new[] { texts[1].text }, JournalTexts());
        Assert.Equal(0.1f, scene.book.clarity, 4);
        Assert.Contains("JournalEntry", log.ToString());
    }

    /// <summary>
    /// Kenaz owns no block on page 0, so the book logs a message and leaves the colors, the journal
    /// and clarity unchanged.
    /// </summary>
    [Fact]
    public void RuneMissingFromThePageChangesNothing()
    {
        RuneDrawn(RuneType.Kenaz);
        Assert.Contains("Нет доступной руны Kenaz", log.ToString());
        Assert.All(BookTexts(), text => Assert.Equal(Color.black, text.color));
        Assert.Empty(JournalTexts());
        Assert.Equal(0f, scene.book.clarity);
    }

    /// <summary>
    /// The moved state belongs to the page, so it is kept across page turns. A second Fehu finds no
    /// block left to move and adds no journal entry.
    /// </summary>
    [Fact]
    public void MovedBlockStaysMovedAfterTurningAwayAndBack()
    {
        RuneDrawn(RuneType.Fehu);
        string moved = BookTexts()[0].text;
        scene.Press(KeyCode.RightArrow);
        scene.Press(KeyCode.LeftArrow);
        Assert.Equal(moved, BookTexts()[0].text);
        Assert.Equal(Color.gray, BookTexts()[0].color);
        RuneDrawn(RuneType.Fehu);
        Assert.Contains("Нет доступной руны Fehu", log.ToString());
        Assert.Single(JournalTexts());
    }

    /// <summary>
    /// The four runes are handled in one frame. The journal's left page holds two entries, and its
    /// texts match the book's in block order, so page 0 carries Fehu, Uruz, Thurisaz and Ansuz in
    /// that order. Raidho on book page 1 goes to the left page of the next journal page.
    /// </summary>
    [Fact]
    public void JournalShowsFourEntriesAPageAndTheFifthOnTheNextPageLeft()
    {
        foreach (var rune in new[] { RuneType.Fehu, RuneType.Uruz, RuneType.Thurisaz, RuneType.Ansuz })
            scene.book.OnRuneDrawn(rune);
        EngineLoop.Frame();
        Assert.Equal(2, scene.journal.leftPageContent.childCount);
        Assert.Equal(BookTexts().Select(text => text.text), JournalTexts());
        scene.Press(KeyCode.RightArrow);
        Assert.Empty(JournalTexts());
        RuneDrawn(RuneType.Raidho);
        Assert.Equal(1, scene.journal.leftPageContent.childCount);
        Assert.Equal(new[] { BookTexts()[0].text }, JournalTexts());
    }

    /// <summary>
    /// C switches between poses. After 20 frames the camera is still moving, and after 60 it has
    /// arrived, with the cursor locked while in free look.
    /// </summary>
    [Fact]
    public void CameraGlidesBetweenPosesAndFreeLookKeepsPitchInRange()
    {
        Transform cam = scene.camera.transform;
        scene.Press(KeyCode.C);
        scene.Wait(20);
        Assert.NotEqual(scene.cameraController.freeLookPose.position, cam.position);
        scene.Wait(40);
        Assert.Equal(scene.cameraController.freeLookPose.position, cam.position);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        // A large downward mouse value pushes pitch to its limit, so eulerAngles.x equals
        // pitchMax.
        scene.Look(10, -1000);
        Assert.Equal(scene.cameraController.pitchMax, cam.rotation.eulerAngles.x, 2);
        Assert.Equal(20f, cam.rotation.eulerAngles.y, 2);
        scene.Press(KeyCode.C);
        scene.Wait(60);
        Assert.Equal(scene.cameraController.verticalPose.position, cam.position);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        // Поза, смотрящая вверх: eulerAngles.x = 340, и pitch не должен прыгнуть к pitchMax
        scene.cameraController.freeLookPose.rotation = Quaternion.Euler(-20, 0, 0);
        scene.Press(KeyCode.C);
        scene.Wait(60);
        scene.Look(0, 0);
        Assert.Equal(340f, cam.rotation.eulerAngles.x, 2);
    }

    /// <summary>
    /// Clarity 0 gives the stored noise and clarity 1 gives the source text. The 13 characters must
    /// reveal more at each of the ten 0.1 steps. An empty source must give an empty string rather
    /// than throw.
    /// </summary>
    [Fact]
    public void ObfuscatorRevealsMoreLettersAsClarityRises()
    {
        var data = new ObfuscatedTextData { original = "Руны на полях" };
        TextObfuscator.GenerateNoiseData(data);
        Assert.Equal(data.noiseString, TextObfuscator.GetDisplayedString(data, 0f));
        Assert.Equal(data.original, TextObfuscator.GetDisplayedString(data, 1f));
        for (int step = 1; step <= 10; step++)
            Assert.True(Revealed(TextObfuscator.GetDisplayedString(data, step / 10f)) > Revealed(TextObfuscator.GetDisplayedString(data, (step - 1) / 10f)));
        var empty = new ObfuscatedTextData { original = "" };
        TextObfuscator.GenerateNoiseData(empty);
        Assert.Equal("", TextObfuscator.GetDisplayedString(empty, 1f));
    }
}
