// Пример: делает работу движка — строит сцену и гоняет кадры по командам со стандартного ввода
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

const string Usage = "commands: key NAME | draw X Y X Y ... | look DX DY | wait N | show";
var scene = RuneBookScene.Build();
// Runs one frame with no input, which calls each script's Start; the stub runs Start inside Frame,
// not in AddComponent.
EngineLoop.Frame();
Console.WriteLine(Usage);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // There is one slot per word after the command. Math.Max keeps an empty line at length zero
    // instead of -1.
    var numbers = new float[Math.Max(words.Length - 1, 0)];
    bool numeric = true;
    for (int i = 0; i < numbers.Length; i++)
        numeric &= float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]);

    string command = words.Length > 0 ? words[0] : "";
    // Enum.TryParse is case-sensitive here and also accepts a number, so "key 1" presses the
    // second KeyCode.
    if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key))
        scene.Press(key);
    else if (command == "draw" && numeric && numbers.Length >= 2 && numbers.Length % 2 == 0)
        scene.Draw(numbers);
    else if (command == "look" && numeric && numbers.Length == 2)
        scene.Look(numbers[0], numbers[1]);
    else if (command == "wait" && numeric && numbers.Length == 1)
        scene.Wait((int)numbers[0]);
    else if (command == "show" && words.Length == 1)
        Show();
    else
        Console.WriteLine(Usage);
}

void Show()
{
    ShowBlocks("book left", scene.book.leftPageContent);
    ShowBlocks("book right", scene.book.rightPageContent);
    ShowBlocks("journal left", scene.journal.leftPageContent);
    ShowBlocks("journal right", scene.journal.rightPageContent);
    Transform cam = scene.camera.transform;
    Console.WriteLine($"clarity: {scene.book.clarity.ToString("0.##", CultureInfo.InvariantCulture)}");
    Console.WriteLine($"camera: {scene.cameraController.CurrentMode} at {cam.position} euler {cam.rotation.eulerAngles}, cursor {Cursor.lockState}");
}

void ShowBlocks(string title, Transform content)
{
    // An empty page prints one dash line; the loop after it then prints nothing.
    if (content.childCount == 0)
        Console.WriteLine($"{title}: -");
    foreach (Transform child in content)
    {
        var text = child.GetComponentInChildren<TMP_Text>();
        Console.WriteLine($"{title}: {text.text}{(text.color.Equals(Color.gray) ? "  [gray]" : "")}");
    }
}
