/*
 * Debug keys: one key toggles the camera mode, bracket keys step clarity by clarityStep, and the
 * arrow keys turn book pages.
 */
using UnityEngine;

public class DebugInputController : MonoBehaviour
{
    [Header("Переключение камеры")]
    public KeyCode toggleCameraKey = KeyCode.C;

    [Header("Изменение понятности")]
    public KeyCode increaseClarityKey = KeyCode.RightBracket;   // +
    public KeyCode decreaseClarityKey = KeyCode.LeftBracket;    // -
    public float clarityStep = 0.1f;

    private CameraModeController cameraController;

    void Start()
    {
        // Looked up once; if none is found only a warning is logged and the toggle key does
        // nothing.
        cameraController = FindObjectOfType<CameraModeController>();
        if (cameraController == null)
            Debug.LogWarning("CameraModeController не найден в сцене!");
    }

    void Update()
    {
        // Переключение режима камеры
        if (Input.GetKeyDown(toggleCameraKey))
        {
            if (cameraController != null)
                cameraController.ToggleMode();
        }

        // Изменение понятности
        if (BookPageManager.Instance != null)
        {
            if (Input.GetKeyDown(increaseClarityKey))
            {
                // Clamp here matches the clarity setter's own clamp; for example 0.95 plus 0.1
                // becomes 1.
                BookPageManager.Instance.clarity = Mathf.Clamp01(BookPageManager.Instance.clarity + clarityStep);
            }
            if (Input.GetKeyDown(decreaseClarityKey))
            {
                BookPageManager.Instance.clarity = Mathf.Clamp01(BookPageManager.Instance.clarity - clarityStep);
            }
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            BookPageManager.Instance.NextPage();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            BookPageManager.Instance.PreviousPage();
        }
    }
}
