// Заглушка Unity: камера, лучи, линия и звук без рендера и аудио.
// Камера ортографическая, Camera.main — первая камера сцены.
// Physics.Raycast считает каждый объект нужного слоя квадом Unity 1x1 (локальная плоскость XY,
// лицевая сторона смотрит в -z). Звук пишет строку в консоль.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// The pixel size is fixed at 100x100, unlike Unity, where it follows the screen or render
        /// target.
        /// </summary>
        public int pixelWidth = 100, pixelHeight = 100;

        /// <summary>
        /// Camera.main here is the first Camera in object order, whatever its tag. Unity picks an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float unitsPerPixel = 2f * orthographicSize / pixelHeight;
            Vector3 right = transform.rotation * new Vector3(1, 0, 0) * ((pos.x - pixelWidth / 2f) * unitsPerPixel);
            Vector3 up = transform.rotation * new Vector3(0, 1, 0) * ((pos.y - pixelHeight / 2f) * unitsPerPixel);
            return new Ray { origin = transform.position + right + up, direction = transform.rotation * new Vector3(0, 0, 1) };
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            float nearest = maxDistance;
            foreach (var go in GameObject.all)
            {
                if ((layerMask & (1 << go.layer)) == 0)
                    continue;
                Transform quad = go.transform;
                Vector3 normal = quad.rotation * new Vector3(0, 0, -1);
                float facing = Vector3.Dot(ray.direction, normal);
                if (facing >= 0f)
                    continue;
                float distance = Vector3.Dot(quad.position - ray.origin, normal) / facing;
                Vector3 point = ray.origin + ray.direction * distance;
                Vector3 local = quad.InverseTransformPoint(point);
                if (distance >= 0f && distance <= nearest && System.Math.Abs(local.x) <= 0.5f && System.Math.Abs(local.y) <= 0.5f)
                {
                    nearest = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = point, normal = normal };
                }
            }
            return found;
        }
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets a flag, and isPlaying stays true until Stop, unlike Unity, where it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) =>
            System.Console.WriteLine($"[звук] {clip.name} в точке {position}");
    }
}
