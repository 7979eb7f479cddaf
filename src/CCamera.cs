using UnityEngine;

/// <summary>
/// The world camera (a component of "_CameraWorld"): follows the player during a game, kept
/// inside the world, and sets the world rect it sees (G.m_camMin, G.m_camMax). G.m_zoom eases
/// back to the zoom chosen with the zoom key (1, or 0.5 to see twice as far).
/// </summary>
public class CCamera : MonoBehaviour
{
    /// <summary>
    /// Cells added on each side of the camera view for the area kept updated around it.
    /// </summary>
    public const int AddBorder = 4;

    // Half the height of the view in cells, at zoom 1.
    const float ViewHalfHeight = 7.5f;

    float m_zoomTarget = 1;

    protected void Update()
    {
        if (!SGame.Playing || G.m_player == null)
            return;

        if (SInputs.zoom.IsKeyDown())
            m_zoomTarget = m_zoomTarget == 1 ? 0.5f : 1;
        G.m_zoom = Mathf.MoveTowards(G.m_zoom, m_zoomTarget, G.m_deltaTimeReal);

        Camera cam = GetComponent<Camera>();
        cam.orthographicSize = ViewHalfHeight / G.m_zoom;
        Vector2 half = new Vector2(cam.orthographicSize * Screen.width / Screen.height, cam.orthographicSize);
        Vector2 pos = SMisc.Clamp(G.m_player.PosCenter, half, (Vector2)G.m_gs - half);
        transform.position = new Vector3(pos.x, pos.y, -10);
        G.m_camMin = pos - half;
        G.m_camMax = pos + half;
    }
}
