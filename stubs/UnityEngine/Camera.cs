// Stand-in for UnityEngine.Camera: an orthographic camera that keeps its settings and renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_aspect = -1;

        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }
        /// <summary>Viewport on the target, in 0..1 units.</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>Width over height of the viewport on the target (the screen or targetTexture), unless set.</summary>
        public float aspect
        {
            get
            {
                if (m_aspect > 0)
                    return m_aspect;
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return w * rect.width / (h * rect.height);
            }
            set { m_aspect = value; }
        }

        /// <summary>Screen pixels (origin bottom-left) to world: the camera's position is the screen centre and
        /// the screen height covers 2 * orthographicSize.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float scale = 2 * orthographicSize / Screen.height;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * scale, p.y + (position.y - Screen.height / 2f) * scale, p.z + position.z);
        }
    }
}
