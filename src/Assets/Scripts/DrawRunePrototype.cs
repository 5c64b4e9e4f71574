/*
 * Records a mouse stroke on a surface, converts it to 0..1 paper coordinates and matches it
 * against rune patterns; a match is sent to BookPageManager.OnRuneDrawn and the line turns green.
 * Pressing the button clears the old stroke, each frame while held raycasts onto drawingLayer and
 * adds points, and releasing runs the match. Patterns are tried in array order and the first one
 * passing all three checks wins: each key point lies near some stroke point, no stroke point lies
 * near a forbidden point, and few enough stroke points stray from the path through the key points.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RunePattern
{
    public RuneType runeType;
    /// <summary>
    /// Order matters: CheckBadRatio treats consecutive key points as segments of the expected path.
    /// </summary>
    public Vector2[] keyPoints;      // нормализованные координаты (0..1, 0..1) в локальных координатах бумаги
    public Vector2[] forbiddenPoints;
}

public class DrawRunePrototype : MonoBehaviour
{
    [Header("Ссылки")]
    public Camera cam;
    public LineRenderer lineRenderer;
    public Transform bookQuadTransform;
    public LayerMask drawingLayer;

    [Header("Паттерны рун")]
    public RunePattern[] runePatterns;

    [Header("Аудио")]
    public AudioSource drawingAudioSource;

    [Header("Настройки")]
    public float addPointDistance = 0.005f;
    public float keyPointThreshold = 0.1f;
    public float forbiddenThreshold = 0.1f;
    public float maxBadRatio = 0.25f;

    private List<Vector3> points = new List<Vector3>();
    private bool isDrawing = false;

    void Start()
    {
        // Built-in patterns are used only when none were set in the inspector.
        if (runePatterns == null || runePatterns.Length == 0)
        {
            InitDefaultPatterns();
        }
    }

    private void InitDefaultPatterns()
    {
        // Order here is also match priority, since the first pattern that passes is taken.
        runePatterns = new RunePattern[]
        {
            new RunePattern { runeType = RuneType.Thurisaz, keyPoints = new Vector2[]{ new Vector2(0.5f,0.9f), new Vector2(0.2f,0.1f), new Vector2(0.8f,0.1f) }, forbiddenPoints = new Vector2[]{ new Vector2(0.5f,0.5f) } },
            new RunePattern { runeType = RuneType.Ansuz, keyPoints = new Vector2[]{ new Vector2(0.3f,0.8f), new Vector2(0.7f,0.8f), new Vector2(0.7f,0.2f), new Vector2(0.3f,0.2f) }, forbiddenPoints = new Vector2[]{ new Vector2(0.5f,0.5f) } },
            new RunePattern { runeType = RuneType.Kenaz, keyPoints = new Vector2[]{ new Vector2(0.2f,0.8f), new Vector2(0.5f,0.3f), new Vector2(0.8f,0.8f) }, forbiddenPoints = new Vector2[]{ new Vector2(0.5f,0.7f) } },
            new RunePattern { runeType = RuneType.Raidho, keyPoints = new Vector2[]{ new Vector2(0.2f,0.2f), new Vector2(0.5f,0.5f), new Vector2(0.8f,0.8f) }, forbiddenPoints = new Vector2[0] },
            new RunePattern { runeType = RuneType.Fehu, keyPoints = new Vector2[]{ new Vector2(0.5f,0.9f), new Vector2(0.5f,0.5f), new Vector2(0.5f,0.1f) }, forbiddenPoints = new Vector2[]{ new Vector2(0.3f,0.5f), new Vector2(0.7f,0.5f) } },
            new RunePattern { runeType = RuneType.Uruz, keyPoints = new Vector2[]{ new Vector2(0.2f,0.5f), new Vector2(0.5f,0.5f), new Vector2(0.8f,0.5f) }, forbiddenPoints = new Vector2[]{ new Vector2(0.5f,0.7f), new Vector2(0.5f,0.3f) } },
        };
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDrawing = true;
            points.Clear();
            lineRenderer.positionCount = 0;
            lineRenderer.startColor = Color.white;
            lineRenderer.endColor = Color.white;
            if (drawingAudioSource != null && !drawingAudioSource.isPlaying)
                drawingAudioSource.Play();
        }

        // Release is evaluated only for a stroke that began with a press seen by this component.
        if (Input.GetMouseButtonUp(0) && isDrawing)
        {
            isDrawing = false;
            if (drawingAudioSource != null && drawingAudioSource.isPlaying)
                drawingAudioSource.Stop();

            // Преобразуем точки в локальные координаты бумаги
            List<Vector2> localPoints = ConvertToLocal(points);

            // Проверяем паттерны
            RuneType? recognizedRune = null;

            foreach (var pattern in runePatterns)
            {
                if (CheckKeyPoints(localPoints, pattern.keyPoints) &&
                    CheckForbiddenZones(localPoints, pattern.forbiddenPoints) &&
                    CheckBadRatio(localPoints, pattern.keyPoints))
                {
                    recognizedRune = pattern.runeType;
                    break;
                }
            }

            if (recognizedRune.HasValue)
            {
                Debug.Log($"Rune Activated: {recognizedRune.Value} 🎉");
                // Only recognized strokes reach the book; a failed stroke stays white.
                BookPageManager.Instance.OnRuneDrawn(recognizedRune.Value);

                lineRenderer.startColor = Color.green;
                lineRenderer.endColor = Color.green;
            }
            else
            {
                Debug.Log("Rune Failed 😢");
            }
        }

        if (isDrawing)
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out RaycastHit hit, 100f, drawingLayer))
            {
                // Lifts the point 0.01 along the surface normal so the line is drawn just above
                // the surface.
                Vector3 currentPoint = hit.point + hit.normal * 0.01f;

                if (points.Count > 0)
                {
                    Vector3 lastPoint = points[points.Count - 1];
                    float distance = Vector3.Distance(lastPoint, currentPoint);
                    // Fills gaps from fast mouse moves; a jump of 0.012 with addPointDistance
                    // 0.005 gives 3 steps at 1/3, 2/3 and 1, while zero distance gives 0 steps and
                    // adds nothing.
                    int steps = Mathf.CeilToInt(distance / addPointDistance);

                    for (int i = 1; i <= steps; i++)
                    {
                        Vector3 lerpPoint = Vector3.Lerp(lastPoint, currentPoint, (float)i / steps);
                        AddPoint(lerpPoint);
                    }
                }
                else
                {
                    AddPoint(currentPoint);
                }
            }
        }
    }

    private void AddPoint(Vector3 p)
    {
        points.Add(p);
        lineRenderer.positionCount = points.Count;
        lineRenderer.SetPosition(points.Count - 1, p);
    }

    /// <summary>
    /// Assumes a quad of local size 1 centered on its origin, so local -0.5..0.5 maps to 0..1;
    /// depth is dropped.
    /// </summary>
    private List<Vector2> ConvertToLocal(List<Vector3> worldPoints)
    {
        List<Vector2> local = new List<Vector2>();
        foreach (var p in worldPoints)
        {
            // Преобразуем в локальные координаты quad'а книги
            Vector3 localPos = bookQuadTransform.InverseTransformPoint(p);
            // Получаем нормализованные координаты от 0 до 1 (бумага должна быть 1x1)
            float x = localPos.x + 0.5f;
            float y = localPos.y + 0.5f;
            local.Add(new Vector2(x, y));
        }
        return local;
    }

    private bool CheckKeyPoints(List<Vector2> playerPoints, Vector2[] keyPoints)
    {
        // A pattern with no key points passes this check.
        if (keyPoints == null || keyPoints.Length == 0) return true;
        foreach (var key in keyPoints)
        {
            bool found = false;
            foreach (var p in playerPoints)
            {
                // Thresholds are in paper units, so 0.1 is a tenth of the paper's width.
                if (Vector2.Distance(p, key) <= keyPointThreshold)
                {
                    found = true;
                    break;
                }
            }
            if (!found) return false;
        }
        return true;
    }

    private bool CheckForbiddenZones(List<Vector2> playerPoints, Vector2[] forbiddenPoints)
    {
        if (forbiddenPoints == null || forbiddenPoints.Length == 0) return true;
        foreach (var forb in forbiddenPoints)
        {
            foreach (var p in playerPoints)
            {
                // A single stroke point near any forbidden point rejects the pattern.
                if (Vector2.Distance(p, forb) <= forbiddenThreshold)
                    return false;
            }
        }
        return true;
    }

    private bool CheckBadRatio(List<Vector2> playerPoints, Vector2[] keyPoints)
    {
        if (keyPoints == null || keyPoints.Length == 0) return true;
        int badCount = 0;
        foreach (var p in playerPoints)
        {
            bool isGood = false;
            // Starting from the first key makes the first segment zero length, so that pass
            // measures distance to the first key point itself.
            Vector2 from = keyPoints[0];
            foreach (var key in keyPoints)
            {
                // Хороша и точка на линии от предыдущей ключевой точки к этой
                Vector2 segment = key - from;
                // Vector2.Lerp clamps t to 0..1, so the distance is to the nearest point of the
                // segment; from (0.2,0.5) to (0.5,0.5), point (0.9,0.52) gives t about 2.33,
                // clamped to 1, and lies about 0.4 away.
                float t = segment.sqrMagnitude > 0f ? Vector2.Dot(p - from, segment) / segment.sqrMagnitude : 0f;
                if (Vector2.Distance(p, Vector2.Lerp(from, key, t)) <= keyPointThreshold)
                {
                    isGood = true;
                    break;
                }
                from = key;
            }
            if (!isGood) badCount++;
        }
        // For example 40 stroke points with 8 bad gives 0.2, which passes at the default 0.25.
        float ratio = (float)badCount / playerPoints.Count;
        return ratio <= maxBadRatio;
    }
}
